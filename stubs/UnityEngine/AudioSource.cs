// Stands in for Unity's UnityEngine.AudioSource: clip, volume, loop and play state, kept as state;
// nothing is heard. A non-looping clip counts as playing until its length has passed.
namespace UnityEngine
{
    public sealed class AudioSource : Behaviour
    {
        [SerializeField] AudioClip m_Clip;
        [SerializeField] float m_Volume = 1f;
        [SerializeField] bool m_Loop;
        bool m_Playing;
        float m_StartTime;

        public AudioClip clip { get { return m_Clip; } set { m_Clip = value; } }
        public float volume { get { return m_Volume; } set { m_Volume = Mathf.Clamp01(value); } }
        public bool loop { get { return m_Loop; } set { m_Loop = value; } }

        public bool isPlaying
        {
            get
            {
                if (!m_Playing || m_Clip == null) return false;
                if (!m_Loop && m_Clip.length > 0f && Time.unscaledTime - m_StartTime >= m_Clip.length) m_Playing = false;
                return m_Playing;
            }
        }

        /// <summary>
        /// This plays even when disabled or inactive, unlike Unity, which warns and stays silent.
        /// </summary>
        public void Play()
        {
            m_Playing = true;
            m_StartTime = Time.unscaledTime;
        }

        public void Stop() { m_Playing = false; }
    }
}
