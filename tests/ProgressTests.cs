/*
 * Drives the running game scene through GameTest's helpers: each test clicks named objects,
 * advances time with Run or FrameLoop.Step, then checks UI text, sprites, log lines and
 * GameManager fields. Persistence is checked by calling Start again, sometimes with an EditSave
 * action that rewrites the saved Data JSON, so that upgrades of old saves and day-based gift rules
 * can be driven from hand-made saves. FrameLoop.SendPause and SendQuit trigger the pause and quit
 * paths, after which saved values and pending reminders are checked. Tests that change
 * Time.timeScale set it back to 1 before they end.
 */
using System;
using System.IO;
using System.Linq;
using System.Text.Json.Nodes;
using DustinHorne.Json.Examples;
using Host;
using SA.Common.Models;
using UnityEngine;
using UnityEngine.UI;
using VelnoLia;
using VelnoLia.SimpleTween;
using VelnoLia.TunnelRush;
using Xunit;

namespace Tests
{
    /// <summary>
    /// Gifts, teleport, sound, saving, analytics, rating and sharing, the small behaviours and the
    /// JSON sample, then the save, gift-day and tween rules they rest on. The auto-click gaze
    /// button is pressed in ShopTests' credits store test, on two VR deaths.
    /// </summary>
    public class ProgressTests : GameTest
    {
        /// <summary>Edits the game's saved Data JSON inside the PlayerPrefs file.</summary>
        static Action<string> EditSave(Action<JsonObject> edit)
        {
            // The returned action is handed the PlayerPrefs file path, and Start takes it as a
            // hook, so a test can change the stored save between two starts of the game.
            return path =>
            {
                JsonNode prefs = JsonNode.Parse(File.ReadAllText(path));
                // The prefs file is JSON with a strings object, and its Data entry is itself a
                // JSON string, so it is parsed a second time to get an object that can be edited.
                JsonObject data = JsonNode.Parse((string)prefs["strings"]["Data"]).AsObject();
                edit(data);
                // Data is written back as a string, not as a nested object, so that it keeps the
                // layout the loader reads.
                prefs["strings"]["Data"] = data.ToJsonString();
                File.WriteAllText(path, prefs.ToJsonString());
            };
        }

        /// <summary>
        /// Gives the name of the sprite on the Image at the given scene path, which tells gift and
        /// sound button states apart; GameObject.Find returns null for a missing or inactive
        /// object, and this then throws.
        /// </summary>
        static string Sprite(string path)
        {
            return GameObject.Find(path).GetComponent<Image>().sprite.name;
        }

        /// <summary>
        /// Counts reminders that are scheduled but not yet delivered; the save tests expect one
        /// after a pause or quit and none after a resume.
        /// </summary>
        static int Pending => UM_NotificationController.Instance.pending.Count;

        [Fact]
        public void DailyGiftIsCollectedAndDoubledByVideo()
        {
            // A fresh game starts with one gift ready, so the badge reads 1.
            Assert.Equal("1", TextOf("MainMenu/DailyBadge/Count"));
            Click("Shop");
            Run(0.8f);
            // Once the settings menu has been open for a while, its daily image blinks; after the
            // menu is exited the blinking must stop, so for 30 frames the active flag has to stay
            // as it was when the menu closed.
            GameObject blink = UnityEngine.Object.FindObjectOfType<SettingMenu>().dailyImgAnim;
            bool blinking = blink.activeSelf;
            Click("SettingMenu/Exit");
            for (int i = 0; i < 30; i++)
            {
                Run(1f / 60f);
                Assert.Equal(blinking, blink.activeSelf);
            }
            Click("Shop");
            Run(1);
            Assert.Equal("1", TextOf("SettingMenu/DailyBadge/Count"));
            Click("SettingMenu/DailyGift");
            Run(1);
            // On day one only the first gift is ready and the second is still locked.
            Assert.Equal("GiftReady", Sprite("DailyGiftMenu/Gift0"));
            Assert.Equal("GiftLocked", Sprite("DailyGiftMenu/Gift1"));

            Click("Gift0");
            // The player starts with 20 gold, so collecting the first gift adds 10 and Double adds
            // another 10, for 40.
            Assert.Equal(30, Gm.GetGold());
            Assert.Equal("GiftCollected", Sprite("DailyGiftMenu/Gift0"));
            Assert.True(Shown("DailyGiftMenu/Double"));
            Click("Double");
            Assert.Equal(40, Gm.GetGold());
            Assert.False(Shown("DailyGiftMenu/Double"));
            // A second Program.Click on the collected gift reports false and leaves the gold at
            // 40.
            Assert.False(Program.Click("Gift0"));
            Assert.Equal(40, Gm.GetGold());

            Click("DailyGiftMenu/Back");
            Run(1);
            // With the only ready gift claimed, the badge is hidden in both menus.
            Assert.False(Shown("SettingMenu/DailyBadge"));
            Click("SettingMenu/Exit");
            Run(1);
            Assert.Equal("40", TextOf("MainMenu/Gold"));
            Assert.False(Shown("MainMenu/DailyBadge"));
        }

        [Fact]
        public void TeleportUnlocksPast10000AndCosts200()
        {
            StartRun();
            Assert.False(Shown("Teleport"));
            // At time scale 50 the run reaches 10000 quickly; invincibility and double speed are
            // set again on every step so the player neither crashes nor slows down before the
            // unlock.
            Time.timeScale = 50f;
            while (GameManager.LevelManager.TotalDistance <= 10000f)
            {
                P.isInvincible = true;
                P.SpeedMultiplier = 2f;
                Run(0.05f);
            }
            // One more step after crossing 10000 lets the unlock and its popup happen.
            Run(0.05f);
            Assert.True(Gm.isTeleport);
            Assert.Equal("Unlock Teleport", TextOf("MenuSystem/InfoPopup/Message"));
            Time.timeScale = 1f;
            // Quitting and starting again shows that the unlock was saved.
            FrameLoop.SendQuit();
            Start();

            Assert.True(Gm.isTeleport);
            // Sets gold to exactly 201, so one teleport at 200 leaves 1.
            Gm.AddGold(201 - Gm.GetGold());
            StartRun();
            Assert.True(Shown("Teleport"));
            // The button is offered only for a short time after a run starts, and after 5.2
            // seconds it is gone.
            Run(5.2f);
            Assert.False(Shown("Teleport"));

            Click("HUD/Pause");
            Click("PauseMenu/Restart");
            Run(1);
            Click("Teleport");
            Assert.Equal(1, Gm.GetGold());
            Assert.False(Shown("Teleport"));
            Run(1);
            Assert.StartsWith("Teleport", TextOf("MenuSystem/InfoPopup/Message"));
            // After teleporting, the player runs at more than 200 speed.
            Assert.True(P.Speed > 200f);

            // 1 plus 199 gives 200 gold, and the button stays hidden; one more gold, 201, shows it
            // again, so more than 200 is needed.
            Gm.AddGold(199);
            Click("HUD/Pause");
            Click("PauseMenu/Restart");
            Run(1);
            Assert.False(Shown("Teleport"));

            Gm.AddGold(1);
            Click("HUD/Pause");
            Click("PauseMenu/Restart");
            Run(1);
            // Taking a boost before the teleport leaves the player invincible 5.5 seconds later.
            Meet<ItemBoost>();
            Click("Teleport");
            Run(5.5f);
            Assert.True(P.isInvincible);
        }

        [Fact]
        public void SoundChoiceIsKeptAcrossRuns()
        {
            // The first click turns the sound off; the choice must survive a restart in both
            // directions, both in the sprite and in the music mute.
            Click("Sound");
            Assert.Equal("SoundOff", Sprite("MainMenu/Sound"));
            Start();
            Assert.Equal("SoundOff", Sprite("MainMenu/Sound"));
            Assert.True(UnityEngine.Object.FindObjectOfType<SoundManager>().musicSource.mute);
            Click("Sound");
            Start();
            Assert.Equal("SoundOn", Sprite("MainMenu/Sound"));
            Assert.False(UnityEngine.Object.FindObjectOfType<SoundManager>().musicSource.mute);
        }

        [Fact]
        public void ProgressIsSavedOnPauseAndQuitAndRemindersFollow()
        {
            // 20 starting gold plus 100 shows 120 after the restart, because the pause already
            // saved it.
            Gm.AddGold(100);
            // A pause schedules one reminder and a resume removes it.
            FrameLoop.SendPause(true);
            Assert.Equal(1, Pending);
            FrameLoop.SendPause(false);
            Assert.Equal(0, Pending);
            Start();
            Assert.Equal("120", TextOf("MainMenu/Gold"));

            Gm.AddGold(50);
            // Quitting also saves and leaves one reminder pending.
            FrameLoop.SendQuit();
            Assert.Equal(1, Pending);
            Start();
            Assert.Equal(170, Gm.GetGold());
            Assert.Equal("170", TextOf("MainMenu/Gold"));
        }

        [Fact]
        public void AnalyticsAreSentAsFacebookAppEvents()
        {
            // Two clicks are reported as one SoundClick event with value 2 by the time the app
            // pauses.
            Click("Sound");
            Click("Sound");
            StartRun();
            Run(2);
            FrameLoop.SendPause(true);
            Assert.Contains("FB: app event SoundClick = 2", Log);
            Assert.Contains("FB: app event ObsChoose0 = 1", Log);
            // Substring(31) skips the 31-character prefix up to and including "= ", and the rest
            // is parsed with the invariant culture; the reported play time must be at least the 2
            // seconds that were run.
            Assert.Contains(Log, l => l.StartsWith("FB: app event PlayTimeNormal = ") && float.Parse(l.Substring(31), System.Globalization.CultureInfo.InvariantCulture) >= 2f);
            // Resuming must not send the events again, so the number of event lines stays the
            // same.
            int sent = Log.Count(l => l.StartsWith("FB: app event"));
            FrameLoop.SendPause(false);
            Assert.Equal(sent, Log.Count(l => l.StartsWith("FB: app event")));
        }

        [Fact]
        public void RatePromptShareMoreGamesAndRateButton()
        {
            // OpenURL output is checked on Console rather than in Log, so stdout is captured; the
            // old writer is restored in finally so that later tests still print.
            TextWriter console = Console.Out;
            StringWriter output = new StringWriter();
            Console.SetOut(output);
            try
            {
                Click("Share");
                Click("MoreGames");
                Click("Rate");
            }
            finally
            {
                Console.SetOut(console);
            }
            Assert.Contains(Log, l => l.StartsWith("Share: Funny: Tunnel Race"));
            Assert.Contains("OpenURL: market://search", output.ToString());
            Assert.Contains("OpenURL: market://details?id=", output.ToString());

            StartRun();
            // The rate dialog must appear on the fifth death and on none before it.
            for (int death = 1; death <= 5; death++)
            {
                Crash();
                Assert.Equal(death == 5, Log.Any(l => l.StartsWith("Rate dialog: ")));
                if (death < 5)
                {
                    Click("RestartMenu/Restart");
                    Run(1.5f);
                }
            }
            // Answering the dialog as rated sets isRateGM.
            MobileNativeRateUs.Current.Answer(MNDialogResult.RATED);
            Assert.True(Gm.isRateGM);
        }

        [Fact]
        public void SmallBehavioursRunThroughTheScene()
        {
            // Quitting first means the edited save is the one Start loads; with
            // IndexObstacleChoose at 3, every obstacle collider renders with the Metal texture.
            FrameLoop.SendQuit();
            Start(EditSave(d => d["IndexObstacleChoose"] = 3));
            StartRun();
            BoxCollider[] obstacles = UnityEngine.Object.FindObjectsOfType<BoxCollider>().Where(b => b.gameObject.tag == "Obstacle").ToArray();
            Assert.NotEmpty(obstacles);
            Assert.All(obstacles, b => Assert.Equal("Metal", b.GetComponent<MeshRenderer>().sharedMaterial.mainTexture.name));

            // An axle past z 200 turns 30 degrees in half a second; adding 360 before the modulo
            // keeps the difference positive when the angle wraps, e.g. from 350 to 20 gives 30.
            Transform axle = UnityEngine.Object.FindObjectsOfType<Rotator>().First(r => r.transform.position.z > 200f).transform;
            float angle = axle.localEulerAngles.z;
            ParticleSystem stars = P.starParticle;
            // Star particles are captured before and after; all maxParticles must be alive, and
            // the one that moved furthest moved between 0.01 and 5 units, i.e. at most 10 units a
            // second over 0.5 seconds.
            ParticleSystem.Particle[] before = new ParticleSystem.Particle[stars.maxParticles];
            stars.GetParticles(before);
            Run(0.5f);
            Assert.Equal(30f, (axle.localEulerAngles.z - angle + 360f) % 360f, 1);
            ParticleSystem.Particle[] after = new ParticleSystem.Particle[stars.maxParticles];
            Assert.Equal(stars.maxParticles, stars.GetParticles(after));
            float moved = Enumerable.Range(0, after.Length).Max(i => (before[i].position - after[i].position).magnitude);
            Assert.InRange(moved, 0.01f, 10f * 0.5f);

            LevelManager level = GameManager.LevelManager;
            // The global shader values follow the level: _Bend equals bendAmp and _ZOffset equals
            // the total distance.
            Assert.Equal(level.bendAmp, Shader.GetGlobalFloat("_Bend"));
            Assert.Equal(level.TotalDistance, Shader.GetGlobalFloat("_ZOffset"));
            Transform lamp = UnityEngine.Object.FindObjectOfType<PositionInTunnel>().transform;
            // A PositionInTunnel object sits at height 9, moved by the level's bend offset for its
            // z minus the camera offset; x and y are compared to one decimal place.
            Vector3 bent = new Vector3(0f, 9f, 0f) + level.CalcOffset(lamp.position.z) - level.CameraOffset;
            Assert.Equal(bent.x, lamp.position.x, 1);
            Assert.Equal(bent.y, lamp.position.y, 1);

            // TimeColorAsync's shared timer, started at 0.5 with increment set, reads 0.4 a second
            // later; started at 0.06, a second later increment is false and the value is between
            // 0.1 and 0.15.
            TimeColorAsync.timeAsync = 0.5f;
            TimeColorAsync.increment = true;
            Run(1);
            Assert.Equal(0.4f, TimeColorAsync.timeAsync, 2);
            TimeColorAsync.timeAsync = 0.06f;
            Run(1);
            Assert.False(TimeColorAsync.increment);
            Assert.InRange(TimeColorAsync.timeAsync, 0.1f, 0.15f);

            // Creating the first block of section 4 moves the player to local y 8 and outside the
            // tunnel; the last block moves it to -8 and inside, for the camera too; both copies
            // are destroyed at once afterwards.
            GameObject outside = UnityEngine.Object.Instantiate(level.sectionsNormal[4].firstBlock).gameObject;
            Assert.Equal(new Vector3(0f, 8f, 0f), P.transform.localPosition);
            Assert.False(P.InsideTunnel);
            Assert.False(Camera.main.GetComponent<CameraLookAhead>().InsideTunnel);
            GameObject inside = UnityEngine.Object.Instantiate(level.sectionsNormal[4].lastBlock).gameObject;
            Assert.Equal(new Vector3(0f, -8f, 0f), P.transform.localPosition);
            Assert.True(Camera.main.GetComponent<CameraLookAhead>().InsideTunnel);
            UnityEngine.Object.DestroyImmediate(outside);
            UnityEngine.Object.DestroyImmediate(inside);
        }

        [Fact]
        public void JsonSampleRoundTripKeepsTheList()
        {
            new JNSimpleObjectSample().Sample();
            // The sample's last log line must be 4, the length of the list after the round trip.
            Assert.Equal("4", Log.Last());
        }

        [Fact]
        public void WhatSaveDataWritesComesBackAtStart()
        {
            // Every field the save writes is set to a value other than its default, then a pause
            // saves and Start reloads.
            Gm.AddGold(480);
            Gm.isTeleport = true;
            Gm.isRateGM = true;
            Gm.isVR = true;
            Gm.isPro = true;
            Gm.isUnlockThemes[2] = true;
            Gm.isUnlockObs[1] = true;
            Gm.xColorCount = 3;
            Gm.isFirstTimeXcolor = false;
            Gm.exTrialCount = 4;
            Gm.isFirstTimeEx = false;
            Gm.isFirstGameOver = false;
            Gm.isTouchControl = false;
            Gm.CreditRewardsGM = 900;
            Gm.IndexSkylightGM = 0;
            Gm.dailyGiftState[0] = DailyGiftState.Claimed;
            DateTime firstDay = Gm.firstDay;
            FrameLoop.SendPause(true);
            Start();

            // 20 starting gold plus 480.
            Assert.Equal(500, Gm.GetGold());
            // After loading, isPro also brings isNoAds and isBoughtColor.
            Assert.True(Gm.isTeleport && Gm.isRateGM && Gm.isVR && Gm.isPro && Gm.isNoAds && Gm.isBoughtColor);
            // Only the indexes that were set are true; the theme array has ten entries and the
            // obstacle array five.
            Assert.Equal(new[] { false, false, true, false, false, false, false, false, false, false }, Gm.isUnlockThemes);
            Assert.Equal(new[] { false, true, false, false, false }, Gm.isUnlockObs);
            Assert.Equal((3, false, 4, false), (Gm.xColorCount, Gm.isFirstTimeXcolor, Gm.exTrialCount, Gm.isFirstTimeEx));
            Assert.False(Gm.isFirstGameOver || Gm.isTouchControl);
            Assert.Equal(900, Gm.CreditRewardsGM);
            Assert.Equal(0, Gm.IndexSkylightGM);
            Assert.Equal(DailyGiftState.Claimed, Gm.dailyGiftState[0]);
            // firstDay must come back exactly, since gift opening counts days from it.
            Assert.Equal(firstDay, Gm.firstDay);
            Assert.True(Shown("ExTrial"));
        }

        [Fact]
        public void ThreeThemeSaveIsUpgraded()
        {
            FrameLoop.SendQuit();
            // Builds an old save with three theme status entries, the bought flags as given, and
            // old credit, rate, gold and color values.
            Action<string> old(bool theme1, bool theme2) => EditSave(d =>
            {
                d["IndexThemeStatus"] = JsonNode.Parse("[[false],[false],[false]]");
                d["isBoughtTheme1"] = theme1;
                d["isBoughtTheme2"] = theme2;
                d["isBoughtTheme3"] = true;
                d["CreditRewards"] = 500;
                d["isRate"] = true;
                d["gold"] = 77;
                d["xColorCount"] = 2;
            });

            // Either theme 1 or theme 2 bought makes the player pro, and theme 3 alone does not;
            // the upgrade resets CreditRewards to 0 and isRate to false but keeps gold 77 and
            // xColorCount 2.
            Start(old(true, false));
            Assert.True(Gm.isPro);
            Assert.False(Gm.isUnlockTheme3 || Gm.isRateGM);
            Assert.Equal((0, 77, 2), (Gm.CreditRewardsGM, Gm.GetGold(), Gm.xColorCount));
            Start(old(false, true));
            Assert.True(Gm.isPro);
            Start(old(false, false));
            Assert.False(Gm.isPro || Gm.isUnlockTheme3);

            // With four status entries the save is not upgraded: bought flags do not make the
            // player pro, theme 3 comes from its status, and the 500 credits are kept.
            Start(EditSave(d =>
            {
                d["IndexThemeStatus"] = JsonNode.Parse("[[true],[true],[true],[true]]");
                d["isBoughtTheme1"] = true;
                d["isBoughtTheme3"] = true;
                d["CreditRewards"] = 500;
            }));
            Assert.False(Gm.isPro);
            Assert.True(Gm.isUnlockTheme3);
            Assert.Equal(500, Gm.CreditRewardsGM);
            // A null status array is not upgraded either, so the 500 credits stay.
            Start(EditSave(d => d["IndexThemeStatus"] = null));
            Assert.Equal(500, Gm.CreditRewardsGM);
        }

        [Fact]
        public void GiftsOpenByDaysSinceTheFirstDay()
        {
            FrameLoop.SendQuit();
            // firstDay goes back the given number of days plus one hour, so that no day boundary
            // is hit; gift 0 starts ready (1) and the rest locked (0), with one gift optionally
            // marked claimed.
            Action<string> day(double days, int claimed = -1) => EditSave(d =>
            {
                d["firstDay"] = DateTime.UtcNow.AddDays(-days).AddHours(-1).ToString("o");
                d["dailyGiftState"] = JsonNode.Parse("[1,0,0,0,0,0,0]");
                if (claimed >= 0)
                {
                    d["dailyGiftState"][claimed] = (int)DailyGiftState.Claimed;
                }
            });
            int[] States() => Gm.dailyGiftState.Select(s => (int)s).ToArray();

            Start(day(0));
            Assert.Equal(new[] { 1, 0, 0, 0, 0, 0, 0 }, States());
            // Two days count from the first day, so two gifts are ready; the badge counts 2.
            Start(day(1));
            Assert.Equal(new[] { 1, 1, 0, 0, 0, 0, 0 }, States());
            Assert.Equal("2", TextOf("MainMenu/DailyBadge/Count"));
            // On day 3 gifts 1 to 3 open, and the claimed gift 0 stays claimed (2).
            Start(day(3, 0));
            Assert.Equal(new[] { 2, 1, 1, 1, 0, 0, 0 }, States());
            // With gifts still left to open, quitting schedules one reminder.
            Start(day(5));
            FrameLoop.SendQuit();
            Assert.Equal(1, Pending);
            // On day 6 all seven gifts are open, and quitting then schedules none.
            Start(day(6));
            Assert.Equal(new[] { 1, 1, 1, 1, 1, 1, 1 }, States());
            FrameLoop.SendQuit();
            Assert.Equal(0, Pending);
            // Ten days still opens only seven, and a first day in the future opens only gift 0.
            Start(day(10));
            Assert.Equal(new[] { 1, 1, 1, 1, 1, 1, 1 }, States());
            Start(day(-3));
            Assert.Equal(new[] { 1, 0, 0, 0, 0, 0, 0 }, States());
        }

        [Fact]
        public void TweensBlendWithTheirEasingOnUnscaledTime()
        {
            // Show slides the distance panel from x -200 to 0 over 0.5 seconds while fading in;
            // halfway it is at -50 with alpha 0.75, 75 percent of the way, which fits an ease-out
            // such as 1-(1-0.5)^2.
            HUD hud = Gm.menuSystem.HUD;
            RectTransform distance = (RectTransform)GameObject.Find("HUD/DistancePanel").transform;
            RectTransform leftArrow = (RectTransform)GameObject.Find("HUD/LeftArrow").transform;
            CanvasGroup group = hud.GetComponent<CanvasGroup>();
            hud.Show();
            Assert.Equal(-200f, distance.anchoredPosition.x);
            FrameLoop.Step(0.25f);
            Assert.Equal(-50f, distance.anchoredPosition.x, 3);
            Assert.Equal(0.75f, group.alpha, 3);
            // The left arrow has not moved at 0.25 seconds and ends at 224*0.64.
            Assert.Equal(0f, leftArrow.anchoredPosition.x);
            FrameLoop.Step(0.25f);
            Assert.Equal(0f, distance.anchoredPosition.x);
            Assert.Equal(1f, group.alpha);
            Assert.Equal(224f * 0.64f, leftArrow.anchoredPosition.x, 2);

            // With time scale 0 Hide still plays the same curve in reverse, so the HUD tweens run
            // on unscaled time.
            Time.timeScale = 0f;
            hud.Hide();
            FrameLoop.Step(0.25f);
            Assert.Equal(-50f, distance.anchoredPosition.x, 3);
            Assert.Equal(0.75f, group.alpha, 3);
            FrameLoop.Step(0.25f);
            Assert.Equal(-200f, distance.anchoredPosition.x);
            Assert.Equal(0f, group.alpha);
            Time.timeScale = 1f;

            Transform text = GameObject.Find("HUD/DistancePanel/Distance").transform;
            // A new record scales the distance text up to 1.5 and back to 1 over 0.5 seconds.
            hud.OnNewRecord();
            FrameLoop.Step(0.25f);
            Assert.Equal(1.5f, text.localScale.x, 3);
            FrameLoop.Step(0.25f);
            Assert.Equal(Vector3.one, text.localScale);

            float value = 0f;
            int ended = 0;
            // Tweens from 2 to 10 over 1 second after a 0.5 second delay with ease-in; halfway,
            // ease-in gives 0.25 of the way, so 2+8*0.25 = 4, and afterwards ended is 1, so
            // OnComplete ran once.
            SimpleTweener.AddTween(() => 2f, x => value = x, 10f, 1f).Delay(0.5f).Ease(Easing.EaseIn).OnComplete(() => ended++);
            // The setter already holds the start value 2 right after AddTween.
            Assert.Equal(2f, value);
            FrameLoop.Step(0.5f);
            Assert.Equal(2f, value);
            FrameLoop.Step(0.5f);
            Assert.Equal(4f, value, 3);
            FrameLoop.Step(0.75f);
            Assert.Equal(10f, value);
            FrameLoop.Step(0.25f);
            Assert.Equal(1, ended);
        }
    }
}
