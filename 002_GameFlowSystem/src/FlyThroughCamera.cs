/// <summary>
/// Holds the callback type of the fly-through view (CameraController.FlyThroughView).
/// </summary>
public class FlyThroughCamera
{
    public delegate void OnFlyThroughDoneHandler();
}
