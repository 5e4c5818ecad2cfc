using System;
using UnityEngine;

/// <summary>
/// A camera state that follows a target transform.
/// </summary>
public abstract class FollowCameraState : BaseCameraState
{
    public Transform Target { get; private set; }

    public CameraFollowMode FollowMode { get; private set; }

    public void SetFollowMode(Transform target, CameraFollowMode followMode)
    {
        Target = target;
        FollowMode = followMode;
    }
}
