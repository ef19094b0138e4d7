/*
 * Refreshes every gift button from GameManager's gift states each time the screen is shown or a
 * gift changes, so only Available gifts can be clicked. Collecting a gift pays its gold, marks it
 * Claimed and keeps its index, which shows the double panel. FinishVideoX2 then pays that gold
 * once more and hides the panel.
 */
using UnityEngine;
using UnityEngine.UI;

namespace VelnoLia.TunnelRush
{
    /// <summary>
    /// The seven daily gifts: an Available gift gives its gold once collected, and a video can
    /// double the gift just collected.
    /// </summary>
    public class DailyMenu : MenuScreen
    {
        /// <summary>
        /// Gold of each day's gift.
        /// </summary>
        public int[] giftGold;
        public Button[] giftButtons;
        /// <summary>
        /// Indexed by DailyGiftState: locked, ready, collected.
        /// </summary>
        public Sprite[] stateSprites;
        public GameObject doublePanel;

        private int doubleIndex = -1;

        public override void Show(float fade, TransitionDirection direction = TransitionDirection.Forward, SimpleTween.Callback callback = null)
        {
            LoadData();
            base.Show(fade, direction, callback);
        }

        void LoadData()
        {
            DailyGiftState[] states = GameManager.Instance.dailyGiftState;
            // dailyGiftState needs at least as many entries as giftButtons, and giftGold needs an
            // entry for every index a button passes.
            for (int i = 0; i < giftButtons.Length; i++)
            {
                giftButtons[i].GetComponent<Image>().sprite = stateSprites[(int)states[i]];
                giftButtons[i].interactable = states[i] == DailyGiftState.Available;
            }
            doublePanel.SetActive(doubleIndex >= 0);
        }

        public void OnClickGift(int index)
        {
            SoundManager.PlaySfx("Coin");
            GameManager.Instance.AddAndShowGold(giftGold[index]);
            GameManager.Instance.dailyGiftState[index] = DailyGiftState.Claimed;
            doubleIndex = index;
            LoadData();
        }

        public void OnClickDouble()
        {
            GameManager.Instance.WatchVideoDaily();
        }

        public void FinishVideoX2()
        {
            // doubleIndex is -1 when nothing waits to be doubled. A second finished video, or one
            // after Back, therefore pays nothing.
            if (doubleIndex >= 0)
            {
                GameManager.Instance.AddAndShowGold(giftGold[doubleIndex]);
                doubleIndex = -1;
                LoadData();
            }
        }

        public void OnClickBack()
        {
            SoundManager.PlaySfx("ButtonPress");
            doubleIndex = -1;
            // Go finds screens by object name, so this screen's object must be named DailyGiftMenu
            // for the hide to reach it.
            GameManager.MenuSystem.Go("DailyGiftMenu", "SettingMenu", 0.5f);
        }
    }
}
