/*
 * Show makes the bar visible but shows the key help only in the PC build with user control on. The
 * help text is built from KeyboardController.current's bindings, so that instance must exist and
 * rebound keys show their KeyCode names.
 */
using UnityEngine;
using Bitverse.Unity.Gui;

// Bottom bar of the match: the keys of the PC build
public class OyunAltMenu : MonoBehaviour
{
    public static OyunAltMenu current;

    BitControl _control;

    void Awake()
    {
        current = this;
        _control = GetComponent<BitControl>();
    }

    public void Show()
    {
        _control.Visible = true;
        BitControl keys = _control.FindControl("_keys");
        keys.Visible = Game.isPC && Settings.isUserControl;
        KeyboardController k = KeyboardController.current;
        keys.Text = "ARROWS move  " + k.shotKey + " shot  " + k.passKey + " pass  " + k.throughKey + " through  " +
                    k.sprintKey + " sprint  " + k.pressKey + " press  " + k.selectKey + " change  " + k.tackleKey + " tackle  Return pause";
    }
}
