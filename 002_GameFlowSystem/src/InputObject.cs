using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// An on-screen object that receives input, with the inputs assigned to it.
/// </summary>
public class InputObject : MonoBehaviour
{
    public class InputState
    {
        public bool JustPressed;
    }

    public class AssignedInputInfo
    {
        public InputState Input;
    }

    public List<AssignedInputInfo> AssignedInput = new List<AssignedInputInfo>();

    public bool HasInput
    {
        get { return AssignedInput.Count > 0; }
    }
}
