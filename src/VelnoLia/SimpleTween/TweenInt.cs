using UnityEngine;


namespace VelnoLia.SimpleTween
{
    /// <summary>
    /// Ends are stored as floats and each step is truncated toward zero: 0 to 10 at 0.37 sets 3,
    /// and -3.7 becomes -3.
    /// </summary>
    public class TweenInt : Tween
    {
        protected Setter<int> setter;
        protected float startVal;
        protected float endVal;

        public TweenInt() : base() { }

        public TweenInt(Setter<int> set, int start, int end, float duration)
            : base(duration)
        {
            setter = set;
            startVal = start;
            endVal = end;
            setter(start); // initial set to start in case we dont actually update from our starting value on 0 elapsed delta
        }

        protected override void SetValue(float blend)
        {
            // Truncation means the end value appears only once the blend reaches it exactly.
            setter((int)(startVal * (1f - blend) + endVal * blend));
        }
    }
}
