/*
 * Refreshes the main menu from GameManager each time the screen is shown. It sets the gold label
 * and a badge counting the daily gifts in the Available state, then loads the XColor and Ex
 * statuses. Show runs LoadData before the base transition starts.
 */
using UnityEngine;
using SA.Common.Pattern;
using UnityEngine.UI;

namespace VelnoLia.TunnelRush
{
    public class MainMenu : MenuScreen
    {

        public Text goldText;
        public GameObject notiImg;
        public Text notiText;

        private DailyGiftState[] dailyState;
        private int count;

        public int tutorialStep = 1;

        public override void Show(float fade, MenuScreen.TransitionDirection direction = MenuScreen.TransitionDirection.Forward, SimpleTween.Callback callback = null)
        {
            LoadData();
            base.Show(fade, direction, callback);
        }

        private void LoadData()
        {
            goldText.text = "" + GameManager.Instance.GetGold();

            dailyState = GameManager.Instance.dailyGiftState;
            count = 0;
            // Counts the entries equal to Available. An empty dailyState array leaves count at
            // zero, which hides the badge.
            for (int i = 0; i < dailyState.Length; i++)
            {
                if (dailyState[i] == DailyGiftState.Available)
                {
                    count++;
                }
            }
            // The badge appears only when at least one gift is Available. For example, two
            // Available entries show "2".
            if (count > 0)
            {
                notiImg.SetActive(true);
                notiText.text = "" + count;
            }
            else
            {
                notiImg.SetActive(false);
                // With no gift to claim, every pending local notification is cancelled as well.
                Singleton<UM_NotificationController>.Instance.CancelAllLocalNotifications();
            }

            GameManager.Instance.LoadXColorStatus();
            GameManager.Instance.LoadExStatus();

        }
    }
}
