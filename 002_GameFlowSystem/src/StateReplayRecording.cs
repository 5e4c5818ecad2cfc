/// <summary>
/// The shot is flying: each fixed step keeps a ball frame, and the shot is stored once the ball rests.
/// </summary>
public class StateReplayRecording : State<ReplayStateMachine, ReplayManager, ReplayStateMachine.States>
{
    public override void Init()
    {
    }

    public override void In()
    {
    }

    public override void Execute()
    {
        if (!Ball.Instance.IsMoving())
        {
            SM.ControlledObject.RecordBallFrame();
            SM.ControlledObject.StopRecording();
        }
    }

    public override void FixedExecute()
    {
        SM.ControlledObject.RecordBallFrame();
    }

    public override void LateExecute()
    {
    }

    public override void Out()
    {
    }
}
