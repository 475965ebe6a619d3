/*
 * Animates one control per call to Loop, picking fade, move, scale or rotate by the operation
 * string. Each branch advances a value by speed times deltaTime. When the end is reached it sets
 * isActive to false and snaps the control to the final value.
 */
using Bitverse.Unity.Gui;
using UnityEngine;

public class JQControl : JQObject
{    
    public string operation;    
    public float speed;
    public int direction;
    public float endValue;
    public float currentValue;
    public bool slowing;
    public Vector2 targetPosition;
    public Vector2 currentPosition;
    
    public override void Loop(float deltaTime)
    {
        if (operation == "fade")
        {
            // The sign of direction decides whether the value rises or falls toward endValue; for
            // example speed 2, deltaTime 0.1 and direction -1 lower currentValue by 0.2.
            currentValue += speed * deltaTime * direction;            
            JQ.SetOpacity(control, currentValue, true);
            if (direction == 1)
                isActive = currentValue < endValue;
            else
                isActive = currentValue > endValue;
            if (isActive == false)
            {
                JQ.SetOpacity(control, endValue, true);
                // A fade that ends at exactly 0 also hides the control.
                if (endValue == 0)
                    control.Visible = false;
            }            
        }
        if (operation == "move")
        {            
            float _speed = speed;
            Vector2 dir = (targetPosition - currentPosition).normalized;
            float distance = Vector2.Distance(targetPosition, currentPosition);            
            if (slowing)
                _speed = Mathf.Clamp(speed * distance / 50, 1, speed);
            // The move ends once the remaining distance is no larger than one frame's step, so the
            // position does not overshoot.
            isActive = distance > _speed * deltaTime;
            if (isActive == false)
                currentPosition = targetPosition;
            else
                currentPosition += dir * _speed * deltaTime;
            control.Location = new Point(currentPosition);
        }
        if (operation == "scale")
        {
            currentValue += speed * deltaTime * direction;
            JQ.SetScale(control, currentValue);
            if (direction == 1)
                isActive = currentValue < endValue;
            else
                isActive = currentValue > endValue;
            if (isActive == false)
                JQ.SetScale(control, endValue);
        }
        if (operation == "rotate")
        {
            // Rotation only counts upward and starts from the control's current angle, not from
            // currentValue.
            float angle = control.RotationAngle + speed * deltaTime;
            JQ.SetRotate(control, angle);
            isActive =  angle < endValue;
            if (isActive == false)
                JQ.SetRotate(control, endValue);
        }
    }
}
