/*
 * Shows tutorial images one at a time. Show opens the panel at a given index, and each press of
 * "btn_devam" moves to the next image. Passing the last image hides the panel and calls the
 * callback given to Show, while Close hides the panel without calling back.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Bitverse.Unity.Gui;

public class TutorialMenu : MonoBehaviour
{
    public static TutorialMenu current;
    public List<Texture> images;

    private BitControl _control;
    private BitControl _image;
    private BitControl _btn;
    private NotifyEvent _callBack;
    private int _imgIndex;

    void Awake()
    {
        current = this;
        _control = GetComponent<BitControl>();
        _image = Gui.GetControl(_control, "image");
        _btn = Gui.GetButton(_control, "btn_devam", Devam_Click);
        _control.Visible = false;
    }

    public int activeImgIndex { get { return _imgIndex; } }

    void Devam_Click(object sender, MouseEventArgs e)
    {
        _imgIndex++;
        if (_imgIndex >= images.Count)
        {
            _control.Visible = false;
            if (_callBack != null) _callBack();
        }
        else
            _image.Image = images[_imgIndex];
    }

    public void Show(int imgId, NotifyEvent callBack, Boolean showBtn = true)
    {
        _callBack = callBack;
        _imgIndex = imgId;
        _control.Visible = true;
        _btn.Visible = showBtn;
        // imgId must be a valid index into images. With showBtn false, the advancing button is
        // hidden.
        _image.Image = images[_imgIndex];
    }

    public void Close()
    {
        // After Close, activeImgIndex reports -1. The stored callback is kept but not called.
        _imgIndex = -1;
        _control.Visible = false;
    }
}
