using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Host;
using UnityEngine;
using VelnoLia.TunnelRush;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    /// <summary>
    /// Each test starts the game on a fresh world and an empty save, as the program does, and
    /// fails on any exception the engine logged from the game's code.
    /// </summary>
    public abstract class GameTest : IDisposable
    {
        protected static readonly string PrefsPath = Path.Combine(Path.GetTempPath(), "tunnelrace-tests-" + Environment.ProcessId + ".json");
        protected readonly List<string> Log = new List<string>();
        readonly List<string> errors = new List<string>();

        protected GameTest()
        {
            Environment.SetEnvironmentVariable("PLAYERPREFS_PATH", PrefsPath);
            File.Delete(PrefsPath);
            Application.logMessageReceived += OnLog;
            Start();
        }

        protected static GameManager Gm => GameManager.Instance;

        /// <summary>Starts the game again on what is saved, as a second launch does.</summary>
        protected void Start(Action<string> editSave = null)
        {
            FrameLoop.Reset();
            UnityEngine.Random.InitState(7);
            editSave?.Invoke(PrefsPath);
            PlayerPrefs.Reset();
            GameScene.Build();
            Run(1);
        }

        protected static void Run(float seconds)
        {
            FrameLoop.Run(seconds);
        }

        protected static PlayerControl P => GameManager.Player;

        /// <summary>The main menu's start button, then the control choice's countdown.</summary>
        protected static void StartRun()
        {
            Click("Start");
            for (int i = 0; i < 30 && Gm.state != GameManager.GameState.Playing; i++)
            {
                Run(0.5f);
            }
            Assert.Equal(GameManager.GameState.Playing, Gm.state);
        }

        /// <summary>A press as the player gives it; it must reach a shown, enabled button or toggle.</summary>
        protected static void Click(string path)
        {
            Assert.True(Program.Click(path), path);
        }

        /// <summary>Puts an active T of the tunnel just ahead of the player for one fixed step.</summary>
        protected static void Meet<T>(Func<T, bool> which = null) where T : Component
        {
            T thing = UnityEngine.Object.FindObjectsOfType<T>().First(t => which == null || which(t));
            thing.transform.position = P.transform.position + 2f * Vector3.forward;
            FrameLoop.Step(FrameLoop.FixedStep);
        }

        protected static void Hit()
        {
            Meet<BoxCollider>(b => b.gameObject.CompareTag("Obstacle") && b.name != "Arm");
        }

        /// <summary>An obstacle hit with no shields left, then the death screen's delay.</summary>
        protected static void Crash()
        {
            P.health = 0;
            Hit();
            Assert.Equal(GameManager.GameState.Dead, Gm.state);
            Run(2f);
        }

        protected static bool Shown(string name)
        {
            return GameObject.Find(name) != null;
        }

        protected static string TextOf(string path)
        {
            return GameObject.Find(path).GetComponent<UnityEngine.UI.Text>().text;
        }

        void OnLog(string text, string stack, LogType type)
        {
            Log.Add(text);
            if (type == LogType.Error)
            {
                errors.Add(text);
            }
        }

        public void Dispose()
        {
            Application.logMessageReceived -= OnLog;
            Assert.Empty(errors);
        }
    }
}
