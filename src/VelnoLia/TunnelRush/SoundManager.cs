/*
 * Every static call goes through the instance stored in Awake, so none can run before that Awake.
 * PauseMusic fades the music out on unscaled time, so it works while the game is paused, and then
 * pauses the source. PlayMusic and UnpauseMusic first stop that fade and reset the volume to 1.
 * SetMute and SetUnMute store the flag and apply it to both sources at once.
 */
using System.Collections;
using UnityEngine;

namespace VelnoLia.TunnelRush
{
    /// <summary>
    /// Plays the named music and effect clips on two sources; the mute choice is kept in PlayerPrefs.
    /// </summary>
    public class SoundManager : MonoBehaviour
    {
        private static SoundManager instance;
        public AudioClip[] clips;
        public AudioSource musicSource;
        public AudioSource sfxSource;

        void Awake()
        {
            instance = this;
            ApplyMute();
        }

        static AudioClip GetClip(string name)
        {
            // Takes the first clip with that name. An unknown name yields null.
            return System.Array.Find(instance.clips, clip => clip.name == name);
        }

        public static void PlayMusic(string name)
        {
            instance.StopAllCoroutines();
            instance.musicSource.clip = GetClip(name);
            instance.musicSource.volume = 1f;
            instance.musicSource.Play();
        }

        public static void PlaySfx(string name)
        {
            instance.sfxSource.clip = GetClip(name);
            // All effects share one source, so a new effect cuts off one that is still playing.
            instance.sfxSource.Play();
        }

        public static void PauseMusic(float fadeTime)
        {
            instance.StopAllCoroutines();
            instance.StartCoroutine(instance.FadeOutMusic(fadeTime));
        }

        IEnumerator FadeOutMusic(float fadeTime)
        {
            float startVolume = musicSource.volume;
            // Volume falls linearly from where it was. For example, from 1 over a fadeTime of 2,
            // it is 0.5 after 1 s. With a fadeTime of 0 the loop is skipped and the music pauses
            // at once.
            for (float time = 0f; time < fadeTime; time += Time.unscaledDeltaTime)
            {
                musicSource.volume = startVolume * (1f - time / fadeTime);
                yield return null;
            }
            musicSource.volume = 0f;
            musicSource.Pause();
        }

        public static void UnpauseMusic()
        {
            instance.StopAllCoroutines();
            instance.musicSource.volume = 1f;
            instance.musicSource.UnPause();
        }

        public static bool CheckisMute()
        {
            return PlayerPrefs.GetInt("IsMute", 0) == 1;
        }

        public static void SetMute()
        {
            PlayerPrefs.SetInt("IsMute", 1);
            instance.ApplyMute();
        }

        public static void SetUnMute()
        {
            PlayerPrefs.SetInt("IsMute", 0);
            instance.ApplyMute();
        }

        void ApplyMute()
        {
            musicSource.mute = CheckisMute();
            sfxSource.mute = CheckisMute();
        }

        public static LerpVolume GetLerpVolume()
        {
            return instance.GetComponent<LerpVolume>();
        }
    }
}
