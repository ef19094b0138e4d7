// Stand-in for the Unity engine: audio clips and sources; nothing is heard, only the state is kept.
namespace UnityEngine
{
    public class AudioClip : Object { }

    public class AudioSource : Behaviour
    {
        bool paused;
        public AudioClip clip { get; set; }
        public float volume { get; set; } = 1f;
        public bool mute { get; set; }
        public bool isPlaying { get; private set; }

        public void Play() { isPlaying = clip != null; paused = false; }
        public void Pause() { paused |= isPlaying; isPlaying = false; }
        public void UnPause() { isPlaying |= paused; paused = false; }
    }
}
