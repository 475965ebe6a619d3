/*
 * A timer that adds up frame time in Loop and goes inactive once the total reaches time.
 */
using Bitverse.Unity.Gui;

public class Trigger : JQObject
{
    public float time;
    float _time;
    
    public override void Loop(float deltaTime)
    {
        _time += deltaTime;
        if (_time >= time)
            isActive = false;
    }
}
