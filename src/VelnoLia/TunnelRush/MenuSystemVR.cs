/*
 * Forwards menu calls to two MenuSystem instances, menuLeft and menuRight, so both sides of a VR
 * view show the same screens and effects. Each forwarding method calls the left system first and
 * the right one second, with the same arguments. Where a completion callback is taken, only the
 * right system receives it, so the caller is notified once. The left system gets null or an empty
 * lambda instead. Awake, Start and the three HUD methods have empty bodies.
 */
using UnityEngine;
using UnityEngine.UI;

namespace VelnoLia.TunnelRush
{
    public class MenuSystemVR : MonoBehaviour
    {
        public MenuSystem menuLeft;
        public MenuSystem menuRight;

        private static SimpleTween.Callback emptyCallback;

        private void Awake()
        {

        }

        private void Start()
        {

        }

        public void ShowHUD()
        {

        }

        public void HideHUD()
        {

        }

        public void OnNewRecordHUD()
        {
        }

        public void ShowScreen(string name, float fade = 0.5f, SimpleTween.Callback callback = null)
        {
            menuLeft.ShowScreen(name, fade, null);
            menuRight.ShowScreen(name, fade, callback);
        }

        public void ShowScreen(MenuScreen screen, float fade = 0.5f, SimpleTween.Callback callback = null)
        {
            menuLeft.ShowScreen(screen, fade, null);
            menuRight.ShowScreen(screen, fade, callback);
        }

        public void GoBack(float fade = 0.5f, SimpleTween.Callback callback = null)
        {
            menuLeft.GoBack(fade, null);
            menuRight.GoBack(fade, callback);
        }

        public void ExitAll(float fade = 0.5f, SimpleTween.Callback callback = null)
        {
            menuLeft.ExitAll(fade, null);
            menuRight.ExitAll(fade, callback);
        }

        /// <summary>
        /// The Simple variants take no callback, so both sides are driven identically.
        /// </summary>
        public void ShowScreenSimple(string name, float fade = 0.5f)
        {
            menuLeft.ShowScreenSimple(name, fade);
            menuRight.ShowScreenSimple(name, fade);
        }

        public void HideScreenSimple(string name, float fade = 0.5f)
        {
            menuLeft.HideScreenSimple(name, fade);
            menuRight.HideScreenSimple(name, fade);
        }

        public void ScreenFaderFadeIn(float time, SimpleTween.Callback onCompletedCB)
        {
            // The left fader gets a no-op lambda rather than the caller's callback, so
            // onCompletedCB fires only when the right fader finishes.
            menuLeft.ScreenFaderFadeIn(time, () => { });
            menuRight.ScreenFaderFadeIn(time, onCompletedCB);
        }

        public void ScreenFaderFadeOut(float time)
        {
            menuLeft.ScreenFaderFadeOut(time);
            menuRight.ScreenFaderFadeOut(time);
        }

        public void FlashScreen(float fadeTime = 0.5f)
        {
            menuLeft.FlashScreen(fadeTime);
            menuRight.FlashScreen(fadeTime);
        }

        public void ShowMessage(string msg)
        {
            menuLeft.ShowMessage(msg);
            menuRight.ShowMessage(msg);
        }
    }
}
