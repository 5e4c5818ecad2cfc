/// <summary>
/// Nothing recorded or played; once InitializeReplay flags a replay, the first shot starts, or the
/// replay stops at once when it holds no shot.
/// </summary>
public class StateReplayIdle : State<ReplayStateMachine, ReplayManager, ReplayStateMachine.States>
{
    public override void Init()
    {
    }

    public override void In()
    {
    }

    public override void Execute()
    {
        if (SM.ControlledObject.StartReplayFlag)
        {
            if (SM.ControlledObject.CurrentShotReplay == null)
            {
                SM.ControlledObject.StopReplay();
            }
            else
            {
                SM.ControlledObject.FadeOutComplete();
            }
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
