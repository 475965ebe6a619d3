// Stand-in for Unity's UnityEngine (written from the game's calls): objects, game objects, components, behaviours.
using System;
using System.Collections;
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
        public int GetInstanceID() => System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(this);
        public static bool operator ==(Object a, Object b) => Alive(a) ? ReferenceEquals(a, b) : !Alive(b);
        public static bool operator !=(Object a, Object b) => !(a == b);
        public static implicit operator bool(Object o) => Alive(o);
        static bool Alive(Object o) => !ReferenceEquals(o, null) && !o.destroyed;
        public override bool Equals(object o) => ReferenceEquals(this, o) || (o == null && destroyed);
        public override int GetHashCode() => GetInstanceID();
        public override string ToString() => name + " (" + GetType().FullName + ")";

        public static void Destroy(Object o) => Destroy(o, 0);
        public static void Destroy(Object o, float t) { if (Alive(o)) Runtime.destroyQueue.Add((Time.time + t, o)); }
        public static void DontDestroyOnLoad(Object o) { var g = (o as GameObject) ?? (o as Component)?.gameObject; if (g != null) g.transform.root.gameObject.keep = true; }
        public static T Instantiate<T>(T original) where T : Object => (T)Runtime.Clone(original, null);
        public static T Instantiate<T>(T original, Transform parent) where T : Object => (T)Runtime.Clone(original, parent);
        public static T Instantiate<T>(T original, Vector3 pos, Quaternion rot) where T : Object => Instantiate(original, pos, rot, null);
        public static T Instantiate<T>(T original, Vector3 pos, Quaternion rot, Transform parent) where T : Object => (T)Runtime.Clone(original, parent, true, pos, rot);
        public static Object Instantiate(Object original) => Runtime.Clone(original, null);
        public static Object Instantiate(Object original, Vector3 pos, Quaternion rot) => Runtime.Clone(original, null, true, pos, rot);
        public static T[] FindObjectsOfType<T>() where T : Object => FindObjectsOfType(typeof(T)).Cast<T>().ToArray();
        public static Object[] FindObjectsOfType(Type t)
        {
            var r = new List<Object>();
            foreach (var g in Runtime.objects.ToArray())
            {
                if (!g.activeInHierarchy) continue;
                if (t.IsInstanceOfType(g)) r.Add(g);
                foreach (var c in g.components) if (t.IsInstanceOfType(c) && !(c is Behaviour b && !b.enabled)) r.Add(c);
            }
            return r.ToArray();
        }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool active = true, keep, asset;
        public bool isStatic;
        public Transform transform { get; private set; }
        public GameObject() : this("New Game Object") { }
        public GameObject(string name, params Type[] types)
        {
            this.name = name;
            asset = Runtime.makingAsset;
            transform = new Transform(); transform.go = this; components.Add(transform);
            if (!asset) Runtime.objects.Add(this);
            foreach (var t in types) AddComponent(t);
        }
        public GameObject gameObject => this;
        public bool activeSelf => active;
        public bool activeInHierarchy => active && !destroyed && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);
        public void SetActive(bool v)
        {
            if (v == active) return;
            var was = activeInHierarchy; active = v;
            if (was != activeInHierarchy) Runtime.ActiveChanged(this, !was);
        }
        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
        public Component AddComponent(Type t) => Runtime.Add(this, t);
        public T GetComponent<T>() => (T)(object)GetComponent(typeof(T));
        public Component GetComponent(Type t) => components.FirstOrDefault(c => t.IsInstanceOfType(c) && !c.destroyed);
        public T[] GetComponents<T>() => components.Where(c => c is T && !c.destroyed).Cast<T>().ToArray();
        public Component[] GetComponents(Type t) => components.Where(c => t.IsInstanceOfType(c) && !c.destroyed).ToArray();
        public T GetComponentInChildren<T>(bool inactive = false) => GetComponentsInChildren<T>(inactive).FirstOrDefault();
        public T[] GetComponentsInChildren<T>(bool inactive = false)
        {
            var r = new List<T>(); Collect(transform, inactive, r); return r.ToArray();
        }
        static void Collect<T>(Transform t, bool inactive, List<T> r)
        {
            if (!inactive && !t.gameObject.activeInHierarchy) return;
            foreach (var c in t.gameObject.components) if (c is T x && !c.destroyed) r.Add(x);
            foreach (var ch in t.children.ToArray()) Collect(ch, inactive, r);
        }
        public T GetComponentInParent<T>() { for (var t = transform; t != null; t = t.parent) { var c = t.gameObject.GetComponent<T>(); if (c != null) return c; } return default; }
        public void SendMessage(string m, object arg = null, SendMessageOptions o = SendMessageOptions.RequireReceiver)
        { foreach (var c in components.ToArray()) if (c is MonoBehaviour b) Runtime.Call(b, m, arg); }
        public void BroadcastMessage(string m, object arg = null, SendMessageOptions o = SendMessageOptions.RequireReceiver)
        { foreach (var b in GetComponentsInChildren<MonoBehaviour>(true)) Runtime.Call(b, m, arg); }

        public static GameObject Find(string name)
        {
            var parts = name.Trim('/').Split('/');
            foreach (var g in Runtime.objects)
            {
                if (g.name != parts[^1] || !g.activeInHierarchy) continue;
                var t = g.transform; var ok = true;
                for (int i = parts.Length - 2; i >= 0 && ok; i--) { t = t.parent; ok = t != null && t.name == parts[i]; }
                if (ok && (!name.StartsWith("/") || t.parent == null)) return g;
            }
            return null;
        }
    }

    [Flags] public enum HideFlags { None = 0, HideInHierarchy = 1, HideInInspector = 2, DontSaveInEditor = 4, NotEditable = 8, DontSaveInBuild = 16, DontUnloadUnusedAsset = 32, DontSave = 52, HideAndDontSave = 61 }
    public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }

    public class Component : Object
    {
        internal GameObject go;
        public GameObject gameObject => go;
        public Transform transform => go?.transform;
        internal virtual void FixedTick(float dt) { }
        internal virtual void FrameTick(float dt) { }
        public override string name { get => go?.name; set { if (go != null) go.name = value; } }
        public T GetComponent<T>() => go.GetComponent<T>();
        public Component GetComponent(Type t) => go.GetComponent(t);
        public T[] GetComponents<T>() => go.GetComponents<T>();
        public T GetComponentInChildren<T>(bool inactive = false) => go.GetComponentInChildren<T>(inactive);
        public T[] GetComponentsInChildren<T>(bool inactive = false) => go.GetComponentsInChildren<T>(inactive);
        public T GetComponentInParent<T>() => go.GetComponentInParent<T>();
        public void SendMessage(string m, object arg = null, SendMessageOptions o = SendMessageOptions.RequireReceiver) => go.SendMessage(m, arg, o);
        public void BroadcastMessage(string m, object arg = null, SendMessageOptions o = SendMessageOptions.RequireReceiver) => go.BroadcastMessage(m, arg, o);
    }

    public class Behaviour : Component
    {
        internal bool _enabled = true;
        public bool enabled
        {
            get => _enabled;
            set
            {
                if (_enabled == value) return;
                _enabled = value;
                if (this is MonoBehaviour b && go != null && go.activeInHierarchy && b.awoken) Runtime.Call(b, value ? "OnEnable" : "OnDisable");
            }
        }
        public bool isActiveAndEnabled => _enabled && go != null && go.activeInHierarchy;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, started;
        internal List<(float at, float every, string m)> invokes;
        public static void print(object m) => Debug.Log(m);
        public void Invoke(string m, float t) => Sched(m, t, -1);
        void Sched(string m, float t, float every) { (invokes ??= new()).Add((Time.time + t, every, m)); Runtime.Track(this); }
        public void CancelInvoke() => invokes?.Clear();
        public void CancelInvoke(string m) => invokes?.RemoveAll(i => i.m == m);
        public bool IsInvoking() => invokes != null && invokes.Count > 0;
        public bool IsInvoking(string m) => invokes != null && invokes.Any(i => i.m == m);
    }

    [AttributeUsage(AttributeTargets.Field)] public class HideInInspector : Attribute { }
    [AttributeUsage(AttributeTargets.Field)] public class SerializeField : Attribute { }
}
