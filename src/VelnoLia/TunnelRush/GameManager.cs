/*
 * Runs a tunnel racing game: it keeps the player's saved progress in fields, moves play between
 * the menu, playing, paused and dead states, and routes button presses to menus, purchases, video
 * rewards and analytics. One instance registers itself in Awake, and other scripts reach the
 * player, level manager and menus through its static properties. Start loads the saved data into
 * fields, and SaveData writes them back on pause and quit, so a new persisted field needs a line
 * in both LoadData and SaveData. A run begins in OnStartGamePressed, which fades into
 * OnEnterStateGame; GameOver or CheckEndGame ends it, and OnShowMainMenu returns to the menus.
 */
using System;
using UnityEngine;
using System.Linq;
using System.Collections;
using System.Collections.Generic;
using VelnoLia;
using UnityEngine.UI;
using VRTunnelRace.Data;
using VRTunnelRace.Ads;
using SA.Common.Models;
using SA.Common.Pattern;

namespace VelnoLia.TunnelRush
{
    /// <summary>
    /// Each Awake overwrites the static instance, so if a scene held two of these the one that woke
    /// last is the one every static accessor returns.
    /// </summary>
    public class GameManager : MonoBehaviour
    {
        /// <summary>
        /// Screen keys handed to ShowScreen and ShowScreenSimple on menuSystem or menuSystemVR to
        /// pick which screen opens or closes.
        /// </summary>
        private const string strMainMenu = "MainMenu";
        private const string strPauseMenu = "PauseMenu";
        private const string strRestartMenu = "RestartMenu";
        private const string strStoreMenu = "StoreMenu";
        private const string strEndGame = "EndGame";
        /// <summary>
        /// Title, text and delay for the local reminder scheduled on pause and quit. It is only
        /// scheduled while dayElapse is under 6.
        /// </summary>
        public string notiTitle = "Daily Gift is available";
        public string notiMessage = "Play and get your sepcial gift with Tunnel Race VR";
        public int timeScheduleNoti = 86400;
        public GameState state;
        public ExModeState exModeState;
        /// <summary>
        /// Replaced in LoadData by an array the same length as the saved one. Start indexes up to
        /// seven entries, and the daily gift code indexes it by day.
        /// </summary>
        public DailyGiftState[] dailyGiftState;
        PlayerControl player;
        LevelManager levelManager;
        ObstacleLoad obstacleLoad;

        public MenuSystemVR menuSystemVR;
        public MenuSystem menuSystem;

        /// <summary>
        /// Revives left in the current run. OnStartGamePressed resets it to 2, and each revive
        /// click lowers it. OnEnterStateDeath reads it to choose the offer: 2 gives a free, video
        /// or gold revive, 1 gives gold only, and 0 gives none.
        /// </summary>
        public int reviveTime = 2;

        public bool isVR;
        public bool isExMode;
        public bool isColorMode;
        /// <summary>
        /// Sections passed in the current run, reset to 0 at each start and raised in CheckEndGame.
        /// Reaching 8 ends a normal run and reaching 10 ends an Ex run.
        /// </summary>
        public int sectionCount;
        /// <summary>
        /// Deaths this session, never saved. Outside VR, every third death shows a full-screen ad
        /// and every fifth asks for a rating until the player has rated or declined.
        /// </summary>
        int deadCount;
        public FacebookController fbControl;
        private ThemeManager loadThemeMain;

        private DataAnalytics dataAnalytic;

        public SettingMenu settingMenu;
        public int goldCollect;
        public bool isInShop;

        /// <summary>
        /// Gold cost of a revive, deducted in OnClickButtonRevive. With less gold than this, the
        /// revive choices are hidden.
        /// </summary>
        private const int GOLD_REVIVE = 150;
        /// <summary>
        /// Gold cost of a teleport, deducted in OnClickTele. The teleport button only appears when
        /// gold is strictly above this amount.
        /// </summary>
        private const int GOLD_TELE = 200;
        /// <summary>
        /// Record to beat, taken when a run starts. Update compares the level's total distance
        /// against it every frame.
        /// </summary>
        float targetDistance;
        /// <summary>
        /// Makes the "NEW RECORD!" message appear once per run. It starts true when no record
        /// exists yet (a stored 0), so a first run never shows it.
        /// </summary>
        bool brokenRecord;
        /// <summary>
        /// Stops the space key from calling PauseGame again while already paused. ResumeGame and
        /// ResumeLater clear it.
        /// </summary>
        bool isPauseGame;

        public bool isShowBannerVR;

        public bool isLanControl;
        public bool isNormalPlay = true;

        public bool isWin;
        /// <summary>
        /// Whole days between firstDay and the UTC time at Start. It opens the daily gifts and
        /// decides whether a reminder is scheduled.
        /// </summary>
        private DateTime currentTime;
        private int dayElapse;
        public bool isPro;
        public bool isNoAds;
        public bool isUnlockTheme1;
        public bool isUnlockTheme2;
        public bool isUnlockTheme3;
        /// <summary>
        /// Loaded from saved data. Theme n (n ≥ 1) is unlocked by entry n-1, which matches the
        /// ActiveBuyTheme methods and LoadDataStatusTheme.
        /// </summary>
        public bool[] isUnlockThemes;
        public bool[] isUnlockObs;
        public bool isUnlockSkylight;
        /// <summary>
        /// Runs left on the theme 1 and theme 3 trials. Start zeroes them and SaveData does not
        /// store them, so a trial lasts only until the app closes.
        /// </summary>
        public int numberTrialTheme1;
        public int numberTrialTheme3;
        public int IndexThemeTypeChooseGM;
        public int IndexObstacleChooseGM;
        public int IndexSkylightGM;
        public int trialExModeCount;
        public int CreditRewardsGM;
        public int CurrentCredit;
        public bool isRateGM;
        public bool isTeleport;
        /// <summary>
        /// Color mode runs left on the trial. FinishVideoColor sets it to 5, and each run start in
        /// color mode uses one unless color is bought.
        /// </summary>
        public int xColorCount;
        public bool isFirstTimeXcolor;
        public bool isFirstTimeEx;
        public bool isBoughtColor;
        public bool isFirstGameOver;
        public bool isUnlockExMode;
        public bool isTouchControl;
        public DateTime firstDay;
        /// <summary>
        /// Ex mode trial runs. The first normal run that reaches section 7 sets it to 5, and each
        /// Ex start without the unlock uses one.
        /// </summary>
        public int exTrialCount;
        public GameObject[] RewardButtons;
        private bool isReady;
        public bool isShowingUnityAds;

        public Button reviveBtn;
        public Text continueTxt;
        public Button restartBtn;
        public Button restartLastBtn;
        public Button homeBtn;
        public Button homeLastBtn;
        /// <summary>
        /// Set in OnEnterStateDeath and read by OnClickButtonRevive. It decides whether the revive
        /// is free, paid in gold or gained by watching a video.
        /// </summary>
        private ReviveType reviveType;
        public RawImage reviveTyoeImg;
        public Texture2D videoAds;
        public Texture2D goldTexture;
        public GameObject TutorialPanel;
        public Button normalRestartBtn;
        public Color disableColor;

        public GameObject VrOnButton;
        public GameObject VrOffButton;
        public GameObject ExModeOnBtn;
        public GameObject ExModeOffBtn;
        public GameObject ColorOnButton;
        public GameObject ColorOffButton;
        public GameObject trialImg;
        public GameObject expireImg;

        private string sharecontent;
        public Texture2D image;
        private bool isFbShare;
        private bool isTwitterShare;
        public FacebookController fbController;

        public Image SoundGO;
        public Sprite SoundOnImg;
        public Sprite SoundOffImg;

        public Button teleBtn;
        public GameObject exExpiredImg;
        public GameObject exTrialImg;
        public DailyMenu dailyMenu;

        /// <summary>
        /// Full-run lengths given to the three progress bars by SetMaxDisTance, one for Ex mode and
        /// one for normal mode.
        /// </summary>
        private const float maxDisEx = 26700f;
        private const float maxDisNor = 21300f;

        /// <summary>
        /// Placement name passed to UnityAdsHelper for every rewarded video in this class: revive,
        /// color trial, theme trial, gold and daily gift.
        /// </summary>
        private string zoneId = "rewardedVideo";
        private string zondeIDVideo = "video";
        private string urlRateIOS = "https://itunes.apple.com/app/idYOUR_APP_ID";
        private string urlRateAndroid = "market://details?id=com.example.vrtunnelrace";
        private string urlIOS = "https://itunes.apple.com/app/idYOUR_APP_ID";
        private string urlAndroid = "https://play.google.com/store/apps/details?id=com.example.vrtunnelrace";
        #region

        public Text goldText;
        public ProgressBar progressBar;
        public ProgressBar progressBarLeft;
        public ProgressBar progressBarRight; 
        /// <summary>
        /// The accessors below return null when there is no instance. CurrentState, ShowInfo,
        /// FlashScreen and OnGameOver dereference instance directly, so they need Awake to have run
        /// first.
        /// </summary>
        private static GameManager instance;
        public static GameManager Instance { get { return instance; } }
        public static PlayerControl Player { get { return (instance) ? instance.player : null; } }
        public static LevelManager LevelManager { get { return (instance) ? instance.levelManager : null; } }
        public static MenuSystem MenuSystem { get { return (instance) ? instance.menuSystem : null; } }
        public static GameState CurrentState { get { return instance.state; } }
        public static ObstacleLoad ObstacleLoad { get { return (instance) ? instance.obstacleLoad : null; } }
        /// <summary>
        /// Records live in PlayerPrefs and are read and written on every access, never cached. A
        /// value of 0 means no record yet.
        /// </summary>
        public static float RecordDistanceNormal
        {
            get { return PlayerPrefs.GetFloat("RecordDistanceNormal", 0); }
            set { PlayerPrefs.SetFloat("RecordDistanceNormal", value); }
        }
        public static float RecordDistanceEx
        {
            get { return PlayerPrefs.GetFloat("RecordDistanceEx", 0); }
            set { PlayerPrefs.SetFloat("RecordDistanceEx", value); }
        }
        #endregion

        public bool IsDead()
        {
            return state == GameState.Dead;
        }

        public bool IsInMenu()
        {
            return state == GameState.InMenus;
        }

        /// <summary>
        /// Awake runs before any Start. That makes instance, the player and the level manager
        /// available to other scripts' Start methods, and creates dataAnalytic before Start or the
        /// pause handlers use it.
        /// </summary>
        void Awake()
        {
            instance = this;
            dataAnalytic = new DataAnalytics();
            dataAnalytic.fbController = fbControl;
            player = FindObjectOfType<PlayerControl>();
            levelManager = FindObjectOfType<LevelManager>();
        }

        void Start()
        {
            // Order matters below. LoadData must come before the day count, because firstDay comes
            // from the save. Pending reminders are cancelled because the app is now open. The UI
            // is synced to the loaded flags before the menus open, and the saved obstacle and
            // theme are applied last.
            Application.targetFrameRate = 60;
            InAppPurchaseController.Instance();
            LoadData();
            currentTime = System.DateTime.UtcNow;
            // TimeSpan.Days truncates. For example, 47 hours after firstDay gives 1, so the loop
            // below opens entries 0 and 1, while 23 hours gives 0 and skips the loop.
            dayElapse = (currentTime - firstDay).Days;
            // Opens the gift of each day up to today (gift d on day d, up to 6), and only
            // moves Lock to Available. Already claimed or available gifts are left as they are.
            // dailyGiftState must hold at least min(dayElapse + 1, 7) entries, or indexing throws.
            if (dayElapse > 0)
            {
                int count = Mathf.Min(dayElapse + 1, 7);
                for (int i = 0; i < count; i++)
                {
                    if (dailyGiftState[i] == DailyGiftState.Lock)
                    {
                        dailyGiftState[i] = DailyGiftState.Available;
                    }
                }
            }

            UM_NotificationController.Instance.CancelAllLocalNotifications();
            ThemeManager.instance.SwipeThemeRefresh();
            
            CheckVRStatus();
            CheckThemeStatus();
            CheckSkylightStatus();
            UpdateSoundStatus();
            // Theme trials are not part of the saved data, so each launch starts with none.
            numberTrialTheme1 = 0;
            numberTrialTheme3 = 0;
            // The full-screen ad is preloaded only for players without Pro or No Ads. This check
            // runs before the Pro override below, but reads isPro directly.
            if (!isPro && !isNoAds)
            {
                AdmobController.Instance().LoadFullAd(null, null);
            }
            deadCount = 0;
            // The menu setup, including the state change, happens in a callback once
            // SwitchToNormal finishes. Until then state keeps its default, InMenus, the enum's
            // first member.
            OnEnterStateMenus();

            LoadStatusObsClick(IndexObstacleChooseGM);
            LoadDataStatusTheme(IndexThemeTypeChooseGM, true);

            // Pro implies the color and no-ads purchases. The flags are forced here after loading,
            // so a save holding Pro alone still gets them.
            if (isPro)
            {
                isBoughtColor = true;
                isNoAds = true;
            }

            if (!isNoAds)
            {
                CrossPromoManager.instance.sendRequesGetAds();
            }

        }

        /// <summary>
        /// Copies each field of the saved record into this component. Daily gift states are stored
        /// as ints and are cast back to the enum one by one. goldCount is the only place gold is
        /// read from storage.
        /// </summary>
        public void LoadData()
        {
            Debug.Log("LoadData");

            VRTunnelRace.Data.Data currentData = DataManager.Instance().LoadData();

            isVR = currentData.isVRData;
            isPro = currentData.isBoughtPro;
            isNoAds = currentData.isBoughtNoAds;
            isUnlockTheme1 = currentData.isBoughtTheme1;
            isUnlockTheme2 = currentData.isBoughtTheme2;
            isUnlockTheme3 = currentData.isBoughtTheme3;
            IndexThemeTypeChooseGM = currentData.IndexThemeTypeChoose;
            IndexObstacleChooseGM = currentData.IndexObstacleChoose;
            isUnlockObs = currentData.isBoughtObs;
            isUnlockThemes = currentData.isBoughtThemes;
            isUnlockSkylight = currentData.isBoughtSkylight;
            IndexSkylightGM = currentData.IndexSkylight;

            CreditRewardsGM = currentData.CreditRewards;
            isRateGM = currentData.isRate;
            goldCount = currentData.gold;
            isTeleport = currentData.isTeleport;
            xColorCount = currentData.xColorCount;
            isFirstTimeXcolor = currentData.isFirstTimeXcolor;
            isFirstTimeEx = currentData.isFirstTimeEx;
            isBoughtColor = currentData.isBoughtColor;
            isFirstGameOver = currentData.isFirstGameOver;
            isUnlockExMode = currentData.isUnlockExMode;
            isTouchControl = currentData.isTouchControl;
            // A fresh array sized to the saved one, so the number of daily gifts follows the save,
            // not the inspector value.
            dailyGiftState = new DailyGiftState[currentData.dailyGiftState.Length];
            for (int i = 0; i < currentData.dailyGiftState.Length; i++)
            {
                dailyGiftState[i] = (DailyGiftState)currentData.dailyGiftState[i];
            }
            firstDay = currentData.firstDay;
            exTrialCount = currentData.exTrialCount;

        }

        /// <summary>
        /// Builds a new record from the current fields and hands it to DataManager. It does not
        /// include the theme trial counters, trialExModeCount, reviveTime or sectionCount, so those
        /// start over on the next launch.
        /// </summary>
        public void SaveData()
        {
            Debug.Log("SaveData");

            VRTunnelRace.Data.Data currentData = new VRTunnelRace.Data.Data
            {
                isVRData = isVR,
                isBoughtPro = isPro,
                isBoughtNoAds = isNoAds,
                isBoughtTheme1 = isUnlockTheme1,
                isBoughtTheme2 = isUnlockTheme2,
                isBoughtTheme3 = isUnlockTheme3,
                isBoughtSkylight = isUnlockSkylight,
                IndexThemeTypeChoose = IndexThemeTypeChooseGM,
                IndexObstacleChoose = IndexObstacleChooseGM,
                IndexSkylight = IndexSkylightGM,
                CreditRewards = CreditRewardsGM,
                isRate = isRateGM,
                isBoughtThemes = isUnlockThemes,
                isBoughtObs = isUnlockObs,
                gold = goldCount,
                xColorCount = xColorCount,
                isTeleport = isTeleport,
                isFirstTimeXcolor = isFirstTimeXcolor,
                isBoughtColor = isBoughtColor,
                isFirstGameOver = isFirstGameOver,
                isUnlockExMode = isUnlockExMode,
                isTouchControl = isTouchControl,
                dailyGiftState = DailyConverted(dailyGiftState),
                isFirstTimeEx = isFirstTimeEx,
                firstDay = firstDay,
                exTrialCount = exTrialCount
            };
            DataManager.Instance().SaveData(currentData);
        }

        /// <summary>
        /// Casts each daily gift enum to its int value, in order. An empty array gives an empty
        /// result, and a null array throws on Length.
        /// </summary>
        private int[] DailyConverted(DailyGiftState[] dailyGift)
        {
            int[] rs = new int[dailyGift.Length];
            for (int i = 0; i < dailyGift.Length; i++)
            {
                rs[i] = (int)dailyGift[i];
            }
            return rs;
        }


        /// <summary>
        /// Closes the play-time count if a run is in progress, clears the analytics data, saves
        /// progress, and schedules the reminder while dayElapse is below 6.
        /// </summary>
        protected void OnApplicationQuit()
        {
            Debug.Log("OnApplicationQuit");
            if (state == GameState.Playing)
            {
                dataAnalytic.EndTimeCount(isVR);
            }
            ClearDataAnalytic();
            SaveData();
            if (dayElapse < 6)
            {
                UM_NotificationController.Instance.ScheduleLocalNotification(notiTitle, notiMessage, timeScheduleNoti);
            }
        }

        /// <summary>
        /// Pausing does the same work as quitting, because the app may be killed while in the
        /// background. Resuming clears analytics again, restarts the time count only for a run in
        /// progress, and cancels the reminder scheduled at pause.
        /// </summary>
        protected void OnApplicationPause(bool pause)
        {
            if (pause)
            {
                Debug.Log("OnApplicationPause: " + pause);
                if (state == GameState.Playing)
                {
                    dataAnalytic.EndTimeCount(isVR);
                }
                ClearDataAnalytic();
                SaveData();
                if (dayElapse < 6)
                {
                    UM_NotificationController.Instance.ScheduleLocalNotification(notiTitle, notiMessage, timeScheduleNoti);
                }

            }
            else
            {
                Debug.Log("Application resume");
                ClearDataAnalytic();
                if (state == GameState.Playing)
                {
                    dataAnalytic.StartTimeCount();
                }
                UM_NotificationController.Instance.CancelAllLocalNotifications();
            }
        }

        /// <summary>
        /// Keeps the two VR toggle buttons in step with isVR. Exactly one of them is active.
        /// </summary>
        public void CheckVRStatus()
        {
            if (isVR)
            {
                VrOnButton.SetActive(true);
                VrOffButton.SetActive(false);
            }
            else
            {
                VrOnButton.SetActive(false);
                VrOffButton.SetActive(true);
            }
        }

        public void CheckThemeStatus()
        {

        }

        public void CheckSkylightStatus()
        {
            SkylightManager.instance.SetSkylightWithIndex(IndexSkylightGM);
        }

        /// <summary>
        /// Leaves VR through ExitGameVR, then in the callback shows the main menu, refreshes the
        /// trial badges, resets the level, sets InMenus and fades in. CrossPromoManager.ShowAds
        /// runs right away, without waiting for that callback.
        /// </summary>
        void OnEnterStateMenus()
        {
            ExitGameVR(() =>
            {
                menuSystem.ShowScreen(strMainMenu, 0.5f);
                LoadXColorStatus();
                LoadExStatus();
                Debug.Log("OnEnterStateMenus");
                levelManager.Reset();
                state = GameState.InMenus;
                SoundManager.PlayMusic("IntroLoop");
                menuSystem.ScreenFaderFadeOut(1);
            });
            CrossPromoManager.instance.ShowAds();
        }

        /// <summary>
        /// Starts timing, clears any countdown and records the chosen obstacle and theme before
        /// EnterGameVR. The rest runs in its callback: that callback runs at once when restarting
        /// from a death or pause, but only after the VR or control chooser when coming from the
        /// menus.
        /// </summary>
        void OnEnterStateGame()
        {
            dataAnalytic.StartTimeCount();

            DisableCountDown();

            dataAnalytic.AddObsChoose(IndexObstacleChooseGM);
            dataAnalytic.AddThemeChoose(IndexThemeTypeChooseGM);
            // Resets the shared color timer before the sections reload, so every run starts the
            // color cycle at 0.
            TimeColorAsync.timeAsync = 0f;
            levelManager.ReLoadAllSections();
            EnterGameVR(() =>
            {
                if (isVR)
                {
                    Player.ChooseControl(PlayerControl.MobileInputMode.Accelerometer);
                }
                else
                {
                    Player.ChooseControl(PlayerControl.MobileInputMode.Touch);
                    menuSystem.HUD.Show();
                }
                // The record target is read after the player reset and before StartGame. A run
                // therefore competes against the record stored for the mode it was started in.
                player.Reset();
                if (isExMode)
                {
                    targetDistance = RecordDistanceEx;
                }
                else
                {
                    targetDistance = RecordDistanceNormal;
                }
                
                brokenRecord = false;
                if (targetDistance == 0)
                {
                    brokenRecord = true;
                }
                levelManager.StartGame();
                state = GameState.Playing;
                player.DisableCollect(false);

                isShowBannerVR = false;

                SoundManager.PlayMusic("GameLoop");

                if (isVR)
                {
                    menuSystemVR.ScreenFaderFadeOut(0.4f);
                    ShowInfo("VR Mode");

                }
                else
                {
                    // The teleport button shows for five seconds only when teleport is unlocked
                    // and gold is above its cost. For example, 200 gold does not show it and 201
                    // does.
                    if (isTeleport && GetGold() > GOLD_TELE)
                    {
                        StartCoroutine(VisibleTele());
                    }
                    menuSystem.ScreenFaderFadeOut(0.4f);
                    if (isExMode)
                    {
                        ShowInfo("Ex Mode");
                    }
                    else
                    {
                        ShowInfo("Normal Mode");
                    }
                }
                // Keeps the device screen from dimming during a run.
                Screen.sleepTimeout = SleepTimeout.NeverSleep;
            });
        }

        public void RestartGame()
        {
            NormalRestart();
        }

        bool IsShowTrialXColor()
        {
            return !isVR && isColorMode && xColorCount == 0 && !isBoughtColor && !isFirstTimeXcolor;
        }

        /// <summary>
        /// Resumes through ResumeLater, which also closes the color trial screen outside VR, and
        /// then starts a new run.
        /// </summary>
        public void RestartGameLater()
        {
            ResumeLater();
            OnStartGamePressed();
        }

        /// <summary>
        /// ResumeGame sets the state to Playing before OnStartGamePressed runs. The start therefore
        /// takes a non-menu branch, and EnterGameVR calls its callback at once, with no control
        /// chooser.
        /// </summary>
        public void NormalRestart()
        {
            ResumeGame();
            OnStartGamePressed();
        }

        public void OnStartBtnClick()
        {
            exModeState = ExModeState.Normal;
            OnStartGamePressed();
        }

        public void StartTrialExGame()
        {
            trialExModeCount--;
            OnStartGamePressed();
        }

        public void StartUnlockExGame()
        {
            exModeState = ExModeState.Unlocked;
            OnStartGamePressed();
        }

        #region Continue

        /// <summary>
        /// Callback when the revive video finishes. It revives only if the state is still Dead, so
        /// a player who left for the menu meanwhile is not revived.
        /// </summary>
        private void OnFinishedVideoStore()
        {
            isShowingUnityAds = false;
            if (CurrentState == GameState.Dead)
            {
                ContinueWithAdvert();
            }
        }

        /// <summary>
        /// Every revive path ends here, not only the video one. It revives the player, closes the
        /// death screen of the active menu system, restores the HUD and music, and marks the run as
        /// playing again.
        /// </summary>
        public void ContinueWithAdvert()
        {
            player.Revive();
            if (isVR)
            {
                menuSystemVR.ExitAll(0.5f);
            }
            else
            {
                menuSystem.ExitAll(0.5f);
                menuSystem.HUD.Show();
            }
            SoundManager.UnpauseMusic();
            state = GameState.Playing;
        }

        /// <summary>
        /// The revive happens later in OnFinishedVideoStore. isShowingUnityAds stays true until
        /// that callback clears it.
        /// </summary>
        public void ContinueWithVideoAdsButtonClick()
        {
            dataAnalytic.AddVideoContinueCount(1);
            UnityAdsHelper.ShowAd(zoneId, OnFinishedVideoStore);
            isShowingUnityAds = true;
        }

        /// <summary>
        /// True hides the revive button, its text, its icon and the normal restart and home
        /// buttons, and shows the last-chance restart and home buttons. False reverses this, and
        /// OnStartGamePressed calls it with false at each start.
        /// </summary>
        void DisableAllRevive(bool value)
        {
            reviveBtn.gameObject.SetActive(!value);
            continueTxt.gameObject.SetActive(!value);
            restartBtn.gameObject.SetActive(!value);
            reviveTyoeImg.gameObject.SetActive(!value);
            homeBtn.gameObject.SetActive(!value);

            restartLastBtn.gameObject.SetActive(value);
            homeLastBtn.gameObject.SetActive(value);
        }

        /// <summary>
        /// Called by name through Invoke 1.5 seconds after GameOver. deadCount rises even when the
        /// player has already gone back to the menus, in which case nothing is shown. Example:
        /// reviveTime 2, no Pro, no video ready and 120 gold gives a gold revive, and since 120
        /// &lt; 150 only the last-chance buttons remain.
        /// </summary>
        void OnEnterStateDeath()
        {
            deadCount++;
            if (state == GameState.InMenus)
            {
                return;
            }

            if (!isVR)
            {
                switch (reviveTime)
                {
                    case 2:
                        if (isPro)
                        {
                            reviveType = ReviveType.Free;
                            // The icon hidden here for Pro players is shown again by
                            // DisableAllRevive(false) at the next run start.
                            reviveTyoeImg.gameObject.SetActive(false);
                        }
                        else if (UnityAdsHelper.IsReady(zoneId))
                        {
                            reviveType = ReviveType.Ads;
                            reviveTyoeImg.texture = videoAds;
                        }
                        else
                        {
                            reviveType = ReviveType.Gold;
                            reviveTyoeImg.texture = goldTexture;
                            if (GetGold() < GOLD_REVIVE)
                            {
                                DisableAllRevive(true);
                            }
                        }
                        break;
                    case 1:
                        reviveType = ReviveType.Gold;
                        reviveTyoeImg.texture = goldTexture;
                        if (GetGold() < GOLD_REVIVE)
                        {
                            DisableAllRevive(true);
                        }
                        break;
                    case 0:
                        DisableAllRevive(true);
                        break;
                    default:
                        break;
                }
            }

            if (isVR)
            {
                menuSystemVR.ShowScreen(strRestartMenu, 0.5f);
            }
            else
            {
                menuSystem.ShowScreen(strRestartMenu, 0.5f);

                // These counters share deadCount. Deaths 3, 6, 9 show an ad, deaths 5 and 10 show
                // the rating popup, and death 15 shows both.
                if (deadCount % 3 == 0 )
                {
                    ShowFullAds();
                }

                if (deadCount % 5 == 0 && !isRateGM)
                {
                    ShowRatePopup();
                }
            }
        }

        /// <summary>
        /// reviveTime drops before any payment is checked. A gold revive deducts the cost and
        /// revives at once, and a video revive waits for the video callback.
        /// </summary>
        public void OnClickButtonRevive()
        {
            reviveTime--;
            switch (reviveType)
            {
                case ReviveType.Free:
                    ContinueWithAdvert();
                    break;
                case ReviveType.Gold:
                    AddAndShowGold(-GOLD_REVIVE);
                    dataAnalytic.AddReviveGold(1);
                    ContinueWithAdvert();
                    break;
                case ReviveType.Ads:
                    ContinueWithVideoAdsButtonClick();
                    break;
                default:
                    break;
            }
        }

        #endregion

        #region Buttons

        /// <summary>
        /// A paused run is resumed first, which restarts timing and then ends it again, and sets
        /// the state to Playing. Because of that, the Dead checks below only match a run that ended
        /// in death, not one left from the pause menu.
        /// </summary>
        public void OnShowMainMenu()
        {
            if (state == GameState.Paused)
            {
                ResumeGame();
                if (isVR)
                {
                    menuSystemVR.HideHUD();
                    dataAnalytic.EndTimeCount(isVR);
                }
                else
                {
                    menuSystem.HUD.Hide();
                    dataAnalytic.EndTimeCount(isVR);
                }
            }

            if (state == GameState.Dead)
            {
                dataAnalytic.EndTimeCount(isVR);
            }

            SoundManager.PlaySfx("ButtonPress");
            if (isVR)
            {
                menuSystemVR.ExitAll(0.5f);
                // The suggestion screen replaces the main menu only after the first game over, and
                // only when leaving from the death screen.
                if (isFirstGameOver && state == GameState.Dead)
                {
                    menuSystemVR.ScreenFaderFadeIn(0.8f, () =>
                    {
                        ShowSuggestion();
                    });
                }
                else
                {
                    menuSystemVR.ScreenFaderFadeIn(0.8f, () =>
                    {
                        OnEnterStateMenus();
                    });
                }

            }
            else
            {
                menuSystem.ExitAll(0.5f);
                if (isFirstGameOver && state == GameState.Dead)
                {
                    menuSystem.ScreenFaderFadeIn(0.8f, () =>
                    {
                        ShowSuggestion();
                    });
                }
                else
                {
                    menuSystem.ScreenFaderFadeIn(0.8f, () =>
                    {
                        OnEnterStateMenus();
                    });
                }

            }

            
            

            // A menu return counts as finishing one run for the theme trials.
            CheckDone1timeTrial();

            // Only refreshes the lock or trial label, because the trial count may have just
            // changed. The theme itself is not reapplied here.
            LoadDataStatusTheme(IndexThemeTypeChooseGM, false);
        }

        /// <summary>
        /// Same steps as OnEnterStateMenus, but it opens SuggestionMenu and skips LoadExStatus and
        /// the cross-promo ads.
        /// </summary>
        private void ShowSuggestion()
        {
            ExitGameVR(() =>
            {
                menuSystem.ShowScreen("SuggestionMenu", 0.5f);
                LoadXColorStatus();
                Debug.Log("OnEnterStateMenus");
                levelManager.Reset();
                state = GameState.InMenus;
                SoundManager.PlayMusic("IntroLoop");
                menuSystem.ScreenFaderFadeOut(1);
            });
        }

        /// <summary>
        /// The tutorial starts after the transition to the main menu. StartTutorial clears
        /// isFirstGameOver, which is saved, so this happens once.
        /// </summary>
        public void SuggestionGoToMain()
        {
            SoundManager.PlaySfx("ButtonPress");
            menuSystem.Go("SuggestionMenu", "MainMenu", 0.5f, () =>
            {
                if(isFirstGameOver)
                {
                    StartTutorial();
                }
            });
        }

        public void StartTutorial()
        {
            TutorialPanel.SetActive(true);
            this.TutorialPanel.GetComponent<TutorialPanel>().StartTutorial();
            isFirstGameOver = false;
        }

        public void AddRestartVRCount()
        {
            dataAnalytic.AddRestartVR(1);
        }

        public void AddRestartCount()
        {
            dataAnalytic.AddRestartCount(1);
        }

        public void AddHomeCount()
        {
            dataAnalytic.AddHomeCount(1);
        }

        /// <summary>
        /// Uses up one color trial and one Ex trial when they apply, picks the sections, then fades
        /// into OnEnterStateGame through whichever menu system is on screen. The resets at the end
        /// run at once, before the fade callback starts the run.
        /// </summary>
        public void OnStartGamePressed()
        {
            SoundManager.PlaySfx("ButtonPress");
            isShowBannerVR = true;
            sectionCount = 0;

            // Bought color is only counted. A trial run uses one count, so a count of 1 becomes 0
            // and the next start reaches the last branch, where LoadXColorStatus turns color mode
            // off.
            if (isColorMode)
            {
                if (isBoughtColor)
                {
                    dataAnalytic.AddXColorCount(1);
                }
                else if (xColorCount > 0)
                {
                    xColorCount--;
                    dataAnalytic.AddXColorCount(1);
                }
                else
                {
                    LoadXColorStatus();
                }
            }

            // Unlocked or trial Ex mode runs as Unlocked. With neither, the run falls back to
            // Normal and LoadExStatus may switch Ex mode off before SetMaxDisTance picks the bar
            // length. ChooseSection always runs after exModeState is set.
            if (isExMode)
            {
                if (isUnlockExMode)
                {
                    dataAnalytic.AddExModeCount(1);
                    exModeState = ExModeState.Unlocked;
                    levelManager.ChooseSection();
                }
                else if(exTrialCount > 0)
                {
                    exTrialCount--;
                    dataAnalytic.AddExModeCount(1);
                    exModeState = ExModeState.Unlocked;
                    levelManager.ChooseSection();
                }
                else
                {
                    exModeState = ExModeState.Normal;
                    levelManager.ChooseSection();
                    LoadExStatus();
                }
                SetMaxDisTance();
            }
            else
            {
                exModeState = ExModeState.Normal;
                levelManager.ChooseSection();
                SetMaxDisTance();
            }

            // Only a start from the menus fetches the player's VR or normal components, so a VR
            // toggle takes effect at the next start from the menus, not on a restart.
            if (IsInMenu())
            {
                Debug.Log("isVR:" + isVR);
                menuSystem.ExitAll(0.5f);
                if (isVR)
                {
                    player.GetComponentVR();
                    Debug.Log("Get component VR");
                }
                else
                {
                    player.GetComponentNormal();
                }
                menuSystem.ScreenFaderFadeIn(0.8f, () =>
                {
                    OnEnterStateGame();
                });

            }
            else if (isVR)
            {
                Debug.Log("menuSystemVR startGame");

                menuSystemVR.ExitAll(0.5f);
                menuSystemVR.ScreenFaderFadeIn(0.8f, () =>
                {
                    OnEnterStateGame();
                });

            }
            else
            {
                Debug.Log("menuSystem startGame");
                menuSystem.ExitAll(0.5f);
                menuSystem.ScreenFaderFadeIn(0.8f, () =>
                {
                    OnEnterStateGame();
                });
            }
            ThemeManager.instance.SwipeThemeRefresh();
            reviveTime = 2;
            goldCollect = 0;
            DisableAllRevive(false);
        }

        /// <summary>
        /// Saves the distance if it beats the record, though Update may already have written it.
        /// The state becomes Dead at once, so Update stops its checks. The death screen follows 1.5
        /// seconds later, and this run's credits are added to the saved total.
        /// </summary>
        public void GameOver()
        {
            if(levelManager.TotalDistance > GetRecord())
            {
                SetRecord(levelManager.TotalDistance);
            }

            state = GameState.Dead;

            if (isVR)
            {
                menuSystemVR.HideHUD();
            }
            else
            {
                menuSystem.HUD.Hide();
            }
            SoundManager.PauseMusic(0.2f);
            Invoke("OnEnterStateDeath", 1.5f);

            CheckDone1timeTrial();
            CurrentCredit = GetCreditRewardWhenGameOver();
            Debug.Log("CurrentCredit: " + CurrentCredit);
            CreditRewardsGM += CurrentCredit;
        }

        public void ShowAdsWhenExit()
        {
            ShowFullAds();
        }

        /// <summary>
        /// Block k (counting from 1) of 2000 distance pays 50·k credits, and the part of the next
        /// block that was reached pays that block's rate in proportion. Example: 5000 gives blocks
        /// 1 and 2 (50 + 100), plus 1000/2000 of 3·50 = 75, for 225 in all. A distance of 0 pays 0.
        /// </summary>
        int GetCreditRewardWhenGameOver()
        {
            int totalDis = (int)levelManager.TotalDistance;
            int creditPerBlock = 50;
            int blockLength = 2000;
            int totalBlocks = totalDis / blockLength;
            int leftDis = totalDis % blockLength;
            int total = 0;
            if(totalBlocks > 0)
            {
                for (int i = 0; i < totalBlocks; i++)
                {
                    total += (i + 1) * creditPerBlock;
                }
            }
            
            float percentLeftDis = (float)leftDis / blockLength;
            total += ((int)((totalBlocks + 1) * creditPerBlock * percentLeftDis));

            return total;
        }

        /// <summary>
        /// Only a run in progress can be paused. timeScale 0 freezes scaled time, which also holds
        /// the WaitForSeconds in VisibleTele, and the play-time count is closed until a resume.
        /// </summary>
        public void PauseGame()
        {
            if (state != GameState.Playing)
            {
                return;
            }

            Time.timeScale = 0;
            state = GameState.Paused;

            SoundManager.PlaySfx("Pause");

            SoundManager.PauseMusic(0.5f);

            if (isVR)
            {
                menuSystemVR.ShowScreenSimple(strPauseMenu, 0.3f);
                dataAnalytic.EndTimeCount(isVR);
            }
            else
            {
                menuSystem.ShowScreenSimple(strPauseMenu, 0.3f);
                dataAnalytic.EndTimeCount(isVR);
            }
        }

        /// <summary>
        /// Identical to ResumeGame except that, outside VR, it also closes the color trial screen.
        /// It is used when a run restarts from that screen.
        /// </summary>
        public void ResumeLater()
        {
            dataAnalytic.StartTimeCount();

            Time.timeScale = 1;
            state = GameState.Playing;
            SoundManager.PlaySfx("Pause");
            SoundManager.UnpauseMusic();
            isPauseGame = false;
            if (isVR)
            {
                menuSystemVR.HideScreenSimple(strPauseMenu, 0.3f);
            }
            else
            {
                menuSystem.HideScreenSimple("XColorTrialMenu", 0.3f);
                menuSystem.HideScreenSimple(strPauseMenu, 0.3f);
            }
        }

        public void ResumeGame()
        {
            dataAnalytic.StartTimeCount();

            Time.timeScale = 1;
            state = GameState.Playing;
            SoundManager.PlaySfx("Pause");
            SoundManager.UnpauseMusic();
            isPauseGame = false;
            if (isVR)
            {
                menuSystemVR.HideScreenSimple(strPauseMenu, 0.3f);
            }
            else
            {
                menuSystem.HideScreenSimple(strPauseMenu, 0.3f);
            }
        }

        /// <summary>
        /// Static entry that other scripts call to end the run on the single instance.
        /// </summary>
        public static void OnGameOver()
        {
            instance.GameOver();
        }

        /// <summary>
        /// Routes a short message to whichever menu system matches isVR.
        /// </summary>
        public static void ShowInfo(string msg)
        {
            if (instance.isVR)
            {
                instance.menuSystemVR.ShowMessage(msg);
            }
            else
            {
                instance.menuSystem.ShowMessage(msg);

            }
        }

        public static void FlashScreen(float fadeTime = 0.5f)
        {
            if (instance.isVR)
            {
                instance.menuSystemVR.FlashScreen(fadeTime);
            }
            else
            {
                instance.menuSystem.FlashScreen(fadeTime);
            }
        }

        /// <summary>
        /// All checks run only while playing. Once the distance passes the target, the record is
        /// written every frame, so it follows the current distance until the run ends.
        /// </summary>
        void Update()
        {
            if (state == GameState.Playing)
            {
                if (levelManager.TotalDistance > targetDistance)
                {
                    if (!brokenRecord)
                    {
                        ShowInfo("NEW RECORD!");
                        if (isVR)
                        {
                            menuSystemVR.OnNewRecordHUD();
                        }
                        else
                        {
                            menuSystem.HUD.OnNewRecord();

                        }
                        brokenRecord = true;
                    }
                    SetRecord(levelManager.TotalDistance);
                }

                // Teleport unlocks once per save, the first time a run passes 10000 distance. The
                // flag is saved by SaveData.
                if (!isTeleport && levelManager.TotalDistance > 10000)
                {
                    ShowInfo("Unlock Teleport");
                    isTeleport = true;
                }

                if (Input.GetKeyUp(KeyCode.Space) && !isPauseGame)
                {
                    isPauseGame = true;
                    PauseGame();
                }

                // Escape does not check isPauseGame. Repeat presses are harmless because PauseGame
                // returns unless the state is Playing.
                if (Input.GetKeyUp(KeyCode.Escape))
                {

                    isPauseGame = true;
                    PauseGame();
                }


            }

        }

        #endregion

        #region TogggleButtonVR

        /// <summary>
        /// Runs once SetToModeVR finishes the control choice. It repeats the start steps of
        /// OnEnterStateGame, but takes the target from GetRecord and sets no control mode outside
        /// VR.
        /// </summary>
        public void StartRaceAfterChoose()
        {
            SetToModeVR.Instance().StopChoose(() =>
            {
                if (isVR)
                {
                    Player.ChooseControl(PlayerControl.MobileInputMode.Accelerometer);
                }
                else
                {
                    menuSystem.HUD.Show();
                }
                player.Reset();

                targetDistance = GetRecord();

                brokenRecord = false;
                if (targetDistance == 0)
                {
                    brokenRecord = true;
                }
                levelManager.StartGame();
                state = GameState.Playing;
                player.DisableCollect(false);

                isShowBannerVR = false;

                SoundManager.PlayMusic("GameLoop");

                if (isVR)
                {
                    menuSystemVR.ScreenFaderFadeOut(0.4f);
                    ShowInfo("VR Mode");

                }
                else
                {
                    if (isTeleport && GetGold() > GOLD_TELE)
                    {
                        StartCoroutine(VisibleTele());
                    }
                    menuSystem.ScreenFaderFadeOut(0.4f);
                    if (isExMode)
                    {
                        ShowInfo("Ex Mode");
                    }
                    else
                    {
                        ShowInfo("Normal Mode");
                    }
                }
                Screen.sleepTimeout = SleepTimeout.NeverSleep;
            });
        }

        /// <summary>
        /// Only a start from the menus goes through SetToModeVR. Outside VR it opens the control
        /// chooser, and in VR it first makes the player vulnerable. Any other state runs the
        /// callback directly.
        /// </summary>
        public void EnterGameVR(SetToModeVR.NormalDelegate callback)
        {
            if (state != GameState.InMenus)
            {
                callback();
            }
            else
            {
                if (!isVR)
                {
                    SetToModeVR.Instance().GoToChooseControl(callback);

                }
                else
                {
                    player.isInvincible = false;
                    SetToModeVR.Instance().SwitchToVR(callback);
                }
            }
        }

        public void ExitGameVR(SetToModeVR.NormalDelegate callback)
        {
            SetToModeVR.Instance().SwitchToNormal(callback);
        }

        /// <summary>
        /// Makes the player invincible and deactivates every AutoClickButton in the scene.
        /// CancelInvoke drops all pending Invoke calls on this component, including an
        /// OnEnterStateDeath queued by GameOver, before returning to the main menu.
        /// </summary>
        public void BackFromVR()
        {
            player.isInvincible = true;
            AutoClickButton[] buttons = FindObjectsOfType<AutoClickButton>();
            for (int i = 0; i < buttons.Length; i++)
            {
                buttons[i].DeActive();
            }

            CancelInvoke();

            OnShowMainMenu();
        }
        #endregion

        #region TooggleButtonSetting

        /// <summary>
        /// Only flips the flag and the buttons. The new mode is used from the next start from the
        /// menus, and it is saved on pause or quit.
        /// </summary>
        public void VRToogleButtonClick()
        {
            if (isVR)
            {
                isVR = false;
                VrOnButton.SetActive(false);
                VrOffButton.SetActive(true);
            }
            else
            {
                isVR = true;
                VrOnButton.SetActive(true);
                VrOffButton.SetActive(false);
            }
        }

        /// <summary>
        /// Ex mode can be toggled only when it is unlocked or has trials left. Otherwise the Ex
        /// mode offer screen opens and the press is counted.
        /// </summary>
        public void ExModeToggleButtonClick()
        {
            if (isUnlockExMode || exTrialCount > 0)
            {
                if (isExMode)
                {
                    isExMode = false;
                    ExModeOnBtn.SetActive(false);
                    ExModeOffBtn.SetActive(true);
                }
                else
                {
                    isExMode = true;
                    ExModeOnBtn.SetActive(true);
                    ExModeOffBtn.SetActive(false);
                }
            }
            else
            {
                GoExModeMenu();
                dataAnalytic.AddExModeCount(1);
            }

        }

        /// <summary>
        /// Switching off is always allowed. Switching on needs a trial count or the purchase, and
        /// otherwise opens the color trial screen.
        /// </summary>
        public void ColorToogleButtonClick()
        {
            if (isColorMode)
            {
                isColorMode = false;
                ColorOnButton.SetActive(false);
                ColorOffButton.SetActive(true);
            }
            else
            {
                if (xColorCount > 0 || isBoughtColor)
                {
                    isColorMode = true;
                    ColorOnButton.SetActive(true);
                    ColorOffButton.SetActive(false);
                }
                else
                {
                    menuSystem.Go("MainMenu", "XColorTrialMenu", 0.5f);
                }




            }
        }

        public void WatchVideoForColorTrial()
        {
            UnityAdsHelper.ShowAd(zoneId, FinishVideoColor);
            isShowingUnityAds = true;

        }

        /// <summary>
        /// Grants five color runs and ends the first-time state, so LoadXColorStatus now shows the
        /// trial badge before returning to the main menu.
        /// </summary>
        void FinishVideoColor()
        {
            isShowingUnityAds = false;
            if (isFirstTimeXcolor)
            {
                isFirstTimeXcolor = false;
            }
            xColorCount = 5;
            LoadXColorStatus();
            menuSystem.Go("XColorTrialMenu","MainMenu",0.5f);
        }

        public void GoStore()
        {
            Debug.Log("Go Store");
            SoundManager.PlaySfx("ButtonPress");
            // The VR store screen is used only when a VR run has ended in death. Every other case
            // uses the normal menu.
            if (isVR && state == GameState.Dead)
            {
                menuSystemVR.ShowScreen(strStoreMenu, 0.5f);
            }
            else
            {
                menuSystem.ShowScreen(strStoreMenu, 0.5f);
            }
        }

        public void UpgradeProButtonClick()
        {
            InAppPurchaseController.Instance().BuyGoProButtonClick();
        }
        public void UpgradeProMainClick()
        {
            dataAnalytic.AddGoProMainCount(1);
            UpgradeProButtonClick();
        }

        public void UpgradeProShopClick()
        {
            dataAnalytic.AddGoProShopCount(1);
            UpgradeProButtonClick();
        }

        public void NoAdsButtonClick()
        {
            dataAnalytic.AddNoAds(1);
            InAppPurchaseController.Instance().BuyNoAdsButtonClick();
        }

        /// <summary>
        /// Pro grants no-ads, Ex mode, color, 1000 gold, obstacle entry 1 and theme entry 1 (theme
        /// 2). It saves at once, so the grant survives a crash before the next pause.
        /// </summary>
        public void ActiveUpgradePro()
        {
            Debug.Log("ActiveUpgradePro");
            isPro = true;
            ActiveNoads();
            ActiveExMode();
            ActiveColor();
            AddAndShowGold(1000);
            isUnlockObs[1] = true;
            isUnlockThemes[1] = true;
            goldText.text = string.Empty + GetGold();
            ThemeManager.instance.SwipeThemeRefresh();
            SaveData();
            settingMenu.LoadData();
        }

        public void ActiveNoads()
        {
            Debug.Log("ActiveNoads");
            isNoAds = true;
            settingMenu.LoadData();
        }

        public void ActiveColor()
        {
            Debug.Log("Active Color");
            isBoughtColor = true;
            settingMenu.LoadData();
            // When the purchase completes outside the menus, the run in progress is restarted
            // through RestartGameLater.
            if (state != GameState.InMenus)
            {
                RestartGameLater();
            }
        }

        public void ActiveGold()
        {
            Debug.Log("Active Gold");
            AddAndShowGold(1000);
            settingMenu.LoadData();
        }

        public void ActiveExMode()
        {
            isUnlockExMode = true;
            Debug.Log("UnlockExMode");
        }

        public void ActiveBuySkylight()
        {
            Debug.Log("ActiveBuySkylight");
            isUnlockSkylight = true;
        }

        /// <summary>
        /// Theme n is stored at entry n-1, the same mapping LoadDataStatusTheme reads.
        /// </summary>
        public void ActiveBuyTheme1()
        {
            Debug.Log("ActiveBuyTheme1");
            isUnlockThemes[0] = true;
        }

        public void ActiveBuyTheme2()
        {
            Debug.Log("ActiveBuyTheme2");
            isUnlockThemes[1] = true;
        }

        public void ActiveBuyTheme3()
        {
            Debug.Log("ActiveBuyTheme3");
            isUnlockThemes[2] = true;
        }

        /// <summary>
        /// Each share grants trial runs at most once per launch, because the flag is not saved.
        /// ChooseTheme1Trial only saves the theme manager's data.
        /// </summary>
        public void FacebookShareTrialButtonClick()
        {
            if (!isFbShare)
            {
                isFbShare = true;
                fbController.FBShareButtonClick();

                numberTrialTheme1 += timeTrial;
                ChooseTheme1Trial();
            }
        }

        public void TwitterShareTrialButtonClick()
        {
            if (!isTwitterShare)
            {
                isTwitterShare = true;
                // mychar is declared below, but instance field initializers run before any method,
                // so it is already set here.
                sharecontent = "Feeling hypnotized with this VR game, so extraordinary theme. Great! " + mychar + "VR " + mychar + "VRGames " + mychar + "VRTunnelRace";
                UM_ShareUtility.TwitterShare(sharecontent, image);

                numberTrialTheme1 += timeTrial;
                ChooseTheme1Trial();

            }
        }
        private string mychar = "#";

        /// <summary>
        /// Does nothing when no video is ready. The trial runs are added only in the finish
        /// callback.
        /// </summary>
        public void WatchVideoAdsTrialButtonClick()
        {
            if (UnityAdsHelper.IsReady(zoneId))
            {
                UnityAdsHelper.ShowAd(zoneId, OnFinishVideoAdsTrial);
            }
        }

        void OnFinishVideoAdsTrial()
        {
            numberTrialTheme1 += timeTrial;
            ChooseTheme1Trial();
        }

        /// <summary>
        /// The press is counted even when no video is ready and nothing plays.
        /// </summary>
        public void WatchVideoEarnGold()
        {
            dataAnalytic.AddVideoEarnCount(1);
            if (UnityAdsHelper.IsReady(zoneId))
            {
                UnityAdsHelper.ShowAd(zoneId, OnFinishVideoGold);
            }
        }

        /// <summary>
        /// Each finished video adds 30 gold and refreshes the setting menu's display.
        /// </summary>
        void OnFinishVideoGold()
        {
            isShowingUnityAds = false;
            AddAndShowGold(30);
            settingMenu.LoadData();
        }

        public void ChooseTheme1Trial()
        {
            ThemeManager.instance.SaveData();
        }

        public void ChooseTheme3Trial()
        {
            ThemeManager.instance.SaveData();
        }

        public void ChooseThemeDefaultWhenExpiredTrial()
        {
            ThemeManager.instance.SaveData();
        }

        /// <summary>
        /// Only counts down while theme 1 or 3 is chosen and not bought. At 0 the default theme is
        /// saved and the player is told the trial expired.
        /// </summary>
        public void CheckDone1timeTrial()
        {
            Debug.Log("CheckDone1timeTrial");
            if (IndexThemeTypeChooseGM == 1 && !isUnlockThemes[0] && numberTrialTheme1 > 0)
            {
                numberTrialTheme1--;
                if (numberTrialTheme1 == 0)
                {
                    ChooseThemeDefaultWhenExpiredTrial();
                    // The message object is built only to show the popup. It is not kept.
                    new MobileNativeMessage("Expired", "Sci-fi theme expired, watch video to extend.");
                }
            }
            if (IndexThemeTypeChooseGM == 3 && !isUnlockThemes[2] && numberTrialTheme3 > 0)
            {
                numberTrialTheme3--;
                if (numberTrialTheme3 == 0)
                {
                    ChooseThemeDefaultWhenExpiredTrial();
                    new MobileNativeMessage("Expired", "Autumn theme expired, watch video to extend.");
                }
            }
        }

        /// <summary>
        /// Full-screen ads are skipped for Pro and No Ads players. Every call site goes through
        /// this check.
        /// </summary>
        public void ShowFullAds()
        {
            if (!isPro && !isNoAds)
            {
                AdmobController.Instance().ShowFullAd();
            }
        }

        public void GoSettingMenu()
        {
            SoundManager.PlaySfx("ButtonPress");
            dataAnalytic.AddShopCount(1);

            menuSystem.Go("MainMenu", "SettingMenu", 0.5f, null);

        }

        public void GoExModeMenu()
        {
            menuSystem.Go("MainMenu", "ExModeMenu", 0.5f, null);
        }

        public void GoXColorTrialMenu()
        {
            menuSystem.Go("MainMenu", "XColorTrialMenu", 0.5f, null);
        }

        public void GoXColorExpireMenu()
        {
            menuSystem.Go("MainMenu", "XColorExpireMenu", 0.5f, null);
        }

        /// <summary>
        /// Sets the sound icon from SoundManager's mute state, so it matches on launch.
        /// </summary>
        public void UpdateSoundStatus()
        {
            if (SoundManager.CheckisMute())
            {
                SoundGO.sprite = SoundOffImg;
            }
            else
            {
                SoundGO.sprite = SoundOnImg;
            }
        }

        /// <summary>
        /// Flips the mute state and the icon together.
        /// </summary>
        public void SoundButtonClick()
        {
            dataAnalytic.AddSoundClick(1);
            if (SoundManager.CheckisMute())
            {
                SoundManager.SetUnMute();
                SoundGO.sprite = SoundOnImg;
            }
            else
            {
                SoundManager.SetMute();
                SoundGO.sprite = SoundOffImg;
            }
        }

        public void RestoreButtonClick()
        {
            InAppPurchaseController.Instance().RestoreButtonOnClick();
        }

        public void RateButtonClick()
        {
            dataAnalytic.AddRateUs(1);
            Application.OpenURL(urlRateAndroid);
        }

        #endregion

        #region choose theme
        private string classicSTR = "Classic";
        private string scifiSTR = "Sci-fi";
        private string matrixSTR = "Matrix";
        private string soccerSTR = "Autumn";
        private string iceSTR = "Ice";
        private string fireSTR = "Fire";

        private string lockSTR = "Locked";
        private string trialSTR = "Trial";
        /// <summary>
        /// Number of runs added to a theme trial by each share, video or the theme 3 trial button.
        /// </summary>
        private int timeTrial = 5;
        public Text statusThemeMainText2;
        public Text statusThemeNormal;
        int indexStatusThemeMain;

        /// <summary>
        /// The player's gold. Loaded and saved with the other data, and changed only through
        /// AddGold. Costs pass negative amounts and nothing clamps the result.
        /// </summary>
        int goldCount;

        /// <summary>
        /// Adds trial runs to theme 3 and reapplies the current theme index, so the label shows
        /// Trial right away when theme 3 is chosen.
        /// </summary>
        public void ActiveTrialSoccerTheme()
        {
            numberTrialTheme3 += timeTrial;
            ChooseTheme3Trial();
            LoadDataStatusTheme(IndexThemeTypeChooseGM, true);
        }

        /// <summary>
        /// Index 0 is always usable. For index n ≥ 1 the unlock flag is isUnlockThemes[n-1], so
        /// that array needs at least 10 entries for index 10. Indices 1 and 3 may also run on their
        /// numberTrialTheme1 and numberTrialTheme3 trials. With isRefreshTheme false only the
        /// status label changes.
        /// </summary>
        public void LoadDataStatusTheme(int index, bool isRefreshTheme = true)
        {
            // The label is cleared first. Each branch then leaves it empty, sets it to Trial, or
            // sets it to Locked.
            LoadTextLock(false);
            switch (index)
            {
                case 0:
                    // Every applying branch runs the same four steps in this order: choose the
                    // theme, toggle its button, load its textures, then save the theme manager's
                    // data.
                    if (isRefreshTheme)                     {
                        ThemeManager.instance.ChooseTheme(0);
                        settingMenu.ToggleTheme(index);
                        ThemeManager.instance.AddTexture();
                        ThemeManager.instance.SaveData();
                    }
                    break;
                case 1:
                    if (isUnlockThemes[0])
                    {
                        if (isRefreshTheme)
                        {
                            ThemeManager.instance.ChooseTheme(1);
                            settingMenu.ToggleTheme(index);
                            ThemeManager.instance.AddTexture();
                            ThemeManager.instance.SaveData();
                        }
                    }
                    else if (numberTrialTheme1 > 0)
                    {
                        // The Trial label is set even when isRefreshTheme is false, so a refresh
                        // from the menu still shows the trial state.
                        statusThemeMainText2.text = trialSTR;
                        if (isRefreshTheme)
                        {
                            ThemeManager.instance.ChooseTheme(1);
                            settingMenu.ToggleTheme(index);
                            ThemeManager.instance.AddTexture();
                            ThemeManager.instance.SaveData();
                        }
                    }
                    else
                    {
                        // A locked theme is not applied, so the theme manager keeps whatever it
                        // was showing before this call.
                        LoadTextLock(true);
                    }
                    break;
                case 2:
                    if (isUnlockThemes[1])
                    {
                        if (isRefreshTheme)
                        {
                            ThemeManager.instance.ChooseTheme(2);
                            settingMenu.ToggleTheme(index);
                            ThemeManager.instance.AddTexture();
                            ThemeManager.instance.SaveData();
                        }
                    }
                    else
                    {
                        LoadTextLock(true);
                    }
                    break;
                case 3:
                    if (isUnlockThemes[2] )
                    {
                        if (isRefreshTheme)
                        {
                            ThemeManager.instance.ChooseTheme(3);
                            settingMenu.ToggleTheme(index);
                            ThemeManager.instance.AddTexture();
                            ThemeManager.instance.SaveData();
                        }
                    }
                    else if (numberTrialTheme3 > 0)
                    {
                        statusThemeMainText2.text = trialSTR;
                        if (isRefreshTheme)
                        {
                            ThemeManager.instance.ChooseTheme(3);
                            settingMenu.ToggleTheme(index);
                            ThemeManager.instance.AddTexture();
                            ThemeManager.instance.SaveData();
                        }
                    }
                    else
                    {
                        LoadTextLock(true);
                    }
                    break;
                case 4:
                    if (isUnlockThemes[3])
                    {
                        if (isRefreshTheme)
                        {
                            ThemeManager.instance.ChooseTheme(4);
                            settingMenu.ToggleTheme(index);
                            ThemeManager.instance.AddTexture();
                            ThemeManager.instance.SaveData();
                        }
                    }
                    else
                    {
                        LoadTextLock(true);

                    }
                    break;
                case 5:
                    if (isUnlockThemes[4])
                    {
                        if (isRefreshTheme)
                        {
                            ThemeManager.instance.ChooseTheme(5);
                            settingMenu.ToggleTheme(index);
                            ThemeManager.instance.AddTexture();
                            ThemeManager.instance.SaveData();
                        }
                    }
                    else
                    {
                        LoadTextLock(true);

                    }
                    break;
                case 6:
                    if (isUnlockThemes[5])
                    {
                        if (isRefreshTheme)
                        {
                            ThemeManager.instance.ChooseTheme(6);
                            settingMenu.ToggleTheme(index);
                            ThemeManager.instance.AddTexture();
                            ThemeManager.instance.SaveData();
                        }
                    }
                    else
                    {
                        LoadTextLock(true);
                    }
                    break;
                case 7:
                    if (isUnlockThemes[6])
                    {
                        if (isRefreshTheme)
                        {
                            ThemeManager.instance.ChooseTheme(7);
                            settingMenu.ToggleTheme(index);
                            ThemeManager.instance.AddTexture();
                            ThemeManager.instance.SaveData();
                        }
                    }
                    else
                    {
                        LoadTextLock(true);
                    }
                    break;
                case 8:
                    if (isUnlockThemes[7])
                    {
                        if (isRefreshTheme)
                        {
                            ThemeManager.instance.ChooseTheme(8);
                            settingMenu.ToggleTheme(index);
                            ThemeManager.instance.AddTexture();
                            ThemeManager.instance.SaveData();
                        }
                    }
                    else
                    {
                        LoadTextLock(true);

                    }
                    break;
                case 9:
                    if (isUnlockThemes[8])
                    {
                        if (isRefreshTheme)
                        {
                            ThemeManager.instance.ChooseTheme(9);
                            settingMenu.ToggleTheme(index);
                            ThemeManager.instance.AddTexture();
                            ThemeManager.instance.SaveData();
                        }
                    }
                    else
                    {
                        LoadTextLock(true);

                    }
                    break;
                case 10:
                    if (isUnlockThemes[9])
                    {
                        if (isRefreshTheme)
                        {
                            ThemeManager.instance.ChooseTheme(10);
                            settingMenu.ToggleTheme(index);
                            ThemeManager.instance.AddTexture();
                            ThemeManager.instance.SaveData();
                        }
                    }
                    else
                    {
                        LoadTextLock(true);

                    }
                    break;
                // Indices outside 0 to 10 only clear the label.
                default:
                    break;
            }
        }

        public void LoadTextLock(bool isLock)
        {
            if (isLock)
            {
                statusThemeMainText2.text = lockSTR;
                statusThemeNormal.text = lockSTR;
            }
            else
            {
                statusThemeMainText2.text = string.Empty;
                statusThemeNormal.text = string.Empty;
            }
        }

        /// <summary>
        /// Applies the obstacle choice to the theme manager and the setting menu's toggle. No
        /// unlock check is made here.
        /// </summary>
        public void LoadStatusObsClick(int index)
        {
            ThemeManager.instance.ChooseObs(index);
            settingMenu.ToggleObs(index);
        }

        /// <summary>
        /// Cycles through themes 0 to 5 only, wrapping around: 5 becomes 0 going right, and 0
        /// becomes 5 going left. Themes 6 to 10 cannot be reached with these buttons.
        /// </summary>
        public void RightButtonStatusClick()
        {
            IndexThemeTypeChooseGM++;
            if (IndexThemeTypeChooseGM > 5)
            {
                IndexThemeTypeChooseGM = 0;
            }
            LoadDataStatusTheme(IndexThemeTypeChooseGM);
        }

        public void LeftButtonStatusClick()
        {
            IndexThemeTypeChooseGM--;
            if (IndexThemeTypeChooseGM < 0)
            {
                IndexThemeTypeChooseGM = 5;
            }
            LoadDataStatusTheme(IndexThemeTypeChooseGM);
        }

        void ShowRatePopup()
        {
            // The popup result comes back through OnRatePopUpClose.
            MobileNativeRateUs rate = new MobileNativeRateUs("Like this game?", "Please rate to support future updates!");
            rate.SetAppleId(urlRateIOS);
            rate.SetAndroidAppUrl(urlRateAndroid);
            rate.OnComplete += OnRatePopUpClose;
            rate.Start();
        }

        /// <summary>
        /// Rating or declining sets isRateGM, which stops the popup that shows every fifth death.
        /// Remind leaves it unset, so the popup shows again.
        /// </summary>
        private void OnRatePopUpClose(MNDialogResult result)
        {
            //parsing result
            switch (result)
            {
                case MNDialogResult.RATED:
                    isRateGM = true;
                    break;
                case MNDialogResult.REMIND:
                    break;
                case MNDialogResult.DECLINED:
                    isRateGM = true;
                    break;
            }
        }

        #endregion

        #region Other

        public void ShareButtonClick()
        {
            SoundManager.PlaySfx("ButtonPress");
            UM_ShareUtility.ShareMedia("Funny", "Tunnel Race: Feeling hypnotinzing, awesome! " + urlAndroid);
        }

        public void MoreGame()
        {
            Application.OpenURL("market://search?q=pub%3AExample%20Studio");
        }

        /// <summary>
        /// A gain of exactly 1 counts as a pickup in a section and is logged with sectionCount.
        /// Rewards, purchases and costs use other amounts and are not logged.
        /// </summary>
        public void AddGold(int goldPlus)
        {
            goldCount += goldPlus;
            if (goldPlus == 1)
            {
                dataAnalytic.AddGoldLevel(sectionCount);
            }

        }

        public void AddShield(int shieldPlus)
        {
            Player.health += shieldPlus;
        }

        /// <summary>
        /// The HUD gold display is updated only outside VR.
        /// </summary>
        public void AddAndShowGold(int goldPlus)
        {
            AddGold(goldPlus);
            if (!isVR)
            {
                menuSystem.HUD.ShowGold(goldCount);
            }
        }

        public void AddAndShowShield(int shieldPlus)
        {
            AddShield(shieldPlus);
            if (!isVR)
            {
                menuSystem.HUD.ShowShield(Player.health);
            }
        }

        /// <summary>
        /// In VR the countdown shows on both the left and right menus, one for each eye.
        /// </summary>
        public void ShowCountDown(string message, float duration, float fadeTime)
        {
            if (isVR)
            {
                menuSystemVR.menuLeft.infoPopup.ShowCountdown(message, duration, fadeTime);
                menuSystemVR.menuRight.infoPopup.ShowCountdown(message, duration, fadeTime);
            }
            else
            {
                menuSystem.infoPopup.ShowCountdown(message, duration, fadeTime);
            }
        }

        public void DisableCountDown()
        {
            if (isVR)
            {

                menuSystemVR.menuLeft.infoPopup.DisableCountDown();
                menuSystemVR.menuRight.infoPopup.DisableCountDown();
            }
            else
            {
                menuSystem.infoPopup.DisableCountDown();
            }
        }

        public void ShowInfoShield(string message = "You got 1 shield", float duration = 1, float fadeTime = 0.5f)
        {
            if (isVR)
            {
                menuSystemVR.menuLeft.infoPopup.ShowMessage(message, duration, fadeTime);
                menuSystemVR.menuRight.infoPopup.ShowMessage(message, duration, fadeTime);
            }
            else
            {
                menuSystem.infoPopup.ShowMessage(message, duration, fadeTime);
            }
        }

        public int GetGold()
        {
            return goldCount;
        }

        public void UnlockTheme(int index)
        {
            isUnlockThemes[index] = true;
        }

        public void UnlockObs(int index)
        {
            isUnlockObs[index] = true;
        }

        /// <summary>
        /// Shows the teleport button for five seconds using the shared visiTime wait. That wait
        /// counts scaled time, so a pause holds the button on screen.
        /// </summary>
        IEnumerator VisibleTele()
        {
            teleBtn.gameObject.SetActive(true);
            yield return visiTime;
            teleBtn.gameObject.SetActive(false);
        }

        /// <summary>
        /// Spends the teleport cost and hides the button at once, so it can be used only once per
        /// showing.
        /// </summary>
        public void OnClickTele()
        {
            dataAnalytic.AddTeleCount(1);
            Player.TeleEffect();
            AddAndShowGold(-GOLD_TELE);
            teleBtn.gameObject.SetActive(false);
        }

        WaitForSeconds visiTime = new WaitForSeconds(5);

        /// <summary>
        /// Called once per finished section. In normal mode, section 7 grants the Ex trial the
        /// first time and shows nothing on later runs, and section 8 wins. In Ex mode, section 10
        /// wins. Every call is logged to analytics.
        /// </summary>
        public void CheckEndGame()
        {
            sectionCount++;
            if (!isExMode)
            {
                if (sectionCount == 7)
                {
                    if (isFirstTimeEx)
                    {
                        exTrialCount = 5;
                        isFirstTimeEx = false;
                        ShowInfo("Unlock Ex Trial");
                    }
                }
                else if (sectionCount == 8)
                {
                    isWin = true;
                    // On a win the player stops collecting, becomes invincible and speeds up, and
                    // the end screen is shown while the level keeps moving.
                    Player.DisableCollect(true);
                    Player.isInvincible = true;
                    Player.StartWinSpeed();
                    UIEndGame();
                }
                else
                {
                    ShowInfo("Level Up");
                }
                dataAnalytic.AddLevelNormal(sectionCount, 1);
            }
            else
            {
                if (sectionCount == 10)
                {
                    isWin = true;
                    Player.DisableCollect(true);
                    Player.isInvincible = true;
                    Player.StartWinSpeed();
                    UIEndGame();
                }
                else
                {
                    ShowInfo("Level Up");

                }
                dataAnalytic.AddLevelEx(sectionCount, 1);
            }

        }

        /// <summary>
        /// Saves the record and marks the run as over like GameOver, but shows the EndGame screen
        /// instead of queuing the death screen. No credits are added here.
        /// </summary>
        public void UIEndGame()
        {
            if (levelManager.TotalDistance > GetRecord())
            {
                SetRecord(levelManager.TotalDistance);
            }

            state = GameState.Dead;

            if (isVR)
            {
                menuSystemVR.HideHUD();
            }
            else
            {
                menuSystem.HUD.Hide();
            }
            menuSystem.ShowScreen(strEndGame, 0.5f);

        }

        public DataAnalytics GetDataAnalytic()
        {
            return dataAnalytic;
        }

        public void ClearDataAnalytic()
        {
            dataAnalytic.ClearData();
        }

        /// <summary>
        /// Decides the trial/expired badges. When trials are gone, color mode is switched off.
        /// </summary>
        public void LoadXColorStatus()
        {
            if (isFirstTimeXcolor)
            {
                expireImg.SetActive(false);
                trialImg.SetActive(false);
            }
            else if (isBoughtColor)
            {
                expireImg.SetActive(false);
                trialImg.SetActive(false);
            }
            else if (xColorCount > 0)
            {
                expireImg.SetActive(false);
                trialImg.SetActive(true);
            }
            else
            {
                expireImg.SetActive(true);
                trialImg.SetActive(false);
                isColorMode = false;
                ColorOnButton.SetActive(false);
                ColorOffButton.SetActive(true);
            }
        }

        /// <summary>
        /// Works like LoadXColorStatus for Ex mode. It shows no badge before the first trial or
        /// after the unlock, the trial badge while trials remain, and otherwise the expired badge
        /// and Ex mode switched off.
        /// </summary>
        public void LoadExStatus()
        {
            Debug.Log("LoadEx");
            if (isFirstTimeEx)
            {
                exExpiredImg.SetActive(false);
                exTrialImg.SetActive(false);
            }
            else if (isUnlockExMode)
            {
                exExpiredImg.SetActive(false);
                exTrialImg.SetActive(false);
            }
            else if (exTrialCount > 0)
            {
                exExpiredImg.SetActive(false);
                exTrialImg.SetActive(true);
            }
            else
            {
                exExpiredImg.SetActive(true);
                exTrialImg.SetActive(false);
                isExMode = false;
                ExModeOffBtn.SetActive(true);
                ExModeOnBtn.SetActive(false);
            }
        }


        public void UpgradeXColor()
        {
            InAppPurchaseController.Instance().BuyXColorButtonClick();
        }

        public void UpgradeBuy1kGold()
        {
            InAppPurchaseController.Instance().Buy1kGold();
        }

        public void AddGoldCollect(int plus)
        {
            goldCollect += plus;
        }

        /// <summary>
        /// When the video finishes, the daily menu gets its doubled reward through
        /// OnFinishVideoDaily.
        /// </summary>
        public void WatchVideoDaily()
        {
            UnityAdsHelper.ShowAd(zoneId, OnFinishVideoDaily);
        }

        void OnFinishVideoDaily()
        {
            dailyMenu.FinishVideoX2();
        }
        public void SuggestToStore()
        {
            SoundManager.PlaySfx("ButtonPress");
            dataAnalytic.AddGoShopFromPromotion(1);
            menuSystem.Go("SuggestionMenu", "SettingMenu", 0.5f, null);
            // The flag is set on the setting menu after the transition starts, so the setting menu
            // knows it was opened from the suggestion screen.
            settingMenu.isGoFromSuggest = true;

        }

        /// <summary>
        /// All three bars get the same length whether or not VR is active. Call it after the final
        /// Ex mode decision, as OnStartGamePressed does.
        /// </summary>
        void SetMaxDisTance()
        {
            if (isExMode)
            {
                progressBar.SetMaxDis(maxDisEx);
                progressBarLeft.SetMaxDis(maxDisEx);
                progressBarRight.SetMaxDis(maxDisEx);
            }
            else
            {
                progressBar.SetMaxDis(maxDisNor);
                progressBarLeft.SetMaxDis(maxDisNor);
                progressBarRight.SetMaxDis(maxDisNor);
            }
        }

        #endregion

        /// <summary>
        /// GetRecord and SetRecord use whichever record matches the current isExMode, so Ex and
        /// normal records never overwrite each other.
        /// </summary>
        public float GetRecord()
        {
            if (isExMode)
            {
                return RecordDistanceEx;
            }
            return RecordDistanceNormal;

        }

        public void SetRecord(float newRecord)
        {
            if (isExMode)
            {
                RecordDistanceEx = newRecord;
            }
            else
            {
                RecordDistanceNormal = newRecord;
            }
        }

        /// <summary>
        /// InMenus is first, so it is the default value that state holds before any assignment.
        /// </summary>
        public enum GameState
        {
            InMenus,
            Playing,
            Paused,
            Dead
        }
    }
}
