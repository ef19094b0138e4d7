/*
 * Upgrade goes to GameManager. Exit plays the button sound and switches straight to MainMenu
 * without touching MenuSystem's back history.
 */
namespace VelnoLia.TunnelRush
{
    public class ExModeMenu : MenuScreen
    {
        public void OnClickUpgrade()
        {
            GameManager.Instance.UpgradeProButtonClick();
        }

        public void OnClickExit()
        {
            SoundManager.PlaySfx("ButtonPress");
            GameManager.MenuSystem.Go("ExModeMenu", "MainMenu", 0.5f);
        }
    }
}
