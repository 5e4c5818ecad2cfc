using System;
using UnityEngine;

/// <summary>
/// The camera's settings saved at start, put back on restart.
/// </summary>
public class CameraSetting
{
    public void Save(Camera camera)
    {
        throw new NotImplementedException();
    }

    public void Restore(Camera camera)
    {
        throw new NotImplementedException();
    }
}
