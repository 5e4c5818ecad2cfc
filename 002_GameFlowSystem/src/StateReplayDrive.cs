using UnityEngine;

/// <summary>
/// Plays the current shot: the camera where it was, the shot's effects and swing, then from the
/// swing's hit the ball through its recorded frames and spins; at the last frame the next shot
/// starts or the replay ends.
/// </summary>
public class StateReplayDrive : State<ReplayStateMachine, ReplayManager, ReplayStateMachine.States>
{
    private ShotReplay _shot;
    private bool _hit;
    private float _time;
    private int _spin;

    public override void Init()
    {
    }

    public override void In()
    {
        _shot = SM.ControlledObject.CurrentShotReplay;
        _hit = false;
        _time = 0f;
        _spin = 0;
        Ball.Instance.Stop(true);
        Ball.Instance.SetReplayPosition(_shot.BallFrames[0].ToUEVector3());
        Transform cameraTransform = ManagerSingleton<CameraController>.Instance.transform;
        cameraTransform.position = _shot.InitialCamera.Position;
        cameraTransform.rotation = _shot.InitialCamera.Rotation;
        foreach (PowerUpType fx in _shot.FXFrames)
        {
            ManagerSingleton<PowerUpManager>.Instance.ActivatePowerUpEffect(fx, true);
        }
        ManagerSingleton<HUDController>.Instance.ActivateSkipButton(true);
        ManagerSingleton<HUDController>.Instance.ShowSkipButton(true);
        ManagerSingleton<Golfer>.Instance.PlayAnim(_shot.animState, Golfer.AnimSubState.None, OnHit, null);
    }

    private void OnHit()
    {
        _hit = true;
    }

    public override void Execute()
    {
    }

    public override void FixedExecute()
    {
        // A skipped shot stops where it is.
        if (!_hit || _shot != SM.ControlledObject.CurrentShotReplay)
        {
            return;
        }
        _time += Time.fixedDeltaTime;
        int frame = Mathf.Min((int)(_time / _shot.DeltaTime), _shot.BallFrames.Count - 1);
        for (; _spin < _shot.SpinFrames.Count && _shot.SpinFrames[_spin].Frame <= frame; _spin++)
        {
            Ball.Instance.SetReplaySpin(_shot.SpinFrames[_spin]);
        }
        Ball.Instance.SetReplayPosition(_shot.BallFrames[frame].ToUEVector3());
        if (frame == _shot.BallFrames.Count - 1)
        {
            Ball.Instance.Stop(true);
            SM.ControlledObject.NextShotReplay();
            if (SM.ControlledObject.Replay)
            {
                SM.ControlledObject.FadeOutComplete();
            }
        }
    }

    public override void LateExecute()
    {
    }

    public override void Out()
    {
    }
}
