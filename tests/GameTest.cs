using System;
using System.Collections.Generic;
using System.IO;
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

        /// <summary>The main menu's start button, then the control choice's countdown.</summary>
        protected static void StartRun()
        {
            Send("GameManager", "OnStartBtnClick");
            for (int i = 0; i < 30 && Gm.state != GameManager.GameState.Playing; i++)
            {
                Run(0.5f);
            }
            Assert.Equal(GameManager.GameState.Playing, Gm.state);
        }

        /// <summary>What a crash does, then the death screen's delay.</summary>
        protected static void Die()
        {
            GameManager.Player.crashed = true;
            GameManager.OnGameOver();
            Run(2);
        }

        protected static void Send(string obj, string method, object arg = null)
        {
            GameObject target = GameObject.Find(obj);
            Assert.True(target != null, obj + " is not active");
            if (arg == null)
            {
                target.SendMessage(method);
            }
            else
            {
                target.SendMessage(method, arg);
            }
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
