using System;
using UnityEngine;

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

    public void ChangeState(States state)
    {
        throw new NotImplementedException();
    }
}
