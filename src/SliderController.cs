/*
 * Highlights the clicked menu button and slides the "_slider" child horizontally to that button's
 * x position. The x comes from menuPoints at the same index the button has in menuButtons. Awake
 * wires the button clicks and calls ResetLocation. ResetLocation puts the slider at x 0 and
 * selects the first button.
 */
using UnityEngine;
using Bitverse.Unity.Gui;
using System;
using System.Collections.Generic;

public class SliderController : MonoBehaviour {

    public float speed;
    public List<int> menuPoints;
    public List<BitControl> menuButtons;

    private BitControl _control;
    public BitControl control { get { return _control; } }
    private BitControl _slider;
    private bool _go;
    private float _targetX;
    private BitControl _activeBtn;

    private void Awake()
    {
        _control = GetComponent<BitControl>();        
        _slider = Gui.GetControl(_control, "_slider");
        foreach (BitControl control in menuButtons)
        {
            control.MouseClick += Btn_MouseClick;
        }
        ResetLocation();
    }

    private void Update()
    {
        if (_go)
        {
            float x = _slider.Location.X;
            if (x > _targetX)
                x -= speed;
            else if (x < _targetX)
                x += speed;
            
            _slider.Location = new Point(x, _slider.Location.Y);
            // Movement stops within speed + 1 and snaps to the target, which keeps the slider from
            // jittering around it. With speed 5, target 100 and x 94, the gap of 6 is not above 6,
            // so x becomes 100.
            _go = Math.Abs(_targetX - x) > speed + 1;
            if (_go == false)
                _slider.Location = new Point(_targetX, _slider.Location.Y);
        }
    }

    private void Btn_MouseClick(object sender, Bitverse.Unity.Gui.MouseEventArgs e)
    {
        if (_activeBtn != null)
            _activeBtn.Image = _activeBtn.normalImage;

        _activeBtn = sender as BitControl;
        _activeBtn.Image = _activeBtn.activeImage;

        int idx = menuButtons.IndexOf(_activeBtn);
        _go = true;
        // menuPoints needs an entry for every button index.
        _targetX = menuPoints[idx];
    }

    public void ResetLocation()
    {
        _go = false;
        _slider.Location = new Point(0, _slider.Location.Y);
        // Simulates a click on the first button so it is highlighted and the slider heads to the
        // first menu point.
        this.Btn_MouseClick(menuButtons[0], new Bitverse.Unity.Gui.MouseEventArgs());
    }
}
