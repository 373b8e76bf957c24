// Stand-in for Unity's GameObject (UnityEngine): a named node with a Transform and components.
// Unity 3 activation: each object has its own `active` flag; its behaviours run while it is set.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        /// <summary>A Resources template: not in the scene, its behaviours get no callbacks.</summary>
        internal readonly bool isTemplate;
        private bool m_Active = true;
        private readonly Transform m_Transform;

        public GameObject(string name) : this(name, false) { }

        public GameObject(string name, params Type[] components) : this(name, false)
        {
            foreach (Type type in components) AddComponent(type);
        }

        internal GameObject(string name, bool template)
        {
            this.name = name;
            isTemplate = template;
            m_Transform = (Transform)AddComponentRaw(typeof(Transform));
            if (!template) Engine.Register(this);
        }

        public Transform transform { get { return m_Transform; } }
        public Renderer renderer { get { return GetComponent<Renderer>(); } }
        public Collider collider { get { return GetComponent<Collider>(); } }
        public Animation animation { get { return GetComponent<Animation>(); } }
        public GUIText guiText { get { return GetComponent<GUIText>(); } }

        internal bool inScene { get { return !isTemplate && !destroyed; } }

        /// <summary>This object's own flag. Turning it on wakes (first time) and enables its
        /// behaviours; turning it off disables them. Children keep their own flags.</summary>
        public bool active
        {
            get { return m_Active; }
            set
            {
                if (m_Active == value) return;
                m_Active = value;
                foreach (MonoBehaviour mb in Behaviours())
                {
                    if (value) Engine.Wake(mb);
                    else Engine.Refresh(mb);
                }
            }
        }

        internal void SetActiveRaw(bool value) { m_Active = value; }

        /// <summary>The children first, so the object's own OnEnable has the last word over them.</summary>
        public void SetActiveRecursively(bool state)
        {
            foreach (Transform child in transform) child.gameObject.SetActiveRecursively(state);
            active = state;
        }

        /// <summary>On an active scene object a new MonoBehaviour gets Awake, then OnEnable, at once.</summary>
        public Component AddComponent(Type componentType)
        {
            Component c = AddComponentRaw(componentType);
            if (c is MonoBehaviour mb) Engine.Wake(mb);
            return c;
        }

        internal Component AddComponentRaw(Type componentType)
        {
            if (componentType == typeof(Transform) && m_Transform != null) return m_Transform;
            var c = (Component)Activator.CreateInstance(componentType, true);
            c.m_GameObject = this;
            components.Add(c);
            return c;
        }

        public Component GetComponent(Type type)
        {
            foreach (Component c in components)
                if (type.IsInstanceOfType(c)) return c;
            return null;
        }

        public T GetComponent<T>() where T : Component { return (T)GetComponent(typeof(T)); }

        internal MonoBehaviour[] Behaviours()
        {
            return components.FindAll(c => c is MonoBehaviour).ConvertAll(c => (MonoBehaviour)c).ToArray();
        }

        public void SendMessage(string methodName, object value) { SendMessage(methodName, value, SendMessageOptions.RequireReceiver); }

        /// <summary>Calls the named method (of any access) on each behaviour of this object; a method
        /// without parameters is called without the value. Nothing is delivered to an inactive object.</summary>
        public void SendMessage(string methodName, object value, SendMessageOptions options)
        {
            if (!inScene || !m_Active) return;
            bool received = false;
            foreach (MonoBehaviour mb in Behaviours())
            {
                if (mb.destroyed) continue;
                received |= Engine.Deliver(mb, methodName, value);
            }
            if (!received && options == SendMessageOptions.RequireReceiver)
                Debug.LogError("SendMessage " + methodName + " has no receiver!");
        }

        /// <summary>An active scene object by name; "a/b" names b with a parent named a ("/a/b": a is a root).</summary>
        public static GameObject Find(string name)
        {
            string[] parts = name.TrimStart('/').Split('/');
            foreach (GameObject go in Engine.SceneObjects())
            {
                if (!go.m_Active || go.name != parts[parts.Length - 1]) continue;
                Transform t = go.transform;
                bool match = true;
                for (int i = parts.Length - 2; i >= 0 && match; i--)
                {
                    t = t.parent;
                    match = (object)t != null && t.name == parts[i];
                }
                if (match && (!name.StartsWith("/") || (object)t.parent == null)) return go;
            }
            return null;
        }
    }
}
