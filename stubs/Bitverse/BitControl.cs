// Stands in for the Bitverse GUI (Bitverse.Unity.Gui), written from the game's calls: controls are components
// in a Transform tree under a BitStage, holding plain state; nothing is drawn. Host-facing: PerformClick,
// PerformDrag, IsShown, BitStage.All.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Bitverse.Unity.Gui
{
    public delegate void MouseClickEventHandler(object sender, MouseEventArgs e);
    public delegate void MouseMoveEventHandler(object sender, Vector2 position);
    public delegate void ValueChangedEventHandler(object sender, ValueChangedEventArgs e);

    public class MouseEventArgs : EventArgs { }
    public class ValueChangedEventArgs : EventArgs { }

    [Flags] public enum AnchorStyles { Top = 1, Left = 4, Right = 8 }

    public struct Point
    {
        public float X, Y;
        public Point(float x, float y) { X = x; Y = y; }
        public Point(Vector2 p) { X = p.x; Y = p.y; }
        public Vector2 Position => new Vector2(X, Y);
    }

    public struct Size
    {
        public float Width, Height;
        public Size(float width, float height) { Width = width; Height = height; }
    }

    public class BitControl : MonoBehaviour
    {
        public string Text = "";
        public bool Visible = true, Enabled = true;
        public Point Location;
        public Size Size;
        public Color Color = Color.white;
        public Color enterColor;
        public object Data;
        public Guid ID;
        public string StyleName;
        public AnchorStyles Anchor;
        public bool CenterHorizontal, CenterVertical, playSound, RightButton, MiddleButton;
        public TextAnchor textAnchor;
        public int fontSize;
        public float RotationAngle;
        public Vector2 RotationPivot, ScalePivot, Scale = Vector2.one;
        [SerializeField] Texture _image;
        public Texture Image { get => _image; set => _image = value; }
        public Texture normalImage { get; }
        public Texture activeImage { get; }

        public event MouseClickEventHandler MouseClick, MouseDoubleClick, MouseDown, MouseUp;
        public event MouseMoveEventHandler MouseMove, MouseEnter, MouseExit;

        public void SetColor(Color c) { Color = c; }

        public static BitControl Create(Type type, string name) => (BitControl)new GameObject(name).AddComponent(type);

        public BitControl Parent
        {
            get => transform.parent == null ? null : transform.parent.GetComponentInParent<BitControl>();
            set => transform.SetParent(value == null ? null : value.transform, false);
        }
        public BitStage Stage => GetComponentInParent<BitStage>();

        public Rect Position => new Rect(Location.X, Location.Y, Size.Width, Size.Height);
        public Rect AbsolutePosition
        {
            get { var p = Offset(); return new Rect(p.x, p.y, Size.Width, Size.Height); }
            set { var o = Offset() - Location.Position; Location = new Point(value.x - o.x, value.y - o.y); Size = new Size(value.width, value.height); }
        }
        Vector2 Offset() { var p = Location.Position; for (var c = Parent; c != null; c = c.Parent) p += c.Location.Position; return p; }

        // A control the scene would have held is made when first asked for.
        public BitControl FindControl(string name) => Find<BitControl>(name) ?? Make<BitGroup>(name);
        public T GetControlInChildren<T>(string name) where T : BitControl => Find<T>(name) ?? Make<T>(name);
        public void FindAllControls<T>(List<T> list) where T : BitControl
        {
            foreach (var c in Descendants()) if (c is T t) list.Add(t);
        }
        public void AddControl(BitControl c) { c.Parent = this; }

        T Find<T>(string name) where T : BitControl
        {
            foreach (var c in Descendants()) if (c.name == name && c is T t) return t;
            return null;
        }
        T Make<T>(string name) where T : BitControl
        {
            var g = new GameObject(name);
            g.transform.SetParent(transform, false);
            return g.AddComponent<T>();
        }
        List<BitControl> Descendants()
        {
            var list = new List<BitControl>();
            Collect(transform, list);
            return list;
        }
        static void Collect(Transform t, List<BitControl> list)
        {
            foreach (Transform ch in t)
            {
                var c = ch.GetComponent<BitControl>();
                if (c != null) list.Add(c);
                Collect(ch, list);
            }
        }

        static BitControl _hovered;
        public bool IsControlHover => _hovered != null && _hovered.transform.IsChildOf(transform);

        public bool IsShown
        {
            get
            {
                for (var c = this; c != null; c = c.Parent) if (!c.Visible) return false;
                return gameObject.activeInHierarchy;
            }
        }

        // Shown, enabled (with its parents) and inside the stage's active window, if any.
        bool Usable
        {
            get
            {
                if (!IsShown) return false;
                for (var c = this; c != null; c = c.Parent) if (!c.Enabled) return false;
                var w = Stage.activeWindow;
                return w == null || transform.IsChildOf(w.transform);
            }
        }

        public bool PerformClick()
        {
            if (!Usable) return false;
            OnClick();
            MouseClick?.Invoke(this, new MouseEventArgs());
            return true;
        }
        protected virtual void OnClick() { }

        // Press on this control, move the mouse to the target's centre (stage coordinates), release.
        public bool PerformDrag(BitControl target)
        {
            if (!Usable || !target.IsShown) return false;
            MouseDown?.Invoke(this, new MouseEventArgs());
            _hovered = target;
            var r = target.AbsolutePosition;
            var pos = new Vector2(r.x + r.width / 2, r.y + r.height / 2);
            var seen = new HashSet<BitControl>();
            foreach (var from in new[] { this, target })
                for (var c = from; c != null; c = c.Parent)
                    if (seen.Add(c)) c.MouseMove?.Invoke(c, pos);
            MouseUp?.Invoke(this, new MouseEventArgs());
            _hovered = null;
            return true;
        }

    }
}
