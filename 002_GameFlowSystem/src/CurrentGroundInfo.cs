/*
 * A mutable record of what a body is touching: the ground below it (layer, type, contact point and
 * normal, local position, floor angle, settings), the ground ahead (the forward fields), the
 * hole-trigger flags and the terrain-boundary flags. Reset returns every field to its declared
 * initial value, except the two RaycastHit fields.
 */
using UnityEngine;

public class CurrentGroundInfo
{
    /// <summary>
    /// Starts on the floor layer rather than zero, and Reset restores the same layer.
    /// </summary>
    public int layer = GameConst.kFloorLayer;
    public TerrainManager.GroundType type = TerrainManager.GroundType.Unknown;
    public RaycastHit hit;
    public bool colliding = false;
    public Vector3 contactPos = Vector3.zero;
    public Vector3 contactNormal = Vector3.zero;
    public Vector3 localPos = Vector3.zero;
    public float floorAngle = 0.0f;
    public GroundSetting setting = null;

    public RaycastHit forwardHit;
    public TerrainManager.GroundType forwardType = TerrainManager.GroundType.Unknown;
    public bool forwardColliding = false;
    public Vector3 forwardContactPos = Vector3.zero;
    public Vector3 forwardContactNormal = Vector3.zero;
    public GroundSetting forwardSetting = null;
    /// <summary>
    /// A counter with no reason to rise beyond what callers add; Reset sets it back to zero.
    /// </summary>
    public int touchCountThisShot = 0;
    public GroundProperty property = null;

    public bool insideHoleEntryTrigger = false;
    public bool insideHoleInteriorTrigger = false;
    
    public bool outsideTerrain = false;
    public bool belowTerrain = false;
    public int continuouslyFallOutsideCount = 0;

    /// <summary>
    /// hit and forwardHit are not cleared here, so they keep the last raycast result until
    /// something assigns them; read them only when colliding or forwardColliding is true.
    /// </summary>
    public void Reset()
    {
        layer = GameConst.kFloorLayer;
        type = TerrainManager.GroundType.Unknown;

        colliding = false;
        contactPos = Vector3.zero;
        contactNormal = Vector3.zero;
        localPos = Vector3.zero;
        floorAngle = 0.0f;
        setting = null;

        forwardType = TerrainManager.GroundType.Unknown;
        forwardColliding = false;
        forwardContactPos = Vector3.zero;
        forwardContactNormal = Vector3.zero;
        forwardSetting = null;
        touchCountThisShot = 0;

        property = null;
        insideHoleEntryTrigger = false;
        insideHoleInteriorTrigger = false;
        
        outsideTerrain = false;
        belowTerrain = false;
        continuouslyFallOutsideCount = 0;
    }
}
