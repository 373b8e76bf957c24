// Stand-in for Unity's player loop (UnityEngine): the scene's objects, the behaviours' lifecycle
// (Awake, OnEnable, OnDisable, Start, Update, LateUpdate, OnGUI, OnDestroy, found by name),
// end-of-frame destruction and the messages the platform posts. The host and the tests drive it
// with Engine.Frame.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        private static readonly List<GameObject> scene = new List<GameObject>();
        private static readonly List<KeyValuePair<Object, float>> pendingDestroys = new List<KeyValuePair<Object, float>>();
        private static readonly HashSet<Object> dying = new HashSet<Object>(ReferenceEqualityComparer.Instance);
        private static readonly Dictionary<(Type, string, bool), MethodInfo> methods = new Dictionary<(Type, string, bool), MethodInfo>();
        private static readonly List<Action> posted = new List<Action>();

        /// <summary>Runs the action at the start of the next frame, as the player delivers a message
        /// that the platform sends it (UnitySendMessage).</summary>
        public static void Post(Action action) { posted.Add(action); }

        /// <summary>One frame: time, input edges, the posted messages, pending Starts, Update, LateUpdate,
        /// OnGUI, then the destroys that are due. Behaviours added during a frame start in the next one.</summary>
        public static void Frame(float dt)
        {
            if (Application.quitRequested) return;
            Time.Advance(dt);
            Input.BeginFrame();
            Action[] due = posted.ToArray();
            posted.Clear();
            foreach (Action action in due) action();
            List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
            foreach (GameObject go in scene.ToArray()) behaviours.AddRange(go.Behaviours());
            foreach (MonoBehaviour mb in behaviours)
            {
                if (mb.started || !Running(mb)) continue;
                mb.started = true;
                Call(mb, "Start");
            }
            foreach (string phase in new[] { "Update", "LateUpdate", "OnGUI" })
            {
                if (phase == "OnGUI") GUI.BeginFrame();
                foreach (MonoBehaviour mb in behaviours)
                    if (mb.started && Running(mb)) Call(mb, phase);
            }
            DestroyDue();
            Input.EndFrame();
        }

        /// <summary>The live scene objects without a parent, in creation order.</summary>
        public static GameObject[] RootObjects()
        {
            return scene.FindAll(go => (object)go.transform.parent == null).ToArray();
        }

        /// <summary>Clears the scene (its objects become destroyed without callbacks), pending
        /// destroys, time, input and a quit request. Loaded templates stay cached.</summary>
        public static void Reset()
        {
            foreach (GameObject go in scene)
            {
                foreach (Component c in go.components) c.destroyed = true;
                go.destroyed = true;
            }
            scene.Clear();
            pendingDestroys.Clear();
            dying.Clear();
            posted.Clear();
            Time.Reset();
            Input.Reset();
            Application.Reset();
            GUI.BeginFrame();
        }

        internal static void Register(GameObject go) { scene.Add(go); }
        internal static GameObject[] SceneObjects() { return scene.ToArray(); }

        private static bool Running(MonoBehaviour mb) { return mb.onEnabled && !mb.destroyed; }

        /// <summary>A behaviour on an active scene object: Awake the first time, then OnEnable if enabled.</summary>
        internal static void Wake(MonoBehaviour mb)
        {
            GameObject go = mb.m_GameObject;
            if (!go.inScene || !go.active || mb.destroyed) return;
            if (!mb.awoken)
            {
                mb.awoken = true;
                Call(mb, "Awake");
            }
            Refresh(mb);
        }

        /// <summary>Calls OnEnable or OnDisable when whether the behaviour runs has changed.</summary>
        internal static void Refresh(MonoBehaviour mb)
        {
            GameObject go = mb.m_GameObject;
            bool on = go != null && go.inScene && go.active && mb.enabled && mb.awoken && !mb.destroyed;
            if (on == mb.onEnabled) return;
            mb.onEnabled = on;
            Call(mb, on ? "OnEnable" : "OnDisable");
        }

        /// <summary>A fresh clone: Awake and OnEnable on the behaviours of its active objects, parents first.</summary>
        internal static void WakeTree(GameObject go)
        {
            if (go.active)
                foreach (MonoBehaviour mb in go.Behaviours()) Wake(mb);
            foreach (Transform child in go.transform) WakeTree(child.gameObject);
        }

        internal static void ScheduleDestroy(Object obj, float due)
        {
            pendingDestroys.Add(new KeyValuePair<Object, float>(obj, due));
        }

        private static void DestroyDue()
        {
            while (true)
            {
                List<KeyValuePair<Object, float>> due = pendingDestroys.FindAll(p => p.Value <= Time.time);
                if (due.Count == 0) return;
                pendingDestroys.RemoveAll(p => p.Value <= Time.time);
                foreach (KeyValuePair<Object, float> p in due)
                    if (!p.Key.destroyed) DestroyNow(p.Key);
            }
        }

        /// <summary>A GameObject goes with its subtree and components; a component is removed from
        /// its object. Behaviours that ran get OnDisable, awoken ones OnDestroy.</summary>
        internal static void DestroyNow(Object obj)
        {
            if (obj is GameObject go)
            {
                if (!dying.Add(go)) return; // already going (a callback destroyed it again)
                foreach (MonoBehaviour mb in go.Behaviours()) Finish(mb);
                foreach (Transform child in go.transform) DestroyNow(child.gameObject);
                go.transform.Detach();
                foreach (Component c in go.components) c.destroyed = true;
                go.destroyed = true;
                scene.Remove(go);
                dying.Remove(go);
            }
            else if (obj is Transform t)
            {
                Debug.LogError("Can't destroy Transform component of '" + t.name + "'. Destroy the game object instead.");
            }
            else if (obj is Component c)
            {
                if (c is MonoBehaviour mb) Finish(mb);
                c.m_GameObject.components.Remove(c);
                c.destroyed = true;
            }
            else obj.destroyed = true;
        }

        private static void Finish(MonoBehaviour mb)
        {
            if (mb.destroyed || !dying.Add(mb)) return;
            if (mb.onEnabled)
            {
                mb.onEnabled = false;
                Call(mb, "OnDisable");
            }
            if (mb.awoken) Call(mb, "OnDestroy");
            mb.destroyed = true;
            dying.Remove(mb);
        }

        /// <summary>SendMessage's delivery: true when the behaviour has the method.</summary>
        internal static bool Deliver(MonoBehaviour mb, string methodName, object value)
        {
            MethodInfo m = FindMethod(mb.GetType(), methodName, true);
            if (m == null) return false;
            Invoke(mb, m, m.GetParameters().Length == 0 ? null : new[] { value });
            return true;
        }

        private static void Call(MonoBehaviour mb, string methodName)
        {
            MethodInfo m = FindMethod(mb.GetType(), methodName, false);
            if (m != null) Invoke(mb, m, null);
        }

        /// <summary>An exception from a script is logged, as Unity does, and the frame goes on.</summary>
        private static void Invoke(MonoBehaviour mb, MethodInfo m, object[] args)
        {
            try
            {
                m.Invoke(mb, args);
            }
            catch (Exception e)
            {
                Exception error = e is TargetInvocationException && e.InnerException != null ? e.InnerException : e;
                // The script's frames only, not the reflection call's.
                string[] trace = (error.StackTrace ?? "").Split('\n').Where(l => !l.Contains(" System.Reflection.") && !l.Contains("InvokeStub_")).ToArray();
                Debug.LogError(error.GetType().Name + ": " + error.Message + " (" + mb.GetType().Name + "." + m.Name + ")\n" + string.Join("\n", trace).TrimEnd());
            }
        }

        /// <summary>The named instance method of any access, most derived class first, without
        /// parameters (with at most one for a message). Cached per type.</summary>
        private static MethodInfo FindMethod(Type type, string name, bool message)
        {
            if (methods.TryGetValue((type, name, message), out MethodInfo found)) return found;
            const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
            for (Type t = type; found == null && t != typeof(MonoBehaviour); t = t.BaseType)
                foreach (MethodInfo m in t.GetMethods(flags))
                    if (m.Name == name && m.GetParameters().Length <= (message ? 1 : 0) && !m.IsGenericMethodDefinition)
                    {
                        found = m;
                        break;
                    }
            methods[(type, name, message)] = found;
            return found;
        }
    }
}
