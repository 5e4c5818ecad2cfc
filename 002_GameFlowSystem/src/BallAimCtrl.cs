using UnityEngine;

/// <summary>
/// The tap-timing aim widget of a putt. Once open, its ring closes on the ball in RingTime seconds: a
/// tap within GoodTime of that moment hits the ball, with power 1 right on it down to MinPower at the
/// edge; an earlier or later tap, or none, misses.
/// </summary>
public class BallAimCtrl : ManagerSingleton<BallAimCtrl>
{
    public delegate void OnBallHitHandler(float power, Vector3 direction);

    public delegate void OnBallMissedHandler();

    public event OnBallHitHandler OnBallHitEvent;

    public event OnBallMissedHandler OnBallMissedEvent;

    public float RingTime = 1f;

    public float GoodTime = 0.25f;

    public float MinPower = 0.5f;

    /// <summary>
    /// Degrees a second the resting ball turns while the widget rotates it.
    /// </summary>
    public float RotateSpeed = 90f;

    public GameObject Root;

    public GameObject TapFeedback;

    private bool _open;

    private bool _paused;

    private bool _rotateBall = true;

    private float _time;

    public void Open()
    {
        _open = true;
        _paused = false;
        _time = 0f;
        Root.SetActive(true);
    }

    public void Close()
    {
        _open = false;
        Root.SetActive(false);
    }

    public void SetRotateBall(bool rotate)
    {
        _rotateBall = rotate;
    }

    public void SetDisplayTapFeedback(bool display)
    {
        TapFeedback.SetActive(display);
    }

    /// <summary>
    /// Holds the ring where it is until the next tap.
    /// </summary>
    public void PauseForFtue()
    {
        _paused = true;
    }

    private void Update()
    {
        if (_rotateBall && !Ball.Instance.IsMoving())
        {
            Ball.Instance.BallMesh.Rotate(Vector3.up, RotateSpeed * Time.deltaTime, Space.World);
        }
        if (!_open)
        {
            return;
        }

        InputController input = UnityService<InputController>.Instance;
        if (input.JustPressed)
        {
            float offset = Mathf.Abs(_time - RingTime);
            if (offset <= GoodTime)
            {
                // The direction is where the tap fell from the ball on screen, in pixels.
                Vector3 ball = ManagerSingleton<CameraController>.Instance.CachedCamera.WorldToScreenPoint(Ball.Instance.CachedTransform.position);
                Hit(Mathf.Lerp(1f, MinPower, offset / GoodTime), new Vector3(input.PressPosition.x - ball.x, input.PressPosition.y - ball.y, 0f));
            }
            else
            {
                Miss();
            }
        }
        else if (!_paused)
        {
            _time += Time.deltaTime;
            if (_time > RingTime + GoodTime)
            {
                Miss();
            }
        }
    }

    private void Hit(float power, Vector3 direction)
    {
        _open = false;
        if (OnBallHitEvent != null)
        {
            OnBallHitEvent(power, direction);
        }
    }

    private void Miss()
    {
        _open = false;
        if (OnBallMissedEvent != null)
        {
            OnBallMissedEvent();
        }
    }
}
