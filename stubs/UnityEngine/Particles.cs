// Stand-in for the Unity engine's ParticleSystem: whether it plays and the start colour set
// through its main module. No particles are simulated.
namespace UnityEngine
{
    public class ParticleSystem : Component
    {
        public struct MainModule
        {
            private readonly ParticleSystem system;

            internal MainModule(ParticleSystem system)
            {
                this.system = system;
            }

            public Color startColor
            {
                get { return system.startColor; }
                set { system.startColor = value; }
            }
        }

        private Color startColor = Color.white;
        private bool playing;

        public MainModule main
        {
            get { return new MainModule(this); }
        }

        public bool isPlaying
        {
            get { return playing && gameObject.activeInHierarchy; }
        }

        public void Play()
        {
            playing = true;
        }

        public void Stop()
        {
            playing = false;
        }

        public void Clear()
        {
        }
    }
}
