using UnityEngine;

namespace VelnoLia.TunnelRush {
    /**
 * Abstract base class for a pickup item or obstacle that can be collected by the player.
 * Inherited classes override Apply to implement specific effects.
 */
    public abstract class Interactable : MonoBehaviour {
        public void OnCollected () {
            Apply ();
            // Destroy(this) removes only this component, not the GameObject, so the same collider
            // cannot trigger a second pickup.
            Destroy (this);
        }

        protected abstract void Apply ();
    }
}
