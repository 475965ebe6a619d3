// Stand-in for Unity's UnityEngine (written from the game's calls): the player loop that the host drives, and cloning.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class Runtime
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        internal static readonly List<Component> engine = new List<Component>();
        internal static readonly List<GameObject> destroyQueue = new List<GameObject>();
        internal static readonly HashSet<MonoBehaviour> invoking = new HashSet<MonoBehaviour>();
        internal static bool makingAsset;
        static float fixedAcc;
        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();

        public static bool QuitRequested { get; internal set; }

        public static void Reset()
        {
            foreach (var g in objects) { g.destroyed = true; foreach (var c in g.components) c.destroyed = true; }
            objects.Clear(); behaviours.Clear(); engine.Clear(); destroyQueue.Clear(); invoking.Clear();
            SceneManager.Clear(); Input.Clear(); Time.Clear(); Resources.Clear();
            fixedAcc = 0; QuitRequested = false; makingAsset = false;
        }

        public static void Step(float dt)
        {
            Time.frameCount++;
            Input.NextFrame();
            Starts();
            Time.Advance(dt);
            fixedAcc += dt;
            // There is no cap on fixed steps per frame, unlike Unity's Time.maximumDeltaTime: a dt
            // of 1 second runs 50 FixedUpdate passes in one step.
            while (fixedAcc >= Time.fixedDeltaTime - 1e-6f)
            {
                fixedAcc -= Time.fixedDeltaTime;
                Time.AdvanceFixed();
                Time.inFixed = true;
                Each("FixedUpdate");
                foreach (var c in engine.ToArray()) if (!c.destroyed && c.gameObject.activeInHierarchy) c.FixedTick(Time.fixedDeltaTime);
                Time.inFixed = false;
            }
            Each("Update");
            foreach (var b in invoking.ToArray()) RunInvokes(b);
            foreach (var c in engine.ToArray()) if (!c.destroyed && c.gameObject.activeInHierarchy) c.FrameTick(dt);
            Each("LateUpdate");
            // OnGUI runs once per step, whereas Unity calls it several times a frame, once for
            // each GUI event such as layout and repaint.
            Each("OnGUI");
            EndOfFrame();
        }

        static void Starts()
        {
            foreach (var b in behaviours.ToArray())
                if (!b.started && b.awoken && !b.destroyed && b.isActiveAndEnabled) { b.started = true; Call(b, "Start"); }
        }

        static void Each(string m)
        {
            foreach (var b in behaviours.ToArray())
                if (b.started && !b.destroyed && b.isActiveAndEnabled && Find(b.GetType(), m) != null) Call(b, m);
        }

        static void RunInvokes(MonoBehaviour b)
        {
            if (b.destroyed) { invoking.Remove(b); return; }
            for (int i = 0; i < b.invokes.Count; i++)
            {
                var (at, m) = b.invokes[i];
                if (at > Time.time + 1e-5f) continue;
                b.invokes.RemoveAt(i--);
                Call(b, m);
            }
        }

        internal static void Track(MonoBehaviour b) => invoking.Add(b);

        static void EndOfFrame()
        {
            var due = destroyQueue.ToArray();
            destroyQueue.Clear();
            foreach (var g in due) DestroyNow(g);
            behaviours.RemoveAll(b => b.destroyed);
            engine.RemoveAll(c => c.destroyed);
            SceneManager.RunPending();
        }

        internal static MethodInfo Find(Type t, string m)
        {
            if (methods.TryGetValue((t, m), out var mi)) return mi;
            for (var x = t; mi == null && x != null && x != typeof(MonoBehaviour); x = x.BaseType)
                mi = x.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .Where(k => k.Name == m && k.GetParameters().Length <= 1).OrderBy(k => k.GetParameters().Length).FirstOrDefault();
            return methods[(t, m)] = mi;
        }

        internal static void Call(MonoBehaviour b, string m, object arg = null)
        {
            var mi = Find(b.GetType(), m);
            if (mi == null) return;
            try { mi.Invoke(b, mi.GetParameters().Length == 1 ? new[] { arg } : null); }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException ?? e); }
        }

        internal static Component Add(GameObject go, Type t)
        {
            var c = (Component)Activator.CreateInstance(t, true);
            c.go = go; go.components.Add(c);
            Fill(c);
            Register(c);
            return c;
        }

        static void Register(Component c)
        {
            var go = c.gameObject;
            if (go.asset) return;
            if (c is Rigidbody || c is Animation) engine.Add(c);
            if (c is MonoBehaviour b) { behaviours.Add(b); if (go.activeInHierarchy) Wake(b); }
        }

        static void Wake(MonoBehaviour b)
        {
            // Only Awake is called; Unity follows it with OnEnable, which this stub never calls,
            // nor OnDisable.
            b.awoken = true; Call(b, "Awake");
        }

        // the scene's inspector values: a null public field of an engine or GUI type gets a blank object named after the field
        static void Fill(Component c)
        {
            var own = typeof(Object).Assembly;
            if (c.GetType().Assembly == own) return;
            foreach (var f in c.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public))
            {
                var ft = f.FieldType;
                if (ft.Assembly != own || f.IsDefined(typeof(HideInInspector))) continue;
                if (!typeof(Object).IsAssignableFrom(ft) || ft == typeof(Object) || f.GetValue(c) != null) continue;
                object v;
                if (ft == typeof(GameObject) || typeof(Component).IsAssignableFrom(ft))
                {
                    var g = new GameObject(f.Name); g.transform.SetParent(c.transform, false);
                    v = ft == typeof(GameObject) ? g : ft == typeof(Transform) ? g.transform : g.AddComponent(ft);
                }
                else { var o = (Object)Activator.CreateInstance(ft, true); o.name = f.Name; v = o; }
                f.SetValue(c, v);
            }
        }

        // an object made active: its behaviours not yet awoken (added while inactive) wake
        internal static void Activated(GameObject g)
        {
            foreach (var c in g.components.ToArray()) if (c is MonoBehaviour b && !b.destroyed && !b.awoken) Wake(b);
            foreach (var ch in g.transform.children.ToArray()) if (ch.gameObject.active) Activated(ch.gameObject);
        }

        /// <summary>
        /// Destroyed objects get no OnDestroy call, unlike Unity.
        /// </summary>
        internal static void DestroyNow(GameObject g)
        {
            if (g.destroyed) return;
            foreach (var ch in g.transform.children.ToArray()) DestroyNow(ch.gameObject);
            g.transform._parent?.children.Remove(g.transform);
            g.destroyed = true; foreach (var c in g.components) c.destroyed = true;
            objects.Remove(g);
        }

        internal static void Quit()
        {
            QuitRequested = true;
            foreach (var b in behaviours.ToArray()) if (!b.destroyed) Call(b, "OnApplicationQuit");
        }

        // Instantiate: a deep copy of the object tree, references inside the tree remapped to the copies
        internal static Object Clone(Object src)
        {
            if (!(src is GameObject go)) { var o = src.Copy(); o.name = src.name + "(Clone)"; return o; }
            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            var root = CopyTree(go, map);
            root.name = go.name + "(Clone)";
            foreach (var p in map.ToArray())
                if (p.Key is Component sc && !(sc is Transform)) CopyFields(sc, p.Value, sc.GetType(), map);
            foreach (var p in map.ToArray()) if (p.Value is Component c && !(c is Transform)) Register(c);
            return root;
        }

        static GameObject CopyTree(GameObject s, Dictionary<object, object> map)
        {
            var g = new GameObject(s.name) { active = s.active, isStatic = s.isStatic };
            var t = g.transform; t.localPosition = s.transform.localPosition; t.localRotation = s.transform.localRotation; t.localScale = s.transform.localScale;
            map[s] = g; map[s.transform] = t;
            foreach (var c in s.components)
            {
                if (c is Transform) continue;
                var n = (Component)Activator.CreateInstance(c.GetType(), true); n.go = g; g.components.Add(n); map[c] = n;
                if (c is Behaviour b) ((Behaviour)n).enabled = b.enabled;
            }
            foreach (var ch in s.transform.children) CopyTree(ch.gameObject, map).transform.SetParent(t, false);
            return g;
        }

        static void CopyFields(object s, object d, Type t, Dictionary<object, object> map)
        {
            for (var x = t; x != null && x != typeof(MonoBehaviour) && x != typeof(Behaviour) && x != typeof(Component) && x != typeof(Object) && x != typeof(object); x = x.BaseType)
                foreach (var f in x.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (IsNonSerialized(f)) continue;
                    var all = x.Namespace == "UnityEngine" || !(s is Component);
                    if (!all && ((!f.IsPublic && !f.IsDefined(typeof(SerializeField))) || !IsSerializedType(f.FieldType))) continue;
                    if (typeof(Delegate).IsAssignableFrom(f.FieldType)) continue;
                    f.SetValue(d, CloneValue(f.GetValue(s), map));
                }
        }

        static bool IsNonSerialized(FieldInfo f) => (f.Attributes & FieldAttributes.NotSerialized) != 0;
        static bool IsSerializable(Type t) => (t.Attributes & TypeAttributes.Serializable) != 0;

        static bool IsSerializedType(Type t)
        {
            if (t.IsArray) return IsSerializedType(t.GetElementType());
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return IsSerializedType(t.GetGenericArguments()[0]);
            return t.IsValueType || t == typeof(string) || typeof(Object).IsAssignableFrom(t) || (t.IsClass && IsSerializable(t) && !typeof(Delegate).IsAssignableFrom(t));
        }

        static object CloneValue(object v, Dictionary<object, object> map)
        {
            if (v == null || v is string || v.GetType().IsValueType) return v;
            if (map.TryGetValue(v, out var m)) return m;
            if (v is Object) return v;
            var t = v.GetType();
            if (v is Array a)
            {
                var n = (Array)a.Clone(); map[v] = n;
                if (a.Rank == 1) for (int i = 0; i < a.Length; i++) n.SetValue(CloneValue(a.GetValue(i), map), i);
                return n;
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                var n = (IList)Activator.CreateInstance(t); map[v] = n;
                foreach (var e in (IList)v) n.Add(CloneValue(e, map));
                return n;
            }
            if (t.Namespace == "UnityEngine" || (IsSerializable(t) && !(v is Delegate)))
            {
                var n = System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(t); map[v] = n;
                CopyFields(v, n, t, map); return n;
            }
            return v;
        }
    }

    public static class Time
    {
        static double _time, _fixed;
        internal static bool inFixed;
        public static float time { get => (float)(inFixed ? _fixed : _time); }
        public static float deltaTime { get => inFixed ? fixedDeltaTime : _dt; }
        static float _dt;
        /// <summary>
        /// The fixed step is always 0.02 seconds, Unity's default, and cannot be changed here as it
        /// can in Unity.
        /// </summary>
        public static float fixedDeltaTime => 0.02f;
        /// <summary>
        /// This counts the summed step times fed in by the host, not wall-clock time since start as
        /// in Unity.
        /// </summary>
        public static float realtimeSinceStartup => (float)_time;
        public static int frameCount { get; internal set; }
        internal static void Advance(float dt) { _time += dt; _dt = dt; }
        internal static void AdvanceFixed() => _fixed += fixedDeltaTime;
        internal static void Clear() { _time = _fixed = 0; _dt = 0; frameCount = 0; inFixed = false; }
    }

    public static class Debug
    {
        /// <summary>
        /// Messages are dropped, where Unity writes them to the console and log; only exceptions
        /// reach standard error.
        /// </summary>
        public static void Log(object m) { }
        public static void LogException(Exception e) => Console.Error.WriteLine(e);
    }

    public static class Random
    {
        static System.Random rnd = new System.Random();
        public static int Range(int min, int max) => rnd.Next(min, max);
        /// <summary>
        /// The float range excludes max here, while Unity's float Range can return max.
        /// </summary>
        public static float Range(float min, float max) => min + (float)rnd.NextDouble() * (max - min);
        public static float value => (float)rnd.NextDouble();
    }
}

namespace UnityEngine.Rendering
{
    public static class SplashScreen
    {
        /// <summary>
        /// This reports finished from the second step on, rather than when a splash screen has
        /// actually ended.
        /// </summary>
        public static bool isFinished => Time.frameCount > 1;
    }
}
