using UnityEngine;

namespace VelnoLia.TunnelRush
{
    /// <summary>
    /// While enabled, fades the music down to silence over FADE_TIME.
    /// </summary>
    public class LerpVolume : MonoBehaviour
    {
        const float FADE_TIME = 5f;

        void Update()
        {
            AudioSource music = GetComponent<SoundManager>().musicSource;
            music.volume = Mathf.Max(0f, music.volume - Time.deltaTime / FADE_TIME);
        }
    }
}
