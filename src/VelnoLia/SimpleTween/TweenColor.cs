using UnityEngine;


namespace VelnoLia.SimpleTween
{
    /// <summary>
    /// Blends every channel, alpha included: alpha 0 to 1 at 0.5 gives 0.5. The parameterless
    /// constructor leaves setter null.
    /// </summary>
    public class TweenColor : Tween
    {
        protected Setter<Color> setter;
        protected Color startVal;
        protected Color endVal;

        public TweenColor() : base() { }

        public TweenColor(Setter<Color> set, Color start, Color end, float duration)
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
