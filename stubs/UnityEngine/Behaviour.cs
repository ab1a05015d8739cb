// Stands in for Unity's UnityEngine.Behaviour: a component that can be enabled and disabled
// (OnEnable/OnDisable are sent to MonoBehaviours when that changes on an active object).
namespace UnityEngine
{
    public class Behaviour : Component
    {
        [SerializeField] bool m_Enabled = true;

        public bool enabled
        {
            get { return m_Enabled; }
            set
            {
                if (m_Enabled == value) return;
                m_Enabled = value;
                EngineLoop.OnEnabledChanged(this);
            }
        }

        public bool isActiveAndEnabled
        {
            get { return m_Enabled && !m_Destroyed && m_GameObject != null && m_GameObject.IsLiveActive; }
        }
    }
}
