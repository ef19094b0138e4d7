/*
 * Drives a store screen whose labels mirror ownership flags, credits and the selected theme held
 * on the GameManager singleton. Show refreshes every label before the base transition runs. Button
 * handlers either forward purchases to GameManager or spend credits directly. Others play a
 * rewarded ad whose completion callback grants credits or starts a theme trial and then refreshes
 * the display.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SocialPlatforms;
using UnityEngine.SocialPlatforms.GameCenter;
using VelnoLia;


namespace VelnoLia.TunnelRush
{
    public class StoreMenu2 : MenuScreen
    {
        public Text StatusReward, CreditsText, StatusTheme1, StatusTheme2, StatusTheme3, StatusSkylight, StatusPro, StatusNoAds;


        /// <summary>
        /// This one placement id serves both the credit reward ad and the theme trial ad, and its
        /// readiness also sets the reward label.
        /// </summary>
        string zoneId = "rewardedVideo";
        string ownedSTR = "OWNED";
        string unlockSTR = "UNLOCK";
        string trialSTR = "TRIAL";
        string activeSTR = "ACTIVE";
        string purchaseSTR = "PURCHASE";

        public override void Show(float fade, MenuScreen.TransitionDirection direction, SimpleTween.Callback callback)
        {
            ReloadData();

            base.Show(fade, direction, callback); // call last
        }

        public void ReloadData()
        {
            RefreshCreditsText();

            if (!GameManager.Instance.isPro)
            {
                StatusPro.text = purchaseSTR;
            }
            else
            {
                StatusPro.text = ownedSTR;
            }

            if (!GameManager.Instance.isNoAds)
            {
                StatusNoAds.text = purchaseSTR;
            }
            else
            {
                StatusNoAds.text = ownedSTR;
            }

            if (!GameManager.Instance.isUnlockSkylight)
            {
                StatusSkylight.text = unlockSTR;
            }
            else
            {
                StatusSkylight.text = ownedSTR;
            }

            // Themes 1 to 3 map to isUnlockThemes indices 0 to 2.
            if (!GameManager.Instance.isUnlockThemes[0])
            {
                StatusTheme1.text = unlockSTR;
            }
            else
            {
                StatusTheme1.text = ownedSTR;
            }

            if (!GameManager.Instance.isUnlockThemes[1])
            {
                StatusTheme2.text = unlockSTR;
            }
            else
            {
                StatusTheme2.text = ownedSTR;
            }

            if (!GameManager.Instance.isUnlockThemes[2])
            {
                // A locked third theme shows its trial count when positive: a count of 3 reads
                // "TRIAL (3)", while zero or less shows plain TRIAL.
                if (GameManager.Instance.numberTrialTheme3 > 0)
                {
                    StatusTheme3.text = trialSTR + " (" + GameManager.Instance.numberTrialTheme3 + ")";
                }
                else
                {
                    StatusTheme3.text = trialSTR;
                }

            }
            else
            {
                StatusTheme3.text = ownedSTR;
            }


            // This runs after the ownership labels so ACTIVE can overwrite OWNED for the chosen
            // theme. Index 0 changes nothing, and indices 1 to 3 mark their theme only when it is
            // unlocked.
            if (GameManager.Instance.IndexThemeTypeChooseGM == 0)
            {
            }
            else if (GameManager.Instance.IndexThemeTypeChooseGM == 1 && GameManager.Instance.isUnlockThemes[0])
            {
                StatusTheme1.text = activeSTR;
            }
            else if (GameManager.Instance.IndexThemeTypeChooseGM == 2 && GameManager.Instance.isUnlockThemes[1])
            {
                StatusTheme2.text = activeSTR;
            }
            else if (GameManager.Instance.IndexThemeTypeChooseGM == 3 && GameManager.Instance.isUnlockThemes[2])
            {
                StatusTheme3.text = activeSTR;
            }

            if (UnityAdsHelper.IsReady(zoneId))
            {
                StatusReward.text = "( available )";
            }
            else
            {
                StatusReward.text = "( unavailable )";
            }
        }

        public void RewardButtonClick()
        {
            // When no ad is ready the click does nothing.
            if (UnityAdsHelper.IsReady(zoneId))
            {
                UnityAdsHelper.ShowAd(zoneId, OnFinishedVideoStore);
            }
        }

        void OnFinishedVideoStore()
        {
            // Only the credits label is refreshed afterwards; the other status labels keep their
            // text.
            GameManager.Instance.CreditRewardsGM += 200;

            RefreshCreditsText();
            new MobileNativeMessage("Reward", "Congratulation! You have earned 200 credits by watching video ads.");
        }

        public void UpgradeProButtonClick()
        {
            if (!GameManager.Instance.isPro)
            {
                GameManager.Instance.UpgradeProButtonClick();

            }
        }

        public void BuyNoAdsButtonClick()
        {
            if (!GameManager.Instance.isNoAds)
            {
                GameManager.Instance.NoAdsButtonClick();
            }
        }

        public void SkylightThemeButtonClick()
        {
            if (!GameManager.Instance.isUnlockSkylight)
            {
                // The comparison is strict, so exactly 1000 credits is refused, while 1500 credits
                // buys the theme and leaves 500.
                if (GameManager.Instance.CreditRewardsGM > 1000)
                {
                    // Credits are deducted before ActiveBuySkylight is called, and the status
                    // labels are not reloaded here.
                    GameManager.Instance.CreditRewardsGM -= 1000;

                    GameManager.Instance.ActiveBuySkylight();

                    new MobileNativeMessage("Skylight", "Skylight was successfully activated .");
                }
                else
                {
                    new MobileNativeMessage("Skylight", "Not Enough Credits. Record not met requirement.");
                }
            }
        }

        public void ScifiThemepackButtonClick()
        {
            if (!GameManager.Instance.isUnlockThemes[0])
            {
                // The same strict comparison applies at 2500: exactly 2500 is refused, and 3000
                // leaves 500.
                if (GameManager.Instance.CreditRewardsGM > 2500)
                {
                    GameManager.Instance.CreditRewardsGM -= 2500;

                    GameManager.Instance.ActiveBuyTheme1();

                    new MobileNativeMessage("Scifi Theme", "Scifi Theme was successfully activated .");
                }
                else
                {
                    new MobileNativeMessage("Scifi Theme", "Not Enough Credits. Record not met requirement.");
                }
            }
        }

        public void MatrixThemepackButtonClick()
        {
            new MobileNativeMessage("Matrix Theme", "Temporarily not for sale. Upgrade Pro required.");
        }


        public void SoccerThemepackButtonClick()
        {

            // The trial ad is skipped when the theme is already unlocked or no ad is ready.
            if (!GameManager.Instance.isUnlockThemes[2] && UnityAdsHelper.IsReady(zoneId))
            {
                UnityAdsHelper.ShowAd(zoneId, OnFinishedVideoStore2);
            }
        }


        void OnFinishedVideoStore2()
        {
            // start trial mode and reload
            GameManager.Instance.ActiveTrialSoccerTheme();
            // Reloads every label after ActiveTrialSoccerTheme so the store shows whatever state
            // that call changed.
            ReloadData();
        }


        void RefreshCreditsText()
        {
            CreditsText.text = GameManager.Instance.CreditRewardsGM.ToString();
        }

        public void ExitStore()
        {
            SoundManager.PlaySfx("ButtonPress");


            // A dead player in VR goes back through the VR menu system; every other case uses the
            // shared MenuSystem.
            if (GameManager.Instance.isVR && GameManager.CurrentState == GameManager.GameState.Dead)
            {
                GameManager.Instance.menuSystemVR.GoBack(0.5f, null);
            }
            else
            {
                GameManager.MenuSystem.GoBack(0.5f, null);
            }
        }

    }
}
