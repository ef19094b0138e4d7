using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using VelnoLia.TunnelRush;
using VRTunnelRace.Ads;
using Xunit;

namespace Tests
{
    /// <summary>
    /// Jobs 9 to 16 (control choice, Ex and colour modes, the shop, theme choice, the stores and
    /// purchases), then the unlock, trial and purchase rules they rest on.
    /// </summary>
    public class ShopTests : GameTest
    {
        static string ThemeTexture => ThemeManager.instance.levelsNormal[0].overrrideTunnelTexture.name;

        /// <summary>The carousel's text nearest its centre, as the player sees it.</summary>
        static string Centred(string carousel)
        {
            SwipeScrollView view = GameObject.Find(carousel).GetComponent<SwipeScrollView>();
            return view.textArray.OrderBy(t => Mathf.Abs(t.GetComponent<RectTransform>().position.x - view.center.position.x)).First().text;
        }

        static void Drag(string carousel, float dx)
        {
            GameObject go = GameObject.Find(carousel);
            go.SendMessage("StartDrag");
            ((RectTransform)go.transform.Find("Panel")).anchoredPosition += new Vector2(dx, 0f);
            FrameLoop.Step(1f / 60f);
            go.SendMessage("EndDrag");
            Run(0.5f);
        }

        static void Tap(string carousel, string arrow)
        {
            GameObject go = GameObject.Find(carousel);
            Vector2 point = go.transform.Find(arrow).position;
            go.SendMessage("OnClickThemeBtn", new PointerEventData { position = point, pressPosition = point });
            Run(0.5f);
        }

        [Fact]
        public void Job09_ControlChoiceCountsDownAndStartsWithTheChosenControl()
        {
            Send("GameManager", "OnStartBtnClick");
            Run(1.2f);
            Assert.True(Shown("ChooseControl"));
            Assert.Equal("3", TextOf("ChooseControl/Time"));
            Assert.True(Shown("TouchSelected"));
            Run(1);
            Assert.Equal("2", TextOf("ChooseControl/Time"));

            Send("ChooseControl", "ChooseAcce");
            Assert.True(Shown("TiltSelected"));
            Assert.False(Shown("TouchSelected"));
            Assert.False(Gm.isTouchControl);
            Send("GameManager", "StartRaceAfterChoose");
            Assert.False(Shown("ChooseControl"));
            Assert.Equal(GameManager.GameState.Playing, Gm.state);
            Run(3);
            Assert.Equal(PlayerControl.MobileInputMode.Accelerometer, GameManager.Player.inputMode);
            Assert.Equal(GameManager.GameState.Playing, Gm.state);
            Assert.Equal("Normal Mode", TextOf("InfoPopup/Message"));
        }

        [Fact]
        public void Job10_ExModeOfferThenTrialRunOnExSections()
        {
            Send("GameManager", "ExModeToggleButtonClick");
            Run(0.6f);
            Assert.True(Shown("ExModeMenu"));
            Assert.False(Gm.isExMode);

            Gm.isFirstTimeEx = false;
            Gm.exTrialCount = 2;
            Send("GameManager", "ExModeToggleButtonClick");
            Assert.True(Gm.isExMode);
            Assert.True(Gm.ExModeOnBtn.activeSelf);
            Assert.False(Gm.ExModeOffBtn.activeSelf);
            StartRun();
            Assert.Equal(1, Gm.exTrialCount);
            Assert.Same(GameManager.LevelManager.sectionsEx, GameManager.LevelManager.GetSections());
            Assert.Equal("Ex Mode", TextOf("InfoPopup/Message"));
            Run(3);
            float distance = GameManager.LevelManager.TotalDistance;
            Assert.InRange(Gm.progressBar.progressBar.fillAmount * 26700f, distance - 5f, distance + 5f);
            Assert.True(GameManager.RecordDistanceEx > 100f);
            Assert.Equal(0f, GameManager.RecordDistanceNormal);
        }

        [Fact]
        public void Job11_ColourModeTrialScreenAndVideoGiveFiveRuns()
        {
            Send("GameManager", "ColorToogleButtonClick");
            Run(0.6f);
            Assert.False(Gm.isColorMode);
            Assert.True(Shown("XColorTrialMenu"));
            Assert.True(Shown("TrialText"));
            Assert.False(Shown("ExpireText"));

            Send("XColorTrialMenu", "OnClickTrial");
            Run(0.6f);
            Assert.Equal(5, Gm.xColorCount);
            Assert.True(Shown("MainMenu"));
            Assert.False(Shown("XColorTrialMenu"));
            Assert.True(Shown("ColorTrial"));

            Send("GameManager", "ColorToogleButtonClick");
            Assert.True(Gm.isColorMode);
            Assert.True(Shown("ColorOn"));
            StartRun();
            Assert.Equal(4, Gm.xColorCount);

            Gm.xColorCount = 0;
            Gm.isColorMode = false;
            Send("GameManager", "ColorToogleButtonClick");
            Run(0.6f);
            Assert.True(Shown("ExpireText"));
            Assert.Equal("Expired", TextOf("XColorTrialMenu/Trial/Text"));
            Assert.False(UnityEngine.Object.FindObjectOfType<XColorTrialMenu>().trialBtn.interactable);
        }

        [Fact]
        public void Job12_ShopBuysWithGoldAndExitAppliesTheChoices()
        {
            Gm.AddGold(230);
            Send("GameManager", "GoSettingMenu");
            Run(0.6f);
            Assert.True(Shown("SettingMenu"));
            Assert.Equal("250", TextOf("SettingMenu/Gold"));

            Send("SettingMenu", "OnClickTheme");
            Assert.True(Shown("ColorItems"));
            Assert.False(Shown("ExtraItems"));
            Assert.Equal("TabOn", GameObject.Find("TabColor").GetComponent<Image>().sprite.name);
            Assert.False(Shown("ThemeToggle3"));
            Send("SettingMenu", "UnlockThemesClick", 2);
            Assert.Equal(150, Gm.GetGold());
            Assert.False(Shown("ThemeLock3"));
            Assert.True(GameObject.Find("ThemeToggle3").GetComponent<Toggle>().isOn);

            Send("SettingMenu", "OnClickObstacle");
            Send("SettingMenu", "UnlockObsClick", 2);
            Assert.Equal(0, Gm.GetGold());
            Assert.True(GameObject.Find("ObstacleToggle3").GetComponent<Toggle>().isOn);

            Send("SettingMenu", "OnClickTheme");
            Send("SettingMenu", "UnlockThemesClick", 4);
            Assert.True(Shown("NotEnoughGold"));
            Assert.False(Gm.isUnlockThemes[4]);
            Send("SettingMenu", "HideConfirmPanel");
            Assert.False(Shown("NotEnoughGold"));

            Send("SettingMenu", "TabSkylightClick");
            Run(0.1f);
            Send("SkyToggle1", "ToogleClick");
            Send("SettingMenu", "ExitSetting");
            Run(0.6f);
            Assert.True(Shown("MainMenu"));
            Assert.False(Shown("SettingMenu"));
            Assert.Equal("Skybox Night", RenderSettings.skybox.name);
            Assert.Equal("Autumn 1", ThemeTexture);
            Assert.Equal("Metal", ThemeManager.instance.levelsNormal[0].obstacleTexture.name);
            Assert.Equal("Autumn", Centred("ThemeCarousel"));
        }

        [Fact]
        public void Job13_MainMenuCarouselAndArrowsChooseUnlockedThemes()
        {
            Drag("ThemeCarousel", -200f);
            Assert.Equal("Sci-fi", Centred("ThemeCarousel"));
            Assert.Equal("Locked", TextOf("ThemeCarousel/Status"));
            Assert.Equal("Locked", TextOf("ThemeCarouselNormal/Status"));
            Assert.Equal(0, Gm.IndexThemeTypeChooseGM);

            Gm.isUnlockThemes[1] = true;
            Tap("ThemeCarousel", "BtnRight");
            Assert.Equal("Matrix", Centred("ThemeCarousel"));
            Assert.Equal("", TextOf("ThemeCarousel/Status"));
            Assert.Equal(2, Gm.IndexThemeTypeChooseGM);
            Assert.Equal("Matrix 1", ThemeTexture);

            Gm.numberTrialTheme3 = 1;
            Tap("ThemeCarousel", "BtnRight");
            Assert.Equal("Autumn", Centred("ThemeCarousel"));
            Assert.Equal("Trial", TextOf("ThemeCarousel/Status"));
            Assert.Equal("Autumn 1", ThemeTexture);

            Send("GameManager", "RightButtonStatusClick");
            Assert.Equal(4, Gm.IndexThemeTypeChooseGM);
            Assert.Equal("Locked", TextOf("ThemeCarousel/Status"));
            Send("GameManager", "RightButtonStatusClick");
            Send("GameManager", "RightButtonStatusClick");
            Assert.Equal(0, Gm.IndexThemeTypeChooseGM);
            Assert.Equal("", TextOf("ThemeCarousel/Status"));
            Assert.Equal("Classic 1", ThemeTexture);
            Send("GameManager", "LeftButtonStatusClick");
            Assert.Equal(5, Gm.IndexThemeTypeChooseGM);
        }

        [Fact]
        public void Job14_StoreShowsOwnedAndBuyStatesAndGivesThemeTrials()
        {
            Send("GameManager", "GoStore");
            Run(0.6f);
            Assert.True(Shown("StoreMenu"));
            Assert.True(Shown("BuyPro") && Shown("BuyNoAds") && Shown("BuyTheme1") && Shown("Trial"));
            Assert.False(Shown("OwnedPro") || Shown("OwnedTheme1") || Shown("TrialTimes"));
            Assert.True(Shown("OwnedSkylight"));

            Send("GameManager", "FacebookShareTrialButtonClick");
            Send("GameManager", "FacebookShareTrialButtonClick");
            Send("GameManager", "WatchVideoAdsTrialButtonClick");
            Assert.Equal(10, Gm.numberTrialTheme1);
            Send("StoreMenu", "TrialTheme1Detail");
            Assert.True(Shown("TrialDetail"));
            Assert.False(Shown("BuyDetail"));
            Send("StoreMenu", "BuyTheme1Detail");
            Assert.True(Shown("BuyDetail"));
            Assert.False(Shown("TrialDetail"));

            Send("StoreMenu", "ExitStore");
            Run(0.6f);
            Assert.True(Shown("MainMenu"));
            Assert.False(Shown("StoreMenu"));
            Gm.isUnlockTheme2 = true;
            Send("GameManager", "GoStore");
            Run(0.6f);
            Assert.Equal("(10 times)", TextOf("StoreMenu/TrialTimes"));
            Assert.True(Shown("OwnedTheme2"));
            Assert.False(Shown("BuyTheme2"));
        }

        [Fact]
        public void Job15_CreditsStoreInVrSellsForCreditsAndVideos()
        {
            Gm.isUnlockSkylight = false;
            Send("GameManager", "VRToogleButtonClick");
            Send("GameManager", "OnStartBtnClick");
            Run(7);
            Assert.Equal(GameManager.GameState.Playing, Gm.state);
            Die();
            Gm.CreditRewardsGM = 3600;
            Send("GameManager", "GoStore");
            Run(0.6f);
            Assert.True(Shown("MenuLeft/StoreMenu") && Shown("MenuRight/StoreMenu"));
            Assert.Equal("3600", TextOf("MenuLeft/StoreMenu/Credits"));
            Assert.Equal("UNLOCK", TextOf("MenuLeft/StoreMenu/Skylight"));

            Send("MenuLeft/StoreMenu", "SkylightThemeButtonClick");
            Send("MenuLeft/StoreMenu", "ScifiThemepackButtonClick");
            Assert.Equal(100, Gm.CreditRewardsGM);
            Assert.True(Gm.isUnlockSkylight && Gm.isUnlockTheme1);
            Send("MenuLeft/StoreMenu", "RewardButtonClick");
            Assert.Equal("300", TextOf("MenuLeft/StoreMenu/Credits"));
            Send("MenuLeft/StoreMenu", "SoccerThemepackButtonClick");
            Assert.Equal(5, Gm.numberTrialTheme3);
            Assert.Equal("TRIAL (5)", TextOf("MenuLeft/StoreMenu/Theme3"));
            Assert.Equal("OWNED", TextOf("MenuLeft/StoreMenu/Theme1"));
            Assert.Equal("OWNED", TextOf("MenuLeft/StoreMenu/Skylight"));
            Assert.Equal("( available )", TextOf("MenuLeft/StoreMenu/Reward"));
        }

        [Fact]
        public void Job16_UnpaidPurchasesGrantNothing()
        {
            Send("GameManager", "GoSettingMenu");
            Run(0.6f);
            Send("SettingMenu", "UnlockProClick");
            Send("SettingMenu", "UnlockNoAdsClick");
            Send("SettingMenu", "UnlockXColorClick");
            Send("SettingMenu", "Unlock1kGoldClick");
            Send("GameManager", "UpgradeProMainClick");
            Assert.False(Gm.isPro || Gm.isNoAds || Gm.isBoughtColor || Gm.isUnlockExMode);
            Assert.Equal(20, Gm.GetGold());
            Assert.Equal("20", TextOf("SettingMenu/Gold"));
            Assert.True(Shown("ProPrice") && Shown("NoAdsPrice") && Shown("XColorPrice"));
            Assert.Contains("Purchase ActiveGold not paid", Log);
        }

        [Fact]
        public void ThemeIndexNeedsTheFlagBeforeItOrTheAutumnTrial()
        {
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

            Gm.isUnlockThemes[2] = false;
            Gm.numberTrialTheme3 = 1;
            Gm.LoadDataStatusTheme(3);
            Assert.Equal("Trial", Gm.statusThemeMainText2.text);
            Assert.Equal("Autumn 1", ThemeTexture);
            Gm.numberTrialTheme3 = 0;
            Gm.LoadDataStatusTheme(3);
            Assert.Equal("Locked", Gm.statusThemeMainText2.text);
            Gm.LoadDataStatusTheme(0);
            Assert.Equal("", Gm.statusThemeMainText2.text);
            Assert.Equal("Classic 1", ThemeTexture);
        }

        [Fact]
        public void TrialsCountDownPerRunAndExpire()
        {
            for (int i = 0; i < 7; i++)
            {
                Gm.CheckEndGame();
            }
            Assert.Equal(5, Gm.exTrialCount);
            Assert.False(Gm.isFirstTimeEx);
            Gm.exTrialCount = 1;
            Gm.xColorCount = 1;
            Gm.isFirstTimeXcolor = false;
            Send("GameManager", "ExModeToggleButtonClick");
            Send("GameManager", "ColorToogleButtonClick");
            StartRun();
            Assert.Equal(0, Gm.exTrialCount);
            Assert.Equal(0, Gm.xColorCount);
            Assert.Same(GameManager.LevelManager.sectionsEx, GameManager.LevelManager.GetSections());
            Die();
            Send("GameManager", "RestartGame");
            Run(1.5f);
            Assert.Equal(0, Gm.exTrialCount);
            Assert.Equal(0, Gm.xColorCount);
            Assert.False(Gm.isExMode || Gm.isColorMode);
            Assert.Same(GameManager.LevelManager.sectionsNormal, GameManager.LevelManager.GetSections());
            Assert.True(Gm.exExpiredImg.activeSelf && Gm.expireImg.activeSelf);

            Gm.ActiveTrialSoccerTheme();
            Gm.CheckDone1timeTrial();
            Assert.Equal(5, Gm.numberTrialTheme3);
            Gm.LoadDataStatusTheme(3);
            for (int left = 4; left >= 0; left--)
            {
                Assert.DoesNotContain(Log, l => l.StartsWith("Message box: Expired"));
                Gm.CheckDone1timeTrial();
                Assert.Equal(left, Gm.numberTrialTheme3);
            }
            Assert.Contains(Log, l => l.StartsWith("Message box: Expired"));
            Gm.CheckDone1timeTrial();
            Assert.Equal(0, Gm.numberTrialTheme3);
            Gm.LoadDataStatusTheme(3, false);
            Assert.Equal("Locked", Gm.statusThemeMainText2.text);
        }

        [Fact]
        public void PurchasesAreAppliedOnlyWhenPaidAndRestored()
        {
            try
            {
                Send("GameManager", "RestoreButtonClick");
                Send("GameManager", "UpgradeProButtonClick");
                Assert.False(Gm.isPro);
                Assert.Equal(20, Gm.GetGold());

                InAppPurchaseController.PayForTests = true;
                Send("GameManager", "UpgradeProButtonClick");
                Assert.True(Gm.isPro && Gm.isNoAds && Gm.isUnlockExMode && Gm.isBoughtColor);
                Assert.True(Gm.isUnlockObs[1] && Gm.isUnlockThemes[1]);
                Assert.Equal(1020, Gm.GetGold());
                Assert.Equal("1020", TextOf("MainMenu/Gold"));
                Send("GameManager", "UpgradeBuy1kGold");
                Assert.Equal(2020, Gm.GetGold());

                Start();
                Assert.True(Gm.isPro && Gm.isUnlockThemes[1]);
                File.Delete(PrefsPath);
                Start();
                Assert.False(Gm.isPro);
                Send("GameManager", "RestoreButtonClick");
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
