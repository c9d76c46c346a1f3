// Headless stand-in for the Unity engine (4.6 API shape): audio sources and clips as state holders; nothing is heard.
namespace UnityEngine
{
    public class AudioClip : Object
    {
        public float length { get { return 0f; } }
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1f;
        public bool loop;
        public bool playOnAwake = true;
        bool playing;

        public bool isPlaying { get { return playing; } }

        public void Play()
        {
            playing = true;
            Engine.PlayedClips.Add(clip);
        }

        public void Pause() { playing = false; }
    }
}
