/*
 * Plays whole runs in the game scene through GameTest's helpers, covering loading the save, the
 * tunnel blocks, speed and HUD, pickups, hits and grace time, the death screen and revive choices,
 * pause, leveling through sections, VR mode and records per mode. Most tests start with StartRun,
 * advance time with Run or FrameLoop.Step, and force events with Hit, Crash or Meet. Credits are
 * checked both against a run's distance and through a table that sets the private distance and
 * calls GameManager.OnGameOver directly. Block order within a section is checked without running,
 * by calling StartSection and GenerateBlock until the section reports that it is complete.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Host;
using UnityEngine;
using VelnoLia.TunnelRush;
using Xunit;

namespace Tests
{
    /// <summary>
    /// Start, run, pickups, hits, revive, pause, levels and VR, and the rules they rest on:
    /// credits, revive choices, records per mode, section block order.
    /// </summary>
    public class RunTests : GameTest
    {
        /// <summary>
        /// Writes LevelManager's private zOffset by reflection so that a game over can happen at an
        /// exact distance; if the field is renamed, GetField returns null and SetValue throws.
        /// </summary>
        static void SetDistance(float distance)
        {
            typeof(LevelManager).GetField("zOffset", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(GameManager.LevelManager, distance);
        }

        /// <summary>
        /// Message of the info popup under the given menu; VR tests pass one eye's menu.
        /// </summary>
        static string Popup(string menu = "MenuSystem")
        {
            return TextOf(menu + "/InfoPopup/Message");
        }

        /// <summary>
        /// Name of the clip on the music source, which tells menu music from run music.
        /// </summary>
        static string Music => UnityEngine.Object.FindObjectOfType<SoundManager>().musicSource.clip.name;

        [Fact]
        public void StartLoadsSaveOpensGiftsByDayAndAppliesLooks()
        {
            // 480 on top of the starting 20 gives 500; a first day 2.5 days back opens three
            // gifts.
            Gm.AddGold(480);
            Gm.isUnlockThemes[1] = true;
            Gm.IndexThemeTypeChooseGM = 2;
            Gm.isUnlockObs[2] = true;
            Gm.IndexObstacleChooseGM = 3;
            Gm.IndexSkylightGM = 0;
            Gm.firstDay = DateTime.UtcNow.AddDays(-2.5);
            // Quit saves, then Start loads what was saved.
            FrameLoop.SendQuit();

            Start();

            Assert.True(Shown("MenuSystem/MainMenu"));
            Assert.Equal(GameManager.GameState.InMenus, Gm.state);
            Assert.Equal("500", TextOf("MenuSystem/MainMenu/Gold"));
            Assert.Equal("3", TextOf("MenuSystem/MainMenu/DailyBadge/Count"));
            Assert.Equal(new[] { 1, 1, 1, 0, 0, 0, 0 }, Gm.dailyGiftState.Select(s => (int)s));
            // The looks chosen before the quit apply at load: Skybox Day, Matrix 1 on tunnel
            // renderers and Metal on obstacles.
            Assert.Equal("Skybox Day", RenderSettings.skybox.name);
            MeshRenderer[] shown = UnityEngine.Object.FindObjectsOfType<MeshRenderer>();
            Assert.Contains(shown, r => r.gameObject.CompareTag("Tunnel"));
            Assert.All(shown.Where(r => r.gameObject.CompareTag("Tunnel")), r => Assert.Equal("Matrix 1", r.sharedMaterial.mainTexture.name));
            Assert.All(shown.Where(r => r.gameObject.CompareTag("Obstacle")), r => Assert.Equal("Metal", r.sharedMaterial.mainTexture.name));
            Assert.Equal("IntroLoop", Music);
            Assert.NotNull(UnityEngine.Object.FindObjectOfType<DataManager>());
        }

        [Fact]
        public void RunBuildsTunnelRampsSpeedSteersAndShowsProgress()
        {
            StartRun();
            Transform active = GameManager.LevelManager.sectionsNormal[1].transform.Find("ActiveBlocks");
            // Sorted z values of the second section's active blocks must span at least 400 and sit
            // 50 apart; Zip pairs each value with the one before it.
            float[] z = Enumerable.Range(0, active.childCount).Select(i => active.GetChild(i).position.z).OrderBy(v => v).ToArray();
            Assert.True(z.Last() - z.First() >= 400f);
            Assert.All(z.Skip(1).Zip(z, (b, a) => b - a), gap => Assert.Equal(50f, gap, 0.1f));
            float early = P.Speed;

            // Steering turns the player's parent around z.
            Input.SetAxis("Horizontal", 1f);
            Run(0.5f);
            Assert.NotEqual(0f, P.transform.parent.localEulerAngles.z);
            Input.SetAxis("Horizontal", 0f);
            Run(8f);

            Assert.True(P.Speed > early + 10f, "speed " + early + " -> " + P.Speed);
            float distance = GameManager.LevelManager.TotalDistance;
            Assert.True(distance > 300f);
            // The HUD shows distance with "m" and speed with "m/s", and once the unit is removed
            // the numbers must match within 2 and 1.
            Assert.Equal(distance, float.Parse(TextOf("MenuSystem/HUD/DistancePanel/Distance").TrimEnd('m')), 2f);
            Assert.Equal(P.Speed, float.Parse(TextOf("MenuSystem/HUD/SpeedPanel/Speed").Replace("m/s", "")), 1f);
            // The bar fills by distance over 21300, e.g. 426 units gives 0.02.
            Assert.Equal(distance / 21300f, Gm.progressBar.progressBar.fillAmount, 0.001f);
            Assert.Equal(distance, GameManager.RecordDistanceNormal, 2f);
        }

        [Fact]
        public void PickupsGiveGoldShieldUpToThreeBoostAndSlow()
        {
            StartRun();
            // One coin adds 1 to the starting 20.
            Meet<ItemMoney>();
            Assert.Equal(21, Gm.GetGold());
            Assert.Equal("21", TextOf("MenuSystem/HUD/MoneyPanel/Money"));

            // A shield at health 2 gives 3 and a popup; at 3 another one leaves health at 3.
            P.health = 2;
            Run(0.3f);
            Meet<ItemHealth>();
            Assert.Equal(3, P.health);
            Assert.Equal("3", TextOf("MenuSystem/HUD/ShieldPanel/Shield"));
            Assert.Equal("You got 1 shield", Popup());
            Run(10f);
            P.health = 3;
            Meet<ItemHealth>();
            Assert.Equal(3, P.health);

            Run(0.3f);
            // A boost raises baseSpeed above 95 and makes the player invincible, and both end
            // within 5.5 seconds of the pickup.
            Meet<ItemBoost>();
            Run(1.5f);
            Assert.Equal("Boost Speed 4", Popup());
            Assert.True(P.baseSpeed > 95f && P.isInvincible);
            Run(4f);
            Assert.False(P.isInvincible);

            // A slow drops baseSpeed below 45, and the popup has faded out to alpha 0 within 4.5
            // seconds.
            Meet<ItemSlow>();
            Run(1.5f);
            Assert.Equal("Slow Speed 3", Popup());
            Assert.True(P.baseSpeed < 45f);
            Run(3f);
            Assert.Equal(0f, Gm.menuSystem.infoPopup.GetComponent<CanvasGroup>().alpha);

            // A boost keeps the player invincible 4 seconds after it is taken.
            Meet<ItemBoost>();
            Run(4f);
            Assert.True(P.isInvincible);
        }

        [Fact]
        public void HitsCostShieldsWithGraceThenCrashPaysCreditsAndShowsDeathScreen()
        {
            StartRun();
            GameObject camera = P.PlayerCamera;
            // The first hit costs a shield and turns on the flash, blood overlay and fading
            // effects; a second hit at once costs nothing, and 2.1 seconds later the fading effect
            // is off.
            Hit();
            Assert.Equal(2, P.health);
            Assert.Equal("2", TextOf("MenuSystem/HUD/ShieldPanel/Shield"));
            Assert.True(GameObject.Find("MenuSystem/Flash").GetComponent<CanvasGroup>().alpha > 0.5f);
            Assert.True(camera.GetComponent<FadingHealth>().enabled && camera.GetComponent<FadeBloodScreenOverlay>().enabled);
            Hit();
            Assert.Equal(2, P.health);
            Run(2.1f);
            Assert.False(camera.GetComponent<FadingHealth>().enabled);
            // Hits 2.1 seconds apart bring health to 0, and the next hit crashes the player.
            Hit();
            Run(2.1f);
            Hit();
            Assert.Equal(0, P.health);
            Run(2.1f);

            float distance = GameManager.LevelManager.TotalDistance;
            Hit();
            Assert.True(P.crashed);
            Assert.Equal(0f, P.Speed);
            Assert.Equal(GameManager.GameState.Dead, Gm.state);
            // Credits: distance truncated to an int, divided by 2000, times 50, truncated; e.g.
            // 1999 gives 49. This linear form agrees with the credit table below only for short
            // runs like this one.
            int expected = (int)(50 * ((float)(int)distance / 2000));
            Assert.Equal(expected, Gm.CurrentCredit);
            Assert.Equal(expected, Gm.CreditRewardsGM);
            Assert.True(expected > 0);

            Run(2f);
            Assert.True(Shown("MenuSystem/RestartMenu"));
            // The first death shows every choice except RestartLast, offers the revive through a
            // video, and hides the HUD.
            foreach (string button in new[] { "Revive", "Continue", "ReviveType", "Restart", "Home" })
            {
                Assert.True(Shown("MenuSystem/RestartMenu/" + button), button);
            }
            Assert.False(Shown("MenuSystem/RestartMenu/RestartLast"));
            Assert.Equal("VideoAds", Gm.reviveTyoeImg.texture.name);
            Assert.Equal(0f, GameObject.Find("MenuSystem/HUD").GetComponent<CanvasGroup>().alpha);
        }

        [Fact]
        public void ReviveRestartHomeThenSuggestionAndTutorial()
        {
            StartRun();
            Crash();
            // Revive resumes the same run with the HUD back.
            Click("Revive");
            Run(1f);
            Assert.Equal(GameManager.GameState.Playing, Gm.state);
            Assert.False(P.crashed);
            Assert.False(Shown("MenuSystem/RestartMenu"));
            Assert.Equal(1f, GameObject.Find("MenuSystem/HUD").GetComponent<CanvasGroup>().alpha);

            Run(1.5f);
            Crash();
            // RestartLast begins a new run from the start with 3 shields and reviveTime at 2.
            Click("RestartLast");
            Run(1.5f);
            Assert.Equal(GameManager.GameState.Playing, Gm.state);
            Assert.Equal(3, P.health);
            Assert.Equal(2, Gm.reviveTime);
            Assert.True(GameManager.LevelManager.TotalDistance < 60f);

            Crash();
            // The first Home after a game over goes to the suggestion menu; Skip then shows the
            // main menu with the tutorial at step 1 and clears isFirstGameOver.
            Click("RestartMenu/Home");
            Run(2.5f);
            Assert.True(Shown("MenuSystem/SuggestionMenu"));
            Assert.False(Shown("MenuSystem/MainMenu"));
            Assert.Equal(GameManager.GameState.InMenus, Gm.state);

            Click("Skip");
            Run(1f);
            Assert.True(Shown("MenuSystem/MainMenu"));
            Assert.True(Shown("MenuSystem/TutorialPanel/Step1"));
            Assert.False(Gm.isFirstGameOver);
            // Three taps close the tutorial, and StartTutorial opens it again at step 1.
            for (int i = 0; i < 3; i++)
            {
                Click("TutorialPanel");
            }
            Assert.False(Shown("MenuSystem/TutorialPanel"));
            Gm.StartTutorial();
            Assert.True(Shown("MenuSystem/TutorialPanel/Step1"));
        }

        [Fact]
        public void PauseAndResumeByKeysAndButtonsThenBackToMainMenu()
        {
            StartRun();
            // Space on key-up pauses: time scale 0, distance frozen and music stopped.
            Input.PressKeyUp(KeyCode.Space);
            Run(0.6f);
            Assert.Equal(GameManager.GameState.Paused, Gm.state);
            Assert.Equal(0f, Time.timeScale);
            Assert.True(Shown("MenuSystem/PauseMenu"));
            float distance = GameManager.LevelManager.TotalDistance;
            Run(1f);
            Assert.Equal(distance, GameManager.LevelManager.TotalDistance);
            Assert.False(UnityEngine.Object.FindObjectOfType<SoundManager>().musicSource.isPlaying);

            Click("PauseMenu/Resume");
            Run(0.5f);
            Assert.Equal(GameManager.GameState.Playing, Gm.state);
            Assert.False(Shown("MenuSystem/PauseMenu"));
            Assert.True(GameManager.LevelManager.TotalDistance > distance);
            Assert.True(UnityEngine.Object.FindObjectOfType<SoundManager>().musicSource.isPlaying);

            // Escape and the HUD Pause button pause as well.
            Input.PressKeyUp(KeyCode.Escape);
            Run(0.5f);
            Assert.Equal(GameManager.GameState.Paused, Gm.state);
            Click("PauseMenu/Resume");
            Run(0.5f);
            Click("HUD/Pause");
            Run(0.5f);
            Assert.Equal(GameManager.GameState.Paused, Gm.state);
            Assert.True(Shown("MenuSystem/PauseMenu"));

            // Home from pause sets time scale back to 1 and plays the menu music.
            Click("PauseMenu/Home");
            Run(2.5f);
            Assert.Equal(GameManager.GameState.InMenus, Gm.state);
            Assert.Equal(1f, Time.timeScale);
            Assert.True(Shown("MenuSystem/MainMenu"));
            Assert.False(Shown("MenuSystem/PauseMenu"));
            Assert.Equal("IntroLoop", Music);
        }

        [Fact]
        public void SectionsLevelUpGrantExTrialAtSevenAndWinAtEight()
        {
            // Sections shortened to length 5 let eight pass inside the 6000-frame cap, and 99
            // shields keep the player alive.
            foreach (LevelSection section in GameManager.LevelManager.sectionsNormal)
            {
                section.sectionLength = 5f;
            }
            StartRun();
            P.health = 99;
            List<string> messages = new List<string>();
            float winAt = 0f;
            for (int frame = 0; frame < 6000 && !Gm.isWin; frame++)
            {
                FrameLoop.Step(1f / 60f);
                // Records one popup per new section; a boost is taken when section 7 begins.
                if (Gm.sectionCount > messages.Count)
                {
                    messages.Add(Popup());
                    winAt = GameManager.LevelManager.TotalDistance;
                    if (Gm.sectionCount == 7)
                    {
                        Meet<ItemBoost>();
                    }
                }
            }
            // Six "Level Up" messages, then "Unlock Ex Trial" at section 7, which gives 5 trials.
            Assert.Equal(Enumerable.Repeat("Level Up", 6).Append("Unlock Ex Trial"), messages.Take(7));
            Assert.Equal(8, Gm.sectionCount);
            Assert.Equal(5, Gm.exTrialCount);
            Assert.False(Gm.isFirstTimeEx);
            // The win at section 8 sets the state to Dead with the player invincible, and the
            // record is within 3 units before the distance where the last section began.
            Assert.True(Gm.isWin && P.isInvincible);
            Assert.Equal(GameManager.GameState.Dead, Gm.state);
            Assert.InRange(GameManager.RecordDistanceNormal, winAt - 3f, winAt);

            // 5.5 seconds later the end screen is shown instead of the death screen, baseSpeed is
            // about 20 and the menu music plays.
            Run(5.5f);
            Assert.True(Shown("MenuSystem/EndGame"));
            Assert.False(Shown("MenuSystem/RestartMenu"));
            Assert.Equal(20f, P.baseSpeed, 0.5f);
            Assert.True(P.isInvincible);
            Assert.Equal("IntroLoop", Music);
        }

        [Fact]
        public void VrModeSwitchesObjectSetsShowsMenusInBothEyesAndComesBack()
        {
            // VrOff turns VR on and swaps the button to VrOn.
            Click("VrOff");
            Assert.True(Gm.isVR);
            Assert.True(Shown("MenuSystem/MainMenu/VrOn"));
            Assert.False(Shown("MenuSystem/MainMenu/VrOff"));

            Click("Start");
            // Starting in VR shows VRInfo first with the VR camera as main; play begins after a
            // few seconds, with the popup in both eye menus.
            Run(2f);
            Assert.True(Shown("MenuSystemVR/VRInfo"));
            Assert.False(Shown("MenuSystem"));
            Assert.Same(P.PlayerVRCamera, Camera.main.gameObject);
            Run(4.5f);
            Assert.Equal(GameManager.GameState.Playing, Gm.state);
            Assert.False(Shown("MenuSystemVR/VRInfo"));
            Assert.Equal("VR Mode", Popup("MenuSystemVR/MenuLeft"));
            Assert.Equal("VR Mode", Popup("MenuSystemVR/MenuRight"));

            Input.PressKeyUp(KeyCode.Space);
            Run(0.5f);
            Assert.True(Shown("MenuSystemVR/MenuLeft/PauseMenu") && Shown("MenuSystemVR/MenuRight/PauseMenu"));

            // Back returns true, leaves VR for the main menu with the normal camera, and logs an
            // interstitial.
            Assert.True(Program.Back());
            Run(2f);
            Assert.Equal(GameManager.GameState.InMenus, Gm.state);
            Assert.False(Shown("MenuSystemVR"));
            Assert.True(Shown("MenuSystem/MainMenu"));
            Assert.Same(P.PlayerCamera, Camera.main.gameObject);
            Assert.Contains("Interstitial shown", Log);
        }

        [Fact]
        public void CreditsGrowWithEach2000Block()
        {
            StartRun();
            int total = 0;
            // Each row sets a distance and calls OnGameOver; CurrentCredit is that game's credit,
            // and CreditRewardsGM adds them all up to 3731. Credit grows faster past 4000: 4000
            // gives 150 but 5000 gives 225.
            foreach ((float distance, int credits) in new[] { (0f, 0), (1999f, 49), (2000f, 50), (2001f, 50), (3000f, 100), (4000f, 150), (5000f, 225), (21300f, 3107) })
            {
                SetDistance(distance);
                GameManager.OnGameOver();
                Assert.Equal(credits, Gm.CurrentCredit);
                total += credits;
            }
            Assert.Equal(total, Gm.CreditRewardsGM);
        }

        /// <summary>The death screen's revive button, which costs the given gold, then the next crash.</summary>
        static void ReviveThenCrash(int cost)
        {
            Assert.True(Shown("MenuSystem/RestartMenu/Revive"));
            int gold = Gm.GetGold();
            Click("Revive");
            Assert.False(Program.Click("Revive"));
            Assert.Equal(GameManager.GameState.Playing, Gm.state);
            Assert.Equal(gold - cost, Gm.GetGold());
            Run(2.5f);
            Crash();
        }

        [Fact]
        public void ReviveChoicesFollowRevivesLeftProVideoAndGold()
        {
            StartRun();
            Crash();
            // The first revive is free through a video; after it the revive is paid in gold, and
            // the 20 starting gold is not enough, so the click is refused and the player stays
            // dead.
            Assert.Equal("VideoAds", Gm.reviveTyoeImg.texture.name);
            ReviveThenCrash(0);
            Assert.Equal("Gold", Gm.reviveTyoeImg.texture.name);
            Assert.True(Shown("MenuSystem/RestartMenu/RestartLast") && Shown("MenuSystem/RestartMenu/HomeLast"));
            int gold = Gm.GetGold();
            Assert.False(Program.Click("Revive"));
            Assert.Equal((gold, GameManager.GameState.Dead), (Gm.GetGold(), Gm.state));

            Gm.AddGold(480);
            Click("RestartLast");
            Run(1.5f);
            // As pro there is no revive type icon and the first revive is free; the next costs 150
            // gold, after which Revive is gone and only RestartLast remains.
            Gm.isPro = true;
            Crash();
            Assert.False(Shown("MenuSystem/RestartMenu/ReviveType"));
            ReviveThenCrash(0);
            Assert.Equal("Gold", Gm.reviveTyoeImg.texture.name);
            ReviveThenCrash(150);
            Assert.False(Shown("MenuSystem/RestartMenu/Revive"));
            Assert.True(Shown("MenuSystem/RestartMenu/RestartLast"));
        }

        [Fact]
        public void RecordsAreKeptPerMode()
        {
            // A first normal record shows no NEW RECORD popup and leaves the Ex record at 0.
            Gm.isFirstGameOver = false;
            Gm.isUnlockExMode = true;
            StartRun();
            Run(2f);
            Crash();
            float normal = GameManager.RecordDistanceNormal;
            Assert.Equal(GameManager.LevelManager.TotalDistance, normal);
            Assert.Equal(0f, GameManager.RecordDistanceEx);
            Assert.NotEqual("NEW RECORD!", Popup());

            Click("RestartMenu/Home");
            Run(2.5f);
            // ExModeOff switches runs to the Ex sections; an immediate crash gives an Ex record
            // below the normal one, which GetRecord then returns.
            Click("ExModeOff");
            StartRun();
            Assert.Same(GameManager.LevelManager.sectionsEx, GameManager.LevelManager.GetSections());
            Crash();
            float ex = GameManager.RecordDistanceEx;
            Assert.True(ex > 0f && ex < normal, ex + " " + normal);
            Assert.Equal(normal, GameManager.RecordDistanceNormal);
            Assert.Equal(ex, Gm.GetRecord());

            Click("RestartMenu/Home");
            Run(2.5f);
            // Back in normal mode, passing the normal record shows NEW RECORD and moves only the
            // normal record.
            Click("ExModeOn");
            StartRun();
            Assert.Equal(normal, GameManager.RecordDistanceNormal);
            while (GameManager.LevelManager.TotalDistance <= normal)
            {
                Run(0.1f);
            }
            Run(0.2f);
            Assert.Equal("NEW RECORD!", Popup());
            Assert.Equal(GameManager.LevelManager.TotalDistance, GameManager.RecordDistanceNormal, 2f);
            Assert.Equal(ex, GameManager.RecordDistanceEx);
        }

        [Fact]
        public void SectionPutsFirstAndLastBlocksAroundRandomOnesAndCompletes()
        {
            // Runs a section from StartSection until it reports that it is complete and collects
            // block names without "(Clone)".
            List<string> Build(LevelSection section)
            {
                List<string> names = new List<string>();
                section.StartSection();
                while (!section.IsSectionCompleted())
                {
                    names.Add(section.GenerateBlock(5000f).name.Replace("(Clone)", ""));
                }
                return names;
            }
            string[] random = { "Coins", "Pillar", "Slab", "Spinner", "Items" };

            // Section 4 gives 54 blocks: GoOutside, 52 random ones, then BackInside; seven
            // distinct names mean all five random kinds appeared. Starting it again begins with
            // GoOutside again.
            List<string> both = Build(GameManager.LevelManager.sectionsNormal[4]);
            Assert.Equal(54, both.Count);
            Assert.Equal("GoOutside", both.First());
            Assert.Equal("BackInside", both.Last());
            Assert.All(both.Skip(1).Take(52), n => Assert.Contains(n, random));
            Assert.Equal(7, both.Distinct().Count());
            Assert.Equal("GoOutside", Build(GameManager.LevelManager.sectionsNormal[4]).First());

            // Section 1 gives 52 random blocks and then SectionEnd, six distinct names.
            List<string> last = Build(GameManager.LevelManager.sectionsNormal[1]);
            Assert.Equal(53, last.Count);
            Assert.Equal("SectionEnd", last.Last());
            Assert.All(last.Take(52), n => Assert.Contains(n, random));
            Assert.Equal(6, last.Distinct().Count());
        }
    }
}
