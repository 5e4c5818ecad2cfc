using System;

public class PuttingCameraState : FollowCameraState
{
    public override CameraState State
    {
        get { return CameraState.Putting; }
    }

    public void SetupCamera(float distanceToHole)
    {
        throw new NotImplementedException();
    }
}
