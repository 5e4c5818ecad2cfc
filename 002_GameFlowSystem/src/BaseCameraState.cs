using UnityEngine;

/// <summary>
/// One camera behaviour on the camera object; CameraController runs the current one each frame.
/// A state accepts to be entered unless it overrides OnEnter; its frame steps do nothing by default.
/// </summary>
public abstract class BaseCameraState : MonoBehaviour
{
    protected CameraController _controller;

    public abstract CameraState State { get; }

    protected Transform CameraTransform
    {
        get { return _controller.CachedTransform; }
    }

    public void Init(CameraController controller)
    {
        _controller = controller;
    }

    public virtual bool OnEnter()
    {
        return true;
    }

    public virtual void OnExit()
    {
    }

    public virtual void Execute()
    {
    }

    public virtual void FixedExecute()
    {
    }

    public virtual void LateExecute()
    {
    }

    public virtual void Reset()
    {
    }
}
