public class BallCameraState : BaseCameraState
{
    public delegate void OnCompletedHandler();

    private OnCompletedHandler _onCompleted;

    public override CameraState State
    {
        get { return CameraState.Ball; }
    }

    public void Setup(OnCompletedHandler onCompleted)
    {
        _onCompleted = onCompleted;
    }
}
