using UnityEngine;

public class GolfTarget : BaseTarget<GolfTarget>
{
    public ParticleSystem PowerShotParticles;

    public TerrainManager.GroundType TargetGroundType { get; private set; }
}
