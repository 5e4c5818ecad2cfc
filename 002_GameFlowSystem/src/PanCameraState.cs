using UnityEngine;

/// <summary>
/// Stays where the camera stands and turns to keep the ball in view; taken only when the hole is
/// within MaxDistance of the camera and inside the on-screen margins.
/// </summary>
public class PanCameraState : BaseCameraState
{
    public float MaxDistance = 30f;

    public override CameraState State
    {
        get { return CameraState.Pan; }
    }

    public override bool OnEnter()
    {
        Vector3 hole = ManagerSingleton<Hole>.Instance.CachedTransform.position;
        return Vector3.Distance(hole, CameraTransform.position) <= MaxDistance && _controller.IsOnScreenMargin(hole);
    }

    public override void LateExecute()
    {
        CameraTransform.LookAt(Ball.Instance.CachedTransform.position);
    }
}
