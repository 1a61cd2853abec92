// Stand-in of the engine, written from the callers and the engine's documented behaviour.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum SendMessageOptions { RequireReceiver = 0, DontRequireReceiver = 1 }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool self = true, keep, dying;
        /// <summary>
        /// Any string is accepted as a tag here, whereas the engine rejects a tag that is not
        /// defined in the project's tag list.
        /// </summary>
        public string tag { get; set; } = "Untagged";
        /// <summary>
        /// Any int is accepted as a layer here, unlike the engine, which only allows layers 0 to
        /// 31.
        /// </summary>
        public int layer { get; set; }
        public Transform transform { get; }
        public bool activeSelf => self;
        public bool activeInHierarchy => self && (transform.parent is null || transform.parent.gameObject.activeInHierarchy);

        public GameObject() : this("New Game Object") { }
        public GameObject(string name, params Type[] components)
        {
            this.name = name;
            transform = (Transform)Attach(new Transform());
            Host.objects.Add(this);
            foreach (var t in components) AddComponent(t);
        }

        public void SetActive(bool value)
        {
            if (self == value) return;
            self = value;
            Host.RefreshTree(this);
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
        public Component AddComponent(Type type)
        {
            foreach (RequireComponent r in type.GetCustomAttributes(typeof(RequireComponent), true))
                foreach (var t in new[] { r.m_Type0, r.m_Type1, r.m_Type2 })
                    if (t != null && GetComponent(t) is null) AddComponent(t);
            var c = Attach((Component)Activator.CreateInstance(type, true));
            c.Refresh();
            return c;
        }

        internal Component Attach(Component c)
        {
            c.go = this;
            components.Add(c);
            if (c is MonoBehaviour mb) Host.behaviours.Add(mb);
            return c;
        }

        internal void SetKeep(bool v)
        {
            keep = v;
            foreach (var ch in transform.children) ch.gameObject.SetKeep(v);
        }

        internal void Tree(List<GameObject> into, bool inactive = true)
        {
            into.Add(this);
            foreach (var ch in transform.children)
                if (inactive || ch.gameObject.activeInHierarchy) ch.gameObject.Tree(into, inactive);
        }

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();
        public Component GetComponent(Type type) => components.FirstOrDefault(type.IsInstanceOfType);
        public T[] GetComponents<T>() => components.OfType<T>().ToArray();
        public T GetComponentInChildren<T>(bool includeInactive = false) => GetComponentsInChildren<T>(includeInactive).FirstOrDefault();
        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            var l = new List<GameObject>();
            Tree(l, includeInactive);
            return l.SelectMany(g => g.components.OfType<T>()).ToArray();
        }

        public void SendMessage(string methodName, SendMessageOptions options) => SendMessage(methodName, null, options);
        public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
        {
            if (!Send(methodName, value) && options == SendMessageOptions.RequireReceiver)
                Debug.LogError("SendMessage " + methodName + " has no receiver!");
        }

        bool Send(string methodName, object value)
        {
            bool got = false;
            if (!activeInHierarchy) return false;
            foreach (var mb in components.OfType<MonoBehaviour>().ToArray())
            {
                var m = Host.Method(mb.GetType(), methodName, value != null);
                if (m == null) continue;
                got = true;
                Host.Call(mb, m, value);
            }
            return got;
        }

        public static GameObject Find(string name)
        {
            var parts = name.Split('/');
            bool rooted = name.StartsWith("/");
            foreach (var g in Host.objects)
            {
                if (g.dead || !g.activeInHierarchy) continue;
                var t = g.transform;
                int i = parts.Length - 1;
                for (; i >= (rooted ? 1 : 0) && !(t is null) && t.gameObject.name == parts[i]; i--) t = t.parent;
                if (i < (rooted ? 1 : 0) && (!rooted || t is null)) return g;
            }
            return null;
        }

        public static GameObject FindGameObjectWithTag(string tag) => FindGameObjectsWithTag(tag).FirstOrDefault();
        /// <summary>
        /// A tag that is not defined simply gives no match here, unlike the engine, which throws
        /// for an undefined tag.
        /// </summary>
        public static GameObject[] FindGameObjectsWithTag(string tag) =>
            Host.objects.Where(g => !g.dead && g.tag == tag && g.activeInHierarchy).ToArray();
    }

    public class Component : Object
    {
        internal GameObject go;
        internal bool awoken, live, dying;
        public GameObject gameObject => go;
        public Transform transform => go.transform;

        public T GetComponent<T>() => go.GetComponent<T>();

        internal virtual bool EnabledSelf => true;
        internal virtual void OnEngineEnable() { }
        internal virtual void OnEngineDisable() { }
        internal virtual void OnEngineDestroy() { }

        bool Active => !dying && !go.dying && go.activeInHierarchy;

        // Brings the life cycle in line with the object's state: Awake on first activation, then OnEnable/OnDisable.
        internal void Refresh()
        {
            if (Host.defer > 0 || dead) return;
            var mb = this as MonoBehaviour;
            if (Active && !awoken)
            {
                awoken = true;
                if (mb != null) Host.Message(mb, "Awake");
            }
            bool act = Active;
            if (!act && mb != null) Host.StopRoutines(mb);
            bool want = act && EnabledSelf;
            if (want == live) return;
            live = want;
            if (want)
            {
                Host.Safe(OnEngineEnable);
                if (mb != null) Host.Message(mb, "OnEnable");
            }
            else
            {
                Host.Safe(OnEngineDisable);
                if (mb != null) Host.Message(mb, "OnDisable");
            }
        }
    }

    public class Behaviour : Component
    {
        bool on = true;
        public bool enabled
        {
            get { return on; }
            set { if (on != value) { on = value; Refresh(); } }
        }
        internal override bool EnabledSelf => on;
    }
}
