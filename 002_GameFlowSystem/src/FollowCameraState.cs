using System;
using UnityEngine;

/// <summary>
/// A camera state that follows a target transform.
/// </summary>
public abstract class FollowCameraState : BaseCameraState
{
    public void SetFollowMode(Transform target, CameraFollowMode followMode)
    {
        throw new NotImplementedException();
    }
}
