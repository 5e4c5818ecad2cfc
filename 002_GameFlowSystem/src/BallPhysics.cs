using UnityEngine;

/// <summary>
/// Flight, bounce, roll and hole physics of the ball; Ball adds its look and sound on top.
/// The ball moves at the fixed step, its time scaled by the power-ups and fast-forward: a projectile
/// in the air, along the slope against the ground's friction when rolling. Each step is cast against
/// the ground colliders (TerrainManager); their GroundSetting gives the bounce, the friction and how
/// deep the ball sits. A slow ball over the cup falls in.
/// </summary>
public class BallPhysics : MonoBehaviour
{
    public Transform BallMesh;

    public float Radius = 0.02f;

    /// <summary>
    /// Sideways and vertical acceleration, in m/s², of one unit of side spin and top spin.
    /// </summary>
    public float SideSpinAcceleration = 2f;
    public float TopSpinAcceleration = 1f;

    /// <summary>
    /// How much one unit of top spin adds to (backspin takes from) the ground's forward bounce.
    /// </summary>
    public float SpinBounceEffect = 0.3f;

    /// <summary>
    /// A bounce leaving the ground slower than this turns into a roll.
    /// </summary>
    public float MinBounceSpeed = 1f;

    public float StopSpeed = 0.05f;

    public float FastForwardTimeScale = 4f;

    public float HoleRadius = 0.054f;
    public float HoleDepth = 0.1f;

    /// <summary>
    /// A ball over the cup at this speed or slower falls in; a faster one rolls over it.
    /// </summary>
    public float HoleCaptureSpeed = 1.5f;

    /// <summary>
    /// Trees: the first one a shot flies into keeps this share of the ball's speed.
    /// </summary>
    public LayerMask VegetationLayers;
    public float VegetationSpeedRatio = 0.3f;

    public bool _putting;

    protected BallMovementState _movementState = BallMovementState.None;

    protected Vector2 _airSpin = Vector2.zero;

    protected bool _deepInGround;

    protected GolfProjectile _flightProjectile = new GolfProjectile();

    protected GolfProjectile _bounceProjectile = new GolfProjectile();

    private Transform _cachedTransform;

    private Renderer _cachedRenderer;

    private Vector2 _spin;

    private Vector3 _shotWind;

    private Vector3 _startPosition;

    private Vector3 _stepFrom;

    private Vector3 _stepTo;

    private bool _vegetationPenaltyApplied;

    private TerrainManager.GroundType _contactType = TerrainManager.GroundType.Unknown;

    public Transform CachedTransform
    {
        get
        {
            if (_cachedTransform == null)
            {
                _cachedTransform = transform;
            }
            return _cachedTransform;
        }
    }

    public Renderer CachedRenderer
    {
        get
        {
            if (_cachedRenderer == null)
            {
                _cachedRenderer = renderer;
            }
            return _cachedRenderer;
        }
    }

    public Vector3 Velocity { get; protected set; }

    public float VelocityMagnitude
    {
        get { return Velocity.magnitude; }
    }

    /// <summary>
    /// The centre of the ball; the shown ball sits lower in deep or long grass.
    /// </summary>
    public Vector3 RawPosition { get; protected set; }

    public BallMovementState MovementState
    {
        get { return _movementState; }
    }

    public bool IsSuperFastForward { get; protected set; }

    public bool IsNormalSpeed
    {
        get { return !IsSuperFastForward; }
    }

    public bool IsDeepInGround
    {
        get { return _deepInGround; }
    }

    public bool IsEnterHole { get; protected set; }

    public bool IsInsideHole { get; protected set; }

    public bool HasFallInHole { get; protected set; }

    protected virtual void Start()
    {
        RawPosition = CachedTransform.position;
        _startPosition = RawPosition;
    }

    protected virtual void OnDestroy()
    {
    }

    private void FixedUpdate()
    {
        // A replay places the ball at its recorded frames.
        if (_movementState == BallMovementState.None || UnityService<TransientDataManager>.Instance.CurrentGameMode == TransientDataManager.GameMode.Replay)
        {
            return;
        }

        float deltaTime = Time.fixedDeltaTime * GetTimeScale();
        switch (_movementState)
        {
            case BallMovementState.Flight:
                Fly(_flightProjectile, deltaTime);
                break;
            case BallMovementState.Bounce:
                Fly(_bounceProjectile, deltaTime);
                break;
            case BallMovementState.FreeFall:
                Velocity += Vector3.down * (GameConst.kGravity * deltaTime);
                MoveThroughAir(RawPosition + Velocity * deltaTime);
                break;
            case BallMovementState.Roll:
                Roll(deltaTime);
                break;
        }

        UpdateHole();
    }

    private void LateUpdate()
    {
        // On the ground the shown ball sinks into the grass by its setting's ratio of the radius.
        CurrentGroundInfo ground = TerrainManager.Instance.CurrentGround;
        Vector3 position = RawPosition;
        if ((_movementState == BallMovementState.Roll || _movementState == BallMovementState.None)
            && ground.colliding && ground.setting != null)
        {
            float ratio = _deepInGround ? ground.setting.DeepAboveGroundRatio : ground.setting.AboveGroundRatio;
            position -= Vector3.up * (Radius * (1f - ratio));
        }
        CachedTransform.position = position;
    }

    private float GetTimeScale()
    {
        PowerUpManager powerUps = ManagerSingleton<PowerUpManager>.Instance;
        float scale = IsSuperFastForward ? FastForwardTimeScale : 1f;
        switch (_movementState)
        {
            case BallMovementState.Flight:
                return scale * powerUps.GetFlightTimeScaleMultiplier();
            case BallMovementState.Bounce:
                return scale * powerUps.GetBounceTimeScaleMultiplier();
            case BallMovementState.Roll:
                return scale * powerUps.GetRollingTimeScaleMultiplier();
            default:
                return scale * powerUps.GetFreeFallTimeScaleMultiplier();
        }
    }

    private void Fly(GolfProjectile projectile, float deltaTime)
    {
        projectile.UpdateLocationAndVelocity(deltaTime);
        Velocity = projectile.Velocity;
        MoveThroughAir(projectile.Position);
    }

    private void MoveThroughAir(Vector3 to)
    {
        _stepFrom = RawPosition;
        _stepTo = to;
        if (ApplyVegetationPenalty())
        {
            return;
        }

        RaycastHit hit;
        TerrainManager.GroundType groundType;
        Vector3 move = to - RawPosition;
        // Inside the cup the green's collider is not there to stop the ball.
        if (!IsInsideHole && TerrainManager.Instance.CastGround(RawPosition, move, Radius, out hit, out groundType))
        {
            RawPosition = hit.point + hit.normal * Radius;
            UpdateGround();
            OnTerrainCollisionEnter(hit, move.y < 0f, groundType);
        }
        else
        {
            RawPosition = to;
            UpdateGround();
        }
    }

    private void Roll(float deltaTime)
    {
        CurrentGroundInfo ground = TerrainManager.Instance.CurrentGround;
        Vector3 normal = ground.contactNormal == Vector3.zero ? Vector3.up : ground.contactNormal;
        float gravity = GameConst.kGravity * (ground.setting != null ? ground.setting.GravityMultiplier : 1f);
        Vector3 slope = Vector3.down * gravity - normal * Vector3.Dot(Vector3.down * gravity, normal);
        float friction = (ground.setting != null ? ground.setting.GetActualFriction() : 0f) * GameConst.kGravity;

        Vector3 velocity = Velocity + slope * deltaTime;
        float frictionLoss = friction * deltaTime;
        velocity = velocity.magnitude > frictionLoss ? velocity - velocity.normalized * frictionLoss : Vector3.zero;
        // At rest once slow on a slope the friction holds.
        if (velocity.magnitude <= StopSpeed && slope.magnitude <= friction)
        {
            Stop(true);
            return;
        }
        Velocity = velocity;

        // The ground is looked for around the next point, as far as the ball may climb or drop in a
        // step; without it the ball falls off the edge.
        Vector3 to = RawPosition + Velocity * deltaTime;
        float reach = Radius + Velocity.magnitude * deltaTime;
        RaycastHit hit;
        TerrainManager.GroundType groundType;
        if (!IsInsideHole && TerrainManager.Instance.CastGround(to + Vector3.up * reach, Vector3.down * (2f * reach), 0f, out hit, out groundType))
        {
            RawPosition = hit.point + hit.normal * Radius;
            UpdateGround();
            OnTerrainCollisionStay(hit, true, groundType);
        }
        else
        {
            RawPosition = to;
            UpdateGround();
            SetMovementState(BallMovementState.FreeFall);
        }
    }

    private void UpdateGround()
    {
        TerrainManager.GroundType before = TerrainManager.Instance.CurrentGround.type;
        TerrainManager.Instance.UpdateCurrentGround(this);
        if (TerrainManager.Instance.CurrentGround.type != before)
        {
            OnAnyGroundEnter(TerrainManager.Instance.CurrentGround.type);
        }
    }

    private void UpdateHole()
    {
        Hole hole = ManagerSingleton<Hole>.Instance;
        if (hole == null || HasFallInHole)
        {
            return;
        }

        Vector3 toBall = RawPosition - hole.CachedTransform.position;
        float height = toBall.y;
        toBall.y = 0f;
        if (IsInsideHole)
        {
            if (height <= Radius - HoleDepth)
            {
                HasFallInHole = true;
                RawPosition = hole.CachedTransform.position + Vector3.up * (Radius - HoleDepth);
                Stop(true);
            }
        }
        else if (toBall.magnitude < HoleRadius && height < Radius * 2f)
        {
            if (!IsEnterHole)
            {
                IsEnterHole = true;
                OnEnterHole();
            }
            if (VelocityMagnitude <= HoleCaptureSpeed && _movementState != BallMovementState.None)
            {
                IsInsideHole = true;
                Velocity = Vector3.zero;
                SetMovementState(BallMovementState.FreeFall);
            }
        }
        else if (IsEnterHole)
        {
            IsEnterHole = false;
            OnExitHole();
        }
    }

    /// <summary>
    /// Starts a projectile from the ball with a velocity in world space. The wind carries the flight
    /// only: pushing each bounce again would keep a ball hopping for ever in a strong wind.
    /// </summary>
    private void Launch(GolfProjectile projectile, Vector3 velocity, Vector2 spin)
    {
        Vector3 ground = new Vector3(velocity.x, 0f, velocity.z);
        projectile.RetrieveGameInfo(this);
        projectile.InitGolf(RawPosition, RawPosition + ground, new Vector3(0f, velocity.y, ground.magnitude), Time.time, projectile == _flightProjectile ? _shotWind : Vector3.zero, spin.x, spin.y);
    }

    private void ClearHole()
    {
        if (IsEnterHole)
        {
            IsEnterHole = false;
            OnExitHole();
        }
        IsInsideHole = false;
        HasFallInHole = false;
    }

    /// <summary>
    /// startPos is the point on the ground where the ball lies.
    /// </summary>
    public virtual void PrepareForNextShot(Vector3 startPos)
    {
        Stop(true);
        ResetFastForward();
        ClearHole();
        RawPosition = startPos + Vector3.up * Radius;
    }

    public virtual void Reset()
    {
        Stop(true);
        ResetFastForward();
        ResetAirSpin();
        ClearHole();
        _deepInGround = false;
        _putting = false;
    }

    /// <summary>
    /// Back to where the ball was placed when the hole began.
    /// </summary>
    public virtual void Restart()
    {
        Reset();
        RawPosition = _startPosition;
    }

    /// <summary>
    /// launchSpeed is in the frame facing finalTargetPos across the ground (z forward, y up). A putt
    /// rolls from the start; a shot flies, with the wind unless No Wind No Lie is on, and the golf
    /// target marks where it is aimed.
    /// </summary>
    public virtual void Shot(Vector3 launchSpeed, Vector3 finalTargetPos, float spinX, float spinY, bool putting)
    {
        _putting = putting;
        _spin = new Vector2(spinX, spinY);
        _deepInGround = false;
        _vegetationPenaltyApplied = false;
        _contactType = TerrainManager.Instance.CurrentGround.type;
        if (!putting)
        {
            ManagerSingleton<GolfTarget>.Instance.SetPosition(finalTargetPos);
        }
        _shotWind = ManagerSingleton<PowerUpManager>.Instance.IsPowerUpActivated(PowerUpType.NoWindNoLie) ? Vector3.zero : AmbianceManager.Instance.CurrentWind.Direction * AmbianceManager.Instance.CurrentWind.Force;
        ClearHole();
        PhysicsDebug.Clear();

        _flightProjectile.RetrieveGameInfo(this);
        _flightProjectile.InitGolf(RawPosition, finalTargetPos, launchSpeed, Time.time, _shotWind, spinX, spinY);
        Velocity = _flightProjectile.Velocity;
        SetMovementState(putting ? BallMovementState.Roll : BallMovementState.Flight);
    }

    public void SetReplayPosition(Vector3 position)
    {
        RawPosition = position;
    }

    public void Stop(bool resetVelocity)
    {
        if (resetVelocity)
        {
            Velocity = Vector3.zero;
        }
        SetMovementState(BallMovementState.None);
    }

    public bool IsMoving()
    {
        return _movementState != BallMovementState.None;
    }

    public void ResetFastForward()
    {
        IsSuperFastForward = false;
    }

    /// <summary>
    /// Speeds up a moving ball; false when it is at rest or already fast-forwarding.
    /// </summary>
    public virtual bool SuperFastForward()
    {
        if (!IsMoving() || IsSuperFastForward)
        {
            return false;
        }
        IsSuperFastForward = true;
        return true;
    }

    public virtual void ResetAirSpin()
    {
        _airSpin = Vector2.zero;
    }

    protected virtual void SetMovementState(BallMovementState state)
    {
        _movementState = state;
    }

    /// <summary>
    /// The first tree a shot flies into this step takes most of its speed and all its spin; the
    /// ball flies on from there.
    /// </summary>
    protected virtual bool ApplyVegetationPenalty()
    {
        RaycastHit hit;
        Vector3 move = _stepTo - _stepFrom;
        if (_vegetationPenaltyApplied || move.sqrMagnitude == 0f
            || !Physics.Raycast(_stepFrom, move, out hit, move.magnitude, VegetationLayers))
        {
            return false;
        }

        _vegetationPenaltyApplied = true;
        _spin = Vector2.zero;
        RawPosition = hit.point;
        Velocity *= VegetationSpeedRatio;
        Launch(_flightProjectile, Velocity, _spin);
        SetMovementState(BallMovementState.Flight);
        return true;
    }

    protected virtual void OnEnterHole()
    {
    }

    protected virtual void OnExitHole()
    {
    }

    /// <summary>
    /// A landing. A ball coming down at the ground's deep velocity or faster plugs: it lies deep and
    /// bounces no more.
    /// </summary>
    public virtual void OnTerrainCollisionEnter(RaycastHit hit, bool downwardColliding, TerrainManager.GroundType collisionGroundType)
    {
        GroundSetting setting = hit.collider.GetComponent<GroundSetting>();
        if (downwardColliding && !_deepInGround && setting != null && setting.DeepVelocity > 0f)
        {
            _deepInGround = -Velocity.y >= setting.DeepVelocity;
        }

        Touch(hit, collisionGroundType, true, downwardColliding);
    }

    /// <summary>
    /// The ball rolls on: it keeps to the ground's plane, and rolling onto another ground touches it.
    /// </summary>
    public virtual void OnTerrainCollisionStay(RaycastHit hit, bool downwardColliding, TerrainManager.GroundType collisionGroundType)
    {
        Velocity -= hit.normal * Vector3.Dot(Velocity, hit.normal);
        if (collisionGroundType != _contactType)
        {
            Touch(hit, collisionGroundType, false, downwardColliding);
        }
    }

    /// <summary>
    /// The ball's own hooks run first, so the bunker hook still sees the touch count before this
    /// touch, then the collision, then the ground's touch and effect handlers (a water effect stops the
    /// ball after its bounce).
    /// </summary>
    private void Touch(RaycastHit hit, TerrainManager.GroundType groundType, bool collide, bool downwardColliding)
    {
        _contactType = groundType;
        OnAnyGroundTouch(groundType);
        if (groundType == TerrainManager.GroundType.Bunker)
        {
            OnBunkerTouch();
        }
        if (collide)
        {
            HandleCollision(hit, downwardColliding);
        }
        TerrainManager.Instance.TouchGround(groundType, hit.point);
    }

    protected virtual void OnAnyGroundEnter(TerrainManager.GroundType groundType)
    {
    }

    protected virtual void OnAnyGroundTouch(TerrainManager.GroundType groundType)
    {
    }

    protected virtual void OnBunkerTouch()
    {
    }

    /// <summary>
    /// Bounces off the ground by its setting: the speed into the ground comes back by the upward
    /// bounciness, the speed along it by the forward one, more with top spin and less with backspin.
    /// A bounce too weak to leave the ground rolls on, a deep ball stays (or it goes to goToState).
    /// </summary>
    protected virtual void HandleCollision(RaycastHit hit, bool downwardColliding, BallMovementState goToState = BallMovementState.None)
    {
        GroundSetting setting = hit.collider.GetComponent<GroundSetting>();
        float upward;
        float forward;
        setting.CalculateActualBounciness(_putting, Velocity.y, out upward, out forward);
        forward = Mathf.Clamp01(forward * (1f + _spin.y * SpinBounceEffect));

        Vector3 into = hit.normal * Vector3.Dot(Velocity, hit.normal);
        Vector3 along = Velocity - into;
        Vector3 bounced = along * forward - into * upward;
        _spin *= 0.5f;

        if (goToState == BallMovementState.None)
        {
            bool leaves = downwardColliding && !_deepInGround && Vector3.Dot(bounced, hit.normal) >= MinBounceSpeed;
            goToState = leaves ? BallMovementState.Bounce : BallMovementState.Roll;
        }

        if (goToState == BallMovementState.Bounce)
        {
            Velocity = bounced;
            Launch(_bounceProjectile, Velocity, _spin);
        }
        else
        {
            Velocity = _deepInGround ? Vector3.zero : along * forward;
        }
        SetMovementState(goToState);
    }
}
