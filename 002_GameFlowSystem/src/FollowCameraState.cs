using UnityEngine;

/// <summary>
/// A camera state that follows a target transform: it stands Distance behind the target along its
/// own horizontal view direction, Height above it, and looks at it. SnapFollow puts it there every
/// frame; SnapSmoothFollow eases it there by Smoothing per second.
/// </summary>
public abstract class FollowCameraState : BaseCameraState
{
    public float Distance = 6f;
    public float Height = 2.5f;
    public float Smoothing = 4f;

    public Transform Target { get; private set; }

    public CameraFollowMode FollowMode { get; private set; }

    public void SetFollowMode(Transform target, CameraFollowMode followMode)
    {
        Target = target;
        FollowMode = followMode;
    }

    public override void LateExecute()
    {
        if (Target == null)
        {
            return;
        }

        Vector3 goal = GetFollowPosition();
        CameraTransform.position = FollowMode == CameraFollowMode.SnapFollow
            ? goal
            : Vector3.Lerp(CameraTransform.position, goal, Mathf.Clamp01(Smoothing * Time.deltaTime));
        CameraTransform.LookAt(Target.position);
    }

    /// <summary>
    /// Snaps onto the ball, looking along the ground toward the hole.
    /// </summary>
    protected void FrameBallToHole()
    {
        SetFollowMode(Ball.Instance.CachedTransform, CameraFollowMode.SnapFollow);
        Vector3 toHole = ManagerSingleton<Hole>.Instance.CachedTransform.position - Target.position;
        toHole.y = 0f;
        CameraTransform.rotation = Quaternion.LookRotation(toHole);
        LateExecute();
    }

    private Vector3 GetFollowPosition()
    {
        Vector3 back = CameraTransform.forward;
        back.y = 0f;
        return Target.position - back.normalized * Distance + Vector3.up * Height;
    }
}
