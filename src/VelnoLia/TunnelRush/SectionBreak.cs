/*
 * Marks the boundary between sections. While playing, creating it pauses level generation. Its
 * Apply override resumes generation, runs the end-game check, multiplies the player's speed, and
 * shakes the active camera when a message is set.
 */
using VelnoLia.TunnelRush;
using UnityEngine;

namespace VelnoLia.TunnelRush
{
    public class SectionBreak : Interactable
    {
        #region MemberVariables 
        /// <summary>
        /// The factor compounds: two breaks with 1.1 give 1.21 times the speed, while the default 1
        /// leaves speed unchanged.
        /// </summary>
        [Tooltip("Optional factor to increase the speed by")]
        public float increaseFactor = 1f;
        [Tooltip("Message to display")]
        public string message = string.Empty;

        #endregion

		#region Unity Methods
		
        void Awake()
        {
            // Outside the Playing state, generation is left as it is.
            if (GameManager.CurrentState == GameManager.GameState.Playing)
            {
                // disable while this object exists
                GameManager.LevelManager.EnableGeneration = false;
            }
        }
        #endregion

        #region Override Methods

        protected override void Apply()
        {
            // enable level generation
            GameManager.LevelManager.EnableGeneration = true;

            GameManager.Instance.CheckEndGame();

            // increase the players speed
            GameManager.Player.SpeedMultiplier *= increaseFactor;


            // Here the message works only as a flag: any non-empty text triggers a shake of
            // strength 1 on the VR camera or the normal camera.
            if (message != string.Empty)
            {
				if (GameManager.Instance.isVR)
				{
					GameManager.Player.PlayerVRCamera.GetComponent<CameraShake>().Shake(1f);
				}
				else
				{
					GameManager.Player.PlayerCamera.GetComponent<CameraShake>().Shake(1f);
				}
            }
        }
	#endregion
    }
}
