/*
 * UI-driven tests for GameManager's control chooser, Ex and colour modes, the gold shop, theme
 * carousels, the stores and purchases, each starting from the GameTest fixture's fresh main menu.
 * Clicks, drags and taps go through Program, and Run advances game time so menu transitions and
 * countdowns complete before the asserts. Several tests set GameManager fields such as trial
 * counts and unlock flags directly to reach a state without playing through it. The numbers
 * asserted imply a starting balance of 20 gold, which the shop and purchase tests build on.
 */
using System.IO;
using Host;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using VelnoLia.TunnelRush;
using VRTunnelRace.Ads;
using Xunit;

namespace Tests
{
    /// <summary>
    /// Control choice, Ex and colour modes, the shop, theme choice, the stores and purchases, then
    /// the unlock, trial and purchase rules they rest on. The credits store test's two VR deaths
    /// also hold the gaze button's return from VR (the auto-click button).
    /// </summary>
    public class ShopTests : GameTest
    {
        /// <summary>
        /// Name of the first normal level's tunnel texture, which shows which theme was actually
        /// applied to the level rather than which one the menu shows.
        /// </summary>
        static string ThemeTexture => ThemeManager.instance.levelsNormal[0].overrrideTunnelTexture.name;

        /// <summary>The carousel's text nearest its centre, as the player sees it.</summary>
        static string Centred(string carousel)
        {
            // Picks the text whose on-screen x lies closest to the view's centre marker, so the
            // result follows the settled scroll position instead of any stored index.
            SwipeScrollView view = GameObject.Find(carousel).GetComponent<SwipeScrollView>();
            return view.textArray.OrderBy(t => Mathf.Abs(t.GetComponent<RectTransform>().position.x - view.center.position.x)).First().text;
        }

        /// <summary>
        /// Fails with the carousel's name if Program could not find or drag it, then runs half a
        /// second so the swipe settles before Centred is read.
        /// </summary>
        static void Drag(string carousel, float dx)
        {
            Assert.True(Program.Drag(carousel, dx), carousel);
            Run(0.5f);
        }

        /// <summary>
        /// Same as Drag but presses one of the carousel's arrows; the half-second run lets the snap
        /// animation finish.
        /// </summary>
        static void Tap(string carousel, string arrow)
        {
            Assert.True(Program.Tap(carousel, arrow), carousel);
            Run(0.5f);
        }

        [Fact]
        public void ControlChoiceCountsDownAndStartsWithTheChosenControl()
        {
            // After 1.2 s the chooser is up with its countdown at 3 and touch preselected; one
            // more second brings it to 2.
            Click("Start");
            Run(1.2f);
            Assert.True(Shown("ChooseControl"));
            Assert.Equal("3", TextOf("ChooseControl/Time"));
            Assert.True(Shown("TouchSelected"));
            Run(1);
            Assert.Equal("2", TextOf("ChooseControl/Time"));

            // Choosing tilt swaps the highlight and clears isTouchControl; Go then starts play at
            // once, and three seconds later the player reads the accelerometer.
            Click("Tilt");
            Assert.True(Shown("TiltSelected"));
            Assert.False(Shown("TouchSelected"));
            Assert.False(Gm.isTouchControl);
            Click("Go");
            Assert.False(Shown("ChooseControl"));
            Assert.Equal(GameManager.GameState.Playing, Gm.state);
            Run(3);
            Assert.Equal(PlayerControl.MobileInputMode.Accelerometer, P.inputMode);
            Assert.Equal(GameManager.GameState.Playing, Gm.state);
            Assert.Equal("Normal Mode", TextOf("InfoPopup/Message"));
        }

        [Fact]
        public void ExModeOfferThenTrialRunOnExSections()
        {
            // With the fixture's first-time state, the Ex button opens the upgrade offer instead
            // of switching the mode on; an unpaid upgrade only logs and grants nothing.
            Click("ExModeOff");
            Run(0.6f);
            Assert.True(Shown("ExModeMenu"));
            Assert.False(Gm.isExMode);
            Click("ExModeMenu/Upgrade");
            Assert.Contains("Purchase ActiveUpgradePro not paid", Log);
            Assert.False(Gm.isPro || Gm.isUnlockExMode);
            Click("ExModeMenu/Exit");
            Run(0.6f);
            Assert.True(Shown("MainMenu"));
            Assert.False(Shown("ExModeMenu"));

            // Clearing the first-time flag and giving two trials lets the same button toggle Ex
            // mode directly; starting a run spends one trial, 2 to 1.
            Gm.isFirstTimeEx = false;
            Gm.exTrialCount = 2;
            Click("ExModeOff");
            Assert.True(Gm.isExMode);
            Assert.True(Gm.ExModeOnBtn.activeSelf);
            Assert.False(Gm.ExModeOffBtn.activeSelf);
            StartRun();
            Assert.Equal(1, Gm.exTrialCount);
            Assert.Same(GameManager.LevelManager.sectionsEx, GameManager.LevelManager.GetSections());
            Assert.Equal("Ex Mode", TextOf("InfoPopup/Message"));
            Run(3);
            float distance = GameManager.LevelManager.TotalDistance;
            // The progress bar's fill times 26700 must track the level's total distance within 5
            // units, for example a fill of 0.01 at about 267.
            Assert.InRange(Gm.progressBar.progressBar.fillAmount * 26700f, distance - 5f, distance + 5f);
            // The run records only into the Ex distance; the normal record stays 0.
            Assert.True(GameManager.RecordDistanceEx > 100f);
            Assert.Equal(0f, GameManager.RecordDistanceNormal);
        }

        [Fact]
        public void ColourModeTrialScreenVideoGivesFiveRunsThenExpiry()
        {
            // Colour mode starts with no trial, so the colour button opens the trial menu showing
            // the trial text rather than the expiry text.
            Assert.False(Shown("ColorExpired"));
            Click("ColorOff");
            Run(0.6f);
            Assert.False(Gm.isColorMode);
            Assert.True(Shown("XColorTrialMenu"));
            Assert.True(Shown("TrialText"));
            Assert.False(Shown("ExpireText"));

            // Watching the trial video grants five colour runs and returns to the main menu with
            // the trial badge shown; starting a run spends one, 5 to 4.
            Click("XColorTrialMenu/Trial");
            Run(0.6f);
            Assert.Equal(5, Gm.xColorCount);
            Assert.True(Shown("MainMenu"));
            Assert.False(Shown("XColorTrialMenu"));
            Assert.True(Shown("ColorTrial"));

            Click("ColorOff");
            Assert.True(Gm.isColorMode);
            Assert.True(Shown("ColorOn"));
            StartRun();
            Assert.Equal(4, Gm.xColorCount);

            // Forcing the count to 0 mid-run: going home ends colour mode and swaps the trial
            // badge for the expired button, whose menu closes back to the main menu.
            Gm.xColorCount = 0;
            Click("HUD/Pause");
            Click("PauseMenu/Home");
            Run(2.5f);
            Assert.False(Gm.isColorMode);
            Assert.False(Shown("ColorTrial"));
            Click("ColorExpired");
            Run(0.6f);
            Assert.True(Shown("XColorExpireMenu"));
            Click("XColorExpireMenu/Exit");
            Run(0.6f);
            Assert.True(Shown("MainMenu"));
            Assert.False(Shown("XColorExpireMenu"));

            // Once expired, the trial menu shows the expiry text and its trial button reads
            // Expired and is disabled, so the video cannot be claimed again.
            Click("ColorOff");
            Run(0.6f);
            Assert.True(Shown("ExpireText"));
            Assert.Equal("Expired", TextOf("XColorTrialMenu/Trial/Text"));
            Assert.False(UnityEngine.Object.FindObjectOfType<XColorTrialMenu>().trialBtn.interactable);
        }

        [Fact]
        public void ShopBuysWithGoldAndExitAppliesTheChoices()
        {
            // Starting gold of 20 plus 230 shows 250; theme lock 3 then costs 100 (250 to 150) and
            // obstacle lock 3 costs 150 (150 to 0), each buy also switching that item's toggle on.
            Gm.AddGold(230);
            Click("Shop");
            Run(0.6f);
            Assert.True(Shown("SettingMenu"));
            Assert.Equal("250", TextOf("SettingMenu/Gold"));

            Click("TabColor");
            Assert.True(Shown("ColorItems"));
            Assert.False(Shown("ExtraItems"));
            Assert.Equal("TabOn", GameObject.Find("TabColor").GetComponent<Image>().sprite.name);
            Assert.False(Shown("ThemeToggle3"));
            Click("ThemeLock3");
            Assert.Equal(150, Gm.GetGold());
            Assert.False(Shown("ThemeLock3"));
            Assert.True(GameObject.Find("ThemeToggle3").GetComponent<Toggle>().isOn);

            Click("TabObstacle");
            Click("ObstacleLock3");
            Assert.Equal(0, Gm.GetGold());
            Assert.True(GameObject.Find("ObstacleToggle3").GetComponent<Toggle>().isOn);

            Click("TabColor");
            // With 0 gold, theme lock 5 shows the not-enough-gold box and leaves isUnlockThemes[4]
            // false; Ok dismisses it.
            Click("ThemeLock5");
            Assert.True(Shown("NotEnoughGold"));
            Assert.False(Gm.isUnlockThemes[4]);
            Click("Ok");
            Assert.False(Shown("NotEnoughGold"));

            // Choices only take effect on exit: sky toggle 1 gives the night skybox, the bought
            // theme sets the Autumn texture and the centred carousel name, and the bought obstacle
            // sets Metal.
            Click("TabBackground");
            Click("SkyToggle1");
            Click("SettingMenu/Exit");
            Run(0.6f);
            Assert.True(Shown("MainMenu"));
            Assert.False(Shown("SettingMenu"));
            Assert.Equal("Skybox Night", RenderSettings.skybox.name);
            Assert.Equal("Autumn 1", ThemeTexture);
            Assert.Equal("Metal", ThemeManager.instance.levelsNormal[0].obstacleTexture.name);
            Assert.Equal("Autumn", Centred("ThemeCarousel"));
        }

        [Fact]
        public void MainMenuCarouselAndArrowsChooseUnlockedThemes()
        {
            // Dragging left by 200 centres Sci-fi, which is locked on both status labels, so the
            // chosen theme index stays 0.
            Drag("ThemeCarousel", -200f);
            Assert.Equal("Sci-fi", Centred("ThemeCarousel"));
            Assert.Equal("Locked", TextOf("ThemeCarousel/Status"));
            Assert.Equal("Locked", TextOf("ThemeCarouselNormal/Status"));
            Assert.Equal(0, Gm.IndexThemeTypeChooseGM);

            // Theme index 2 (Matrix) needs isUnlockThemes[1], the flag one below it; once set,
            // tapping right selects it and applies its texture.
            Gm.isUnlockThemes[1] = true;
            Tap("ThemeCarousel", "right");
            Assert.Equal("Matrix", Centred("ThemeCarousel"));
            Assert.Equal("", TextOf("ThemeCarousel/Status"));
            Assert.Equal(2, Gm.IndexThemeTypeChooseGM);
            Assert.Equal("Matrix 1", ThemeTexture);

            // Autumn is playable on its own trial count: with one trial left it shows Trial and
            // its texture is applied.
            Gm.numberTrialTheme3 = 1;
            Tap("ThemeCarousel", "right");
            Assert.Equal("Autumn", Centred("ThemeCarousel"));
            Assert.Equal("Trial", TextOf("ThemeCarousel/Status"));
            Assert.Equal("Autumn 1", ThemeTexture);

            // The status arrows step the chosen index regardless of lock state: right reaches 4
            // (Locked), two more rights wrap to Classic at 0, and left from 0 wraps to 5.
            Click("StatusRight");
            Assert.Equal(4, Gm.IndexThemeTypeChooseGM);
            Assert.Equal("Locked", TextOf("ThemeCarousel/Status"));
            Click("StatusRight");
            Click("StatusRight");
            Assert.Equal(0, Gm.IndexThemeTypeChooseGM);
            Assert.Equal("", TextOf("ThemeCarousel/Status"));
            Assert.Equal("Classic 1", ThemeTexture);
            Click("StatusLeft");
            Assert.Equal(5, Gm.IndexThemeTypeChooseGM);
        }

        [Fact]
        public void StoreShowsOwnedAndBuyStatesAndGivesThemeTrials()
        {
            // In the fixture's state only the skylight is owned; every other store item shows its
            // buy button and no trial count is shown.
            Click("Store");
            Run(0.6f);
            Assert.True(Shown("StoreMenu"));
            Assert.True(Shown("BuyPro") && Shown("BuyNoAds") && Shown("BuyTheme1") && Shown("StoreMenu/Trial"));
            Assert.False(Shown("OwnedPro") || Shown("OwnedTheme1") || Shown("TrialTimes"));
            Assert.True(Shown("OwnedSkylight"));

            // The Twitter share and the trial video together give theme 1 ten trials, and the
            // share button is disabled after use; choosing a buy item swaps the detail panel back.
            Click("StoreMenu/Trial");
            Assert.True(Shown("TrialDetail"));
            Assert.False(Shown("BuyDetail"));
            Click("TwitterShare");
            Click("TrialVideo");
            Assert.Equal(10, Gm.numberTrialTheme1);
            Assert.False(GameObject.Find("TwitterShare").GetComponent<Button>().interactable);
            Click("BuyTheme1");
            Assert.True(Shown("BuyDetail"));
            Assert.False(Shown("TrialDetail"));

            Click("StoreMenu/Exit");
            Run(0.6f);
            Assert.True(Shown("MainMenu"));
            Assert.False(Shown("StoreMenu"));
            // Reopening the store rereads state: the trial count shows as ten times, and the flag
            // set directly makes theme 2 show as owned.
            Gm.isUnlockThemes[1] = true;
            Click("Store");
            Run(0.6f);
            Assert.Equal("(10 times)", TextOf("StoreMenu/TrialTimes"));
            Assert.True(Shown("OwnedTheme2"));
            Assert.False(Shown("BuyTheme2"));
        }

        /// <summary>A VR run from the main menu to its death screen.</summary>
        static void VrDeath()
        {
            // Seven seconds covers the VR start sequence so the run is in play before the crash.
            Click("Start");
            Run(7);
            Assert.Equal(GameManager.GameState.Playing, Gm.state);
            Crash();
        }

        /// <summary>Leaves the credits store, then the gaze rests on the gaze button until it returns to the menus.</summary>
        static void GazeHome(string screen)
        {
            // The gaze is held on the gaze button; after 1.5 s the game is still dead, and two
            // more seconds bring it back to the menus with the VR menu hidden.
            Click("MenuLeft/StoreMenu/Exit");
            Run(0.6f);
            Assert.True(Program.Gaze(true));
            Run(1.5f);
            Assert.Equal(GameManager.GameState.Dead, Gm.state);
            Run(2f);
            Assert.Equal(GameManager.GameState.InMenus, Gm.state);
            Assert.True(Shown(screen));
            Assert.False(Shown("MenuSystemVR"));
        }

        [Fact]
        public void CreditsStoreInVrSellsForCreditsAndVideosAndShowsShopThemes()
        {
            // Skylight is made unowned so it can be sold; the VR toggle is switched on before the
            // first death so the store opens in its split left and right menus.
            Gm.isUnlockSkylight = false;
            Click("VrOff");
            VrDeath();
            Gm.CreditRewardsGM = 3600;
            Click("MenuLeft/RestartMenu/Store");
            Run(0.6f);
            Assert.True(Shown("MenuLeft/StoreMenu") && Shown("MenuRight/StoreMenu"));
            Assert.Equal("3600", TextOf("MenuLeft/StoreMenu/Credits"));
            Assert.Equal("UNLOCK", TextOf("MenuLeft/StoreMenu/Skylight/Status"));

            // Skylight and Sci-fi together cost 3500 of the 3600 credits, leaving 100, and set
            // both unlock flags; theme 1 then loads with an empty status.
            Click("MenuLeft/StoreMenu/Skylight");
            Click("MenuLeft/StoreMenu/Scifi");
            Assert.Equal(100, Gm.CreditRewardsGM);
            Assert.True(Gm.isUnlockSkylight && Gm.isUnlockThemes[0]);
            Gm.LoadDataStatusTheme(1, false);
            Assert.Equal("", Gm.statusThemeMainText2.text);
            // The reward video adds 200 credits, 100 to 300; Autumn's trial entry gives five
            // trials and all status labels refresh.
            Click("MenuLeft/StoreMenu/Reward");
            Assert.Equal("300", TextOf("MenuLeft/StoreMenu/Credits"));
            Click("MenuLeft/StoreMenu/Autumn");
            Assert.Equal(5, Gm.numberTrialTheme3);
            Assert.Equal("TRIAL (5)", TextOf("MenuLeft/StoreMenu/Autumn/Status"));
            Assert.Equal("OWNED", TextOf("MenuLeft/StoreMenu/Scifi/Status"));
            Assert.Equal("OWNED", TextOf("MenuLeft/StoreMenu/Skylight/Status"));
            Assert.Equal("( available )", TextOf("MenuLeft/StoreMenu/Reward/Status"));
            GazeHome("SuggestionMenu");

            // Theme lock 3 bought in the gold shop after the return is reported as owned in the
            // credits store after the next VR death, then ThemeToggle0 keeps the applied theme
            // unchanged before exiting.
            Gm.AddGold(80);
            Click("SuggestionMenu/Shop");
            Run(0.6f);
            Click("TabColor");
            Click("ThemeLock3");
            Click("ThemeToggle0");
            Click("SettingMenu/Exit");
            Run(0.6f);
            VrDeath();
            Click("MenuLeft/RestartMenu/Store");
            Run(0.6f);
            Assert.Equal("OWNED", TextOf("MenuLeft/StoreMenu/Autumn/Status"));
            GazeHome("MainMenu");
        }

        [Fact]
        public void UnpaidPurchasesGrantNothing()
        {
            // Without payment every price button leaves all flags false, gold at the starting 20
            // and the price buttons visible, while the gold pack logs that it was not paid.
            Click("GoPro");
            Click("Shop");
            Run(0.6f);
            Click("ProPrice");
            Click("NoAdsPrice");
            Click("XColorPrice");
            Click("Gold1000");
            Assert.False(Gm.isPro || Gm.isNoAds || Gm.isBoughtColor || Gm.isUnlockExMode);
            Assert.Equal(20, Gm.GetGold());
            Assert.Equal("20", TextOf("SettingMenu/Gold"));
            Assert.True(Shown("ProPrice") && Shown("NoAdsPrice") && Shown("XColorPrice"));
            Assert.Contains("Purchase ActiveGold not paid", Log);
        }

        [Fact]
        public void ThemeIndexNeedsTheFlagBeforeItOrTheAutumnTrial()
        {
            // For each theme n, the status reads Locked and the chosen index stays at the previous
            // value until isUnlockThemes[n - 1] is set; the preview call with false clears the
            // normal status without committing, and only the default call moves the index to n.
            for (int n = 1; n <= 10; n++)
            {
                Gm.LoadDataStatusTheme(n);
                Assert.Equal("Locked", Gm.statusThemeMainText2.text);
                Assert.Equal(n == 1 ? 0 : n - 1, Gm.IndexThemeTypeChooseGM);
                Gm.isUnlockThemes[n - 1] = true;
                Gm.LoadDataStatusTheme(n, false);
                Assert.Equal("", Gm.statusThemeNormal.text);
                Assert.Equal(n == 1 ? 0 : n - 1, Gm.IndexThemeTypeChooseGM);
                Gm.LoadDataStatusTheme(n);
                Assert.Equal(n, Gm.IndexThemeTypeChooseGM);
            }
            Assert.Equal("Candy 1", ThemeTexture);

            // The Autumn trial does not open theme 5 once its flag is cleared, while theme 0 needs
            // no flag and restores Classic.
            Gm.isUnlockThemes[4] = false;
            Gm.numberTrialTheme3 = 1;
            Gm.LoadDataStatusTheme(5);
            Assert.Equal("Locked", Gm.statusThemeMainText2.text);
            Gm.LoadDataStatusTheme(0);
            Assert.Equal("", Gm.statusThemeMainText2.text);
            Assert.Equal("Classic 1", ThemeTexture);
        }

        [Fact]
        public void TrialsCountDownPerRunAndExpire()
        {
            // The Facebook share alone gives theme 1 five trials, and loading theme 1 then shows
            // Trial and applies its texture.
            Click("Store");
            Run(0.6f);
            Click("StoreMenu/Trial");
            Click("FacebookShare");
            Assert.Equal(5, Gm.numberTrialTheme1);
            Gm.LoadDataStatusTheme(1);
            Assert.Equal("Trial", Gm.statusThemeMainText2.text);
            Assert.Equal("Sci-fi 1", ThemeTexture);
            // With theme 1 chosen, each finished run spends one trial, 5 down to 0; the Expired
            // message appears only after the last one, and the theme then loads as Locked.
            Gm.IndexThemeTypeChooseGM = 1;
            for (int left = 4; left >= 0; left--)
            {
                Assert.DoesNotContain(Log, l => l.StartsWith("Message box: Expired"));
                Gm.CheckDone1timeTrial();
                Assert.Equal(left, Gm.numberTrialTheme1);
            }
            Assert.Contains(Log, l => l.StartsWith("Message box: Expired"));
            Gm.LoadDataStatusTheme(1, false);
            Assert.Equal("Locked", Gm.statusThemeMainText2.text);
            Click("StoreMenu/Exit");
            Run(0.6f);

            // One Ex trial and one colour run are both spent by the same run start, leaving 0 each
            // while that run still uses the Ex sections.
            Gm.isFirstTimeEx = false;
            Gm.exTrialCount = 1;
            Gm.xColorCount = 1;
            Gm.isFirstTimeXcolor = false;
            Click("ExModeOff");
            Click("ColorOff");
            StartRun();
            Assert.Equal(0, Gm.exTrialCount);
            Assert.Equal(0, Gm.xColorCount);
            Assert.Same(GameManager.LevelManager.sectionsEx, GameManager.LevelManager.GetSections());
            Crash();
            // Restarting after the crash finds both counts at 0, so both modes turn off, the
            // normal sections are used and both expired images are shown.
            Click("RestartMenu/Restart");
            Run(1.5f);
            Assert.Equal(0, Gm.exTrialCount);
            Assert.Equal(0, Gm.xColorCount);
            Assert.False(Gm.isExMode || Gm.isColorMode);
            Assert.Same(GameManager.LevelManager.sectionsNormal, GameManager.LevelManager.GetSections());
            Assert.True(Gm.exExpiredImg.activeSelf && Gm.expireImg.activeSelf);
        }

        [Fact]
        public void PurchasesAreAppliedOnlyWhenPaidAndRestored()
        {
            try
            {
                // Makes purchases pay for this test only; the finally block clears it so later
                // tests keep getting unpaid purchases.
                InAppPurchaseController.PayForTests = true;
                // The Pro bundle sets the pro, no-ads, Ex and colour flags, unlocks obstacle 1 and
                // theme 1, and adds 1000 gold, 20 to 1020; the gold pack adds another 1000.
                Click("GoPro");
                Assert.True(Gm.isPro && Gm.isNoAds && Gm.isUnlockExMode && Gm.isBoughtColor);
                Assert.True(Gm.isUnlockObs[1] && Gm.isUnlockThemes[1]);
                Assert.Equal(1020, Gm.GetGold());
                Assert.Equal("1020", TextOf("MainMenu/Gold"));
                Click("Shop");
                Run(0.6f);
                Click("Gold1000");
                Assert.Equal(2020, Gm.GetGold());

                // Restarting keeps the purchases, but deleting the prefs file loses them; Restore
                // brings back the Pro flags and gold of 1020, which does not include the
                // separately bought gold pack.
                Start();
                Assert.True(Gm.isPro && Gm.isUnlockThemes[1]);
                File.Delete(PrefsPath);
                Start();
                Assert.False(Gm.isPro);
                Click("Shop");
                Run(0.6f);
                Click("Restore");
                Assert.True(Gm.isPro && Gm.isNoAds && Gm.isBoughtColor);
                Assert.Equal(1020, Gm.GetGold());
            }
            finally
            {
                InAppPurchaseController.PayForTests = false;
            }
        }
    }
}
