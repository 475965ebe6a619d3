/*
 * Maps touches on an on-screen pad to game keys. Awake publishes the instance through the static
 * field and sets every button to half alpha. ShowButtons switches between two button sets. Each
 * GetKey call dims the previous highlight, hit-tests touches inside the panel against visible
 * buttons, brightens the first hit and turns its name into a JKey.
 */
using UnityEngine;
using Bitverse.Unity.Gui;

public class TouchPadController : MonoBehaviour
{
	public static TouchPadController current;
	public BitControl panel;
	public BitControl[] buttons;
	BitControl _lastBtn;
	/// <summary>
	/// Starts at -1 so that the first call with type 1 is never skipped.
	/// </summary>
	int _showBtnType = -1;

	void Awake()
	{
		current = this;

		foreach (var btn in buttons)
		{
			var c = btn.Color;
			c.a = 0.5f;
			btn.SetColor(c);
		}
	}

	public void Show()
	{
		panel.Visible = true;
	}

	public void Hide()
	{
		panel.Visible = false;
	}

	public void ShowButtons(int showBtnType)
	{
		// A repeat request with the same type leaves visibility unchanged.
		if (_showBtnType == showBtnType)
			return;

		// Type 1 shows buttons 0 to 3, and any other value shows 4 to 6, so the array needs at
		// least seven entries.
		if (showBtnType == 1)
		{
			buttons[0].Visible = true;
			buttons[1].Visible = true;
			buttons[2].Visible = true;
			buttons[3].Visible = true;
			buttons[4].Visible = false;
			buttons[5].Visible = false;
			buttons[6].Visible = false;
		}
		else
		{
			buttons[0].Visible = false;
			buttons[1].Visible = false;
			buttons[2].Visible = false;
			buttons[3].Visible = false;
			buttons[4].Visible = true;
			buttons[5].Visible = true;
			buttons[6].Visible = true;
		}

		_showBtnType = showBtnType;
	}

	BitControl GetButton(Vector2 v)
	{
		foreach (var btn in buttons)
			if (btn.Visible)
			{
				// The hit radius is 0.7 of the button width, measured from the button centre
				// offset by the panel position. A 100-wide button takes touches within 70 units.
				// Buttons are tested in array order, so the earliest overlapping one wins.
				if (Vector2.Distance(panel.Position.position + btn.Position.center, v) < btn.Size.Width * 0.7f)
					return btn;
			}

		return null;
	}

	JKey GetButtonKey(BitControl btn)
	{
		var retV = JKey.none;
		if (btn == null)
			return retV;

		switch (btn.name)
		{
			case "sprint":
				retV = JKey.sprint;
				break;
			case "shot":
				retV = JKey.shot;
				break;
			case "pass":
				retV = JKey.pass;
				break;
			case "through":
				retV = JKey.through;
				break;
			case "press":
				retV = JKey.press;
				break;
			case "dash":
				retV = JKey.dash;
				break;
			case "select":
				retV = JKey.select;
				break;
			// An unmatched name yields JKey.none.
			default:
				break;
		}

		return retV;
	}

	public JKey GetKey()
	{
		BitControl btn = null;

		// Dimming first keeps a button bright only while a touch still hits it on this call.
		if (_lastBtn != null)
		{
			var c = _lastBtn.Color;
			c.a = 0.5f;
			_lastBtn.SetColor(c);
		}

		if (Input.touchCount > 0)
		{
			foreach (var touch in Input.touches)
			{
				var pos = touch.position;
				// Flips the bottom-up touch y to top-down before converting it to stage
				// coordinates.
				pos.y = Screen.height - pos.y;

				var v = panel.Stage.GetScreenCoord(pos);

				if (panel.Position.Contains(v))
				{
					btn = GetButton(v);
					if (btn != null)
					{
						var c = btn.Color;
						c.a = 1;
						btn.SetColor(c);

						_lastBtn = btn;
						// Only the first touch that hits a button counts.
						break;
					}
				}
			}
		}

		// With no hit, btn is null and the result is JKey.none.
		return GetButtonKey(btn);
	}
}
