/*
 * Collects tweens on one SimpleTweener component, which the first Add creates, and advances all of
 * them each Update by unscaled frame time. Every AddTween overload calls the getter once, at the
 * moment of the call, so the tween starts from the value read then. Later outside changes to that
 * value do not move the start. When Step reports a tween finished, the tween leaves the list
 * before its callback runs, so the callback can add new tweens freely.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace VelnoLia.SimpleTween
{
    /// <summary>
    /// Runs every tween on unscaled time, so menus still fade while the game is paused. Its object
    /// is made on first use.
    /// </summary>
    public class SimpleTweener : MonoBehaviour
    {
        static SimpleTweener instance;
        readonly List<Tween> tweens = new List<Tween>();

        public static Tween AddTween(Func<float> getter, Setter<float> setter, float end, float duration)
        {
            return Add(new TweenFloat(setter, getter(), end, duration));
        }

        public static Tween AddTween(Func<Vector2> getter, Setter<Vector2> setter, Vector2 end, float duration)
        {
            return Add(new TweenVector2(setter, getter(), end, duration));
        }

        public static Tween AddTween(Func<Vector3> getter, Setter<Vector3> setter, Vector3 end, float duration)
        {
            return Add(new TweenVector3(setter, getter(), end, duration));
        }

        public static Tween AddTween(Func<Color> getter, Setter<Color> setter, Color end, float duration)
        {
            return Add(new TweenColor(setter, getter(), end, duration));
        }

        static Tween Add(Tween tween)
        {
            if (instance == null)
            {
                instance = new GameObject("SimpleTweener").AddComponent<SimpleTweener>();
            }
            instance.tweens.Add(tween);
            return tween;
        }

        void Update()
        {
            // Enumerating a copy lets Remove, and callbacks that add tweens, change the list
            // without breaking the loop. A tween added by a callback takes its first step next
            // frame.
            foreach (Tween tween in tweens.ToArray())
            {
                if (tween.Step(Time.unscaledDeltaTime))
                {
                    tweens.Remove(tween);
                    if (tween.callback != null)
                    {
                        tween.callback();
                    }
                }
            }
        }
    }
}
