using UnityEngine;
using Bitverse.Unity.Gui;

// Replay asked by the user (the replay button): plays the last moments, then play goes on
public class ReplayMenu : MonoBehaviour
{
    public static ReplayMenu current;
    public BitControl btn_stop;
    const float length = 8f;

    bool _isStarting;
    float _start;
    int _pos;

    public bool isStarting { get { return _isStarting; } }

    void Awake()
    {
        current = this;
        btn_stop.Text = "STOP REPLAY";
        btn_stop.MouseClick += delegate(object sender, MouseEventArgs e) { StopReplay(); };
    }

    public void Show()
    {
        _start = Game.system.recorder.lastTime - length;
        _pos = -1;
        _isStarting = true;
        Stage.replay.Visible = true;
    }

    // starts the part step places on (one part: the last moments); false when there is none
    public bool PlayNextPos(int step)
    {
        _pos += step;
        if (_pos != 0) return false;
        Game.system.recorder.StartReplay(_start, length, Time.fixedDeltaTime, null);
        return Game.system.recorder.isReplay;
    }

    public void StopReplay()
    {
        _isStarting = false;
        Stage.replay.Visible = false;
        Game.system.recorder.StopReplay();
    }
}
