using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using VelnoLia.SimpleTween;

namespace VelnoLia.TunnelRush
{
    /// <summary>
    /// A message that fades in, stays for its duration in game time and fades out. A countdown
    /// adds the whole seconds left to the message. A new message replaces the one showing. Its
    /// object stays active; the CanvasGroup alpha hides it.
    /// </summary>
    public class InfoPopup : MonoBehaviour
    {
        public Text messageText;

        private Tween fadeTween;

        public void ShowMessage(string message, float duration, float fadeTime)
        {
            StopAllCoroutines();
            StartCoroutine(Run(message, duration, fadeTime, false));
        }

        public void ShowCountdown(string message, float duration, float fadeTime)
        {
            StopAllCoroutines();
            StartCoroutine(Run(message, duration, fadeTime, true));
        }

        public void DisableCountDown()
        {
            StopAllCoroutines();
            if (fadeTween != null)
            {
                fadeTween.Stop();
            }
            GetComponent<CanvasGroup>().alpha = 0f;
        }

        private IEnumerator Run(string message, float duration, float fadeTime, bool countdown)
        {
            messageText.text = message;
            Fade(1f, fadeTime);
            float end = Time.time + duration;
            while (Time.time < end)
            {
                if (countdown)
                {
                    messageText.text = message + " " + Mathf.CeilToInt(end - Time.time);
                }
                yield return null;
            }
            Fade(0f, fadeTime);
        }

        private void Fade(float alpha, float time)
        {
            CanvasGroup group = GetComponent<CanvasGroup>();
            if (fadeTween != null)
            {
                fadeTween.Stop();
            }
            fadeTween = SimpleTweener.AddTween(() => group.alpha, x => group.alpha = x, alpha, time);
        }
    }
}
