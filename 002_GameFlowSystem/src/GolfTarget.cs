/*
 * A target marker that, whenever it is moved, records the ground type found under its new position
 * before the base class places it.
 */
using UnityEngine;

public class GolfTarget : BaseTarget<GolfTarget>
{
    public ParticleSystem PowerShotParticles;

    public TerrainManager.GroundType TargetGroundType { get; private set; }

    /// <summary>
    /// Also takes the ground type under the new position.
    /// </summary>
    public override bool SetPosition(Vector3 pos)
    {
        RaycastHit hit;
        TerrainManager.GroundType groundType;
        // Casts down from kGroundSearch above the point to kGroundSearch below it.
        TerrainManager.Instance.CastGround(pos + Vector3.up * kGroundSearch, Vector3.down * (2f * kGroundSearch), 0f, out hit, out groundType);
        TargetGroundType = groundType;
        return base.SetPosition(pos);
    }
}
