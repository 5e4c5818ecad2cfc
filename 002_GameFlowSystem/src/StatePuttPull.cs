using UnityEngine;

/// <summary>
/// Pull step of a putt: dragging back from the press sets the force and the direction. A release aims
/// the pulled putt (or, with no pull, waits for input again); dragging past the press point goes to
/// the cancel state.
/// </summary>
public class StatePuttPull : State<PuttingStateMachine, PuttingManager, PuttingStateMachine.States>
{
    public override void Init()
    {
    }

    public override void In()
    {
        FtueManager.Instance.OnPuttPull();
    }

    public override void Execute()
    {
        InputController input = UnityService<InputController>.Instance;
        if (input.IsPressing && input.PressPosition.y > input.PressStartPosition.y)
        {
            SM.ChangeState(PuttingStateMachine.States.StatePuttWaitForCancel);
            return;
        }

        // On release PressPosition still holds where the press was let go.
        SM.ControlledObject.SetPull(input.PressStartPosition - input.PressPosition);
        if (!input.IsPressing)
        {
            SM.ChangeState(SM.ControlledObject.DesiredForce > 0f ? PuttingStateMachine.States.StatePuttAim : PuttingStateMachine.States.StatePuttWaitForInput);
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
    }
}
