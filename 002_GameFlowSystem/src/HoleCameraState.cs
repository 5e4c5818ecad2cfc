using UnityEngine;

/// <summary>
/// Watches a ball that starts within Range of the hole from behind the hole: Distance past it on
/// the line from the ball, Height up, looking at the ball. Refuses a ball farther away.
/// </summary>
public class HoleCameraState : BaseCameraState
{
    public float Range = 3f;
    public float Distance = 1.5f;
    public float Height = 0.5f;

    public override CameraState State
    {
        get { return CameraState.Hole; }
    }

    public override bool OnEnter()
    {
        Vector3 hole = ManagerSingleton<Hole>.Instance.CachedTransform.position;
        Vector3 fromBall = hole - Ball.Instance.CachedTransform.position;
        fromBall.y = 0f;
        if (fromBall.magnitude > Range)
        {
            return false;
        }

        CameraTransform.position = hole + fromBall.normalized * Distance + Vector3.up * Height;
        LateExecute();
        return true;
    }

    public override void LateExecute()
    {
        CameraTransform.LookAt(Ball.Instance.CachedTransform.position);
    }
}
