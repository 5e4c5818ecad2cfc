/// <summary>
/// How a follow camera reaches its target: snapping, or easing onto it.
/// </summary>
public enum CameraFollowMode
{
    SnapFollow,
    SnapSmoothFollow
}
