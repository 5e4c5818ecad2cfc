using UnityEngine;

/// <summary>
/// Flies down the hole backwards, looking at the hole: from the hole to the ball in Duration seconds,
/// Distance behind and Height above the point on that line, then calls the done callback once.
/// </summary>
public class FlyThroughCameraState : BaseCameraState
{
    public float Duration = 4f;
    public float Distance = 20f;
    public float Height = 15f;

    private FlyThroughCamera.OnFlyThroughDoneHandler _onDone;
    private float _time;

    public override CameraState State
    {
        get { return CameraState.FlyThrough; }
    }

    public void Setup(FlyThroughCamera.OnFlyThroughDoneHandler onDone)
    {
        _onDone = onDone;
    }

    public override bool OnEnter()
    {
        _time = 0f;
        return true;
    }

    public override void LateExecute()
    {
        if (_onDone == null)
        {
            return;
        }

        _time += Time.deltaTime;
        Vector3 hole = ManagerSingleton<Hole>.Instance.CachedTransform.position;
        Vector3 ball = Ball.Instance.CachedTransform.position;
        Vector3 back = ball - hole;
        back.y = 0f;
        CameraTransform.position = Vector3.Lerp(hole, ball, _time / Duration) + back.normalized * Distance + Vector3.up * Height;
        CameraTransform.LookAt(hole);

        if (_time >= Duration)
        {
            FlyThroughCamera.OnFlyThroughDoneHandler onDone = _onDone;
            _onDone = null;
            onDone();
        }
    }
}
