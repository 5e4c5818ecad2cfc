using System;
using UnityEngine;

/// <summary>
/// The putt being prepared: its direction and force, driven by the putting states.
/// </summary>
public class PuttingManager : MonoBehaviour
{
    public float CameraCutTimeDelay;

    public Vector3 DesiredForward;

    public float DesiredForce;

    public float DesiredForceRatio;

    public void ResetForNextShot()
    {
        throw new NotImplementedException();
    }

    public void PrepareForNextShot()
    {
        throw new NotImplementedException();
    }
}
