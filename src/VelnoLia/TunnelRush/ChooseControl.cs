/*
 * Shows how many seconds are left for choosing before a normal run, and records the input the
 * player picks. Each choice sets GameManager's touch flag, passes the mode to the player and shows
 * whichever mark matches the flag.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

namespace VelnoLia.TunnelRush
{
    /// <summary>
    /// Before a normal run: touch or tilt, with the seconds left until the run starts anyway.
    /// </summary>
    public class ChooseControl : MonoBehaviour
    {
        public Text timeText;
        public GameObject touchMark;
        public GameObject acceMark;

        public void StartTimeCount()
        {
            StartCoroutine(CountDown());
        }

        IEnumerator CountDown()
        {
            // Counts down from SetToModeVR's timeChoose in scaled seconds. After the last wait the
            // text still reads 1. If timeChoose is 0 or less, the text is never set.
            for (int seconds = SetToModeVR.Instance().timeChoose; seconds > 0; seconds--)
            {
                timeText.text = "" + seconds;
                yield return new WaitForSeconds(1f);
            }
        }

        public void ChooseTouch()
        {
            Choose(PlayerControl.MobileInputMode.Touch);
        }

        public void ChooseAcce()
        {
            Choose(PlayerControl.MobileInputMode.Accelerometer);
        }

        void Choose(PlayerControl.MobileInputMode mode)
        {
            GameManager.Instance.isTouchControl = mode == PlayerControl.MobileInputMode.Touch;
            GameManager.Player.ChooseControl(mode);
            touchMark.SetActive(GameManager.Instance.isTouchControl);
            acceMark.SetActive(!GameManager.Instance.isTouchControl);
        }
    }
}
