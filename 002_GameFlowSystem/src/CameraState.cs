/// <summary>
/// Identifies the camera states; DriveCameraState, for one, reports Drive as its state.
/// </summary>
public enum CameraState
{
    None,
    FlyThrough,
    Drive,
    Putting,
    Golfer,
    Hole,
    Ball,
    Pan
}
