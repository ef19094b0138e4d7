using UnityEngine;


namespace VelnoLia.SimpleTween
{
    /// <summary>
    /// Blends per component: (0,0) to (4,2) at 0.5 gives (2,1). The parameterless constructor
    /// leaves setter null.
    /// </summary>
    public class TweenVector2 : Tween
    {
        protected Setter<Vector2> setter;
        protected Vector2 startVal;
        protected Vector2 endVal;

        public TweenVector2() : base() { }

        public TweenVector2(Setter<Vector2> set, Vector2 start, Vector2 end, float duration)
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
