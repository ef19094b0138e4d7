/*
 * Builds the scene once, steps one frame, then feeds each console line to Run until "quit" or the
 * end of input. Commands act on the game the way a player would: presses go through Find, which
 * needs the target's CanvasGroup ancestors to be neither faded to 0 nor blocking no raycasts, and
 * clicks and drags then run one frame so the next command sees their effect. Show reads back the
 * state, walking the scene root kept in the scene field, so Build must run before any command.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using SA.Common.Models;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityStandardAssets.ImageEffects;
using VelnoLia.TunnelRush;

namespace Host
{
    /// <summary>
    /// The start: builds the scene, then reads one typed command a line and runs the game at 60
    /// frames a second of game time. At quit or the end of input the game is told it quits.
    /// </summary>
    public static class Program
    {
        /// <summary>
        /// The step length for every frame this host runs, about 0.0167 s, and for the frames
        /// "wait" runs.
        /// </summary>
        const float frame = 1f / 60f;

        /// <summary>
        /// Printed for an unknown command and for any known one whose arguments fail its guard,
        /// since a failed when-clause falls through to default.
        /// </summary>
        const string help = @"commands:
  wait S                  run S seconds of frames
  click NAME              press a shown, enabled [button] or toggle that show lists (NAME, or a path such
                          as PauseMenu/Home), e.g. click Start, click TabColor, click ThemeLock3
  gaze enter|leave        the VR gaze enters or leaves the gaze button
  back                    the VR headset's back button
  steer left|right|off    hold the Horizontal axis (right turns your angle up inside the tunnel)
  key space|escape        release a key
  tap CAROUSEL left|right tap an arrow of ThemeCarousel, ThemeCarouselNormal or SuggestionCarousel
  drag CAROUSEL DX        drag a carousel's panel by DX
  rate RATED|REMIND|DECLINED  answer the open rate dialog
  pause, resume           the application is paused or resumed
  show                    print the screen in text, the player's angle and what lies ahead
  quit, help";

        /// <summary>
        /// The root that Show walks; it is set by Main before any command runs.
        /// </summary>
        static GameObject scene;

        public static void Main()
        {
            scene = GameScene.Build();
            // Runs one frame before the first command, so the first command meets a scene that has
            // already been stepped once.
            FrameLoop.Step(frame);
            string line;
            // RemoveEmptyEntries keeps repeated spaces from making empty words, and a blank line
            // gives no words, which Run treats as a no-op.
            while ((line = Console.ReadLine()) != null && Run(line.Split(' ', StringSplitOptions.RemoveEmptyEntries)))
            {
            }
            // Reached both after "quit" and when input ends.
            FrameLoop.SendQuit();
        }

        /// <summary>
        /// Runs one typed command; a mistyped one prints the help and changes nothing.
        /// </summary>
        static bool Run(string[] words)
        {
            // A missing word becomes "", so the guards below compare with "" instead of indexing
            // past the array.
            string command = words.Length > 0 ? words[0] : "";
            string arg = words.Length > 1 ? words[1] : "";
            string arg2 = words.Length > 2 ? words[2] : "";
            float number;
            MNDialogResult answer;
            switch (command)
            {
                case "":
                    break;
                // InvariantCulture makes "0.5" parse with a dot whatever the machine's culture; an
                // unparsable number prints the help.
                case "wait" when float.TryParse(arg, NumberStyles.Float, CultureInfo.InvariantCulture, out number):
                    FrameLoop.Run(number, frame);
                    break;
                case "click" when arg != "":
                    Click(arg);
                    break;
                case "gaze" when arg == "enter" || arg == "leave":
                    Gaze(arg == "enter");
                    break;
                case "back":
                    Back();
                    break;
                case "steer" when arg == "left" || arg == "right" || arg == "off":
                    // left gives -1, right 1 and off 0; the value stays held across later commands
                    // until the next steer.
                    Input.SetAxis("Horizontal", arg == "left" ? -1f : arg == "right" ? 1f : 0f);
                    break;
                case "key" when arg == "space" || arg == "escape":
                    Input.PressKeyUp(arg == "space" ? KeyCode.Space : KeyCode.Escape);
                    break;
                // Only the arrow word is checked here; Tap reports a wrong carousel name itself.
                case "tap" when arg2 == "left" || arg2 == "right":
                    Tap(arg, arg2);
                    break;
                case "drag" when float.TryParse(arg2, NumberStyles.Float, CultureInfo.InvariantCulture, out number):
                    Drag(arg, number);
                    break;
                // Enum.TryParse also accepts plain numbers, so IsDefined rejects a number that
                // names no member.
                case "rate" when Enum.TryParse(arg, true, out answer) && Enum.IsDefined(answer):
                    if (MobileNativeRateUs.Current == null)
                    {
                        Console.WriteLine("no rate dialog is open");
                    }
                    else
                    {
                        MobileNativeRateUs.Current.Answer(answer);
                    }
                    break;
                case "pause":
                case "resume":
                    FrameLoop.SendPause(command == "pause");
                    break;
                case "show":
                    Show();
                    break;
                case "quit":
                    // False ends the read loop in Main.
                    return false;
                default:
                    Console.WriteLine(help);
                    break;
            }
            return true;
        }

        static GameObject Find(string path)
        {
            // GameObject.Find returns only active objects, so a path to an inactive one reports
            // nothing shown.
            GameObject go = GameObject.Find(path);
            if (go == null || !Shown(go.transform))
            {
                Console.WriteLine("nothing shown is named " + path);
                return null;
            }
            // Shown and Reached give different messages: a faded-out object is not found at all,
            // while one on a leaving screen is found but takes no press.
            return Reached(go, path) ? go : null;
        }

        /// <summary>
        /// Neither t nor any parent has a CanvasGroup that is faded out.
        /// </summary>
        static bool Shown(Transform t)
        {
            // Only an alpha of 0 or less hides; a group partly faded, such as 0.3, still counts as
            // shown.
            return !AnyGroup(t, group => group.alpha <= 0f);
        }

        /// <summary>
        /// As the event system does, a press reaches nothing under a CanvasGroup that blocks no
        /// raycasts, such as a screen that is leaving.
        /// </summary>
        static bool Reached(GameObject go, string name)
        {
            // MenuScreen.Hide clears blocksRaycasts as its fade-out starts, so during that fade a
            // screen is still shown but this rejects presses on it.
            if (AnyGroup(go.transform, group => !group.blocksRaycasts))
            {
                Console.WriteLine(name + " is on a screen that is leaving and takes no presses");
                return false;
            }
            return true;
        }

        static bool AnyGroup(Transform t, Func<CanvasGroup, bool> match)
        {
            // Checks t itself first, then each parent up to the root, and stops at the first
            // match.
            for (; t != null; t = t.parent)
            {
                CanvasGroup group = t.GetComponent<CanvasGroup>();
                if (group != null && match(group))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// A press as the event system gives it: a shown, interactable button runs its onClick, a
        /// toggle flips; then the frame it was handled in runs. Anything else changes nothing.
        /// </summary>
        public static bool Click(string path)
        {
            GameObject go = Find(path);
            if (go == null)
            {
                return false;
            }
            Button button = go.GetComponent<Button>();
            Toggle toggle = go.GetComponent<Toggle>();
            // A Button wins when an object has both components.
            Selectable target = button != null ? button : toggle;
            if (target == null || !target.interactable)
            {
                Console.WriteLine(path + " is not an enabled button or toggle");
                return false;
            }
            if (button != null)
            {
                button.onClick.Invoke();
            }
            else
            {
                // Setting isOn runs the toggle's onValueChanged listeners when the value changes.
                toggle.isOn = !toggle.isOn;
            }
            // The frame runs after the handler, so what the press started is processed before the
            // next command.
            FrameLoop.Step(frame);
            return true;
        }

        /// <summary>
        /// The gaze entering or leaving the shown gaze button.
        /// </summary>
        public static bool Gaze(bool enter)
        {
            // FindObjectOfType returns only an active object, and the first one found if there are
            // several.
            AutoClickButton gaze = UnityEngine.Object.FindObjectOfType<AutoClickButton>();
            if (gaze == null || !Shown(gaze.transform))
            {
                Console.WriteLine("no gaze button is shown");
                return false;
            }
            if (!Reached(gaze.gameObject, gaze.name))
            {
                return false;
            }
            if (enter)
            {
                // No frame runs here, unlike Click; a following "wait" lets time pass after the
                // gaze enters.
                gaze.Active();
            }
            else
            {
                gaze.DeActive();
            }
            return true;
        }

        /// <summary>
        /// The headset's back button, which the VR SDK reports only while the game is in VR.
        /// </summary>
        public static bool Back()
        {
            // Outside VR nothing is sent and false is returned.
            if (!SetToModeVR.Instance().GetIsModeVR())
            {
                Console.WriteLine("no headset in use");
                return false;
            }
            // SendMessage calls OnVRBackButton on every script of that object that defines it.
            SetToModeVR.Instance().SendMessage("OnVRBackButton");
            return true;
        }

        static GameObject Carousel(string name)
        {
            GameObject go = Find(name);
            // A null from Find, which has already printed its message, passes straight through;
            // only a found object with neither carousel component is rejected.
            if (go != null && go.GetComponent<SwipeScrollView>() == null && go.GetComponent<SuggestionScroll>() == null)
            {
                Console.WriteLine(name + " is not a carousel");
                return null;
            }
            return go;
        }

        /// <summary>
        /// A tap on a carousel's arrow: the event trigger's click, pressed and released there.
        /// </summary>
        public static bool Tap(string carousel, string arrow)
        {
            GameObject go = Carousel(carousel);
            if (go != null)
            {
                // The arrow's world position loses z in the Vector2; using it as both position and
                // pressPosition makes a tap with no movement.
                Vector2 point = go.transform.Find(arrow == "left" ? "BtnLeft" : "BtnRight").position;
                go.SendMessage("OnClickThemeBtn", new PointerEventData { position = point, pressPosition = point });
            }
            return go != null;
        }

        /// <summary>
        /// A drag: begin, the panel moved by dx over a frame, end.
        /// </summary>
        public static bool Drag(string carousel, float dx)
        {
            GameObject go = Carousel(carousel);
            if (go != null)
            {
                RectTransform panel = (RectTransform)go.transform.Find("Panel");
                // StartDrag comes before the move and EndDrag after one frame at the new place,
                // e.g. "drag ThemeCarousel -200" shifts the panel's anchored x by -200 for that
                // frame.
                go.SendMessage("StartDrag");
                panel.anchoredPosition += new Vector2(dx, 0f);
                FrameLoop.Step(frame);
                go.SendMessage("EndDrag");
            }
            return go != null;
        }

        /// <summary>
        /// The game's state, then one line for each visible screen or panel with its texts, buttons,
        /// toggles and pictures, then the camera overlays and the music.
        /// </summary>
        static void Show()
        {
            GameManager gm = GameManager.Instance;
            PlayerControl player = GameManager.Player;
            Vector3 at = player.transform.position;
            // localEulerAngles.z lies in 0..360, so rounding can give 360; the modulo folds it,
            // e.g. 359.6 prints as 0°.
            Console.WriteLine($"state {gm.state} | gold {gm.GetGold()} | shields {player.health} | distance {GameManager.LevelManager.TotalDistance:0.0}"
                + $" | speed {player.Speed:0.0} | record {gm.GetRecord():0.0} | credits +{gm.CurrentCredit} (total {gm.CreditRewardsGM})"
                + $" | player at ({at.x:0.0}, {at.y:0.0}), angle {(int)Math.Round(player.transform.parent.localEulerAngles.z) % 360}°");
            // Obstacles ahead are listed only while a run is playing.
            if (gm.state == GameManager.GameState.Playing)
            {
                Console.WriteLine("ahead:" + Ahead(player));
            }
            List<string> items = new List<string>();
            // Items not inside any screen or group are collected here and printed under the
            // scene's name, only when there are any.
            Walk(scene.transform, items);
            if (items.Count > 0)
            {
                Line(scene.name, items);
            }
            Camera camera = Camera.main;
            float blood = camera.GetComponent<FadeBloodScreenOverlay>().strength;
            float white = camera.GetComponent<FlashWhiteScreen>().strength;
            // Each overlay is named only while active, so an all-quiet camera prints "none".
            string overlays = (blood > 0f ? $" blood {blood:0.00}" : "") + (camera.GetComponent<FadingHealth>().enabled ? " grace-blink" : "")
                + (white > 0f ? $" white {white:0.00}" : "") + (camera.GetComponent<MotionBlur>().enabled ? " motion-blur" : "");
            Console.WriteLine("overlays:" + (overlays == "" ? " none" : overlays));
            AudioSource music = UnityEngine.Object.FindObjectOfType<SoundManager>().musicSource;
            Console.WriteLine($"music: {(music.clip == null ? "none" : music.clip.name)} {(music.isPlaying ? "playing" : "not playing")}"
                + $", volume {music.volume:0.00}{(music.mute ? ", muted" : "")}");
        }

        /// <summary>
        /// The obstacles and pickups in the next 150 m of tunnel, nearest first: how far ahead each
        /// begins and the angles of the player's turn at which the player's sphere touches it where it
        /// is now.
        /// </summary>
        static string Ahead(PlayerControl player)
        {
            Vector3 at = player.transform.position;
            Vector3[] around = new Vector3[360];
            // Index i is the turn angle itself: the player's local offset rotated i degrees about
            // the tunnel axis around the parent, comparable to the angle that Show prints.
            for (int angle = 0; angle < 360; angle++)
            {
                around[angle] = player.transform.parent.position + Quaternion.AngleAxis(angle, Vector3.forward) * player.transform.localPosition;
            }
            string ahead = "";
            // Every active BoxCollider in the scene, ordered by its near edge along z.
            foreach (BoxCollider box in UnityEngine.Object.FindObjectsOfType<BoxCollider>().OrderBy(b => b.bounds.min.z))
            {
                Bounds bounds = box.bounds;
                // Skips boxes wholly behind the player or starting over 150 m ahead, e.g. with the
                // player at z 100, a box spanning 240..260 is kept and one from 251 is not.
                if (bounds.max.z < at.z || bounds.min.z > at.z + 150f)
                {
                    continue;
                }
                bool[] meets = new bool[360];
                for (int angle = 0; angle < 360; angle++)
                {
                    Vector3 p = around[angle];
                    // Moving p to the box's mid-depth leaves only the distance across the tunnel
                    // to decide whether the player would touch the box as it passes.
                    p.z = bounds.center.z;
                    // ClosestPoint gives p itself when p is inside the box, so the distance is 0
                    // and counts as a touch.
                    meets[angle] = (bounds.ClosestPoint(p) - p).magnitude <= player.collisionRadius;
                }
                string spans = Spans(meets);
                if (spans != "")
                {
                    // A box the player is already within along z shows 0m.
                    ahead += $" {box.name} {Mathf.Max(0f, bounds.min.z - at.z):0}m {spans};";
                }
            }
            return ahead == "" ? " nothing" : ahead;
        }

        /// <summary>
        /// The runs of angles that are set, each as "from-to°" going up round the circle.
        /// </summary>
        static string Spans(bool[] meets)
        {
            // Starting from an angle that is not set keeps a run that crosses 0° from being split
            // in two.
            int start = Array.IndexOf(meets, false);
            if (start < 0)
            {
                return "all round";
            }
            List<string> spans = new List<string>();
            int from = -1;
            // i runs to 360 so the last angle visited is start itself, which is not set and closes
            // any open run.
            for (int i = 1; i <= 360; i++)
            {
                int angle = (start + i) % 360;
                if (meets[angle] && from < 0)
                {
                    from = angle;
                }
                else if (!meets[angle] && from >= 0)
                {
                    // (angle + 359) % 360 is the previous angle with wrap; e.g. set angles 358,
                    // 359, 0 and 1 with start 2 close at angle 2 and print "358-1°".
                    spans.Add($"{from}-{(angle + 359) % 360}°");
                    from = -1;
                }
            }
            return string.Join(",", spans);
        }

        /// <summary>
        /// Collects what is shown below t. Each part of a MenuSystem and each part with its own
        /// CanvasGroup (a screen, the HUD, the popup, the fader) gets a line of its own, or none while
        /// its alpha is 0. Of a carousel's panel only the item at the centre shows.
        /// </summary>
        static void Walk(Transform t, List<string> items)
        {
            for (int i = 0; i < t.childCount; i++)
            {
                Transform child = t.GetChild(i);
                CanvasGroup group = child.GetComponent<CanvasGroup>();
                // activeSelf skips an inactive child with its whole subtree, as does a group faded
                // to 0.
                if (!child.gameObject.activeSelf || group != null && group.alpha <= 0f)
                {
                    continue;
                }
                if (child.name == "Panel")
                {
                    // The carousel item whose x lies nearest the carousel's own x (t is the
                    // panel's parent) is the one listed.
                    Transform shown = child.GetChild(0);
                    for (int j = 1; j < child.childCount; j++)
                    {
                        if (Mathf.Abs(child.GetChild(j).position.x - t.position.x) < Mathf.Abs(shown.position.x - t.position.x))
                        {
                            shown = child.GetChild(j);
                        }
                    }
                    items.Add(t.name + " at " + Describe(shown));
                    continue;
                }
                // A child gets its own line when it has a CanvasGroup or its parent is a
                // MenuSystem; its items then go to a fresh list, not the caller's.
                bool apart = group != null || t.GetComponent<MenuSystem>() != null;
                List<string> own = apart ? new List<string>() : items;
                string item = Describe(child);
                // A child with its own line lists itself only if it is a button, so a screen's own
                // background picture is left out.
                if (item != null && (!apart || child.GetComponent<Button>() != null))
                {
                    own.Add(item);
                }
                Walk(child, own);
                if (apart)
                {
                    // The alpha is added only mid-fade, e.g. "(0.45)"; the line prints even when
                    // it has no items.
                    Line(t.name + "/" + child.name + (group != null && group.alpha < 1f ? $" ({group.alpha:0.00})" : ""), own);
                }
            }
        }

        static void Line(string name, List<string> items)
        {
            Console.WriteLine($"  {name}: {string.Join("  ", items)}");
        }

        static string Describe(Transform t)
        {
            Text text = t.GetComponent<Text>();
            Toggle toggle = t.GetComponent<Toggle>();
            Button button = t.GetComponent<Button>();
            RawImage raw = t.GetComponent<RawImage>();
            Image image = t.GetComponent<Image>();
            // The first matching component decides the text: Text, then Toggle, Button, RawImage,
            // Image; an empty Text gives null and is left out.
            if (text != null)
            {
                return text.text == "" ? null : $"{t.name} \"{text.text}\"";
            }
            if (toggle != null)
            {
                return $"{t.name}({(toggle.isOn ? "on" : "off")})";
            }
            if (button != null)
            {
                return $"[{t.name}{(button.interactable ? "" : " disabled")}{(image.sprite == null ? "" : " " + image.sprite.name)}]";
            }
            if (raw != null)
            {
                return $"{t.name}={(raw.texture == null ? "none" : raw.texture.name)}";
            }
            if (image != null)
            {
                // fillAmount prints as a percentage only when partly filled, e.g. 0.25 as 25 %;
                // "grey" needs the exact Color.gray that GrayLockShop gives locked pictures.
                return t.name + (image.sprite == null ? "" : "=" + image.sprite.name) + (image.fillAmount < 1f ? $" {image.fillAmount:P0}" : "")
                    + (image.color.Equals(Color.gray) ? " grey" : "");
            }
            return null;
        }
    }
}
