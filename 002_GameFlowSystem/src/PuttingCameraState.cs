using UnityEngine;

/// <summary>
/// The putt's aiming view behind the ball, facing the hole, nearer and lower for a shorter putt;
/// during the putt it follows the ball.
/// </summary>
public class PuttingCameraState : FollowCameraState
{
    public float MinDistance = 1.5f;
    public float MaxDistance = 5f;

    /// <summary>
    /// From this distance to the hole on, the camera stands at MaxDistance.
    /// </summary>
    public float FarPuttDistance = 20f;

    /// <summary>
    /// Height over distance behind the ball.
    /// </summary>
    public float HeightRatio = 0.5f;

    public override CameraState State
    {
        get { return CameraState.Putting; }
    }

    public override bool OnEnter()
    {
        FrameBallToHole();
        return true;
    }

    public void SetupCamera(float distanceToHole)
    {
        Distance = Mathf.Lerp(MinDistance, MaxDistance, distanceToHole / FarPuttDistance);
        Height = Distance * HeightRatio;
        FrameBallToHole();
    }
}
