using UnityEngine;

public class GolferCameraState : BaseCameraState
{
    private Transform _target;

    public override CameraState State
    {
        get { return CameraState.Golfer; }
    }

    public void Setup(Transform target)
    {
        _target = target;
    }
}
