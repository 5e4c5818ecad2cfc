using System;
using UnityEngine;

public class ReplayStateMachine : MonoBehaviour
{
    public enum States
    {
        StateReplayIdle,
        StateReplayRecording,
        StateReplayDrive,
        StateReplayPutt
    }

    public State<ReplayStateMachine, ReplayManager, States> CurrentState { get; private set; }

    public void ChangeState(States state)
    {
        throw new NotImplementedException();
    }
}
