using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Figures of the hole being played: distance to the hole, start and end positions, sink, mulligan
/// and power-ups used. Positions are where the ball lies on the ground; distances are across the
/// ground.
/// </summary>
public class SimulationStats : ManagerSingleton<SimulationStats>
{
    private List<PowerUpType> _powerUpsUsed = new List<PowerUpType>();

    public float DistanceToHoleThisShot { get; private set; }

    public float DesiredTargetDistanceThisShot { get; private set; }

    public Vector3 StartPositionThisShot { get; set; }

    public Vector3 EndPositionThisShot { get; set; }

    public bool BallIsSunk { get; set; }

    public bool MulliganApplied { get; set; }

    public bool Reload { get; set; }

    private static float GroundDistance(Vector3 from, Vector3 to)
    {
        return new Vector2(to.x - from.x, to.z - from.z).magnitude;
    }

    /// <summary>
    /// From the ball to the target it is aimed at: the putting target for a putt, else the shot's.
    /// </summary>
    public void UpdateDesiredTargetDistanceThisShot()
    {
        Transform target = ManagerSingleton<SimulationManager>.Instance.IsPutting()
            ? ManagerSingleton<PuttingTarget>.Instance.CachedTransform
            : ManagerSingleton<GolfTarget>.Instance.CachedTransform;
        DesiredTargetDistanceThisShot = GroundDistance(Ball.Instance.RawPosition, target.position);
    }

    public void UpdateToHoleInfoThisShot()
    {
        DistanceToHoleThisShot = GroundDistance(EndPositionThisShot, ManagerSingleton<Hole>.Instance.CachedTransform.position);
    }

    public void ResetEndPositionThisShot()
    {
        EndPositionThisShot = StartPositionThisShot;
    }

    public void UpdatePowerUpUsed(PowerUpType powerUpType)
    {
        if (!_powerUpsUsed.Contains(powerUpType))
        {
            _powerUpsUsed.Add(powerUpType);
        }
    }

    /// <summary>
    /// The power-ups used on this hole, e.g. "PowerShot, Mulligan", or "None".
    /// </summary>
    public string GetPowerUpUsedStr()
    {
        return _powerUpsUsed.Count > 0 ? string.Join(", ", _powerUpsUsed.ConvertAll(p => p.ToString()).ToArray()) : PowerUpType.None.ToString();
    }
}
