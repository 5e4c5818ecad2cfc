using System;
using UnityEngine;

/// <summary>
/// Flight, bounce, roll and hole physics of the ball; Ball adds its look and sound on top.
/// </summary>
public class BallPhysics : MonoBehaviour
{
    public Transform BallMesh;

    public bool _putting;

    protected BallMovementState _movementState = BallMovementState.None;

    protected Vector2 _airSpin = Vector2.zero;

    protected bool _deepInGround;

    protected GolfProjectile _flightProjectile = new GolfProjectile();

    protected GolfProjectile _bounceProjectile = new GolfProjectile();

    private Transform _cachedTransform;

    private Renderer _cachedRenderer;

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
        throw new NotImplementedException();
    }

    protected virtual void OnDestroy()
    {
        throw new NotImplementedException();
    }

    public virtual void PrepareForNextShot(Vector3 startPos)
    {
        throw new NotImplementedException();
    }

    public virtual void Reset()
    {
        throw new NotImplementedException();
    }

    public virtual void Restart()
    {
        throw new NotImplementedException();
    }

    public virtual void Shot(Vector3 launchSpeed, Vector3 finalTargetPos, float spinX, float spinY, bool putting)
    {
        throw new NotImplementedException();
    }

    public void Stop(bool resetVelocity)
    {
        throw new NotImplementedException();
    }

    public bool IsMoving()
    {
        throw new NotImplementedException();
    }

    public void ResetFastForward()
    {
        throw new NotImplementedException();
    }

    public virtual bool SuperFastForward()
    {
        throw new NotImplementedException();
    }

    public virtual void ResetAirSpin()
    {
        _airSpin = Vector2.zero;
    }

    protected virtual void SetMovementState(BallMovementState state)
    {
        _movementState = state;
    }

    protected virtual bool ApplyVegetationPenalty()
    {
        throw new NotImplementedException();
    }

    protected virtual void OnEnterHole()
    {
        throw new NotImplementedException();
    }

    protected virtual void OnExitHole()
    {
        throw new NotImplementedException();
    }

    public virtual void OnTerrainCollisionEnter(RaycastHit hit, bool downwardColliding, TerrainManager.GroundType collisionGroundType)
    {
        throw new NotImplementedException();
    }

    public virtual void OnTerrainCollisionStay(RaycastHit hit, bool downwardColliding, TerrainManager.GroundType collisionGroundType)
    {
        throw new NotImplementedException();
    }

    protected virtual void OnAnyGroundEnter(TerrainManager.GroundType groundType)
    {
        throw new NotImplementedException();
    }

    protected virtual void OnAnyGroundTouch(TerrainManager.GroundType groundType)
    {
        throw new NotImplementedException();
    }

    protected virtual void OnBunkerTouch()
    {
        throw new NotImplementedException();
    }

    protected virtual void HandleCollision(RaycastHit hit, bool downwardColliding, BallMovementState goToState = BallMovementState.None)
    {
        throw new NotImplementedException();
    }
}
