using UnityEngine;
using VelnoLia.SimpleTween;

namespace VelnoLia.TunnelRush
{
    /// <summary>
    /// A screen of a MenuSystem, found by its object name. Show activates it and fades its
    /// CanvasGroup in; Hide fades it out and deactivates it, and from its start the screen takes no
    /// presses. A new fade stops the one running, so only the last transition calls back.
    /// </summary>
    public class MenuScreen : MonoBehaviour
    {
        public enum TransitionDirection
        {
            Forward,
            Back
        }

        private Tween fadeTween;

        public virtual void Show(float fade, TransitionDirection direction = TransitionDirection.Forward, Callback callback = null)
        {
            CanvasGroup group = GetComponent<CanvasGroup>();
            if (!gameObject.activeSelf)
            {
                group.alpha = 0f;
            }
            gameObject.SetActive(true);
            group.blocksRaycasts = true;
            Fade(group, 1f, fade, callback);
        }

        public virtual void Hide(float fade, TransitionDirection direction = TransitionDirection.Forward, Callback callback = null)
        {
            CanvasGroup group = GetComponent<CanvasGroup>();
            group.blocksRaycasts = false;
            Fade(group, 0f, fade, () =>
            {
                gameObject.SetActive(false);
                if (callback != null)
                {
                    callback();
                }
            });
        }

        private void Fade(CanvasGroup group, float alpha, float time, Callback callback)
        {
            if (fadeTween != null)
            {
                fadeTween.Stop();
            }
            fadeTween = SimpleTweener.AddTween(() => group.alpha, x => group.alpha = x, alpha, time).OnComplete(callback);
        }
    }
}
