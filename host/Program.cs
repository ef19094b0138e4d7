using System;
using System.Collections.Generic;
using System.Globalization;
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
        const float frame = 1f / 60f;

        const string help = @"commands:
  wait S                  run S seconds of frames
  send OBJECT METHOD [ARG] what a button, toggle or event trigger does (OBJECT may be a path A/B), e.g.
                          send GameManager OnStartBtnClick, send SettingMenu UnlockThemesClick 2, send ThemeToggle3 ToogleClick
  steer left|right|off    hold the Horizontal axis
  key space|escape        release a key
  tap CAROUSEL left|right tap an arrow of ThemeCarousel, ThemeCarouselNormal or SuggestionCarousel
  drag CAROUSEL DX        drag a carousel's panel by DX
  rate RATED|REMIND|DECLINED  answer the open rate dialog
  pause, resume           the application is paused or resumed
  show                    print the screen in text
  quit, help";

        static GameObject scene;

        public static void Main()
        {
            scene = GameScene.Build();
            FrameLoop.Step(frame);
            string line;
            while ((line = Console.ReadLine()) != null && Run(line.Split(' ', StringSplitOptions.RemoveEmptyEntries)))
            {
            }
            FrameLoop.SendQuit();
        }

        static bool Run(string[] words)
        {
            string command = words.Length > 0 ? words[0] : "";
            string arg = words.Length > 1 ? words[1] : "";
            switch (command)
            {
                case "":
                    break;
                case "wait":
                    FrameLoop.Run(float.Parse(arg, CultureInfo.InvariantCulture), frame);
                    break;
                case "send":
                    Find(arg)?.SendMessage(words[2], words.Length > 3 ? Parse(words[3]) : null);
                    break;
                case "steer":
                    Input.SetAxis("Horizontal", arg == "left" ? -1f : arg == "right" ? 1f : 0f);
                    break;
                case "key":
                    Input.PressKeyUp(arg == "space" ? KeyCode.Space : KeyCode.Escape);
                    break;
                case "tap":
                    Tap(arg, words[2]);
                    break;
                case "drag":
                    Drag(arg, float.Parse(words[2], CultureInfo.InvariantCulture));
                    break;
                case "rate":
                    MobileNativeRateUs.Current?.Answer(Enum.Parse<MNDialogResult>(arg, true));
                    break;
                case "pause":
                case "resume":
                    FrameLoop.SendPause(command == "pause");
                    break;
                case "show":
                    Show();
                    break;
                case "quit":
                    return false;
                default:
                    Console.WriteLine(help);
                    break;
            }
            return true;
        }

        static GameObject Find(string path)
        {
            GameObject go = GameObject.Find(path);
            if (go == null)
            {
                Console.WriteLine("no active object " + path);
            }
            return go;
        }

        static object Parse(string word)
        {
            return int.TryParse(word, out int i) ? i
                : float.TryParse(word, NumberStyles.Float, CultureInfo.InvariantCulture, out float f) ? f
                : bool.TryParse(word, out bool b) ? b : (object)word;
        }

        /// <summary>
        /// A tap on a carousel's arrow: the event trigger's click, pressed and released there.
        /// </summary>
        static void Tap(string carousel, string arrow)
        {
            GameObject go = Find(carousel);
            if (go != null)
            {
                Vector2 point = go.transform.Find(arrow == "left" ? "BtnLeft" : "BtnRight").position;
                go.SendMessage("OnClickThemeBtn", new PointerEventData { position = point, pressPosition = point });
            }
        }

        /// <summary>
        /// A drag: begin, the panel moved by dx over a frame, end.
        /// </summary>
        static void Drag(string carousel, float dx)
        {
            GameObject go = Find(carousel);
            if (go != null)
            {
                RectTransform panel = (RectTransform)go.transform.Find("Panel");
                go.SendMessage("StartDrag");
                panel.anchoredPosition += new Vector2(dx, 0f);
                FrameLoop.Step(frame);
                go.SendMessage("EndDrag");
            }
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
            Console.WriteLine($"state {gm.state} | gold {gm.GetGold()} | shields {player.health} | distance {GameManager.LevelManager.TotalDistance:0.0}"
                + $" | speed {player.Speed:0.0} | record {gm.GetRecord():0.0} | credits +{gm.CurrentCredit} (total {gm.CreditRewardsGM})"
                + $" | player at ({at.x:0.0}, {at.y:0.0})");
            List<string> items = new List<string>();
            Walk(scene.transform, items);
            if (items.Count > 0)
            {
                Line(scene.name, items);
            }
            Camera camera = Camera.main;
            float blood = camera.GetComponent<FadeBloodScreenOverlay>().strength;
            float white = camera.GetComponent<FlashWhiteScreen>().strength;
            string overlays = (blood > 0f ? $" blood {blood:0.00}" : "") + (camera.GetComponent<FadingHealth>().enabled ? " grace-blink" : "")
                + (white > 0f ? $" white {white:0.00}" : "") + (camera.GetComponent<MotionBlur>().enabled ? " motion-blur" : "");
            Console.WriteLine("overlays:" + (overlays == "" ? " none" : overlays));
            AudioSource music = UnityEngine.Object.FindObjectOfType<SoundManager>().musicSource;
            Console.WriteLine($"music: {(music.clip == null ? "none" : music.clip.name)} {(music.isPlaying ? "playing" : "not playing")}"
                + $", volume {music.volume:0.00}{(music.mute ? ", muted" : "")}");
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
                if (!child.gameObject.activeSelf || group != null && group.alpha <= 0f)
                {
                    continue;
                }
                if (child.name == "Panel")
                {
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
                bool apart = group != null || t.GetComponent<MenuSystem>() != null;
                List<string> own = apart ? new List<string>() : items;
                string item = Describe(child);
                if (item != null && !apart)
                {
                    own.Add(item);
                }
                Walk(child, own);
                if (apart)
                {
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
                return t.name + (image.sprite == null ? "" : "=" + image.sprite.name) + (image.fillAmount < 1f ? $" {image.fillAmount:P0}" : "")
                    + (image.color.Equals(Color.gray) ? " grey" : "");
            }
            return null;
        }
    }
}
