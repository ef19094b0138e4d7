using UnityEngine;
using UnityEngine.UI;

namespace VelnoLia.TunnelRush
{
    /// <summary>
    /// Shop pictures of the themes and obstacles: grey while locked, white once unlocked.
    /// </summary>
    public class GrayLockShop : MonoBehaviour
    {
        public Image[] themeImages;
        public Image[] obsImages;

        public void UnlockThemeShop(int index, bool isUnlocked)
        {
            themeImages[index].color = isUnlocked ? Color.white : Color.gray;
        }

        public void UnlockObsShop(int index, bool isUnlocked)
        {
            obsImages[index].color = isUnlocked ? Color.white : Color.gray;
        }
    }
}
