using System.Collections.Generic;
using UnityEngine;

// Records every registered recorder each played frame and replays a window of time
public class RecorderManager
{
    const int maxFrames = 3000;

    public RecorderEvent OnStartReplay;
    public RecorderEvent OnStopReplay;

    List<TransformRecorder> _recorders = new List<TransformRecorder>();
    List<float> _times = new List<float>();
    int _firstFrame;
    bool _isReplay;
    EventInfo _playEvent;
    int _playPosition;
    float _playTime, _endTime, _step;

    public bool isReplay { get { return _isReplay; } }
    public EventInfo playEvent { get { return _playEvent; } }
    public int playPosition { get { return _playPosition; } }
    // number of the next frame to record: an event's eventFrame
    public int frame { get { return _firstFrame + _times.Count; } }
    // time of the last recorded frame
    public float lastTime { get { return _times.Count > 0 ? _times[_times.Count - 1] : 0f; } }

    public void AddRecorder(TransformRecorder rec)
    {
        if (rec != null && !_recorders.Contains(rec)) _recorders.Add(rec);
    }

    public void RecLoop()
    {
        if (_isReplay) return;
        int f = frame;
        _times.Add(Time.time);
        foreach (TransformRecorder r in _recorders) r.AddKey(f);

        if (_times.Count > maxFrames)
        {
            int n = maxFrames / 2;
            _times.RemoveRange(0, n);
            _firstFrame += n;
            foreach (TransformRecorder r in _recorders) r.Trim(_firstFrame);
        }
    }

    // start: time of the first frame shown; step: recorded seconds a played frame
    public void StartReplay(float start, float duration, float step, EventInfo e = null)
    {
        if (_isReplay || _times.Count == 0) return;
        _playEvent = e;
        _step = step;
        _playTime = Mathf.Max(start, _times[0]);
        _endTime = Mathf.Min(start + duration, lastTime);
        _playPosition = FrameAt(_playTime);
        foreach (TransformRecorder r in _recorders) r.StartReplay();
        _isReplay = true;
        if (OnStartReplay != null) OnStartReplay();
        PlayLoop(false);
    }

    // advance: move on through the recording; else hold the frame while the replay time runs
    public void PlayLoop(bool advance)
    {
        if (!_isReplay) return;
        if (advance) _playPosition = FrameAt(_playTime);
        foreach (TransformRecorder r in _recorders) r.PlayKey(_playPosition);
        _playTime += _step;
        if (_playTime > _endTime) StopReplay();
    }

    public void StopReplay()
    {
        if (!_isReplay) return;
        _isReplay = false;
        foreach (TransformRecorder r in _recorders) r.StopReplay();
        if (OnStopReplay != null) OnStopReplay();
        _playEvent = null;
    }

    int FrameAt(float t)
    {
        int i = _times.BinarySearch(t);
        if (i < 0) i = ~i - 1;
        if (i < 0) i = 0;
        return _firstFrame + i;
    }
}
