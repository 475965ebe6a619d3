// Stand-in for Unity's UnityEngine (written from the game's calls): legacy Animation with named clips, advanced every frame.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum WrapMode { Default, Loop }

    public class AnimationClip : Object
    {
        public float length = 1;
    }

    public class AnimationState
    {
        public string name;
        public AnimationClip clip;
        public float time, speed = 1;
        public bool enabled;
        public WrapMode wrapMode;
        public float length => clip.length;
    }

    public class Animation : Behaviour
    {
        internal List<AnimationState> states = new List<AnimationState>();
        internal List<string> queue = new List<string>();
        public AnimationState this[string name] => states.FirstOrDefault(s => s.name == name);
        public int GetClipCount() => states.Count;
        public void AddClip(AnimationClip c, string name) => states.Add(new AnimationState { name = name, clip = c });
        public bool isPlaying => states.Any(s => s.enabled);
        public bool IsPlaying(string name) => this[name].enabled;
        public void Play(string name)
        {
            // A clip name that was never added gives null here and Begin then throws, where
            // Unity's Play returns false.
            queue.Clear(); Begin(this[name]);
        }
        void Begin(AnimationState s)
        {
            foreach (var o in states) if (o != s) { o.enabled = false; o.time = 0; }
            s.enabled = true;
        }
        /// <summary>
        /// Switches at once; Unity's CrossFade blends over a fade time.
        /// </summary>
        public void CrossFade(string name) => Play(name);
        public void PlayQueued(string name)
        {
            if (!isPlaying) Begin(this[name]); else queue.Add(name);
        }
        public void Stop() { foreach (var s in states) { s.enabled = false; s.time = 0; } queue.Clear(); }

        // a clip not looped stops at its end; then the next queued one starts
        internal override void FrameTick(float dt)
        {
            foreach (var s in states.ToArray())
            {
                if (!s.enabled) continue;
                s.time += dt * s.speed;
                if (s.wrapMode == WrapMode.Default && s.time >= s.length) { s.enabled = false; s.time = 0; }
            }
            if (queue.Count > 0 && !isPlaying) { Begin(this[queue[0]]); queue.RemoveAt(0); }
        }
    }
}
