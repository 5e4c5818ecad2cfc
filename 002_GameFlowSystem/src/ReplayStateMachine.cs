/// <summary>
/// Runs the ReplayManager's states, components beside it named after States; it starts idle.
/// </summary>
public class ReplayStateMachine : StateMachine<ReplayStateMachine, ReplayManager, ReplayStateMachine.States>
{
    public enum States
    {
        StateReplayIdle,
        StateReplayRecording,
        StateReplayDrive,
        StateReplayPutt
    }

    public ReplayManager ControlledObject { get; private set; }

    protected override void Awake()
    {
        ControlledObject = GetComponent<ReplayManager>();
        base.Awake();
        ChangeState(States.StateReplayIdle);
    }
}
