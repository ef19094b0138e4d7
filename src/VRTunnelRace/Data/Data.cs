/*
 * Holds all of the player's saved state: purchases, chosen theme, obstacle and skylight, gold,
 * daily gift progress, trial counters and one-time flags. DataManager stores it as JSON, and the
 * constructor supplies the values a brand-new player starts with.
 */
using System.Collections.Generic;
using VelnoLia.TunnelRush;

namespace VRTunnelRace.Data
{
    public class Data
    {
        public bool isVRData;
        public bool isBoughtPro;
        public bool isBoughtNoAds;
        public bool isBoughtTheme1;
        public bool isBoughtTheme2;
        public bool isBoughtTheme3;
        public bool[] isBoughtThemes;
        public bool[] isBoughtObs;
        public int IndexObstacleChoose;
        public bool isBoughtSkylight;
        public ExModeState exModeState;
        public int[] dailyGiftState;
        public int IndexThemeTypeChoose;

        //Mới: Trạng thái Item của theme
        public List<List<bool>> IndexThemeStatus;

        public int IndexSkylight;
        public int gold;
        public int CreditRewards;
        public bool isRate;

        //Custom
        public bool isTeleport;//Test
        public int xColorCount;
        public bool isFirstTimeXcolor;
        public bool isFirstTimeEx;
        public bool isBoughtColor;
        public bool isShowExpiredPopup;
        public bool isFirstGameOver;
        public bool isUnlockExMode;
        public bool isTouchControl;
        //Lưu trữ ngày đầu tiên truy cập để kiểm tra
        public System.DateTime firstDay;
        public int exTrialCount;
        public bool[] isTrialTheme;
        public bool[] isTrialObs;
        public Data()
        {
            isVRData = false;
            isBoughtPro = false;
            isBoughtNoAds = false;

            //Theme
            isBoughtTheme1 = false;
            isBoughtTheme2 = false;
            isBoughtTheme3 = false;
            isBoughtColor = false;
            // Skylight is the only purchase flag that starts as owned.
            isBoughtSkylight = true;

            isBoughtObs = new bool[5];
            isTeleport = false;

            isFirstTimeXcolor = true;
            
            isShowExpiredPopup = true;
            isFirstGameOver = true;

            isFirstTimeEx = true;

            isUnlockExMode = false;

            isTouchControl = true;
            // Records the first access in UTC; when loading from JSON, the saved value overwrites
            // this one after the constructor runs.
            firstDay = System.DateTime.UtcNow;

            for (int i = 0; i < isBoughtObs.Length; i++)
            {
                isBoughtObs[i] = false;
            }

            // There are ten theme purchase flags, all false, next to the five obstacle flags set
            // above.
            isBoughtThemes = new bool[10];

            for (int i = 0; i < isBoughtThemes.Length; i++)
            {
                isBoughtThemes[i] = false;
            }

            dailyGiftState = new int[7];

            for (int i = 0; i < dailyGiftState.Length; i++)
            {
                // All seven gift slots start as Lock, then slot 0 is set to Available, so only the
                // first day's gift starts out available.
                dailyGiftState[i] = (int)DailyGiftState.Lock;
            }

            dailyGiftState[0] = (int)DailyGiftState.Available;

            // Theme type 0 is selected by default. IndexThemeStatus is set to an empty list, and
            // DataManager.LoadData later fills it with four rows.
            IndexThemeTypeChoose = 0;

            //DEFAULT
            IndexThemeStatus = new List<List<bool>>();

            IndexObstacleChoose = 0;
            // The skylight index starts at 1, while the theme and obstacle choices start at 0.
            IndexSkylight = 1;
            // A new player starts with 20 gold and 0 credit rewards.
            gold = 20;
            CreditRewards = 0;
            isRate = false;
            xColorCount = 0;
            exTrialCount = 0;
        }
    }
}
