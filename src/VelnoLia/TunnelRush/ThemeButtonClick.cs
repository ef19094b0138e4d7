/*
 * Stores this button's index as GameManager's chosen theme index.
 */
using UnityEngine;

namespace VelnoLia.TunnelRush{
public class ThemeButtonClick : MonoBehaviour
{
    public int index;
    public void ChooseThisIndex()
    {
        GameManager.Instance.IndexThemeTypeChooseGM = index;
    }
}
}
