// Stand-in for Unity's UnityEngine (written from the game's calls): assets, Resources, rendering, camera, audio (plain state).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public class Texture : Object { }

    // a blank texture: one white pixel
    public class Texture2D : Texture
    {
        /// <summary>
        /// Every texture holds one white pixel and reports a single mip level whatever its source,
        /// where Unity gives the image's real pixels and mip count.
        /// </summary>
        Color[] pixels = { Color.white };
        public int mipmapCount => 1;
        public Color[] GetPixels(int mip) => (Color[])pixels.Clone();
        public void SetPixels(Color[] p, int mip) => pixels = (Color[])p.Clone();
        public void Apply(bool mips) { }
    }

    public class AudioClip : Object { }

    public class TextAsset : Object
    {
        public string text { get; internal set; }
    }

    public class Shader : Object { }

    public class Material : Object
    {
        public Color color = Color.white;
        public Texture mainTexture;
        public Shader shader;
        public Material() { }
        public Material(string source) { shader = new Shader { name = source }; }
        public bool SetPass(int pass) => true;
        public Material(Material m) { color = m.color; mainTexture = m.mainTexture; shader = m.shader; name = m.name; }
    }

    public class Renderer : Component
    {
        public bool enabled = true;
        public Material[] sharedMaterials = { new Material(), new Material() };
        [System.NonSerialized] bool own;
        public Material[] materials
        {
            get { if (!own) { own = true; sharedMaterials = sharedMaterials.Select(m => new Material(m)).ToArray(); } return sharedMaterials; }
        }
        public Material material { get => materials[0]; set => sharedMaterials[0] = value; }
        /// <summary>
        /// Bounds are centred on the transform's position with its lossy scale as size, not the
        /// world-space box of the mesh as in Unity.
        /// </summary>
        public Bounds bounds => new Bounds(transform.position, transform.lossyScale);
    }
    public class LineRenderer : Renderer
    {
        Vector3[] points;
        public void SetVertexCount(int n) => System.Array.Resize(ref points, n);
        public void SetPosition(int i, Vector3 p) => points[i] = p;
    }
    public class ParticleSystem : Component
    {
        public Color startColor = Color.white;
        public bool isPlaying { get; private set; }
        public void Play() => isPlaying = true;
        public void Stop() => isPlaying = false;
    }
    public class Cloth : Component { public bool enabled = true; }
    public class TextMesh : Component
    {
        public string text = "";
        public Color color = Color.white;
    }
    public class GUIText : Behaviour
    {
        public string text = "";
        public Color color = Color.white;
        public int fontSize;
    }
    public class WWW { }

    public static class GL
    {
        public const int LINES = 1;
        /// <summary>
        /// All GL calls here draw nothing, unlike Unity's immediate-mode drawing.
        /// </summary>
        public static void Begin(int mode) { }
        public static void End() { }
        public static void Color(Color c) { }
        public static void Vertex3(float x, float y, float z) { }
        public static void PushMatrix() { }
        public static void PopMatrix() { }
        public static void LoadOrtho() { }
    }
    public class MeshRenderer : Renderer { }
    public class SkinnedMeshRenderer : Renderer { }

    public class Light : Behaviour { }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1;
        public bool loop;
        public bool isPlaying { get; private set; }
        /// <summary>
        /// Only sets a flag and plays no sound; isPlaying stays true until Stop, whereas Unity
        /// clears it when a non-looping clip ends.
        /// </summary>
        public void Play() => isPlaying = clip != null;
        public void Stop() => isPlaying = false;
    }

    public class Camera : Behaviour
    {
        public float fieldOfView = 60;
        float aspect => (float)Screen.width / Screen.height;

        public Vector3 WorldToViewportPoint(Vector3 p)
        {
            var l = transform.InverseTransformDirection(p - transform.position);
            var t = Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad); var z = l.z == 0 ? 1e-6f : l.z;
            return new Vector3(0.5f + l.x / (z * t * aspect) * 0.5f, 0.5f + l.y / (z * t) * 0.5f, l.z);
        }
        Ray ViewportPointToRay(Vector3 v)
        {
            var t = Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
            return new Ray(transform.position, transform.TransformDirection(new Vector3((v.x * 2 - 1) * t * aspect, (v.y * 2 - 1) * t, 1)));
        }
        public Ray ScreenPointToRay(Vector3 s) => ViewportPointToRay(new Vector3(s.x / Screen.width, s.y / Screen.height, 0));
    }

    public static class Resources
    {
        static readonly Dictionary<(string, Type), Object> cache = new Dictionary<(string, Type), Object>();
        public static Object Load(string path) => Load(path, typeof(Object));
        public static T Load<T>(string path) where T : Object => Load(path, typeof(T)) as T;
        static Object Load(string path, Type t)
        {
            if (cache.TryGetValue((path, t), out var o)) return o;
            var file = Path.Combine(AppContext.BaseDirectory, "Resources", path + ".json");
            // A path with a JSON file under Resources yields a TextAsset whatever type was asked
            // for, and a missing one yields a blank object instead of Unity's null.
            o = File.Exists(file) ? new TextAsset { text = File.ReadAllText(file) } : Blank(t);
            o.name = Path.GetFileName(path);
            return cache[(path, t)] = o;
        }
        static Object Blank(Type t)
        {
            if (t == typeof(Object)) return new Texture2D();
            if (t == typeof(GameObject))
            {
                Runtime.makingAsset = true;
                try { var g = new GameObject("model"); g.AddComponent<SkinnedMeshRenderer>(); return g; }
                finally { Runtime.makingAsset = false; }
            }
            return (Object)Activator.CreateInstance(t, true);
        }
        internal static void Clear() => cache.Clear();
    }

    public struct Rect
    {
        public float x, y, width, height;
        public Rect(float x, float y, float w, float h) { this.x = x; this.y = y; width = w; height = h; }
        public float xMin => x;
        public float yMin => y;
        public float xMax => x + width;
        public float yMax => y + height;
        public Vector2 center => new Vector2(x + width / 2, y + height / 2);
        public Vector2 position { get => new Vector2(x, y); set { x = value.x; y = value.y; } }
        public bool Contains(Vector2 p) => p.x >= x && p.x < x + width && p.y >= y && p.y < y + height;
        public bool Overlaps(Rect o) => o.xMax > xMin && o.xMin < xMax && o.yMax > yMin && o.yMin < yMax;
    }

    public struct Bounds
    {
        public Vector3 center, size;
        public Bounds(Vector3 c, Vector3 s) { center = c; size = s; }
    }

    public struct Ray
    {
        public Vector3 origin, direction;
        public Ray(Vector3 o, Vector3 d) { origin = o; direction = d.normalized; }
        public Vector3 GetPoint(float d) => origin + direction * d;
    }

    public struct Plane
    {
        public Vector3 normal; public float distance;
        public Plane(Vector3 n, Vector3 p) { normal = n.normalized; distance = -Vector3.Dot(normal, p); }
        public bool Raycast(Ray r, out float e)
        {
            var d = Vector3.Dot(r.direction, normal); var n = -Vector3.Dot(r.origin, normal) - distance;
            if (Mathf.Abs(d) < 1e-6f) { e = 0; return false; }
            e = n / d; return e > 0;
        }
    }

    public enum TextAnchor { MiddleLeft, MiddleCenter }
}
