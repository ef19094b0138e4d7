using UnityEngine;

namespace VelnoLia.TunnelRush {
    /**
	 * Slow - decreases player speed for a few seconds.
	 */
    public class ItemSlow : Interactable {
        protected override void Apply () {
            // Slow is ignored during a teleport, for the same reason as boost.
            if (!GameManager.Player.isDuringTele) {
                GameManager.Player.SlowEffect ();
            }
        }
    }
}
