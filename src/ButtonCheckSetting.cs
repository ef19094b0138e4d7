/*
 * Makes a click on this object's Button flip the isOn state of the first Toggle found among its
 * children.
 */
using UnityEngine;
using UnityEngine.UI;

public class ButtonCheckSetting : MonoBehaviour
{
    Toggle toogle;
    Button button;
    protected void Start()
    {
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
        // Looks the Toggle up again if ToogleClick runs before Start has set it.
        if (toogle == null) toogle = GetComponentInChildren<Toggle>();
        if (toogle.isOn)
        {
            toogle.isOn = false;
        }
        else
        {
            toogle.isOn = true;
        }
    }
}
