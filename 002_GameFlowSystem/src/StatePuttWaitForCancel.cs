/*
 * Putting state entered while a pull may be cancelled: putting guides are hidden and cancel
 * feedback is shown, and Out hides the feedback again.
 */
using UnityEngine;

public class StatePuttWaitForCancel : State<PuttingStateMachine, PuttingManager, PuttingStateMachine.States>
{
    public StatePuttWaitForCancel()
    {
    }

    public override void Init()
    {
    }

    public override void In()
    {
        ManagerSingleton<SimulationManager>.Instance.DeactivatePuttingGuides();
        ManagerSingleton<HUDController>.Instance.ShowCancelShotFeedback(true);
    }

    public override void Execute()
    {
        // If the press's current y is below its start y, the aim targets reappear and the pull
        // resumes. If the press is released instead, the golfer returns to the setup pose and the
        // state returns to waiting for input.
        if (UnityService<InputController>.Instance.PressPosition.y < UnityService<InputController>.Instance.PressStartPosition.y)
        {
            ManagerSingleton<GridTarget>.Instance.Show();
            ManagerSingleton<HoleTarget>.Instance.Show();
            SM.ChangeState(PuttingStateMachine.States.StatePuttPull);
        }
        else if (!UnityService<InputController>.Instance.IsPressing)
        {
            ManagerSingleton<Golfer>.Instance.PlayAnim(Golfer.AnimState.PuttSetup, Golfer.AnimSubState.None, null, null);
            SM.ChangeState(PuttingStateMachine.States.StatePuttWaitForInput);
        }
    }

    public override void FixedExecute()
    {
    }

    public override void LateExecute()
    {
    }

    public override void Out()
    {
        ManagerSingleton<HUDController>.Instance.ShowCancelShotFeedback(false);
    }
}
