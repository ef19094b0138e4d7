/*
 * Works like the settings button: a click flips the child Toggle's isOn. It then also calls
 * ChooseThisIndex on that Toggle's SkylightButtonClick component.
 */
using UnityEngine;
using UnityEngine.UI;

public class ButtonCheckSkylight : MonoBehaviour
{
    Toggle toogle;
    Button button;
	// Use this for initialization
	protected void Start () {
        toogle = GetComponentInChildren<Toggle>();
        button = GetComponent<Button>();

        button.onClick.AddListener(delegate () //Bắt sự kiện onclick của button
        {
            ToogleClick();
        });
    }
	
    public void ToogleClick()
    {
        Debug.Log("ToogleClick");
        // There is no null lookup here, so Start must have run before this is called.
        if (toogle.isOn)
        {
            toogle.isOn = false;
        }
        else
        {
            toogle.isOn = true;
        }
        // The Toggle's GameObject must carry a SkylightButtonClick component, and this call
        // happens after the flip.
        toogle.GetComponent<SkylightButtonClick>().ChooseThisIndex();
    }
}
