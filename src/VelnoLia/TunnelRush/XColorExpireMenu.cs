/*
 * Menu screen whose upgrade press calls GameManager.UpgradeXColor and whose exit press plays
 * ButtonPress and has MenuSystem go to MainMenu.
 */
namespace VelnoLia.TunnelRush
{
    public class XColorExpireMenu : MenuScreen
    {
        public void OnClickUpgrade()
        {
            GameManager.Instance.UpgradeXColor();
        }

        public void OnClickExit()
        {
            SoundManager.PlaySfx("ButtonPress");
            GameManager.MenuSystem.Go("XColorExpireMenu", "MainMenu", 0.5f);
        }
    }
}
