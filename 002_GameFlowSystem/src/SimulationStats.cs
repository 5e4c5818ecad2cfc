using System;
using UnityEngine;

/// <summary>
/// Figures of the hole being played: distance to the hole, end position, sink, mulligan and
/// power-ups used.
/// </summary>
public class SimulationStats : ManagerSingleton<SimulationStats>
{
    public float DistanceToHoleThisShot { get; private set; }

    public Vector3 EndPositionThisShot { get; set; }

    public bool BallIsSunk { get; set; }

    public bool MulliganApplied { get; set; }

    public bool Reload { get; set; }

    public void UpdateDesiredTargetDistanceThisShot()
    {
        throw new NotImplementedException();
    }

    public void UpdateToHoleInfoThisShot()
    {
        throw new NotImplementedException();
    }

    public void ResetEndPositionThisShot()
    {
        throw new NotImplementedException();
    }

    public void UpdatePowerUpUsed(PowerUpType powerUpType)
    {
        throw new NotImplementedException();
    }

    public string GetPowerUpUsedStr()
    {
        throw new NotImplementedException();
    }
}
