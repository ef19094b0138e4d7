/*
 * Drives a shop screen with tabs for extras, themes, obstacles, skylight backgrounds and
 * characters, reading unlock, purchase and gold state from the game manager. Showing the screen
 * reopens the last tab, refreshes the gold and daily-gift state, and blinks a gift image while any
 * gift is available. Buying a theme or obstacle with gold deducts the price, sets the unlock flag,
 * redraws through LoadData and selects the new item; without enough gold, a confirm panel opens
 * instead. Leaving stops the blink, returns to the main menu and pushes the toggle choices into
 * the skylight and theme managers.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using VelnoLia.SimpleTween;

namespace VelnoLia.TunnelRush
{
    public class SettingMenu : MenuScreen
    {
        /// <summary>
        /// Static, so it is shared by every instance and cleared by the first OnEnable of any of
        /// them.
        /// </summary>
        private static bool isFirst = true;
        /// <summary>
        /// Gold cost of one theme. For example, 120 gold becomes 20 after a purchase.
        /// </summary>
        private const int THEME_PRICE = 100;
        /// <summary>
        /// Gold cost of one obstacle, also used as the gold threshold for skylights.
        /// </summary>
        private const int OBS_PRICE = 150;
        private const int GOLD_REWARD = 50;
        
        //button's of menus tab
        public GrayLockShop grayShop;
        /// <summary>
        /// Tab buttons and their contents, both indexed by the Tab enum, so the two arrays must
        /// line up.
        /// </summary>
        public GameObject[] Tabs;
        public GameObject[] TabContents;

        //button's of menus item theme and obstacle
        public GameObject ButtonBuyTheme1;
        public GameObject ButtonBuyTheme2;
        public GameObject ButtonBuyTheme3;
        public GameObject[] LockObs;
        public GameObject[] LockThemes;
        public GameObject[] ButtonBuySkylight;
        /// <summary>
        /// Unlock slot i maps to toggle i+1. Entry 0 is never touched by the unlock loops.
        /// </summary>
        public Toggle[] toggleTheme;
        public GameObject[] toggleObs;
        public GameObject[] toggleSky;
        public GameObject[] buttonTheme;

        //CheckBox
        public Sprite imgActive;
        public Sprite imgDeactive;

        public Text proText;
        public Text noAdsText;
        public Text goldText;

        public GameObject panelTele;
        public GameObject lockTele;

        private UnlockType unlockType;

        /// <summary>
        /// The tab that the next LoadData reopens. Each tab handler stores its Tab value here.
        /// </summary>
        private int tabChooseIndex;
        private int indexItem;

        public GameObject[] prices;

        //Daily Gift
        public GameObject dailyNoti;
        public Text dailyTxt;

        /// <summary>
        /// Fetched from the game manager in LoadData. Show counts the Available entries.
        /// </summary>
        private DailyGiftState[] dailyGiftState;
        private int countDaily = 0;

        //Suggest for tutorial
        public bool isGoFromSuggest = false;

        //Animation
        private Coroutine dailyAimCor;
        public GameObject confirmPanel;
        private const float animTime = 0.5f;
        /// <summary>
        /// A single WaitForSeconds object is reused for every yield of the blink rather than
        /// created each cycle.
        /// </summary>
        private WaitForSeconds animTimeSec = new WaitForSeconds(animTime);

        public GameObject dailyImgAnim;

        /// <summary>
        /// LoadData runs first so the gift states counted below are fresh. The badge shows how many
        /// gifts are Available; for example, two Available entries show "2". When none are
        /// available, the badge hides, and any stored blink is stopped with its image hidden.
        /// </summary>
        public override void Show(float fade, TransitionDirection direction, Callback callback)
        {
            LoadData();

            // Stays set until ExitSetting clears it.
            GameManager.Instance.isInShop = true;
            // After the transition, StartAnimDaily restarts the blink, stopping the stored
            // coroutine first.
            base.Show(fade, direction, () =>
            {
                StartAnimDaily();
            });

            countDaily = 0;
            for (int i = 0; i < dailyGiftState.Length; i++)
            {
                if (dailyGiftState[i] == DailyGiftState.Available)//ready
                {
                    countDaily++;
                }
            }

            if (countDaily > 0)
            {
                dailyNoti.SetActive(true);
                dailyTxt.text = countDaily.ToString();
                dailyAimCor = StartCoroutine(IEDailyAnim());
                
            } else
            {
                dailyNoti.SetActive(false);
                if (dailyAimCor != null)
                {
                    dailyImgAnim.SetActive(false);
                    StopCoroutine(dailyAimCor);
                }
            } 
        }

        public void LoadData()
        {
            // The numbers here (0 Extra, 1 Theme, 2 Obstacle, 3 Skylight, anything else Character)
            // must agree with the Tab values each handler stores, or reopening lands on a
            // different tab.
            if (tabChooseIndex == 0)
                OnClickExtra();
            else if (tabChooseIndex == 1)
                OnClickTheme();
            else if (tabChooseIndex == 2)
                OnClickObstacle();
            else if (tabChooseIndex == 3)
                TabSkylightClick();
            else
                OnClickCharacter();

            goldText.text = "" + GameManager.Instance.GetGold();

            if (GameManager.Instance.isTeleport)
            {
                // Only hides the lock; nothing here shows it again while the flag is off.
                lockTele.SetActive(false);
            }
            
            dailyGiftState = GameManager.Instance.dailyGiftState;
            Debug.Log("Setting Menu load data");
            
        }

        /// <summary>
        /// Stops the blink and returns to the main menu. After the transition, it starts the
        /// tutorial if the shop was opened from a suggestion. The toggle rows are then read into
        /// the skylight and theme managers, and the game manager reloads the theme status for its
        /// stored theme choice.
        /// </summary>
        public void ExitSetting()
        {
            SoundManager.PlaySfx("ButtonPress");
            GameManager.Instance.isInShop = false;
            if (dailyAimCor != null)
            {
                StopCoroutine(dailyAimCor);

            }

            GameManager.MenuSystem.Go("SettingMenu", "MainMenu", animTime, () =>
            {
                if (isGoFromSuggest)
                {

                    GameManager.Instance.StartTutorial();
                    // Cleared so that later exits do not start the tutorial again.
                    isGoFromSuggest = false;
                }
            });

            SkylightManager.instance.GetIndexFromToggle();
            

            ThemeManager.instance.GetIndexFromToggle();
            ThemeManager.instance.themeSwipe.RefreshData(GameManager.Instance.isUnlockThemes);

            GameManager.Instance.LoadDataStatusTheme(GameManager.Instance.IndexThemeTypeChooseGM, true);
            
        }

        public void OnClickExtra()
        {
            hideAllContent();
            hideAllHightlight();

            TabContents[(int)Tab.Extra].SetActive(true);
            Tabs[(int)Tab.Extra].GetComponent<Image>().sprite = imgActive;
            tabChooseIndex = (int)Tab.Extra;

            // Each price tag is shown only while its item is not yet owned.
            if (GameManager.Instance.isPro) { prices[(int)Price.Pro].SetActive(false); }
            else
            {
                prices[(int)Price.Pro].SetActive(true);
            }

            if (GameManager.Instance.isNoAds) { prices[(int)Price.NoAds].SetActive(false); }
            else
            {
                prices[(int)Price.NoAds].SetActive(true);
            }

            if (GameManager.Instance.isBoughtColor) { prices[(int)Price.XColor].SetActive(false); }
            else
            {
                prices[(int)Price.XColor].SetActive(true);
            }
        }

        /// <summary>
        /// Syncs each theme slot with its unlock flag. An unlocked slot hides its lock, shows
        /// toggle i+1 and ungrays its shop entry; a locked slot does the reverse. The flag array's
        /// length sets how many slots are touched, so LockThemes needs at least that many entries
        /// and toggleTheme one more.
        /// </summary>
        public void OnClickTheme()
        {
            hideAllContent();
            hideAllHightlight();

			TabContents[(int)Tab.Color].SetActive(true);
			Tabs[(int)Tab.Color].GetComponent<Image>().sprite = imgActive;
			tabChooseIndex = (int)Tab.Color;

            for (int i = 0; i < GameManager.Instance.isUnlockThemes.Length; i++)
            {
                if (GameManager.Instance.isUnlockThemes[i])
                {
                    LockThemes[i].SetActive(false);
                    toggleTheme[i + 1].gameObject.SetActive(true);
                    grayShop.UnlockThemeShop(i, true);

                }
                else
                {
                    LockThemes[i].SetActive(true);
                    toggleTheme[i + 1].gameObject.SetActive(false);
                    grayShop.UnlockThemeShop(i, false);
                }
            }
        }

        public void OnClickCharacter()
        {
            hideAllContent();
            hideAllHightlight();

            TabContents[(int)Tab.Character].SetActive(true);
            Tabs[(int)Tab.Character].GetComponent<Image>().sprite = imgActive;
            tabChooseIndex = (int)Tab.Character;
            
        }

        /// <summary>
        /// Uses the same pattern for obstacles: flag i drives LockObs[i], toggleObs[i+1] and the
        /// gray shop entry.
        /// </summary>
        public void OnClickObstacle()
        {
            hideAllContent();
            hideAllHightlight();

            TabContents[(int)Tab.Obstacle].SetActive(true);
            Tabs[(int)Tab.Obstacle].GetComponent<Image>().sprite = imgActive;
            tabChooseIndex = (int)Tab.Obstacle;

            for (int i = 0; i < GameManager.Instance.isUnlockObs.Length; i++)
            {
                if (GameManager.Instance.isUnlockObs[i])
                {
                    LockObs[i].SetActive(false);
                    toggleObs[i + 1].SetActive(true);
                    grayShop.UnlockObsShop(i, true);
                }
                else
                {
                    LockObs[i].SetActive(true);
                    toggleObs[i + 1].SetActive(false);
                    grayShop.UnlockObsShop(i, false);
                }
            }
        }

        public void TabSkylightClick()
        {
            Debug.Log("TabSkylightClick");
            hideAllContent();
            hideAllHightlight();

            TabContents[(int)Tab.Background].SetActive(true);
            Tabs[(int)Tab.Background].GetComponent<Image>().sprite = imgActive;
            tabChooseIndex = (int)Tab.Background;
            // Turns on the skylight toggle whose position is stored in the game manager.
            ToggleSky(GameManager.Instance.IndexSkylightGM);

        }




        private void hideAllContent()
        {
            for (int i = 0; i < TabContents.Length; i++)
            {
                TabContents[i].SetActive(false);
            }
        }

        /// <summary>
        /// Resets every tab button to the inactive sprite before the chosen tab sets its own active
        /// sprite.
        /// </summary>
        private void hideAllHightlight()
        {
            for (int i = 0; i < Tabs.Length; i++)
            {
                Tabs[i].GetComponent<Image>().sprite = imgDeactive;
            }
        }

        /// <summary>
        /// Theme 1 is not sold for gold here; clicking it switches to the Extra tab instead. Any
        /// other theme costs THEME_PRICE. With enough gold, the price is subtracted, the flag is
        /// set, the tab is redrawn and the new theme's toggle is clicked; otherwise the confirm
        /// panel opens.
        /// </summary>
        public void UnlockThemesClick(int themeId)
        {
            if (themeId == 1)
            {
                OnClickExtra();
                return;
            }
            int cost = THEME_PRICE;

            /* Unlock with Gold */
            if (GameManager.Instance.GetGold() >= cost)
            {
                GameManager.Instance.AddAndShowGold(-cost);
                GameManager.Instance.isUnlockThemes[themeId] = true;

                // LoadData redraws the current tab. On the theme tab this reveals toggle themeId+1
                // before it is clicked.
                LoadData();
                toggleTheme[(themeId + 1)].GetComponentInParent<ButtonCheckTheme>().ToogleClick();
            }
            else
            {
                ShowConfirmPanel();
            }
        }

        /// <summary>
        /// Mirrors UnlockThemesClick but charges OBS_PRICE, so 200 gold leaves 50. Obstacle 1
        /// likewise switches to the Extra tab.
        /// </summary>
        public void UnlockObsClick(int obsId)
        {
            if (obsId == 1)
            {
                OnClickExtra();
                return;
            }
            int cost = OBS_PRICE;

            /* Unlock with Gold */
            if (GameManager.Instance.GetGold() >= cost)
            {
                GameManager.Instance.AddAndShowGold(-cost);
                GameManager.Instance.isUnlockObs[obsId] = true;

                LoadData();
                toggleObs[(obsId + 1)].GetComponentInParent<ButtonCheckObstacle>().ToogleClick();
            }
            else
            {
                ShowConfirmPanel();
            }
        }

        public void UnlockSkylightClick()
        {
            Debug.Log("UnlockSkylightClick");
            SoundManager.PlaySfx("ButtonPress");

            if (GameManager.Instance.GetGold() >= OBS_PRICE)
            {
            }
        }

        /// <summary>
        /// The LoadData call afterwards redraws the price tags, so a completed purchase hides the
        /// Pro tag.
        /// </summary>
        public void UnlockProClick()
        {
            Debug.Log("UnlockPro");
            if (!GameManager.Instance.isPro)
            {
                GameManager.Instance.UpgradeProShopClick();
            }
            LoadData();
        }

        public void UnlockNoAdsClick()
        {
            Debug.Log("UnlockNoAds");
            if (!GameManager.Instance.isNoAds)
            {
                GameManager.Instance.NoAdsButtonClick();
            }
            LoadData();
        }

        public void UnlockXColorClick()
        {
            if (!GameManager.Instance.isBoughtColor)
            {
                GameManager.Instance.UpgradeXColor();
            }
        }

        public void Unlock1kGoldClick()
        {
            GameManager.Instance.UpgradeBuy1kGold();
        }

        /// <summary>
        /// Clears the shared first-time flag on the first enable of any instance.
        /// </summary>
        protected void OnEnable()
        {
            if (isFirst)
            {
                isFirst = false;
            }

        }

        public void HideConfirmPanel()
        {
            confirmPanel.SetActive(false);
        }

        void ShowConfirmPanel()
        {
            confirmPanel.SetActive(true);
        }

        /// <summary>
        /// Switches every theme toggle off first so that only the given index is left on.
        /// </summary>
        public void ToggleTheme(int index)
        {

            ToggleThemeOffAll();
            toggleTheme[index].isOn = true;

        }

        public void ToggleObs(int index)
        {

            ToggleObsOffAll();
            toggleObs[index].GetComponent<Toggle>().isOn = true;

        }
     
        /// <summary>
        /// index is a position in toggleSky, the same value stored in IndexSkylightGM.
        /// </summary>
        public void ToggleSky(int index)
        {
            
                ToggleSkyOffAll();
                toggleSky[index].GetComponent<Toggle>().isOn = true;
            
        }

        void ToggleThemeOffAll()
        {
            for (int j = 0; j < toggleTheme.Length; j++)
            {
                toggleTheme[j].isOn = false;
            }
        }

        void ToggleObsOffAll()
        {
            for (int j = 0; j < toggleObs.Length; j++)
            {
                toggleObs[j].GetComponent<Toggle>().isOn = false;
            }
        }


        void ToggleSkyOffAll()
        {
            for (int j = 0; j < toggleSky.Length; j++)
            {
                toggleSky[j].GetComponent<Toggle>().isOn = false;
            }
        }

        public void OnClickVideoEarnGold()
        {
            GameManager.Instance.WatchVideoEarnGold();
        }


        public void OnClickTeleport()
        {
            panelTele.SetActive(true);
        }

        public void ExitPanelTele()
        {
            panelTele.SetActive(false);
        }

        /// <summary>
        /// Stops the blink before moving to the daily gift menu.
        /// </summary>
        public void OnClickDaiLyGift()
        {
            SoundManager.PlaySfx("ButtonPress");
            if (dailyAimCor != null)
            {
                StopCoroutine(dailyAimCor);

            }
            GameManager.MenuSystem.Go("SettingMenu", "DailyGiftMenu", animTime);

        }

        /// <summary>
        /// Blinks the gift image off and then on for animTime each, a full cycle of 1 second. The
        /// loop never ends, so it runs until stopped through dailyAimCor.
        /// </summary>
        IEnumerator IEDailyAnim()
        {
            while (true)
            {
                dailyImgAnim.SetActive(false);
                yield return animTimeSec;

                dailyImgAnim.SetActive(true);
                yield return animTimeSec;

            }
        }

        /// <summary>
        /// Stops the stored coroutine before starting a new one. With no gifts, it hides the image
        /// and stops any stored blink.
        /// </summary>
        void StartAnimDaily()
        {
            if (countDaily > 0)
            {
                if (dailyAimCor != null)
                {
                    StopCoroutine(dailyAimCor);
                }
                dailyAimCor = StartCoroutine(IEDailyAnim());
            } else
            {
                if (dailyAimCor != null)
                {
                    dailyImgAnim.SetActive(false);
                    StopCoroutine(dailyAimCor);

                }
            }
        }



    }
}
