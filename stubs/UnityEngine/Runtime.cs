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
        internal static readonly List<(float at, Object o)> destroyQueue = new List<(float, Object)>();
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
            var sdt = dt * Time.timeScale;
            Starts();
            Time.Advance(dt, sdt);
            fixedAcc += sdt;
            while (fixedAcc >= Time.fixedDeltaTime - 1e-6f && Time.fixedDeltaTime > 0)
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
            foreach (var c in engine.ToArray()) if (!c.destroyed && c.gameObject.activeInHierarchy) c.FrameTick(sdt);
            Each("LateUpdate");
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
            if (b.destroyed || b.invokes == null) { invoking.Remove(b); return; }
            for (int i = 0; i < b.invokes.Count; i++)
            {
                var (at, every, m) = b.invokes[i];
                if (at > Time.time + 1e-5f) continue;
                if (every > 0) b.invokes[i] = (at + every, every, m); else b.invokes.RemoveAt(i--);
                Call(b, m);
                if (b.invokes.Count == 0) break;
            }
        }

        internal static void Track(MonoBehaviour b) => invoking.Add(b);

        static void EndOfFrame()
        {
            var due = destroyQueue.Where(d => d.at <= Time.time + 1e-5f).ToList();
            destroyQueue.RemoveAll(d => due.Contains(d));
            foreach (var d in due) DestroyNow(d.o);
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

        internal static object Call(MonoBehaviour b, string m, object arg = null)
        {
            var mi = Find(b.GetType(), m);
            var ps = mi?.GetParameters();
            if (mi == null || (ps.Length == 1 && !ps[0].ParameterType.IsInstanceOfType(arg))) return null;
            try { return mi.Invoke(b, ps.Length == 1 ? new[] { arg } : null); }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException ?? e); }
            return null;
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
            b.awoken = true; Call(b, "Awake");
            if (b._enabled && !b.destroyed && b.gameObject.activeInHierarchy) Call(b, "OnEnable");
        }

        // the scene's inspector values: a null public field of an engine or GUI type gets a blank object named after the field
        static void Fill(Component c)
        {
            var own = typeof(Object).Assembly;
            if (c.GetType().Assembly == own) return;
            foreach (var f in c.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public))
            {
                var ft = f.FieldType;
                if (ft.Assembly != own || f.IsInitOnly || Skip(f) || f.IsDefined(typeof(HideInInspector))) continue;
                if (!typeof(Object).IsAssignableFrom(ft) || ft == typeof(Object) || ft.IsAbstract || f.GetValue(c) != null) continue;
                var was = makingAsset; makingAsset = c.gameObject.asset;
                try
                {
                    object v;
                    if (ft == typeof(GameObject) || typeof(Component).IsAssignableFrom(ft))
                    {
                        var g = new GameObject(f.Name); g.transform.SetParent(c.transform, false);
                        v = ft == typeof(GameObject) ? g : ft == typeof(Transform) ? g.transform : g.AddComponent(ft);
                    }
                    else { var o = (Object)Activator.CreateInstance(ft, true); o.name = f.Name; v = o; }
                    f.SetValue(c, v);
                }
                finally { makingAsset = was; }
            }
        }

        internal static void ActiveChanged(GameObject g, bool on)
        {
            foreach (var c in g.components.ToArray())
                if (c is MonoBehaviour b && !b.destroyed)
                {
                    if (on) { if (!b.awoken) Wake(b); else if (b._enabled) Call(b, "OnEnable"); }
                    else if (b.awoken && b._enabled) Call(b, "OnDisable");
                }
            foreach (var ch in g.transform.children.ToArray()) if (ch.gameObject.active) ActiveChanged(ch.gameObject, on);
        }

        internal static void DestroyNow(Object o)
        {
            if (ReferenceEquals(o, null) || o.destroyed) return;
            if (o is GameObject g)
            {
                foreach (var ch in g.transform.children.ToArray()) DestroyNow(ch.gameObject);
                var was = g.activeInHierarchy;
                foreach (var c in g.components.ToArray()) if (c is MonoBehaviour b && b.awoken) { if (was && b._enabled) Call(b, "OnDisable"); Call(b, "OnDestroy"); }
                g.transform._parent?.children.Remove(g.transform);
                g.destroyed = true; foreach (var c in g.components) c.destroyed = true;
                objects.Remove(g);
            }
            else if (o is Component c && !(c is Transform))
            {
                if (c is MonoBehaviour b && b.awoken) { if (b.isActiveAndEnabled) Call(b, "OnDisable"); Call(b, "OnDestroy"); }
                c.gameObject.components.Remove(c); c.destroyed = true;
            }
            else if (!(o is Component)) o.destroyed = true;
        }

        internal static void Quit()
        {
            QuitRequested = true;
            foreach (var b in behaviours.ToArray()) if (!b.destroyed) Call(b, "OnApplicationQuit");
        }

        // Instantiate: a deep copy of the object tree, references inside the tree remapped to the copies
        internal static Object Clone(Object src, Transform parent, bool place = false, Vector3 pos = default, Quaternion rot = default)
        {
            var go = (src as GameObject) ?? (src as Component)?.gameObject;
            if (go == null) { var o = src.Copy(); o.name = src.name + "(Clone)"; return o; }
            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            var was = makingAsset; makingAsset = false;
            GameObject root;
            try { root = CopyTree(go, map); } finally { makingAsset = was; }
            root.name = go.name + "(Clone)";
            if (parent != null) root.transform.SetParent(parent, false);
            if (place) { root.transform.position = pos; root.transform.rotation = rot; }
            foreach (var p in map.ToArray())
                if (p.Key is Component sc && !(sc is Transform)) CopyFields(sc, p.Value, sc.GetType(), map);
            foreach (var p in map.ToArray()) if (p.Value is Component c && !(c is Transform)) Register(c);
            return (Object)map[src];
        }

        static GameObject CopyTree(GameObject s, Dictionary<object, object> map)
        {
            var g = new GameObject(s.name) { active = s.active, isStatic = s.isStatic };
            var t = g.transform; t.localPosition = s.transform.localPosition; t.localRotation = s.transform.localRotation; t.localScale = s.transform.localScale;
            map[s] = g; map[s.transform] = t;
            foreach (var c in s.components)
            {
                if (c is Transform || c.destroyed) continue;
                var n = (Component)Activator.CreateInstance(c.GetType(), true); n.go = g; g.components.Add(n); map[c] = n;
                if (c is Behaviour b) ((Behaviour)n)._enabled = b._enabled;
            }
            foreach (var ch in s.transform.children) CopyTree(ch.gameObject, map).transform.SetParent(t, false);
            return g;
        }

        static void CopyFields(object s, object d, Type t, Dictionary<object, object> map)
        {
            for (var x = t; x != null && x != typeof(MonoBehaviour) && x != typeof(Behaviour) && x != typeof(Component) && x != typeof(Object) && x != typeof(object); x = x.BaseType)
                foreach (var f in x.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if ((f.IsInitOnly && f.FieldType.IsValueType) || Skip(f)) continue;
                    var all = x.Namespace == "UnityEngine" || !(s is Component);
                    if (!all && ((!f.IsPublic && !f.IsDefined(typeof(SerializeField))) || Skip(f) || !Kept(f.FieldType))) continue;
                    if (typeof(Delegate).IsAssignableFrom(f.FieldType)) continue;
                    f.SetValue(d, CloneValue(f.GetValue(s), map));
                }
        }

        static bool Skip(FieldInfo f) => (f.Attributes & FieldAttributes.NotSerialized) != 0;
        static bool Ser(Type t) => (t.Attributes & TypeAttributes.Serializable) != 0;

        static bool Kept(Type t)
        {
            if (t.IsArray) return Kept(t.GetElementType());
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return Kept(t.GetGenericArguments()[0]);
            return t.IsValueType || t == typeof(string) || typeof(Object).IsAssignableFrom(t) || (t.IsClass && Ser(t) && !typeof(Delegate).IsAssignableFrom(t));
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
            if (t.Namespace == "UnityEngine" || (Ser(t) && !(v is Delegate)))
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
        public static float deltaTime { get => inFixed ? fixedDeltaTime : _dt; internal set => _dt = value; }
        static float _dt;
        public static float fixedDeltaTime { get; set; } = 0.02f;
        public static float timeScale { get; set; } = 1;
        public static float unscaledDeltaTime { get; internal set; }
        public static float realtimeSinceStartup => (float)_real;
        static double _real;
        public static int frameCount { get; internal set; }
        internal static void Advance(float dt, float sdt) { _real += dt; _time += sdt; unscaledDeltaTime = dt; _dt = sdt; }
        internal static void AdvanceFixed() => _fixed += fixedDeltaTime;
        internal static void Clear() { _time = _fixed = _real = 0; _dt = unscaledDeltaTime = 0; frameCount = 0; fixedDeltaTime = 0.02f; timeScale = 1; inFixed = false; }
    }

    public static class Debug
    {
        public static void Log(object m) { }
        public static void LogError(object m) => Console.Error.WriteLine(m);
        public static void LogException(Exception e) => Console.Error.WriteLine(e);
    }

    public static class Random
    {
        static System.Random rnd = new System.Random();
        public static int Range(int min, int max) => max <= min ? min : rnd.Next(min, max);
        public static float Range(float min, float max) => min + (float)rnd.NextDouble() * (max - min);
        public static float value => (float)rnd.NextDouble();
    }
}

namespace UnityEngine.Rendering
{
    public static class SplashScreen
    {
        public static bool isFinished => Time.frameCount > 1;
    }
}
