/*
 * Pass-through putting state: entry resets the PuttingManager and prepares it for the next shot,
 * and the first Execute moves on to StatePuttWaitForInput.
 */
using UnityEngine;

public class StatePuttWait : State<PuttingStateMachine, PuttingManager, PuttingStateMachine.States>
{
    public StatePuttWait()
    {
    }

    public override void Init()
    {
    }

    public override void In()
    {
        SM.ControlledObject.ResetForNextShot();
        SM.ControlledObject.PrepareForNextShot();
    }

    public override void Execute()
    {
        SM.ChangeState(PuttingStateMachine.States.StatePuttWaitForInput);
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
