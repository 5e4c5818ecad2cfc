using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Runs the putt's states, the State components beside it, passing each frame to the current one.
/// </summary>
public class PuttingStateMachine : MonoBehaviour
{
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

    public PuttingManager ControlledObject;

    private readonly Dictionary<States, State<PuttingStateMachine, PuttingManager, States>> _states = new Dictionary<States, State<PuttingStateMachine, PuttingManager, States>>();

    public State<PuttingStateMachine, PuttingManager, States> CurrentState { get; private set; }

    private void Awake()
    {
        foreach (State<PuttingStateMachine, PuttingManager, States> state in GetComponents<State<PuttingStateMachine, PuttingManager, States>>())
        {
            state.SM = this;
            state.Init();
            _states[(States)state.GetId()] = state;
        }
    }

    public void ChangeState(States state)
    {
        if (CurrentState != null)
        {
            CurrentState.Out();
        }
        CurrentState = _states[state];
        CurrentState.In();
    }

    private void Update()
    {
        if (CurrentState != null)
        {
            CurrentState.Execute();
        }
    }

    private void FixedUpdate()
    {
        if (CurrentState != null)
        {
            CurrentState.FixedExecute();
        }
    }

    private void LateUpdate()
    {
        if (CurrentState != null)
        {
            CurrentState.LateExecute();
        }
    }
}
