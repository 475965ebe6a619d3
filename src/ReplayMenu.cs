using System.Collections.Generic;
using UnityEngine;
using Bitverse.Unity.Gui;

// Replay asked by the user (the replay button): plays the last moments, then play goes on
public class ReplayMenu : MonoBehaviour
{
    public static ReplayMenu current;
    public BitControl btn_stop;
    public float length = 8f;

    bool _isStarting;
    List<Vector2> _parts = new List<Vector2>();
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
        RecorderManager r = Game.system.recorder;
        _parts.Clear();
        _parts.Add(new Vector2(r.lastTime - length, length));
        _pos = -1;
        _isStarting = true;
        Stage.replay.Visible = true;
    }

    // starts the part step places on; false when there is none
    public bool PlayNextPos(int step)
    {
        _pos += step;
        if (_pos < 0 || _pos >= _parts.Count) return false;
        Game.system.recorder.StartReplay(_parts[_pos].x, _parts[_pos].y, Time.fixedDeltaTime, null);
        return Game.system.recorder.isReplay;
    }

    public void StopReplay()
    {
        _isStarting = false;
        Stage.replay.Visible = false;
        Game.system.recorder.StopReplay();
    }
}
