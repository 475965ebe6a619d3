/*
 * Follows the ball with the camera, and the same component records and replays the camera's pose.
 * Awake publishes the instance as current and wires the TransformRecorder callbacks. A key stores
 * position, angles and field of view; playback applies them; the start and stop hooks save and
 * restore the live pose around a replay. Setup picks height, distance back and tilt for the chosen
 * view, and Loop eases toward that target on every call. For the network, the pose is read into a
 * CameraPackage and applied back from one.
 */
using UnityEngine;

// The match camera ("eye"): follows the ball from the side by Settings.cameraView, recorded for replays
public class CameraController : MonoBehaviour
{
    public static CameraController current;

    Camera _cam;
    TransformRecorder _rec;
    float _height, _back, _oldFov;

    public TransformRecorder rec { get { return _rec; } }

    void Awake()
    {
        current = this;
        _cam = GetComponent<Camera>();
        _rec = new TransformRecorder();
        // The field of view is stored in rotation2.x, and OnPlayKey reads it back from the same
        // slot.
        _rec.OnCreateKey = delegate { return new TransformKeyFrame(transform.position, transform.eulerAngles, new Vector3(_cam.fieldOfView, 0, 0), false); };
        _rec.OnPlayKey = delegate(TransformKeyFrame k) { Apply(k.position, k.rotation, k.rotation2.x); };
        _rec.OnStartReplay = OnStartReplay;
        _rec.OnStopReplay = OnStopReplay;
    }

    public void Setup()
    {
        // 2D play always uses the top view, whatever the setting.
        CameraView v = Game.is2D ? CameraView.top : Settings.cameraView;
        float pitch;
        if (v == CameraView.near) { _height = 12f; _back = 24f; pitch = 25f; _cam.fieldOfView = 40f; }
        else if (v == CameraView.wide) { _height = 20f; _back = 38f; pitch = 28f; _cam.fieldOfView = 42f; }
        else { _height = 55f; _back = 0f; pitch = 90f; _cam.fieldOfView = 45f; }
        transform.eulerAngles = new Vector3(pitch, 0f, 0f);
        transform.position = Target();
        // Labels are refreshed only when a GameController exists.
        if (GameController.current != null) GameController.current.OnSetupUILabels();
    }

    public void Loop()
    {
        // Moves 8% of the remaining gap per call, so the step depends on the call rate rather than
        // on time.
        transform.position = Vector3.Lerp(transform.position, Target(), 0.08f);
    }

    Vector3 Target()
    {
        Vector3 b = Game.ball != null ? Game.ball.position : Vector3.zero;
        // x follows the ball only between -42 and 42: a ball at x=50 holds the camera at 42.
        float x = Mathf.Clamp(b.x, -42f, 42f);
        // With a back offset the camera tracks half the ball's z and sits _back behind it: near
        // view with ball z=10 gives 5-24=-19. The top view tracks z directly.
        float z = _back > 0 ? b.z * 0.5f - _back : b.z;
        return new Vector3(x, _height, z);
    }

    void Apply(Vector3 pos, Vector3 rot, float fov)
    {
        transform.position = pos;
        transform.eulerAngles = rot;
        _cam.fieldOfView = fov;
    }

    public void OnStartReplay()
    {
        // Saves the live pose before replay keys overwrite it; OnStopReplay restores exactly this.
        _rec.oldPosition = transform.position;
        _rec.oldRotation = transform.eulerAngles;
        _oldFov = _cam.fieldOfView;
    }

    public void OnStopReplay()
    {
        Apply(_rec.oldPosition, _rec.oldRotation, _oldFov);
    }

    public CameraPackage GetNetworkData()
    {
        CameraPackage p = new CameraPackage();
        p.position = transform.position;
        p.eulerAngles = transform.eulerAngles;
        p.fieldOfView = _cam.fieldOfView;
        return p;
    }

    public void NetworkUpdate(CameraPackage p)
    {
        Apply(p.position, p.eulerAngles, p.fieldOfView);
    }
}
