// Stand-in for Unity's UnityEngine (written from the game's calls): the transform hierarchy.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Transform : Component, IEnumerable
    {
        internal Transform _parent;
        internal readonly List<Transform> children = new List<Transform>();
        public Vector3 localPosition;
        Quaternion _lrot = Quaternion.identity;
        public Vector3 localScale = Vector3.one;
        public Quaternion localRotation { get => _lrot; set => _lrot = Quaternion.Normalize(value); }

        public Transform parent { get => _parent; set => SetParent(value, true); }
        /// <summary>
        /// Unity refuses a new parent that is this transform or one of its descendants and logs an
        /// error; this stub has no such check and links the two either way.
        /// </summary>
        public void SetParent(Transform p, bool worldStays)
        {
            if (p == _parent) return;
            Vector3 pos = position, sc = lossyScale; var rot = rotation;
            _parent?.children.Remove(this);
            _parent = p;
            p?.children.Add(this);
            if (worldStays) { position = pos; rotation = rot; var ps = p == null ? Vector3.one : p.lossyScale; localScale = new Vector3(SafeDivide(sc.x, ps.x), SafeDivide(sc.y, ps.y), SafeDivide(sc.z, ps.z)); }
        }
        static float SafeDivide(float a, float b) => b == 0 ? a : a / b;
        public bool IsChildOf(Transform p) { for (var t = this; t != null; t = t._parent) if (t == p) return true; return false; }
        public IEnumerator GetEnumerator() => children.ToArray().GetEnumerator();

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
        public Vector3 forward { get => rotation * Vector3.forward; set => rotation = Quaternion.LookRotation(value); }

        public Vector3 TransformPoint(Vector3 p)
        {
            var l = localPosition + _lrot * Vector3.Scale(localScale, p);
            return _parent == null ? l : _parent.TransformPoint(l);
        }
        public Vector3 InverseTransformPoint(Vector3 p)
        {
            if (_parent != null) p = _parent.InverseTransformPoint(p);
            var l = Quaternion.Inverse(_lrot) * (p - localPosition);
            return new Vector3(SafeDivide(l.x, localScale.x), SafeDivide(l.y, localScale.y), SafeDivide(l.z, localScale.z));
        }
        public Vector3 TransformDirection(Vector3 d) => rotation * d;
        public Vector3 InverseTransformDirection(Vector3 d) => Quaternion.Inverse(rotation) * d;

        public void Rotate(Vector3 axis, float deg) => localRotation = _lrot * Quaternion.AngleAxis(deg, axis);
        public void LookAt(Vector3 p) { var d = p - position; if (d.sqrMagnitude > 1e-12f) rotation = Quaternion.LookRotation(d); }
    }
}
