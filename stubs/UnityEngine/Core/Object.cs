// Stand-in of the engine, written from the callers and the engine's documented behaviour.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading;

namespace UnityEngine
{
    [Flags]
    public enum HideFlags { HideInHierarchy = 1, NotEditable = 8 }

    public class Object
    {
        static int nextId;
        internal int id = Interlocked.Increment(ref nextId);
        internal bool dead;
        string _name;
        public HideFlags hideFlags;

        public string name
        {
            get { return this is Component c ? c.gameObject.name : _name; }
            set { if (this is Component c) c.gameObject.name = value; else _name = value; }
        }

        public override string ToString() => dead ? "null" : name + " (" + GetType().FullName + ")";
        public override bool Equals(object other) => other is Object o ? this == o : other == null && dead;
        public override int GetHashCode() => id;

        public static bool operator ==(Object a, Object b)
        {
            bool an = a is null || a.dead, bn = b is null || b.dead;
            return an || bn ? an && bn : ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) => !(a == b);
        public static implicit operator bool(Object o) => !(o is null) && !o.dead;

        public static void Destroy(Object obj, float t = 0f)
        {
            if (obj) Host.destroys.Add((obj, Time.now + t));
        }

        public static void DontDestroyOnLoad(Object target)
        {
            var go = target as GameObject ?? (target as Component)?.gameObject;
            if (go is null) return;
            if (!(go.transform.parent is null))
                Debug.LogWarning("DontDestroyOnLoad only works for root GameObjects or components on root GameObjects.");
            else go.SetKeep(true);
        }

        public static T Instantiate<T>(T original) where T : Object => (T)Clone(original);

        static Object Clone(Object original)
        {
            if (!original) throw new ArgumentException("The Object you want to instantiate is null.");
            var src = original as GameObject ?? (original as Component)?.gameObject;
            if (src is null)
            {
                var o = (Object)original.MemberwiseClone();
                o.id = Interlocked.Increment(ref nextId);
                o._name = original._name + "(Clone)";
                return o;
            }
            var map = new Dictionary<Object, Object>();
            Host.defer++;
            try
            {
                var root = CloneTree(src, map);
                root.name = src.name + "(Clone)";
                root.transform.lp = src.transform.position;
                root.transform.lr = src.transform.rotation;
                foreach (var kv in map)
                    if (kv.Key is Component c && !(c is Transform)) CopyFields(c, (Component)kv.Value, map);
            }
            finally { Host.defer--; }
            Host.WakeAll();
            return map[original];
        }

        static GameObject CloneTree(GameObject s, Dictionary<Object, Object> map)
        {
            var g = new GameObject(s.name) { tag = s.tag, layer = s.layer, hideFlags = s.hideFlags };
            g.self = s.self;
            map[s] = g;
            map[s.transform] = g.transform;
            g.transform.lp = s.transform.lp;
            g.transform.lr = s.transform.lr;
            g.transform.ls = s.transform.ls;
            foreach (var c in s.components)
                if (!(c is Transform)) map[c] = g.Attach((Component)Activator.CreateInstance(c.GetType(), true));
            foreach (var ch in s.transform.children) CloneTree(ch.gameObject, map).transform.SetParent(g.transform, false);
            return g;
        }

        /// <summary>
        /// Copies every instance field declared below MonoBehaviour or Component, including private
        /// and non-serialized ones, and shares any list or non-Object array with the original. The
        /// engine copies only serialized fields, leaves the rest at their defaults, and gives the
        /// clone its own copies of serialized collections.
        /// </summary>
        static void CopyFields(Component s, Component d, Dictionary<Object, Object> map)
        {
            for (var t = s.GetType(); t != typeof(MonoBehaviour) && t != typeof(Component); t = t.BaseType)
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    f.SetValue(d, Remap(f.GetValue(s), map));
        }

        /// <summary>
        /// Only direct Object references and arrays of Objects are pointed at their clones. A List
        /// of Objects keeps the original references, whereas the engine also remaps references
        /// inside serialized lists in the cloned hierarchy.
        /// </summary>
        static object Remap(object v, Dictionary<Object, Object> map)
        {
            if (v is Object o) return map.TryGetValue(o, out var m) ? m : v;
            if (v is Array a && typeof(Object).IsAssignableFrom(a.GetType().GetElementType()))
            {
                var n = (Array)a.Clone();
                for (int i = 0; i < n.Length; i++) n.SetValue(Remap(n.GetValue(i), map), i);
                return n;
            }
            return v;
        }

        public static Object FindObjectOfType(Type type) => Found(type).FirstOrDefault();
        public static T FindObjectOfType<T>() where T : Object => (T)FindObjectOfType(typeof(T));
        public static T[] FindObjectsOfType<T>() where T : Object => Found(typeof(T)).Cast<T>().ToArray();

        static IEnumerable<Object> Found(Type type)
        {
            foreach (var g in Host.objects.ToArray())
            {
                if (g.dead || !g.activeInHierarchy) continue;
                if (type.IsInstanceOfType(g)) yield return g;
                foreach (var c in g.components.ToArray())
                    if (type.IsInstanceOfType(c)) yield return c;
            }
        }
    }
}
