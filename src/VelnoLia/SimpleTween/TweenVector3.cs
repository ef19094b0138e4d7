using UnityEngine;


namespace VelnoLia.SimpleTween
{
    /// <summary>
    /// Blends per component: (0,0,0) to (2,4,6) at 0.5 gives (1,2,3). The parameterless constructor
    /// leaves setter null.
    /// </summary>
    public class TweenVector3 : Tween
    {
        protected Setter<Vector3> setter;
        protected Vector3 startVal;
        protected Vector3 endVal;

        public TweenVector3() : base() { }

        public TweenVector3(Setter<Vector3> set, Vector3 start, Vector3 end, float duration)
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
