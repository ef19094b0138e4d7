/*
 * When collected, asks the player to add one shield and plays the "Shield" sound.
 */
using UnityEngine;

namespace VelnoLia.TunnelRush {
    /**
	 * Health - grants 1 shield.
	 */
    public class ItemHealth : Interactable {
        protected override void Apply () {
            GameManager.Player.AddHealth (1);
            SoundManager.PlaySfx ("Shield");
        }
    }
}
