// Stand-in for Unity's UnityEngine (written from the game's calls): objects, game objects, components, behaviours.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Object
    {
        string _name;
        internal bool destroyed;
        public virtual string name { get => _name ?? ""; set => _name = value; }
        public HideFlags hideFlags;
        internal Object Copy() => (Object)MemberwiseClone();
        public static bool operator ==(Object a, Object b) => Alive(a) ? ReferenceEquals(a, b) : !Alive(b);
        public static bool operator !=(Object a, Object b) => !(a == b);
        static bool Alive(Object o) => !ReferenceEquals(o, null) && !o.destroyed;
        public override bool Equals(object o) => ReferenceEquals(this, o);
        public override int GetHashCode() => base.GetHashCode();

        /// <summary>
        /// Only GameObjects can be destroyed in this stub; Unity's Destroy takes any Object, such
        /// as a single component, and an optional delay.
        /// </summary>
        public static void Destroy(GameObject o) { if (Alive(o)) Runtime.destroyQueue.Add(o); }
        public static T Instantiate<T>(T original) where T : Object => (T)Runtime.Clone(original);
        public static Object Instantiate(Object original) => Runtime.Clone(original);
        public static T[] FindObjectsOfType<T>() where T : Object
        {
            var r = new List<T>();
            foreach (var g in Runtime.objects) if (g.activeInHierarchy) foreach (var c in g.components) if (c is T t) r.Add(t);
            return r.ToArray();
        }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool active = true, asset;
        public bool isStatic;
        public Transform transform { get; private set; }
        public GameObject(string name)
        {
            this.name = name;
            asset = Runtime.makingAsset;
            transform = new Transform(); transform.go = this; components.Add(transform);
            if (!asset) Runtime.objects.Add(this);
        }
        public bool activeInHierarchy => active && !destroyed && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);
        public void SetActive(bool v)
        {
            if (v == active) return;
            var was = activeInHierarchy; active = v;
            if (!was && activeInHierarchy) Runtime.Activated(this);
        }
        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
        public Component AddComponent(Type t) => Runtime.Add(this, t);
        public T GetComponent<T>() => (T)(object)GetComponent(typeof(T));
        public Component GetComponent(Type t) => components.FirstOrDefault(t.IsInstanceOfType);
        public T[] GetComponents<T>() => components.OfType<T>().ToArray();
        public T[] GetComponentsInChildren<T>()
        {
            var r = new List<T>(); Collect(transform, r); return r.ToArray();
        }
        static void Collect<T>(Transform t, List<T> r)
        {
            if (!t.gameObject.activeInHierarchy) return;
            foreach (var c in t.gameObject.components) if (c is T x) r.Add(x);
            foreach (var ch in t.children.ToArray()) Collect(ch, r);
        }
        public T GetComponentInParent<T>() { for (var t = transform; t != null; t = t.parent) { var c = t.gameObject.GetComponent<T>(); if (c != null) return c; } return default; }

        public static GameObject Find(string name)
        {
            foreach (var g in Runtime.objects) if (g.name == name && g.activeInHierarchy) return g;
            return null;
        }
    }

    public enum HideFlags { HideAndDontSave }

    public class Component : Object
    {
        internal GameObject go;
        public GameObject gameObject => go;
        public Transform transform => go.transform;
        internal virtual void FixedTick(float dt) { }
        internal virtual void FrameTick(float dt) { }
        public override string name { get => go.name; set => go.name = value; }
        public T GetComponent<T>() => go.GetComponent<T>();
        public T[] GetComponents<T>() => go.GetComponents<T>();
        public T[] GetComponentsInChildren<T>() => go.GetComponentsInChildren<T>();
        public T GetComponentInParent<T>() => go.GetComponentInParent<T>();
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
        public bool isActiveAndEnabled => enabled && go.activeInHierarchy;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, started;
        internal List<(float at, string m)> invokes;
        public void Invoke(string m, float t) { (invokes ??= new()).Add((Time.time + t, m)); Runtime.Track(this); }
    }

    [AttributeUsage(AttributeTargets.Field)] public class HideInInspector : Attribute { }
    [AttributeUsage(AttributeTargets.Field)] public class SerializeField : Attribute { }
}
