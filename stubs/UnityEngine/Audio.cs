// Stand-in for the Unity engine's audio: AudioClip, AudioSource and AudioListener. Nothing is
// heard; a source plays its clip for the clip's length in real time (looping or not) and keeps its
// settings.
namespace UnityEngine
{
    public class AudioClip : Object
    {
        /// <summary>Made by the start: a silent clip of the given length in seconds.</summary>
        public AudioClip(string name, float length)
        {
            this.name = name;
            this.length = length;
        }

        public float length { get; private set; }

        public int frequency
        {
            get { return 44100; }
        }
    }

    public static class AudioListener
    {
        public static bool pause { get; set; }
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool loop;
        public bool mute;
        public bool playOnAwake = true;
        public float volume = 1f;
        public float pitch = 1f;

        private bool playing;
        private float startedAt;

        /// <summary>Seconds played since Play (or since the position was set).</summary>
        private float Elapsed
        {
            get { return (Time.realtimeSinceStartup - startedAt) * pitch; }
        }

        public bool isPlaying
        {
            get
            {
                if (playing && !loop && (clip == null || Elapsed >= clip.length))
                    playing = false;
                return playing;
            }
        }

        public float time
        {
            get
            {
                if (!isPlaying || clip == null || clip.length <= 0f)
                    return 0f;
                return Elapsed % clip.length;
            }
            set { startedAt = Time.realtimeSinceStartup - value / pitch; }
        }

        public int timeSamples
        {
            get { return (int)(time * (clip == null ? 0 : clip.frequency)); }
            set { time = clip == null ? 0f : (float)value / clip.frequency; }
        }

        public void Play()
        {
            playing = true;
            startedAt = Time.realtimeSinceStartup;
        }

        public void Stop()
        {
            playing = false;
        }

        public void UnPause()
        {
        }
    }
}
