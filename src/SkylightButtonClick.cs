/*
 * When clicked, writes this button's configured index into the game manager's skylight choice.
 */
using UnityEngine;
using VelnoLia.TunnelRush;

public class SkylightButtonClick : MonoBehaviour {
    public int index;

    public void ChooseThisIndex()
    {
        GameManager.Instance.IndexSkylightGM = index;
    }
}
