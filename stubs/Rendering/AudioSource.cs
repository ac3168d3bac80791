// Stand-in for the engine's AudioSource: keeps its clip, volume, loop and whether it plays; no sound.
namespace UnityEngine
{
    public class AudioSource : Behaviour
    {
        [SerializeField] private AudioClip m_Clip;
        [SerializeField] private float m_Volume = 1f;
        [SerializeField] private bool m_Loop;
        private bool playing;

        public AudioClip clip
        {
            get { return m_Clip; }
            set { m_Clip = value; }
        }

        public float volume
        {
            get { return m_Volume; }
            set { m_Volume = Mathf.Clamp01(value); }
        }

        public bool loop
        {
            get { return m_Loop; }
            set { m_Loop = value; }
        }

        // There is no playback to end, so a started clip plays until Stop.
        public bool isPlaying
        {
            get { return playing; }
        }

        // The last clip played once over the others, for the host to read.
        public AudioClip LastOneShot { get; private set; }

        public void Play()
        {
            playing = m_Clip != null;
        }

        public void Stop()
        {
            playing = false;
        }

        public void PlayOneShot(AudioClip clip)
        {
            LastOneShot = clip;
        }
    }
}
