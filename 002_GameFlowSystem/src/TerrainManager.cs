using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Classifies the ground under and ahead of the ball and dispatches each ground type's events to
/// the handlers registered for it.
/// </summary>
public class TerrainManager : ManagerSingleton<TerrainManager>
{
    public enum GroundType
    {
        Unknown,
        Fairway,
        Fringe,
        Green,
        LightRough,
        Rough,
        HeavyRough,
        Bunker,
        Water,
        OutOfBound
    }

    public enum GroundDetail
    {
        None
    }

    public delegate void OnReadyHandler();

    public delegate void OnEnterHandler(float distanceToGround);

    public delegate void OnEffectHandler(Vector3 effectPos);

    public delegate void OnStayHandler(float distanceToGround);

    public delegate void OnTouchHandler();

    public delegate void OnExitHandler();

    public static event OnReadyHandler OnReady;

    /// <summary>
    /// The grounds are cast from this height above the ball, so one it has sunk under is found too.
    /// </summary>
    private const float kProbeHeight = 100f;

    private const float kForwardDistance = 1f;

    /// <summary>
    /// The ball touches the ground when its centre is at most its radius and this above it.
    /// </summary>
    private const float kContactTolerance = 0.005f;

    private const int kGroundMask = 1 << GameConst.kFloorLayer;

    private Dictionary<GroundType, GroundData> _groundData = new Dictionary<GroundType, GroundData>();

    private CurrentGroundInfo _currentGround = new CurrentGroundInfo();

    private BallPhysics _ball;

    private bool _ready;

    public CurrentGroundInfo CurrentGround
    {
        get { return _currentGround; }
    }

    private GroundData GetGroundData(GroundType groundType)
    {
        GroundData data;
        if (!_groundData.TryGetValue(groundType, out data))
        {
            data = new GroundData();
            _groundData.Add(groundType, data);
        }
        return data;
    }

    public void RegisterOnEnter(GroundType groundType, OnEnterHandler handler)
    {
        GetGroundData(groundType).OnEnter += handler;
    }

    public void UnregisterOnEnter(GroundType groundType, OnEnterHandler handler)
    {
        GetGroundData(groundType).OnEnter -= handler;
    }

    public void RegisterOnEffect(GroundType groundType, OnEffectHandler handler)
    {
        GetGroundData(groundType).OnEffect += handler;
    }

    public void UnregisterOnEffect(GroundType groundType, OnEffectHandler handler)
    {
        GetGroundData(groundType).OnEffect -= handler;
    }

    public void RegisterOnStay(GroundType groundType, OnStayHandler handler)
    {
        GetGroundData(groundType).OnStay += handler;
    }

    public void UnregisterOnStay(GroundType groundType, OnStayHandler handler)
    {
        GetGroundData(groundType).OnStay -= handler;
    }

    public void RegisterOnTouch(GroundType groundType, OnTouchHandler handler)
    {
        GetGroundData(groundType).OnTouch += handler;
    }

    public void RegisterOnExit(GroundType groundType, OnExitHandler handler)
    {
        GetGroundData(groundType).OnExit += handler;
    }

    public void UnregisterOnExit(GroundType groundType, OnExitHandler handler)
    {
        GetGroundData(groundType).OnExit -= handler;
    }

    public bool IsCurrentGround(GroundType groundType)
    {
        return _currentGround.type == groundType;
    }

    private void Update()
    {
        // Ready once every object of the scene has started, so their OnReady handlers are in.
        if (!_ready)
        {
            _ready = true;
            if (OnReady != null)
            {
                OnReady();
            }
        }
    }

    /// <summary>
    /// A ground collider's type is its tag, e.g. "Fairway"; another tag is Unknown.
    /// </summary>
    public GroundType GetGroundType(Collider groundCollider)
    {
        GroundType groundType;
        return Enum.TryParse(groundCollider.tag, out groundType) && Enum.IsDefined(typeof(GroundType), groundType) ? groundType : GroundType.Unknown;
    }

    /// <summary>
    /// The first ground met going from from by move, and radius beyond (a ball's centre stays its
    /// radius away from the ground).
    /// </summary>
    public bool CastGround(Vector3 from, Vector3 move, float radius, out RaycastHit hit, out GroundType groundType)
    {
        groundType = GroundType.Unknown;
        if (move.sqrMagnitude == 0f || !Physics.Raycast(from, move, out hit, move.magnitude + radius, kGroundMask))
        {
            hit = new RaycastHit();
            return false;
        }
        groundType = GetGroundType(hit.collider);
        return true;
    }

    /// <summary>
    /// Finds the ground under and ahead of the ball. The ground type it flies or rolls over sends
    /// OnExit to the one it leaves and OnEnter to the new one, or OnStay, with its height above it.
    /// </summary>
    public void UpdateCurrentGround(BallPhysics ball)
    {
        GroundType before = _currentGround.type;
        float distanceToGround = Classify(ball, ball.RawPosition, ball.Velocity);
        if (_currentGround.type != before)
        {
            GetGroundData(before).ExecuteOnExit();
            GetGroundData(_currentGround.type).ExecuteOnEnter(distanceToGround);
        }
        else
        {
            GetGroundData(_currentGround.type).ExecuteOnStay(distanceToGround);
        }
    }

    /// <summary>
    /// Called when the ball touches a ground: counts it, and the first touch of a shot plays that
    /// ground's effect where it touched.
    /// </summary>
    public void TouchGround(GroundType groundType, Vector3 contactPos)
    {
        GroundData data = GetGroundData(groundType);
        data.TouchCount++;
        _currentGround.touchCountThisShot++;
        data.ExecuteOnTouch();
        if (!data.IsEffectPlayed)
        {
            data.ExecuteOnEffect(contactPos);
        }
    }

    public void SetActiveCurrentGround(BallPhysics ball)
    {
        _ball = ball;
        Classify(ball, ball.CachedTransform.position, Vector3.zero);
    }

    public void ForceUpdateCurrentGround(BallPhysics ball, Vector3 position)
    {
        Classify(ball, position, Vector3.zero);
    }

    /// <summary>
    /// A point on the surface of a ground of that type, above its collider's centre.
    /// </summary>
    public bool FindPositionByGroundType(GroundType groundType, out Vector3 position)
    {
        foreach (Collider groundCollider in FindObjectsOfType<Collider>())
        {
            RaycastHit hit;
            if (groundCollider.gameObject.layer == GameConst.kFloorLayer && GetGroundType(groundCollider) == groundType
                && Physics.Raycast(groundCollider.transform.position + Vector3.up * kProbeHeight, Vector3.down, out hit, 2f * kProbeHeight, kGroundMask)
                && hit.collider == groundCollider)
            {
                position = hit.point;
                return true;
            }
        }
        position = Vector3.zero;
        return false;
    }

    /// <summary>
    /// A new shot: no touch and no effect played yet, and the ground under the ball found again.
    /// </summary>
    public void PrepareForNextShot()
    {
        foreach (GroundData data in _groundData.Values)
        {
            data.Reset();
        }
        _currentGround.Reset();
        if (_ball != null)
        {
            Classify(_ball, _ball.RawPosition, Vector3.zero);
        }
    }

    /// <summary>
    /// Fills CurrentGround from the ground straight under position and the ground a metre ahead
    /// along the velocity; returns the height above the ground under it.
    /// </summary>
    private float Classify(BallPhysics ball, Vector3 position, Vector3 velocity)
    {
        CurrentGroundInfo ground = _currentGround;
        RaycastHit hit;
        float distanceToGround = 0f;
        if (Physics.Raycast(position + Vector3.up * kProbeHeight, Vector3.down, out hit, Mathf.Infinity, kGroundMask))
        {
            distanceToGround = position.y - hit.point.y;
            ground.hit = hit;
            ground.type = GetGroundType(hit.collider);
            ground.layer = hit.collider.gameObject.layer;
            ground.setting = hit.collider.GetComponent<GroundSetting>();
            ground.contactPos = hit.point;
            ground.contactNormal = hit.normal;
            ground.localPos = hit.collider.transform.InverseTransformPoint(hit.point);
            ground.floorAngle = Vector3.Angle(hit.normal, Vector3.up);
            ground.colliding = distanceToGround <= ball.Radius + kContactTolerance;
            ground.belowTerrain = distanceToGround < 0f;
            ground.outsideTerrain = false;
            ground.continuouslyFallOutsideCount = 0;
        }
        else
        {
            ground.type = GroundType.Unknown;
            ground.setting = null;
            ground.colliding = false;
            ground.outsideTerrain = true;
            ground.continuouslyFallOutsideCount++;
        }

        Vector3 ahead = new Vector3(velocity.x, 0f, velocity.z);
        ground.forwardColliding = ahead.sqrMagnitude > 0f
            && Physics.Raycast(position + ahead.normalized * kForwardDistance + Vector3.up * kProbeHeight, Vector3.down, out hit, Mathf.Infinity, kGroundMask);
        if (ground.forwardColliding)
        {
            ground.forwardHit = hit;
            ground.forwardType = GetGroundType(hit.collider);
            ground.forwardSetting = hit.collider.GetComponent<GroundSetting>();
            ground.forwardContactPos = hit.point;
            ground.forwardContactNormal = hit.normal;
        }
        else
        {
            ground.forwardType = GroundType.Unknown;
            ground.forwardSetting = null;
        }
        return distanceToGround;
    }
}
