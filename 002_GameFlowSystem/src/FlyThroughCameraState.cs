public class FlyThroughCameraState : BaseCameraState
{
    public delegate void OnFlyThroughDoneHandler();

    private OnFlyThroughDoneHandler _onDone;

    public override CameraState State
    {
        get { return CameraState.FlyThrough; }
    }

    public void Setup(OnFlyThroughDoneHandler onDone)
    {
        _onDone = onDone;
    }
}
