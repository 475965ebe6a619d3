/*
 * Wraps a GUI group holding two picture controls, an upper and a lower icon, and re-raises their
 * mouse click, enter and exit events as its own events, passing itself rather than the picture.
 * Awake looks up both pictures, gives the group and each picture a new Guid, and wires both
 * pictures to the same three private handlers, so listeners cannot tell which icon was hit.
 * ShowUpIcon and ShowBotIcon turn a name into one of six inspector-assigned textures and hide the
 * picture when no texture matches. Awake must have run before either Show method, since it sets
 * upIcon and botIcon.
 */
using UnityEngine;
using Bitverse.Unity.Gui;
using Bitverse.Unity.Data;

using System;

public class EventIconHandler : MonoBehaviour
{
    [HideInInspector]
    public EventInfo info;

    [HideInInspector]
    public string content;

    [HideInInspector]
    public BitGroup control;

    [HideInInspector]
    public IconHandlerEvent OnMouseClick;

    [HideInInspector]
    public IconHandlerEvent OnMouseEnter;

    [HideInInspector]
    public IconHandlerEvent OnMouseExit;

    public Texture ball;
    public Texture offside;
    public Texture GIcon;
    public Texture KIcon;
    public Texture DIcon;
    public Texture PIcon;

    private BitPicture upIcon;
    private BitPicture botIcon;

    void Awake()
    {
        this.control = this.GetComponent<BitGroup>();
        this.upIcon = this.control.GetControlInChildren<BitPicture>("upIcon");
        this.botIcon = this.control.GetControlInChildren<BitPicture>("botIcon");

        this.control.ID = System.Guid.NewGuid();
        this.upIcon.ID = System.Guid.NewGuid();
        this.botIcon.ID = System.Guid.NewGuid();

        // Both pictures share these handlers, so the sender argument is dropped further on.
        this.upIcon.MouseClick += this.MouseClick;
        this.upIcon.MouseEnter += this.MouseEnter;
        this.upIcon.MouseExit += this.MouseExit;

        this.botIcon.MouseClick += this.MouseClick;
        this.botIcon.MouseEnter += this.MouseEnter;
        this.botIcon.MouseExit += this.MouseExit;
    }

    private void MouseClick(object sender, MouseEventArgs e)
    {
        // With no subscriber the mouse event is silently dropped.
        if (this.OnMouseClick != null)
        {
            this.OnMouseClick(this);
        }
    }

    private void MouseEnter(object sender, Vector2 mousePos)
    {
        if (this.OnMouseEnter != null)
        {
            this.OnMouseEnter(this);
        }
    }

    private void MouseExit(object sender, Vector2 mousePos)
    {
        if (this.OnMouseExit != null)
        {
            this.OnMouseExit(this);
        }
    }

    /// <summary>
    /// Names match case-sensitively; any name outside the six cases, null included, falls to
    /// default and yields null.
    /// </summary>
    private Texture GetImage(string ImageName)
    {
        Texture result = null;
        switch (ImageName)
        {
            case "ball":
                result = this.ball;
                break;
            case "offside":
                result = this.offside;
                break;
            case "GIcon":
                result = this.GIcon;
                break;
            case "KIcon":
                result = this.KIcon;
                break;
            case "DIcon":
                result = this.DIcon;
                break;
            case "PIcon":
                result = this.PIcon;
                break;
            default:
                result = null;
                break;
        }

        return result;
    }

    public void ShowUpIcon(string iconName)
    {
        this.upIcon.Image = this.GetImage(iconName);
        // Visibility follows the lookup: "ball" shows the ball texture, while an unlisted name
        // such as "card" clears the image and hides the picture.
        this.upIcon.Visible = this.upIcon.Image != null;
    }

    public void ShowBotIcon(string iconName)
    {
        this.botIcon.Image = this.GetImage(iconName);
        this.botIcon.Visible = this.botIcon.Image != null;
    }

}
