// Stand-in for the engine's Behaviour: a component that can be switched on and off.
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
                bool wasLive = isActiveAndEnabled;
                m_Enabled = value;
                Engine.EnabledChanged(this, wasLive);
            }
        }

        internal void SetEnabledQuietly(bool value) => m_Enabled = value;

        public bool isActiveAndEnabled => m_Enabled && gameObject != null && gameObject.activeInHierarchy && !destroyed;
    }
}
