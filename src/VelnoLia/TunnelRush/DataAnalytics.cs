/*
 * Accumulates named totals in memory and sends them in batches. Each Add method adds to a counter
 * keyed by its name, some with an index or section appended. Play time is measured from
 * StartTimeCount to EndTimeCount. ClearData pushes every non-zero total through fbController and
 * then empties the dictionary, so each amount is sent once.
 */
using System.Collections.Generic;
using UnityEngine;

namespace VelnoLia.TunnelRush
{
    /// <summary>
    /// Counts what the player does; ClearData sends the totals as Facebook app events and clears them.
    /// </summary>
    public class DataAnalytics
    {
        /// <summary>
        /// Must be assigned before ClearData runs whenever any total is non-zero, since ClearData
        /// calls it for each such total.
        /// </summary>
        public FacebookController fbController;
        private Dictionary<string, float> totals = new Dictionary<string, float>();
        private float startTime;

        void Add(string name, float value)
        {
            float total;
            // For a name not seen yet, TryGetValue leaves total at 0, so the first Add just stores
            // the value. For example, AddObsChoose(2) called twice gives ObsChoose2 = 2.
            totals.TryGetValue(name, out total);
            totals[name] = total + value;
        }

        public void AddObsChoose(int index)
        {
            Add("ObsChoose" + index, 1);
        }

        public void AddThemeChoose(int index)
        {
            Add("ThemeChoose" + index, 1);
        }

        public void AddVideoContinueCount(int n)
        {
            Add("VideoContinueCount", n);
        }

        public void AddReviveGold(int n)
        {
            Add("ReviveGold", n);
        }

        public void AddRestartVR(int n)
        {
            Add("RestartVR", n);
        }

        public void AddRestartCount(int n)
        {
            Add("RestartCount", n);
        }

        public void AddHomeCount(int n)
        {
            Add("HomeCount", n);
        }

        public void AddXColorCount(int n)
        {
            Add("XColorCount", n);
        }

        public void AddExModeCount(int n)
        {
            Add("ExModeCount", n);
        }

        public void AddGoProMainCount(int n)
        {
            Add("GoProMainCount", n);
        }

        public void AddGoProShopCount(int n)
        {
            Add("GoProShopCount", n);
        }

        public void AddNoAds(int n)
        {
            Add("NoAds", n);
        }

        public void AddShopCount(int n)
        {
            Add("ShopCount", n);
        }

        public void AddSoundClick(int n)
        {
            Add("SoundClick", n);
        }

        public void AddRateUs(int n)
        {
            Add("RateUs", n);
        }

        public void AddGoldLevel(int section)
        {
            Add("GoldLevel" + section, 1);
        }

        public void AddVideoEarnCount(int n)
        {
            Add("VideoEarnCount", n);
        }

        public void AddTeleCount(int n)
        {
            Add("TeleCount", n);
        }

        public void AddLevelNormal(int section, int n)
        {
            Add("LevelNormal" + section, n);
        }

        public void AddLevelEx(int section, int n)
        {
            Add("LevelEx" + section, n);
        }

        public void AddXColorGoPro(int n)
        {
            Add("XColorGoPro", n);
        }

        public void AddXColorUpgrade(int n)
        {
            Add("XColorUpgrade", n);
        }

        public void AddXColorLater(int n)
        {
            Add("XColorLater", n);
        }

        public void AddGoShopFromPromotion(int n)
        {
            Add("GoShopFromPromotion", n);
        }

        public void StartTimeCount()
        {
            // Time.time is scaled time and does not advance while timeScale is 0, so paused
            // stretches add no play time.
            startTime = Time.time;
        }

        public void EndTimeCount(bool isVR)
        {
            // Measures from the last StartTimeCount. Without one, it measures from startup.
            // Calling it twice after one start adds the overlapping time twice.
            Add(isVR ? "PlayTimeVR" : "PlayTimeNormal", Time.time - startTime);
        }

        public void ClearData()
        {
            foreach (KeyValuePair<string, float> total in totals)
            {
                // Zero totals, such as counts added with n = 0, are skipped rather than sent.
                if (total.Value != 0f)
                {
                    fbController.PushEvent(total.Key, total.Value);
                }
            }
            // Clearing after the loop, not inside it, avoids changing the dictionary while it is
            // being enumerated.
            totals.Clear();
        }
    }
}
