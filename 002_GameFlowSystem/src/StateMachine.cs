/*
 * Collects the State components on its GameObject at Awake, indexed by id, and forwards Update,
 * FixedUpdate and LateUpdate to the current one. No state runs until the first ChangeState, which
 * calls Out on the old state before In on the new one.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Runs the State components beside it, passing each frame to the current one.
/// </summary>
public abstract class StateMachine<TMachine, TOwner, TStates> : MonoBehaviour where TMachine : StateMachine<TMachine, TOwner, TStates>
{
    private readonly Dictionary<int, State<TMachine, TOwner, TStates>> _states = new Dictionary<int, State<TMachine, TOwner, TStates>>();

    public State<TMachine, TOwner, TStates> CurrentState { get; private set; }

    protected virtual void Awake()
    {
        foreach (State<TMachine, TOwner, TStates> state in GetComponents<State<TMachine, TOwner, TStates>>())
        {
            state.SM = (TMachine)this;
            state.Init();
            // A later component with the same id replaces an earlier one.
            _states[state.GetId()] = state;
        }
    }

    public void ChangeState(TStates state)
    {
        if (CurrentState != null)
        {
            CurrentState.Out();
        }
        // The enum value converts to the int that a state's GetId returns; a value with no
        // registered state throws here.
        CurrentState = _states[Convert.ToInt32(state)];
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
