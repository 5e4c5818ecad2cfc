using System;
using UnityEngine;

/// <summary>
/// One camera behaviour on the camera object; CameraController runs the current one each frame.
/// </summary>
public abstract class BaseCameraState : MonoBehaviour
{
    protected CameraController _controller;

    public abstract CameraState State { get; }

    public void Init(CameraController controller)
    {
        _controller = controller;
    }

    public virtual bool OnEnter()
    {
        throw new NotImplementedException();
    }

    public virtual void OnExit()
    {
        throw new NotImplementedException();
    }

    public virtual void Execute()
    {
        throw new NotImplementedException();
    }

    public virtual void FixedExecute()
    {
        throw new NotImplementedException();
    }

    public virtual void LateExecute()
    {
        throw new NotImplementedException();
    }

    public virtual void Reset()
    {
        throw new NotImplementedException();
    }
}
