/*
 * Menu screen offering a colour trial, a purchase or an upgrade, and each button is also counted
 * through GameManager's analytics. Show refreshes the trial state before the base fade starts, so
 * the screen appears already in the right state.
 */
using UnityEngine;
using UnityEngine.UI;

namespace VelnoLia.TunnelRush
{
    public class XColorTrialMenu : MenuScreen
    {
        private bool isFirstTimeColor;
        public GameObject trialText;
        public GameObject expireText;

        public Button trialBtn;

        public override void Show(float fade, TransitionDirection direction = TransitionDirection.Forward, SimpleTween.Callback callback = null)
        {
            LoadData();
            base.Show(fade, direction, callback);
        }


        private void LoadData()
        {
            // Once the first-time flag is false, the trial button is labelled "Expired" and made
            // unclickable. The first-time branch leaves the button as it is.
            isFirstTimeColor = GameManager.Instance.isFirstTimeXcolor;
            if (isFirstTimeColor)
            {
                trialText.SetActive(true);
                expireText.SetActive(false);
            }
            else
            {
                trialText.SetActive(false);
                expireText.SetActive(true);
                // Passing true lets GetComponentInChildren find the label even on an inactive
                // child.
                trialBtn.GetComponentInChildren<Text>(true).text = "Expired";
                trialBtn.interactable = false;
            }
        }

        public void OnClickUpgrade()
        {
            GameManager.Instance.UpgradeProButtonClick();
            GameManager.Instance.GetDataAnalytic().AddXColorGoPro(1);
        }

        public void OnClickBuyXColor()
        {
            GameManager.Instance.GetDataAnalytic().AddXColorUpgrade(1);
            GameManager.Instance.UpgradeXColor();
        }


        public void OnClickExit()
        {
            SoundManager.PlaySfx("ButtonPress");
            GameManager.Instance.GetDataAnalytic().AddXColorLater(1);

            // Outside the menus the game restarts. From the menus the screen returns to MainMenu,
            // with 0.5 passed as the transition time.
            if (GameManager.Instance.state != GameManager.GameState.InMenus)
            {
                GameManager.Instance.RestartGameLater();
            }
            else
            {
                GameManager.MenuSystem.Go("XColorTrialMenu", "MainMenu", 0.5f);
            }
        }

        public void OnClickTrial()
        {
            GameManager.Instance.WatchVideoForColorTrial();
        }

    }

}
