/// <summary>
/// The drive's aiming view behind the ball, facing the hole; during the shot it follows the ball
/// unless follow is off (the ball out of bounds).
/// </summary>
public class DriveCameraState : FollowCameraState
{
    public override CameraState State
    {
        get { return CameraState.Drive; }
    }

    public bool FollowEnabled { get; private set; } = true;

    public void EnableFollow(bool enable)
    {
        FollowEnabled = enable;
    }

    /// <summary>
    /// Back to snapping onto the same target, or easing onto it when smooth.
    /// </summary>
    public void ResetFollowMode(bool smooth)
    {
        SetFollowMode(Target, smooth ? CameraFollowMode.SnapSmoothFollow : CameraFollowMode.SnapFollow);
    }

    public override bool OnEnter()
    {
        FollowEnabled = true;
        FrameBallToHole();
        return true;
    }

    public override void LateExecute()
    {
        if (FollowEnabled)
        {
            base.LateExecute();
        }
    }
}
