// Stand-in for Unity's UnityEngine (written from the game's calls): legacy Animation with named clips, advanced every frame.
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum WrapMode { Default = 0, Once = 1, Clamp = 1, Loop = 2, PingPong = 4, ClampForever = 8 }
    public enum PlayMode { StopSameLayer = 0, StopAll = 4 }
    public enum QueueMode { CompleteOthers = 0, PlayNow = 2 }

    public class AnimationClip : Object
    {
        public float length = 1;
        public WrapMode wrapMode;
    }

    public class AnimationState
    {
        public string name;
        public AnimationClip clip;
        public float time, speed = 1, weight;
        public bool enabled;
        public int layer;
        public WrapMode wrapMode;
        public float length => clip != null ? clip.length : 0;
        public float normalizedTime { get => length > 0 ? time / length : 0; set => time = value * length; }
    }

    public class Animation : Behaviour, IEnumerable
    {
        internal List<AnimationState> states = new List<AnimationState>();
        internal List<string> queue = new List<string>();
        public AnimationClip clip;
        public WrapMode wrapMode;
        public AnimationState this[string name] => states.FirstOrDefault(s => s.name == name);
        public IEnumerator GetEnumerator() => states.ToArray().GetEnumerator();
        public int GetClipCount() => states.Count;
        public AnimationClip GetClip(string name) => this[name]?.clip;
        public void AddClip(AnimationClip c, string name)
        {
            var s = this[name];
            if (s == null) states.Add(s = new AnimationState { name = name });
            s.clip = c; s.wrapMode = c != null ? c.wrapMode : WrapMode.Default;
            if (clip == null) clip = c;
        }
        public bool isPlaying => states.Any(s => s.enabled);
        public bool IsPlaying(string name) => this[name]?.enabled == true;
        public bool Play() => clip != null && Play(states.FirstOrDefault(s => s.clip == clip)?.name ?? "");
        public bool Play(PlayMode m) => Play();
        public bool Play(string name, PlayMode m = PlayMode.StopSameLayer)
        {
            var s = this[name];
            if (s == null) return false;
            queue.Clear(); Begin(s, m); return true;
        }
        void Begin(AnimationState s, PlayMode m)
        {
            foreach (var o in states) if (o != s && (m == PlayMode.StopAll || o.layer == s.layer)) { o.enabled = false; o.time = 0; o.weight = 0; }
            s.enabled = true; s.weight = 1;
        }
        public void CrossFade(string name, float fade = 0.3f, PlayMode m = PlayMode.StopSameLayer) => Play(name, m);
        public void Blend(string name, float target = 1, float fade = 0.3f) { var s = this[name]; if (s != null) { s.enabled = true; s.weight = target; } }
        public AnimationState PlayQueued(string name, QueueMode q = QueueMode.CompleteOthers, PlayMode m = PlayMode.StopSameLayer)
        {
            var s = this[name];
            if (s == null) return null;
            if (q == QueueMode.PlayNow || !isPlaying) Begin(s, m); else queue.Add(name);
            return s;
        }
        public void Stop() { foreach (var s in states) { s.enabled = false; s.time = 0; } queue.Clear(); }
        public void Stop(string name) { var s = this[name]; if (s != null) { s.enabled = false; s.time = 0; } }

        internal override void FrameTick(float dt)
        {
            if (!enabled) return;
            foreach (var s in states.ToArray())
            {
                if (!s.enabled) continue;
                s.time += dt * s.speed;
                var w = s.wrapMode == WrapMode.Default ? wrapMode : s.wrapMode;
                if ((w == WrapMode.Default || w == WrapMode.Once) && (s.speed >= 0 ? s.time >= s.length : s.time <= 0)) { s.enabled = false; s.time = 0; }
            }
            if (queue.Count > 0 && !isPlaying) { var s = this[queue[0]]; queue.RemoveAt(0); if (s != null) Begin(s, PlayMode.StopSameLayer); }
        }
    }
}
