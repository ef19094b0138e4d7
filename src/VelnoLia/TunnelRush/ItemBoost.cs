namespace VelnoLia.TunnelRush {
    /**
	 * Boost - increases player speed for a few seconds.
	 */
    public class ItemBoost : Interactable {
        protected override void Apply () {
            // Boost is ignored during a teleport so it cannot cut the teleport's speed effect
            // short.
            if (!GameManager.Player.isDuringTele) {
                GameManager.Player.BoostEffect ();
                SoundManager.PlaySfx ("Speed");
            }
        }
    }
}
