/*
 * When collected, passes 1 to the game manager's AddAndShowGold and AddGoldCollect, then plays the
 * "Coin" sound.
 */
using UnityEngine;

namespace VelnoLia.TunnelRush {
    /**
	 * Money - adds 1 gold.
	 */
    public class ItemMoney : Interactable {
        protected override void Apply () {
            GameManager.Instance.AddAndShowGold (1);
            GameManager.Instance.AddGoldCollect (1);
            SoundManager.PlaySfx ("Coin");
        }
    }
}
