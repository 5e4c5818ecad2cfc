using UnityEngine;

/// <summary>
/// Watches the ball from Offset beside it until it rests, then calls the completed callback once.
/// </summary>
public class BallCameraState : BaseCameraState
{
    public delegate void OnCompletedHandler();

    public Vector3 Offset = new Vector3(2f, 1f, -2f);

    private OnCompletedHandler _onCompleted;

    public override CameraState State
    {
        get { return CameraState.Ball; }
    }

    public void Setup(OnCompletedHandler onCompleted)
    {
        _onCompleted = onCompleted;
    }

    public override void LateExecute()
    {
        Vector3 ball = Ball.Instance.CachedTransform.position;
        CameraTransform.position = ball + Offset;
        CameraTransform.LookAt(ball);

        if (_onCompleted != null && !Ball.Instance.IsMoving())
        {
            OnCompletedHandler onCompleted = _onCompleted;
            _onCompleted = null;
            onCompleted();
        }
    }
}
