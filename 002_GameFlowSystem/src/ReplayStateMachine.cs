using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Runs the ReplayManager's states, components beside it named after States; it starts idle.
/// </summary>
public class ReplayStateMachine : MonoBehaviour
{
    public enum States
    {
        StateReplayIdle,
        StateReplayRecording,
        StateReplayDrive,
        StateReplayPutt
    }

    private readonly Dictionary<int, State<ReplayStateMachine, ReplayManager, States>> _states = new Dictionary<int, State<ReplayStateMachine, ReplayManager, States>>();

    public ReplayManager ControlledObject { get; private set; }

    public State<ReplayStateMachine, ReplayManager, States> CurrentState { get; private set; }

    private void Awake()
    {
        ControlledObject = GetComponent<ReplayManager>();
        foreach (State<ReplayStateMachine, ReplayManager, States> state in GetComponents<State<ReplayStateMachine, ReplayManager, States>>())
        {
            state.SM = this;
            state.Init();
            _states[state.GetId()] = state;
        }
        ChangeState(States.StateReplayIdle);
    }

    public void ChangeState(States state)
    {
        if (CurrentState != null)
        {
            CurrentState.Out();
        }
        CurrentState = _states[(int)state];
        CurrentState.In();
    }

    private void Update()
    {
        CurrentState.Execute();
    }

    private void FixedUpdate()
    {
        CurrentState.FixedExecute();
    }

    private void LateUpdate()
    {
        CurrentState.LateExecute();
    }
}
