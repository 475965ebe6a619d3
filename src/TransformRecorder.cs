/*
 * Keeps one object's keyframes, each built by the OnCreateKey hook, and hands a stored key to
 * OnPlayKey on replay. A key's index is its frame minus _firstFrame, which holds only if AddKey
 * runs once per consecutive frame; Trim drops the oldest keys and moves _firstFrame to match.
 */
using System.Collections.Generic;
using UnityEngine;

// Keys of one object, one a recorded frame; the owner makes and plays them through the hooks
public class TransformRecorder
{
    public CreateKeyEvent OnCreateKey;
    public PlayKeyEvent OnPlayKey;
    public RecorderEvent OnStartReplay;
    public RecorderEvent OnStopReplay;

    public bool isReplay;
    public Vector3 oldPosition;
    public Vector3 oldRotation;
    public Vector3 oldVelocity;
    public bool oldKinematic;
    public Anim oldAnim;
    public float oldAnimSpeed;
    public float oldAnimTime;

    // frame number (of the manager) of _keys[0]
    int _firstFrame;
    List<TransformKeyFrame> _keys = new List<TransformKeyFrame>();

    public void ClearKeys()
    {
        _keys.Clear();
    }

    public void AddKey(int frame)
    {
        if (OnCreateKey == null) return;
        if (_keys.Count == 0) _firstFrame = frame;
        _keys.Add(OnCreateKey());
    }

    public void PlayKey(int frame)
    {
        // Frames outside the stored range clamp to the ends: with _firstFrame 100 and 30 keys,
        // frame 95 plays key 0 and frame 140 plays key 29.
        int i = frame - _firstFrame;
        if (OnPlayKey == null || _keys.Count == 0) return;
        if (i < 0) i = 0;
        if (i >= _keys.Count) i = _keys.Count - 1;
        OnPlayKey(_keys[i]);
    }

    // forgets keys older than the frame
    public void Trim(int frame)
    {
        int n = frame - _firstFrame;
        if (n <= 0) return;
        if (n > _keys.Count) n = _keys.Count;
        _keys.RemoveRange(0, n);
        // With _firstFrame 100 and frame 110, ten keys go and _firstFrame becomes 110.
        _firstFrame += n;
    }

    public void StartReplay()
    {
        if (OnStartReplay != null) OnStartReplay();
        isReplay = true;
    }

    public void StopReplay()
    {
        isReplay = false;
        if (OnStopReplay != null) OnStopReplay();
    }
}
