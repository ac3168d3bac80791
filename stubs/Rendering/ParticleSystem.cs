// Stand-in for the engine's ParticleSystem and ParticleSystemRenderer: no particles, only the state
// the scripts set (playing, emission).
namespace UnityEngine
{
    public class ParticleSystem : Component
    {
        public struct EmissionModule
        {
            private readonly ParticleSystem system;

            internal EmissionModule(ParticleSystem system)
            {
                this.system = system;
            }

            public bool enabled
            {
                get { return system.m_EmissionEnabled; }
                set { system.m_EmissionEnabled = value; }
            }
        }

        [SerializeField] private bool m_IsPlaying = true;
        [SerializeField] private bool m_EmissionEnabled = true;

        public bool isPlaying
        {
            get { return m_IsPlaying; }
        }

        public EmissionModule emission
        {
            get { return new EmissionModule(this); }
        }

        /// <summary>
        /// Unlike Unity, where Play and Stop also act on child particle systems by default, this
        /// stub changes only this system.
        /// </summary>
        public void Play()
        {
            m_IsPlaying = true;
        }

        public void Stop()
        {
            m_IsPlaying = false;
        }

        // There are no particles to clear.
        public void Clear()
        {
        }
    }

    public class ParticleSystemRenderer : Renderer
    {
    }
}
