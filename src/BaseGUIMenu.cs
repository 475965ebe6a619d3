/*
 * A base for menu panels. On Awake it caches the BitControl on its own object and the nearest
 * BitWindow on it or above it, then subclasses hook in through the virtual On* methods. Show and
 * Close toggle the control's visibility and call OnShow or OnClose. isFirstShow stays true through
 * the first OnShow and turns false after it, until ResetFirstShow sets it again.
 */
using UnityEngine;
using Bitverse.Unity.Gui;

public class BaseGUIMenu : MonoBehaviour
{
    public AudioClip clip;
    public Texture2D bg;
    public string titleText = string.Empty;
    public string infoText = string.Empty;
    public bool showPanel;
    public bool showSettings;

    private BitControl _control;
    private BitWindow _window;
    private bool _isFirstShow = true;

    public BitControl control { get { return _control; } }
    public BitWindow window { get { return _window; } }
    public bool isFirstShow { get { return _isFirstShow; } }

    private void Awake()
    {
        // Set in Awake, so Show, Close and GetControl depend on Awake having run.
        _control = GetComponent<BitControl>();
        _window = GetComponentInParent<BitWindow>();
        OnAwake();
    }

    private void Start()
    {
        OnStart();
    }

    protected virtual void OnAwake() { }
    protected virtual void OnStart() { }
    protected virtual void OnShow() { }
    protected virtual void OnClose() { }

    public virtual void OnBackClick() { }
    public virtual void OnNextClick() { }
    /// <summary>
    /// By default every menu id is accepted.
    /// </summary>
    public virtual bool OnMenuClick(int id) { return true; }
    public virtual int OnGetMenuId() { return 0; }

    public void Show()
    {
        _control.Visible = true;
        OnShow();
        _isFirstShow = false;
    }

    public void Close()
    {
        _control.Visible = false;
        OnClose();
    }

    public void ResetFirstShow()
    {
        _isFirstShow = true;
    }

    public BitControl GetControl(string name)
    {
        return _control.FindControl(name);
    }

    public void AddClick(BitControl c, MouseClickEventHandler handler)
    {
        c.MouseClick += handler;
    }

    public void AddClick(string name, MouseClickEventHandler handler)
    {
        // The name is looked up with FindControl under this menu's own control.
        AddClick(GetControl(name), handler);
    }
}
