using UnityEngine;

namespace VelnoLia.TunnelRush
{
    /// <summary>
    /// While enabled, moves the player's base speed from start to end over duration, in game time.
    /// </summary>
    public class LerpSpeed : MonoBehaviour
    {
        float start;
        float duration;
        float end;
        float elapsed;

        public void SetLerp(float start, float duration, float end)
        {
            this.start = start;
            this.duration = duration;
            this.end = end;
            elapsed = 0f;
        }

        void Update()
        {
            elapsed += Time.deltaTime;
            GetComponent<PlayerControl>().baseSpeed = Mathf.Lerp(start, end, elapsed / duration);
        }
    }
}
