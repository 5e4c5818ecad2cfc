public class PanCameraState : BaseCameraState
{
    public override CameraState State
    {
        get { return CameraState.Pan; }
    }
}
