/*
 * Provides shared GUI helpers and a small tween queue for Bitverse controls. Gui maps the mouse
 * onto the ground plane for a camera and finds child controls by name under a stage, window or
 * group, optionally hooking click handlers. JQ keeps a static list of JQObject entries that its
 * Update advances each frame. Fade, Move, Scale and Rotate queue one entry each and cancel an
 * older entry of the same kind on the same control, while Trigger only queues. Callbacks chain
 * further steps once an entry finishes. A JQ instance's Awake must run before any queuing call.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

using Bitverse.Unity.Gui;
using Bitverse.Unity.Data;

public static class Gui 
{
    public static GUIText infoText;
    public static BitButton lastButton;

    public static Camera GUICam;
    public static Camera gameCam;
    public static Camera stadiumCam;

    public static BasePlayer pickedPlayer;

	/// <summary>
	/// Casts a ray from the camera through the mouse and intersects it with the horizontal plane at
	/// y 0. The hit point is returned with its y replaced by YPos. When the ray misses the plane,
	/// for example by pointing away from it, the result is (0, YPos, 0).
	/// </summary>
	public static Vector3 ScreenToWorld(Camera cam, float YPos = 0)
	{
        Vector3 screenMousePos = Input.mousePosition;
        screenMousePos.z = cam.transform.position.y;
        Ray mouseRay = cam.ScreenPointToRay(screenMousePos);

        float distance;
        Plane zeroPlane = new Plane(Vector3.up, Vector3.zero);
        screenMousePos = Vector3.zero;
        if (zeroPlane.Raycast(mouseRay, out distance))
        {
            screenMousePos = mouseRay.GetPoint(distance);
        }
        screenMousePos.y = YPos;

        return screenMousePos;
	}

    public static Vector2 ScreenToWorld2(Camera cam)
    {
        // HACK. make it become floor zero to 2D
        Vector3 worldPoint = Gui.ScreenToWorld(cam);
        // Drops the height and returns the ground point's x and z as a 2D position.
        return new Vector2(worldPoint.x, worldPoint.z);
    }

    public static BitButton GetButton(BitControl parent, string buttonName, MouseClickEventHandler mouseClickEvent = null)
    {
        // The found control is cast with as, so a missing control or a non-button leaves btn null
        // and the subscription throws. Each call subscribes again, so two calls with one handler
        // run it twice per click.
        BitButton btn = Gui.GetControl(parent, buttonName) as BitButton;
        btn.MouseClick += mouseClickEvent;

        return btn;
    }

    public static void DefMouseClick(MonoBehaviour mono, string controlName, MouseClickEventHandler mouseClickEvent)
    {
        // The parent is the BitControl component on the same GameObject as mono.
        BitControl parent = mono.GetComponent<BitControl>();
        BitControl c = Gui.GetControl(parent, controlName);

        c.MouseClick += mouseClickEvent;
    }

    public static BitControl GetControl(BitControl parent, string controlName)
    {
        // The search under the parent depends on its runtime type. Any other parent type gives
        // null.
        if (parent is BitStage)
        {
            return (parent as BitStage).GetControlInChildren<BitControl>(controlName);
        }
        else if (parent is BitWindow)
        {
            return (parent as BitWindow).GetControlInChildren<BitControl>(controlName);
        }
        else if (parent is BitGroup)
        {
            return (parent as BitGroup).GetControlInChildren<BitControl>(controlName);
        }

        return null;
    }

    public static BitControl GetControl(MonoBehaviour mono, string controlName)
    {
        BitControl parent = mono.GetComponent<BitControl>();
        return Gui.GetControl(parent, controlName);
    }
}

public class JQ : MonoBehaviour
{
    /// <summary>
    /// Both lists are shared by all JQ instances and created in Awake. Queuing before that throws,
    /// because the lists are still null.
    /// </summary>
    private static List<JQObject> _objects;
    /// <summary>
    /// Removals wait here until the loop ends, so indexes stay valid while iterating.
    /// </summary>
    private static List<JQObject> _removeList;

    void Awake()
    {
        _objects = new List<JQObject>();
        _removeList = new List<JQObject>();
    }

    void Update()
    {
        if (_objects == null)
        {
            return;
        }

        if (_objects.Count > 0)
        {
            // Animation loop.
            for (int i = 0; i < _objects.Count; i++)
            {
                JQObject obj = _objects[i];
                try
                {
                    if (obj.isActive && !obj.isCancel)
                    {
                        obj.Loop(Time.deltaTime);
                    }
                }
                catch (System.Exception e)
                {
                    // MEGA ERROR
                    Debug.LogException(e);
                    // An entry whose Loop throws is logged and dropped without its callback.
                    _removeList.Add(obj);
                    continue;
                }

                // Execute call back.
                if (!obj.isActive && obj.callBack != null)
                {
                    // The callback runs once, in the pass where the entry is first seen inactive,
                    // and receives the entry's control. It runs outside the try, and cancelled
                    // entries never get it.
                    obj.callBack(obj.control);
                }

                // Remove from list if not need anymore.
                if (!obj.isActive || obj.isCancel)
                {
                    _removeList.Add(obj);
                }
            }
        }

        // Remove objects.
        if (_removeList.Count > 0)
        {
            foreach (JQObject obj in _removeList)
            {
                _objects.Remove(obj);
            }

            _removeList.Clear();
        }
    }

    // Cancel animation on control with same operator.
    private static void CancelAction(BitControl control, string operation)
    {
        // Only JQControl entries are matched, so triggers are never cancelled. Marked entries skip
        // Loop and are dropped in the next Update.
        for (int i = 0; i < _objects.Count; i++)
        {
            JQObject obj = _objects[i];
            if (obj is JQControl)
            {
                JQControl jqo = obj as JQControl;
                if (jqo.control == control && jqo.operation == operation)
                {
                    jqo.isCancel = true;
                }
            }
        }
    }

    public static void Fade(BitControl control, float startOpacity, float endOpacity, float speed, JQEvent callBack = null)
    {
        // Set opacity to start value.
        JQ.SetOpacity(control, startOpacity, true);

        // Execute Fade.
        JQ.Fade(control, endOpacity, speed, callBack);
    }

    public static void Fade(BitControl control, float endOpacity, float speed, JQEvent callBack = null)
    {
        JQControl o = new JQControl();
        // Activity compares the unclamped endOpacity, while endValue is clamped to 0..1. When the
        // opacity already equals the target, nothing is queued and callBack is never called, which
        // also stops any chain built on it.
        o.isActive = JQ.GetOpacity(control) != endOpacity;
        o.operation = "fade";
        o.control = control;
        o.endValue = Geom.ApplyLimit(endOpacity, 0, 1);
        o.currentValue = JQ.GetOpacity(control);
        o.speed = speed;
        o.callBack = callBack;

        // Calculate direction.
        if (JQ.GetOpacity(control) > endOpacity) o.direction = -1; // Ouputing alpha.
        else if (JQ.GetOpacity(control) < endOpacity) o.direction = 1; // Coming alpha.

        // Add to list if has something to do.
        if (o.isActive)
        {
            JQ.CancelAction(o.control, o.operation);
            _objects.Add(o);
            // Showing the control lets a fade start from hidden, as grid rows do after JQ.Hide.
            control.Visible = true;
        }
    }

    public static void Move(BitControl control, Vector2 startPos, Vector2 endPos, float speed, JQEvent callBack = null, bool slowing = true)
    {
        // Jumps to startPos first, so the move always begins there.
        control.Location = new Point(startPos);
        JQ.Move(control, endPos, speed, callBack, slowing);
    }

    public static void Move(BitControl control, Vector2 endPos, float speed, JQEvent callBack = null, bool slowing = true)
    {
        JQControl o = new JQControl();
        // As with Fade, a control already at endPos queues nothing, and its callback never runs.
        o.isActive = control.Location.Position != endPos;
        o.operation = "move";
        o.control = control;
        o.targetPosition = endPos;
        o.currentPosition = control.Location.Position;
        o.speed = speed;
        o.callBack = callBack;
        o.slowing = slowing;

        // Add to list if has something to do.
        if (o.isActive)
        {
            JQ.CancelAction(o.control, o.operation);
            _objects.Add(o);
        }
    }

    public static void Scale(BitControl control, float startScale, float endScale, float speed, JQEvent callBack = null)
    {
        JQ.SetScale(control, startScale);
        JQ.Scale(control, endScale, speed, callBack);
    }

    public static void Scale(BitControl control, float endScale, float speed, JQEvent callBack = null)
    {
        JQControl o = new JQControl();
        o.isActive = JQ.GetScale(control) != endScale;
        o.operation = "scale";
        o.control = control;

        // endScale is not clamped, so values above 1, such as Popup's 1.3, enlarge the control.
        o.endValue = endScale;
        o.currentValue = JQ.GetScale(control);
        o.speed = speed;
        o.callBack = callBack;

        // Calculate direction.
        if (JQ.GetScale(control) > endScale) o.direction = -1;
        else if (JQ.GetScale(control) < endScale) o.direction = 1;

        // Add to list if has something to do.
        if (o.isActive)
        {
            JQ.CancelAction(o.control, o.operation);
            _objects.Add(o);
        }
    }

    public static void Rotate(BitControl control, int roundCount, float speed, JQEvent callBack = null)
    {
        JQControl o = new JQControl();
        o.isActive = roundCount > 0;
        o.operation = "rotate";
        o.control = control;
        // The target is in degrees, one full turn per round, so roundCount 2 gives 720. Zero or
        // negative counts queue nothing.
        o.endValue = roundCount * 360;
        o.speed = speed;
        o.callBack = callBack;

        // Add to list if has something to do.
        if (o.isActive)
        {
            JQ.CancelAction(o.control, o.operation);
            _objects.Add(o);
        }
    }

    private static void SetAlpha(BitControl control, float value)
    {
        UnityEngine.Color c = control.Color;
        // Only alpha changes, clamped to 0..1, so 1.4 becomes 1 and -0.2 becomes 0.
        c.a = Geom.ApplyLimit(value, 0, 1);

        control.SetColor(c);
    }

    public static void SetOpacity(BitControl control, float value, bool applyChild = true)
    {
        // Set parent opacity.
        SetAlpha(control, value);

        // Apply child opacity.
        if (!applyChild)
        {
            return;
        }

        List<BitControl> cr = new List<BitControl>();
        // Descendants are collected only for windows and groups. Any other control changes only
        // its own alpha.
        if (control is BitWindow)
        {
            (control as BitWindow).FindAllControls<BitControl>(cr);
        }
        else if (control is BitGroup)
        {
            (control as BitGroup).FindAllControls<BitControl>(cr);
        }
        else
        {
            return;
        }

        foreach (BitControl c in cr)
        {
            SetAlpha(c, value);
        }
    }

    public static void SetRotate(BitControl control, float value)
    {
        // The pivot is the control's centre in Location coordinates: location (10, 20) and size
        // 100 by 40 give (60, 40).
        Vector2 middle = control.Location.Position;
        middle.x += control.Size.Width / 2;
        middle.y += control.Size.Height / 2;

        control.RotationPivot = middle;
        control.RotationAngle = value;
    }

    public static void SetScale(BitControl control, float value)
    {
        Vector2 pivotPoint = control.Location.Position;
        pivotPoint.x += control.Size.Width / 2;
        pivotPoint.y += control.Size.Height / 2;

        // A control centred in its parent scales around the parent's centre on that axis instead.
        if (control.CenterHorizontal)
        {
            pivotPoint.x = control.Parent.Size.Width / 2;
        }
        if (control.CenterVertical)
        {
            pivotPoint.y = control.Parent.Size.Height / 2;
        }

        control.ScalePivot = pivotPoint;
        control.Scale = new Vector2(value, value);
    }

    public static float GetScale(BitControl control)
    {
        // Only x is read, which matches the uniform scale that SetScale applies.
        return control.Scale.x;
    }

    public static void SetSize(BitControl control, float width, float height)
    {
        control.Size = new Size(width, height);
    }

    public static void SetHeight(BitControl control, float value)
    {
        control.Size = new Size(control.Size.Width, value);
    }

    public static void SetWidth(BitControl control, float value)
    {
        control.Size = new Size(value, control.Size.Height);
    }

    public static float GetOpacity(BitControl control)
    {
        return control.Color.a;
    }

    public static void SetPosition(BitControl control, string field, float value)
    {
        float x = control.Location.X;
        float y = control.Location.Y;

        // Any field other than "x" or "y" rewrites the location unchanged.
        if (field == "x") x = value;
        else if (field == "y") y = value;

        control.Location = new Point(x, y);
    }

    public static void Hide(BitControl control) 
    {
        control.Visible = false;
    }

    public static void Show(BitControl control)
    {
        control.Visible = true;
    }

    #region SPECIAL JQs
    public static void Trigger(float time, JQEvent callBack, BitControl control = null)
    {
        // A trigger is always queued and cancels nothing, so several can wait side by side. Its
        // callback gets control, which may be null.
        Trigger o = new Trigger();
        o.isActive = true;
        o.callBack = callBack;
        o.time = time;
        o.control = control;

        // Add to list if has something to do.
        _objects.Add(o);
    }

    public static void Popup(BitControl control, float startTime = 0)
    {
        // After startTime the control fades in from 0.2 while growing from scale 0.2 to 1.3. Once
        // the grow finishes, it settles back to scale 1 with speed 0.8.
        Trigger(startTime, delegate(BitControl c)
        {
            JQ.Fade(control, 0.2f, 1, 1);
            JQ.Scale(control, 0.2f, 1.3f, 1.5f, delegate(BitControl cs)
            {
                JQ.Scale(control, 1, 0.8f);
            });
        }); 
    }

    public static void FadeInOut(BitControl control, float duration, NotifyEvent callback)
    {
        // Fades in from 0 with speed 0.6, holds for duration through a trigger, then fades out to
        // 0 with speed 0.6. Finally it calls callback when that is not null.
        JQ.Fade(control, 0, 1, 0.6f, delegate(BitControl c)
        {
            JQ.Trigger(duration, delegate(BitControl x)
            {
                JQ.Fade(control, 0, 0.6f, delegate(BitControl y)
                {
                    if (callback != null)
                    {
                        callback();
                    }
                });
            });
        });
    }
    #endregion

}

/// <summary>
/// Base entry of the JQ queue. JQ.Update calls Loop with the frame's delta time while isActive is
/// true and isCancel is false. It removes the entry once isActive turns false or isCancel is set.
/// The base Loop does nothing.
/// </summary>
public class JQObject
{
    public bool isActive;
    public bool isCancel;
    public BitControl control;
    public JQEvent callBack;
    
    public virtual void Loop(float deltaTime)
    {

    }
}
