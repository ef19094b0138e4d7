namespace VelnoLia.SimpleTween
{
    public delegate void Setter<T>(T value);

    public delegate void Callback();

    /// <summary>
    /// Blends from 0 to 1 over its duration after an optional delay; SimpleTweener advances it on
    /// unscaled time, sets the end blend when it finishes and then calls back.
    /// </summary>
    public abstract class Tween
    {
        float duration;
        float delay;
        float elapsed;
        Easing easing;
        internal Callback callback;
        bool stopped;

        public Tween() { }

        public Tween(float duration)
        {
            this.duration = duration;
        }

        protected abstract void SetValue(float blend);

        public Tween Delay(float seconds)
        {
            delay = seconds;
            return this;
        }

        public Tween Ease(Easing easing)
        {
            this.easing = easing;
            return this;
        }

        public Tween OnComplete(Callback callback)
        {
            this.callback = callback;
            return this;
        }

        /// <summary>
        /// Drops the tween at the next step without setting its end or calling back.
        /// </summary>
        public void Stop()
        {
            stopped = true;
            callback = null;
        }

        internal bool Step(float dt)
        {
            if (stopped)
            {
                return true;
            }
            elapsed += dt;
            float t = elapsed - delay;
            if (t < 0f)
            {
                return false;
            }
            SetValue(Blend(t < duration ? t / duration : 1f));
            return t >= duration;
        }

        float Blend(float t)
        {
            switch (easing)
            {
                case Easing.EaseIn: return t * t;
                case Easing.EaseKick: return 4f * t * (1f - t);
                default: return t * (2f - t);
            }
        }
    }
}
