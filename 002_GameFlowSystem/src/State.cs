using System;
using UnityEngine;

/// <summary>
/// One state of a state machine TMachine driving TOwner; each state class is named after its
/// TStates value.
/// </summary>
public abstract class State<TMachine, TOwner, TStates> : MonoBehaviour
{
    public TMachine SM { get; set; }

    public abstract void Init();

    public abstract void In();

    public abstract void Execute();

    public abstract void FixedExecute();

    public abstract void LateExecute();

    public abstract void Out();

    public int GetId()
    {
        return Convert.ToInt32(Enum.Parse(typeof(TStates), GetType().Name));
    }
}
