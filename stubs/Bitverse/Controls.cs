// Stands in for the Bitverse GUI control kinds (Bitverse.Unity.Gui), written from the game's calls; plain state.
using UnityEngine;

namespace Bitverse.Unity.Gui
{
    public class BitGroup : BitControl
    {
        [SerializeField] Texture2D _bg;
        public Texture2D bgImage { get => _bg; set => _bg = value; }
    }
    public class BitWindow : BitGroup { }
    public class BitScrollView : BitGroup { }
    public class BitLabel : BitControl { }
    public class BitButton : BitControl { }
    public class BitPicture : BitControl { }
    public class BitSprite : BitControl { public float TimeBetweenFrames; }
    public class BitModelViewer : BitControl { }

    public class BitStage : BitGroup
    {
        BitWindow _active;
        public BitWindow activeWindow { get => _active; set => _active = value; }
        public Vector2 GetScreenCoord(Vector2 p) => p;
        public static BitStage[] All => FindObjectsOfType<BitStage>();
    }

    public class BitToggle : BitControl
    {
        public bool Value;
        public event ValueChangedEventHandler ValueChanged;
        protected override void OnClick() { Value = !Value; ValueChanged?.Invoke(this, new ValueChangedEventArgs()); }
    }

    public class BitHorizontalSlider : BitControl
    {
        public float Value;
        public event ValueChangedEventHandler ValueChanged;
    }
}
