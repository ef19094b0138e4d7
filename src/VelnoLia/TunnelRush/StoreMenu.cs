/*
 * Syncs the store screen's Buy and Owned objects with GameManager's purchase flags each time it is
 * shown, then shows the first theme's trial count. BuyObject and OwnedObject are parallel arrays
 * indexed by item: 0 no-ads, 1 pro, 2 first theme, 3 second theme, 4 skylight. For each index,
 * LoadData activates exactly one of the pair. The other methods swap the theme detail panels,
 * disable the share buttons, and route the exit through the VR or the regular menu system.
 */
using UnityEngine;
using UnityEngine.UI;

namespace VelnoLia.TunnelRush
{
    public class StoreMenu : MenuScreen
    {
        public GameObject[] BuyObject;
        public GameObject[] OwnedObject;
        public GameObject TrialButton;
        public GameObject TrialDetail;
        public GameObject BuyDetail;
        public Text timeTrial;

        public Button FbButton;
        public Button TwitterButton;


        public override void Show(float fade, MenuScreen.TransitionDirection direction, SimpleTween.Callback callback)
        {
            LoadData();

            base.Show(fade, direction, callback);
        }

        public void LoadData()
        {
            if (GameManager.Instance.isNoAds)
            {
                BuyObject[0].SetActive(false);
                OwnedObject[0].SetActive(true);
            }
            else
            {
                BuyObject[0].SetActive(true);
                OwnedObject[0].SetActive(false);
            }

            if (GameManager.Instance.isPro)
            {
                BuyObject[1].SetActive(false);
                OwnedObject[1].SetActive(true);
            }
            else
            {
                BuyObject[1].SetActive(true);
                OwnedObject[1].SetActive(false);
            }

            // The trial button follows the first theme: it is hidden once that theme is unlocked
            // and shown while it is locked.
            if (GameManager.Instance.isUnlockThemes[0])
            {
                OwnedObject[2].SetActive(true);
                BuyObject[2].SetActive(false);

                TrialButton.SetActive(false);
            }
            else
            {
                BuyObject[2].SetActive(true);
                OwnedObject[2].SetActive(false);

                TrialButton.SetActive(true);
            }
            // Called here so the trial counter is refreshed together with the ownership state.
            LoadStatusTrialTime();

            if (GameManager.Instance.isUnlockThemes[1])
            {
                BuyObject[3].SetActive(false);
                OwnedObject[3].SetActive(true);
            }
            else
            {
                BuyObject[3].SetActive(true);
                OwnedObject[3].SetActive(false);
            }

            if (GameManager.Instance.isUnlockSkylight)
            {
                BuyObject[4].SetActive(false);
                OwnedObject[4].SetActive(true);
            }
            else
            {
                BuyObject[4].SetActive(true);
                OwnedObject[4].SetActive(false);
            }
        }

        public void LoadStatusTrialTime()
        {
            if (GameManager.Instance.isUnlockThemes[0])
                timeTrial.gameObject.SetActive(false);
            else
            {
                // The counter appears only while the first theme is locked and trials remain. For
                // example, numberTrialTheme1 = 3 gives "(3 times)", 1 gives the singular "(1
                // time)", and 0 or less hides it.
                if (GameManager.Instance.numberTrialTheme1 > 0)
                {
                    timeTrial.gameObject.SetActive(true);
                    if (GameManager.Instance.numberTrialTheme1 == 1)
                        timeTrial.text = "(1 time)";
                    else
                        timeTrial.text = "(" + GameManager.Instance.numberTrialTheme1 + " times)";
                }
                else
                {
                    timeTrial.gameObject.SetActive(false);
                }
            }
        }

        /// <summary>
        /// TrialTheme1Detail and BuyTheme1Detail swap which detail panel is visible. After either
        /// call, one panel is on and the other is off.
        /// </summary>
        public void TrialTheme1Detail()
        {
            BuyDetail.SetActive(false);
            TrialDetail.SetActive(true);
        }

        public void BuyTheme1Detail()
        {
            BuyDetail.SetActive(true);
            TrialDetail.SetActive(false);
        }

        public void ExitStore()
        {
            SoundManager.PlaySfx("ButtonPress");
            // In VR mode while the game state is Dead, back navigation goes through menuSystemVR
            // so the left and right menus return together. Every other case uses the single
            // MenuSystem.
            if (GameManager.Instance.isVR && GameManager.CurrentState == GameManager.GameState.Dead)
                GameManager.Instance.menuSystemVR.GoBack(0.5f, null);
            else
                GameManager.MenuSystem.GoBack(0.5f, null);
        }

        public void SetDisableFBButton()
        {
            FbButton.interactable = false;
        }

        public void SetDisableTwitterButton()
        {
            TwitterButton.interactable = false;
        }

    }
}
