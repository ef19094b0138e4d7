/*
 * On Awake it switches the run between inside and outside the tunnel. It tells the main camera's
 * look-ahead component which mode is active and moves the player to playerRadius below or above
 * the centre.
 */
using UnityEngine;
namespace VelnoLia.TunnelRush
{
    public class SwitchInsideOutside : MonoBehaviour
    {
        #region MemberVariables
        [Tooltip("should we be inside or outside the tunnel from this point?")]
        public bool insideTunnel = true;
        [Tooltip("Distance the player should be from the centre of the tunnel")]
        public float playerRadius = 8f;
        #endregion

        #region Unity Methods

        void Awake()
        {
            // Get the camera look-ahead component
            CameraLookAhead cLook = Camera.main.GetComponent<CameraLookAhead>();
            // The main camera may lack the look-ahead component, in which case only the player is
            // updated.
            if (cLook != null)
            {
                cLook.InsideTunnel = insideTunnel;
            }

            // set the camera position
            var pc = GameManager.Player;
            if (pc != null)
            {
                // Inside puts the player below centre, at (0, -8, 0) locally with the default
                // radius; outside mirrors it above.
                pc.transform.localPosition = playerRadius * (insideTunnel ? Vector3.down : Vector3.up);
                pc.InsideTunnel = insideTunnel;
            }
        }

        #endregion

        #region Public Methods
        #endregion


        #region Private Methods
        #endregion


    }
}
