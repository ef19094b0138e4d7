using UnityEngine;


namespace VelnoLia.SimpleTween
{
    /// <summary>
    /// Linear blend: 0 gives start, 1 gives end, and 0 to 10 at 0.25 gives 2.5. The parameterless
    /// constructor leaves setter null.
    /// </summary>
    public class TweenFloat : Tween
    {
        protected Setter<float> setter;
        protected float startVal;
        protected float endVal;

        public TweenFloat() : base() { }

        public TweenFloat(Setter<float> set, float start, float end, float duration)
            : base(duration)
        {
            setter = set;
            startVal = start;
            endVal = end;
            setter(start); // initial set to start in case we dont actually update from our starting value on 0 elapsed delta
        }

        protected override void SetValue(float blend)
        {
            setter(startVal * (1f - blend) + endVal * blend);
        }
    }
}
