// Headless stand-in for the Unity engine (4.6 API shape): audio sources and clips as state holders; nothing is heard.
namespace UnityEngine
{
    public class AudioClip : Object
    {
        internal float seconds;

        public float length { get { return seconds; } }

        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool _3D, bool stream)
        {
            return new AudioClip { objName = name, seconds = frequency > 0 ? (float)lengthSamples / frequency : 0f };
        }
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1f;
        public float pitch = 1f;
        public bool loop;
        public bool mute;
        public bool playOnAwake = true;
        bool playing;

        public bool isPlaying { get { return playing; } }

        public void Play()
        {
            playing = true;
            Engine.PlayedClips.Add(clip);
        }

        public void Stop() { playing = false; }
        public void Pause() { playing = false; }
        public void PlayOneShot(AudioClip clip) { PlayOneShot(clip, 1f); }
        public void PlayOneShot(AudioClip clip, float volumeScale) { Engine.PlayedClips.Add(clip); }
    }
}
