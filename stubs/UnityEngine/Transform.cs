// Stand-in for Unity's UnityEngine (written from the game's calls): the transform hierarchy.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum Space { World, Self }

    public class Transform : Component, IEnumerable
    {
        internal Transform _parent;
        internal readonly List<Transform> children = new List<Transform>();
        public Vector3 localPosition;
        Quaternion _lrot = Quaternion.identity;
        public Vector3 localScale = Vector3.one;
        public Quaternion localRotation { get => _lrot; set => _lrot = Quaternion.Normalize(value); }

        public Transform parent { get => _parent; set => SetParent(value, true); }
        public void SetParent(Transform p) => SetParent(p, true);
        public void SetParent(Transform p, bool worldStays)
        {
            if (p == _parent) return;
            Vector3 pos = position, sc = lossyScale; var rot = rotation;
            _parent?.children.Remove(this);
            _parent = p;
            p?.children.Add(this);
            if (worldStays) { position = pos; rotation = rot; var ps = p == null ? Vector3.one : p.lossyScale; localScale = new Vector3(D(sc.x, ps.x), D(sc.y, ps.y), D(sc.z, ps.z)); }
        }
        static float D(float a, float b) => b == 0 ? a : a / b;
        public Transform root { get { var t = this; while (t._parent != null) t = t._parent; return t; } }
        public int childCount => children.Count;
        public Transform GetChild(int i) => children[i];
        public bool IsChildOf(Transform p) { for (var t = this; t != null; t = t._parent) if (t == p) return true; return false; }
        public IEnumerator GetEnumerator() => children.ToArray().GetEnumerator();
        public Transform Find(string path)
        {
            var t = this;
            foreach (var part in path.Split('/'))
            {
                Transform f = null;
                foreach (var c in t.children) if (c.name == part) { f = c; break; }
                if (f == null) return null;
                t = f;
            }
            return t;
        }

        public Vector3 position
        {
            get => _parent == null ? localPosition : _parent.TransformPoint(localPosition);
            set => localPosition = _parent == null ? value : _parent.InverseTransformPoint(value);
        }
        public Quaternion rotation
        {
            get => _parent == null ? _lrot : _parent.rotation * _lrot;
            set => localRotation = _parent == null ? value : Quaternion.Inverse(_parent.rotation) * value;
        }
        public Vector3 lossyScale => _parent == null ? localScale : Vector3.Scale(_parent.lossyScale, localScale);
        public Vector3 eulerAngles { get => rotation.eulerAngles; set => rotation = Quaternion.Euler(value); }
        public Vector3 localEulerAngles { get => _lrot.eulerAngles; set => localRotation = Quaternion.Euler(value); }
        public Vector3 forward { get => rotation * Vector3.forward; set => rotation = Quaternion.LookRotation(value); }
        public Vector3 right => rotation * Vector3.right;
        public Vector3 up => rotation * Vector3.up;

        public Vector3 TransformPoint(Vector3 p)
        {
            var l = localPosition + _lrot * Vector3.Scale(localScale, p);
            return _parent == null ? l : _parent.TransformPoint(l);
        }
        public Vector3 InverseTransformPoint(Vector3 p)
        {
            if (_parent != null) p = _parent.InverseTransformPoint(p);
            var l = Quaternion.Inverse(_lrot) * (p - localPosition);
            return new Vector3(D(l.x, localScale.x), D(l.y, localScale.y), D(l.z, localScale.z));
        }
        public Vector3 TransformDirection(Vector3 d) => rotation * d;
        public Vector3 InverseTransformDirection(Vector3 d) => Quaternion.Inverse(rotation) * d;

        public void Translate(Vector3 d) => Translate(d, Space.Self);
        public void Translate(Vector3 d, Space s) => position += s == Space.World ? d : TransformDirection(d);
        public void Rotate(Vector3 e, Space s = Space.Self) => Rotate(Quaternion.Euler(e), s);
        public void Rotate(float x, float y, float z, Space s = Space.Self) => Rotate(Quaternion.Euler(x, y, z), s);
        public void Rotate(Vector3 axis, float deg, Space s = Space.Self) => Rotate(Quaternion.AngleAxis(deg, axis), s);
        void Rotate(Quaternion q, Space s) { if (s == Space.Self) localRotation = _lrot * q; else rotation = q * rotation; }
        public void LookAt(Transform t) => LookAt(t.position, Vector3.up);
        public void LookAt(Transform t, Vector3 up) => LookAt(t.position, up);
        public void LookAt(Vector3 p) => LookAt(p, Vector3.up);
        public void LookAt(Vector3 p, Vector3 up) { var d = p - position; if (d.sqrMagnitude > 1e-12f) rotation = Quaternion.LookRotation(d, up); }
    }
}
