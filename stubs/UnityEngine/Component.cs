// Stand-in for Unity's Component, Behaviour and MonoBehaviour (UnityEngine): parts attached to a
// GameObject. A MonoBehaviour's Awake, OnEnable, Start, Update... are found by name (Engine.cs).
namespace UnityEngine
{
    public class Component : Object
    {
        internal GameObject m_GameObject;

        public GameObject gameObject { get { return m_GameObject; } }
        public Transform transform { get { return m_GameObject.transform; } }
        public Renderer renderer { get { return m_GameObject.renderer; } }
        public Collider collider { get { return m_GameObject.collider; } }
        public Animation animation { get { return m_GameObject.animation; } }

        /// <summary>A component's name is its GameObject's.</summary>
        public override string name
        {
            get { return m_GameObject != null ? m_GameObject.name : base.name; }
            set { if (m_GameObject != null) m_GameObject.name = value; else base.name = value; }
        }

        public Component GetComponent(System.Type type) { return m_GameObject.GetComponent(type); }
    }

    public class Behaviour : Component
    {
        [SerializeField] private bool m_Enabled = true;

        /// <summary>Turning a MonoBehaviour on or off on an active object calls its OnEnable/OnDisable.</summary>
        public bool enabled
        {
            get { return m_Enabled; }
            set
            {
                if (m_Enabled == value) return;
                m_Enabled = value;
                if (this is MonoBehaviour mb) Engine.Refresh(mb);
            }
        }
    }

    public class MonoBehaviour : Behaviour
    {
        // Lifecycle state, kept by the engine; not serialized, so a clone starts afresh.
        internal bool awoken, onEnabled, started;
    }
}
