// Stands in for Unity's UnityEngine.ParticleSystem: play state only (no particles are simulated).
namespace UnityEngine
{
    public sealed class ParticleSystem : Component
    {
        bool m_Playing;

        public bool isPlaying { get { return m_Playing; } }

        public void Play() { Play(true); }
        public void Play(bool withChildren)
        {
            // This stub stays playing until Stop is called, unlike Unity, where a non-looping
            // system stops by itself once its duration and particles are over.
            m_Playing = true;
            if (withChildren) ForChildren(p => p.m_Playing = true);
        }

        public void Stop() { Stop(true); }
        public void Stop(bool withChildren)
        {
            m_Playing = false;
            if (withChildren) ForChildren(p => p.m_Playing = false);
        }

        void ForChildren(System.Action<ParticleSystem> action)
        {
            foreach (ParticleSystem p in GetComponentsInChildren<ParticleSystem>(true))
            {
                if (p != this) action(p);
            }
        }
    }
}
