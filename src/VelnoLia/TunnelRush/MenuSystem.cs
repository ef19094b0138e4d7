/*
 * ShowScreen pushes the current screen before replacing it. GoBack pops a screen and plays both
 * transitions in the Back direction. ExitAll hides every active screen and clears both current and
 * history. Go swaps two named screens without pushing, and the simple show and hide leave current
 * alone. Fades are SimpleTweener tweens on CanvasGroup alpha that start from whatever alpha the
 * group has.
 */
using System.Collections.Generic;
using UnityEngine;
using VelnoLia.SimpleTween;

namespace VelnoLia.TunnelRush
{
    /// <summary>
    /// Shows one screen at a time among its child MenuScreens, found by object name, and remembers
    /// the screens it left so GoBack can return to them. Screens shown simply (pause) sit over the
    /// current one. Fader and flash are full-screen CanvasGroups; every fade runs on unscaled time.
    /// </summary>
    public class MenuSystem : MonoBehaviour
    {
        public HUD HUD;
        public InfoPopup infoPopup;
        public CanvasGroup fader;
        public CanvasGroup flash;

        private MenuScreen current;
        private Stack<MenuScreen> history = new Stack<MenuScreen>();

        private MenuScreen GetScreen(string name)
        {
            // Searches inactive screens too and takes the first match in child order, so a
            // duplicated name always resolves to the same screen. An unknown name gives null.
            return System.Array.Find(GetComponentsInChildren<MenuScreen>(true), s => s.name == name);
        }

        public void ShowScreen(string name, float fade = 0.5f, Callback callback = null)
        {
            ShowScreen(GetScreen(name), fade, callback);
        }

        public void ShowScreen(MenuScreen screen, float fade = 0.5f, Callback callback = null)
        {
            if (current != null)
            {
                current.Hide(fade);
                history.Push(current);
            }
            current = screen;
            screen.Show(fade, MenuScreen.TransitionDirection.Forward, callback);
        }

        public void GoBack(float fade = 0.5f, Callback callback = null)
        {
            current.Hide(fade, MenuScreen.TransitionDirection.Back);
            // Needs at least one pushed screen, since Stack.Pop throws InvalidOperationException
            // on an empty stack. This applies, for example, right after ExitAll, or when only Go
            // has been used.
            current = history.Pop();
            current.Show(fade, MenuScreen.TransitionDirection.Back, callback);
        }

        public void ExitAll(float fade = 0.5f, Callback callback = null)
        {
            MenuScreen[] shown = System.Array.FindAll(GetComponentsInChildren<MenuScreen>(true), s => s.gameObject.activeSelf);
            for (int i = 0; i < shown.Length; i++)
            {
                // Only the last screen hidden gets the callback, so it runs once rather than once
                // per screen. With no screen shown, the check below calls it directly.
                shown[i].Hide(fade, MenuScreen.TransitionDirection.Back, i == shown.Length - 1 ? callback : null);
            }
            if (shown.Length == 0 && callback != null)
            {
                callback();
            }
            current = null;
            history.Clear();
        }

        public void Go(string from, string to, float fade = 0.5f, Callback callback = null)
        {
            // Unlike ShowScreen, the screen left is not pushed, so GoBack will not return to it.
            GetScreen(from).Hide(fade);
            current = GetScreen(to);
            current.Show(fade, MenuScreen.TransitionDirection.Forward, callback);
        }

        public void ShowScreenSimple(string name, float fade = 0.5f)
        {
            GetScreen(name).Show(fade);
        }

        public void HideScreenSimple(string name, float fade = 0.5f)
        {
            GetScreen(name).Hide(fade);
        }

        public void ScreenFaderFadeIn(float time, Callback onCompletedCB)
        {
            SimpleTweener.AddTween(() => fader.alpha, x => fader.alpha = x, 1f, time).OnComplete(onCompletedCB);
        }

        public void ScreenFaderFadeOut(float time)
        {
            SimpleTweener.AddTween(() => fader.alpha, x => fader.alpha = x, 0f, time);
        }

        public void FlashScreen(float fadeTime = 0.5f)
        {
            // The getter is fixed at 1, so each flash starts fully opaque whatever flash.alpha
            // was, then fades to 0.
            SimpleTweener.AddTween(() => 1f, x => flash.alpha = x, 0f, fadeTime);
        }

        public void ShowMessage(string msg)
        {
            infoPopup.ShowMessage(msg, 1f, 0.5f);
        }
    }
}
