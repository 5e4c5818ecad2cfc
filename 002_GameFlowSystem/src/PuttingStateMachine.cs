/// <summary>
/// Runs the putt's states.
/// </summary>
public class PuttingStateMachine : StateMachine<PuttingStateMachine, PuttingManager, PuttingStateMachine.States>
{
    /// <summary>
    /// State.GetId parses each state class's name against these values, so a class must be named
    /// exactly as its value.
    /// </summary>
    public enum States
    {
        StatePuttWait,
        StatePuttWaitForInput,
        StatePuttPull,
        StatePuttWaitForCancel,
        StatePuttAim,
        StatePuttShooting,
        StatePuttDone
    }

    /// <summary>
    /// The PuttingManager these states drive.
    /// </summary>
    public PuttingManager ControlledObject;
}
