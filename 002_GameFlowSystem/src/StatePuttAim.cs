/*
 * Runs the aiming step of putting. Entering opens the aim control and subscribes to its hit and
 * miss events. A hit scales the desired putt force by the aimed power and moves on to shooting,
 * while a miss returns to waiting for input. Leaving closes the aim control and flag feedback and
 * removes both handlers.
 */
using UnityEngine;

public class StatePuttAim : State<PuttingStateMachine, PuttingManager, PuttingStateMachine.States>
{
    /// <summary>
    /// Misses since the last entry; a nonzero count turns on tap feedback at the next In and is
    /// then reset.
    /// </summary>
    private int _missCount;

    public override void Init()
    {
    }

    public override void In()
    {
        ManagerSingleton<BallAimCtrl>.Instance.Open();
        ManagerSingleton<BallAimCtrl>.Instance.SetRotateBall(false);
        if (_missCount > 0)
        {
            _missCount = 0;
            ManagerSingleton<BallAimCtrl>.Instance.SetDisplayTapFeedback(true);
        }
        else
        {
            ManagerSingleton<BallAimCtrl>.Instance.SetDisplayTapFeedback(false);
        }

        // Out removes these handlers, so each entry leaves one subscription at a time.
        ManagerSingleton<BallAimCtrl>.Instance.OnBallHitEvent += OnAimHit;
        ManagerSingleton<BallAimCtrl>.Instance.OnBallMissedEvent += OnAimMiss;
    }

    public override void Execute()
    {
    }

    public override void FixedExecute()
    {
    }

    public override void LateExecute()
    {
    }

    public override void Out()
    {
        ManagerSingleton<BallAimCtrl>.Instance.Close();
        ManagerSingleton<BallAimCtrl>.Instance.SetRotateBall(true);
        ManagerSingleton<BallAimCtrl>.Instance.OnBallHitEvent -= OnAimHit;
        ManagerSingleton<BallAimCtrl>.Instance.OnBallMissedEvent -= OnAimMiss;
        ManagerSingleton<FlagFeedback>.Instance.Close();
    }

    public void OnAimHit(float power, Vector3 direction)
    {
        ManagerSingleton<HUDController>.Instance.Hide();
        ManagerSingleton<SimulationStats>.Instance.UpdateDesiredTargetDistanceThisShot();
        // Scales in place, so DesiredForce 10 with power 0.8 becomes 8.
        SM.ControlledObject.DesiredForce *= power;
        SM.ControlledObject.DesiredForceRatio *= power;
        SM.ChangeState(PuttingStateMachine.States.StatePuttShooting);
    }

    public void OnAimMiss()
    {
        _missCount++;
        SM.ChangeState(PuttingStateMachine.States.StatePuttWaitForInput);
    }
}
