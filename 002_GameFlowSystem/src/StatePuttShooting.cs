/*
 * Putting state that launches the putt. On entry it hides the HUD, refreshes the ball's ground and
 * starts the putt-in animation. The hit itself happens in the animation callback
 * OnPuttAnimHitBall, which applies the putt, schedules a camera cut after CameraCutTimeDelay and
 * moves to StatePuttDone.
 */
using UnityEngine;

public class StatePuttShooting : State<PuttingStateMachine, PuttingManager, PuttingStateMachine.States>
{
    public StatePuttShooting()
    {
    }

    public override void Init()
    {
    }

    public override void In()
    {
        ManagerSingleton<HUDController>.Instance.ShowTraveledDistance(true);
        ManagerSingleton<HUDController>.Instance.Hide();
        TerrainManager.Instance.ForceUpdateCurrentGround(Ball.Instance, Ball.Instance.RawPosition);
        ManagerSingleton<Golfer>.Instance.PlayAnim(Golfer.AnimState.PuttIn, Golfer.AnimSubState.PuttInLaunch, new BaseAnimState.OnAnimHandler(OnPuttAnimHitBall), null);
        FtueManager.Instance.OnPuttShooting();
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
    }

    protected void OnPuttAnimHitBall()
    {
        // Within 1 unit of the hole the force is raised to at least 0.5. For example, 0.2 becomes
        // 0.5, while 0.8 stays 0.8.
        if (ManagerSingleton<SimulationStats>.Instance.DistanceToHoleThisShot <= 1f)
        {
            SM.ControlledObject.DesiredForce = Mathf.Max(0.5f, SM.ControlledObject.DesiredForce);
        }
        ManagerSingleton<SimulationManager>.Instance.Putt(SM.ControlledObject.DesiredForward, SM.ControlledObject.DesiredForce);
        // Invoked by name, so renaming SwitchCamera breaks the cut.
        base.Invoke("SwitchCamera", SM.ControlledObject.CameraCutTimeDelay);
        SM.ChangeState(PuttingStateMachine.States.StatePuttDone);
    }

    protected void SwitchCamera()
    {
        // The cut is skipped if the ball has already stopped.
        if (Ball.Instance.IsMoving())
        {
            ManagerSingleton<CameraController>.Instance.ShottingView();
        }
    }
}
