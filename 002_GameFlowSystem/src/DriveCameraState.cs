using System;

public class DriveCameraState : FollowCameraState
{
    public override CameraState State
    {
        get { return CameraState.Drive; }
    }

    public void EnableFollow(bool enable)
    {
        throw new NotImplementedException();
    }

    public void ResetFollowMode(bool smooth)
    {
        throw new NotImplementedException();
    }
}
