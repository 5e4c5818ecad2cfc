public class HoleCameraState : BaseCameraState
{
    public override CameraState State
    {
        get { return CameraState.Hole; }
    }
}
