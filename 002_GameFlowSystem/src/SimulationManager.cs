using System;
using UnityEngine;

/// <summary>
/// Runs the shots of a hole: drive and putt state machines, shot launch and putting guides.
/// </summary>
public class SimulationManager : ManagerSingleton<SimulationManager>
{
    public delegate void SimulationEventHandler();

    public static event SimulationEventHandler OnReady;

    public event SimulationEventHandler OnBeforeShot;

    public event SimulationEventHandler OnShotStarted;

    public bool DebugCamera;

    public bool DebugTerrain;

    public bool IsPutting()
    {
        throw new NotImplementedException();
    }

    public void Putt(Vector3 forward, float force)
    {
        throw new NotImplementedException();
    }

    public void ApplyMulligan()
    {
        throw new NotImplementedException();
    }

    public void DeactivatePuttingGuides()
    {
        throw new NotImplementedException();
    }

    public void EnableDriveAndPuttStateMachines(bool enable)
    {
        throw new NotImplementedException();
    }

    public void ResetForNextShot()
    {
        throw new NotImplementedException();
    }

    public void PrepareForNextShot()
    {
        throw new NotImplementedException();
    }
}
