using UnityEngine;

/// <summary>
/// Simulates one flight or bounce of the ball from its launch position and speed: gravity, wind, and
/// the spin that curves it sideways (spinX, positive to the right) and lifts it (spinY, backspin
/// negative) or drops it (topspin positive).
/// </summary>
public class GolfProjectile
{
    /// <summary>
    /// Turn rate of the ball per m/s of launch speed, before spin adds to it.
    /// </summary>
    private const float kRotationPerSpeed = 0.1f;

    private bool _allSpinsEnabled = true;
    private Club _club;
    private float _sideSpinAcceleration;
    private float _topSpinAcceleration;
    private Vector3 _wind;
    private Vector2 _spin;
    private Vector3 _rotateAxis;
    private float _rotateAngularVelocity;

    public Vector3 InitialPosition { get; private set; }

    public Vector3 Position { get; private set; }

    public Vector3 Velocity { get; private set; }

    public bool ApexReached { get; private set; }

    public void EnableAllSpins(bool enable)
    {
        _allSpinsEnabled = enable;
    }

    public void SetGolfClub(Club club)
    {
        _club = club;
    }

    /// <summary>
    /// Takes the ball's spin effects, so a predicted arc flies as the ball would.
    /// </summary>
    public void RetrieveGameInfo(BallPhysics ball)
    {
        _sideSpinAcceleration = ball.SideSpinAcceleration;
        _topSpinAcceleration = ball.TopSpinAcceleration;
    }

    /// <summary>
    /// launchSpeed is in the frame facing the target across the ground (z forward, y up). The wind
    /// is the acceleration it gives the ball.
    /// </summary>
    public void InitGolf(Vector3 initialPos, Vector3 targetPos, Vector3 launchSpeed, float startTime, Vector3 wind, float spinX, float spinY)
    {
        Vector3 direction = targetPos - initialPos;
        direction.y = 0f;
        Quaternion facing = direction.sqrMagnitude > 0f ? Quaternion.LookRotation(direction) : Quaternion.identity;

        InitialPosition = initialPos;
        Position = initialPos;
        Velocity = facing * launchSpeed;
        ApexReached = false;
        _wind = wind;
        _spin = _allSpinsEnabled ? new Vector2(spinX, spinY) : Vector2.zero;

        // The ball turns forward about the axis across its path, backward with backspin, and the
        // side spin tilts that axis toward the vertical.
        Vector3 across = facing * Vector3.right;
        _rotateAxis = (across * (_spin.y < 0f ? -1f : 1f) + Vector3.up * _spin.x).normalized;
        _rotateAngularVelocity = launchSpeed.magnitude * kRotationPerSpeed * (1f + _spin.magnitude);
    }

    /// <summary>
    /// One step: the acceleration is held over the step, so a flight without spin is exact whatever
    /// the step.
    /// </summary>
    public void UpdateLocationAndVelocity(float deltaTime)
    {
        Vector3 acceleration = Vector3.down * GameConst.kGravity + _wind;
        Vector3 ground = new Vector3(Velocity.x, 0f, Velocity.z);
        if (ground.sqrMagnitude > 0f)
        {
            Vector3 right = Vector3.Cross(Vector3.up, ground).normalized;
            acceleration += right * (_spin.x * _sideSpinAcceleration) - Vector3.up * (_spin.y * _topSpinAcceleration);
        }

        Position += Velocity * deltaTime + acceleration * (0.5f * deltaTime * deltaTime);
        Velocity += acceleration * deltaTime;

        if (Velocity.y <= 0f)
        {
            ApexReached = true;
        }
    }

    public float GetRotateAngularVelocity()
    {
        return _rotateAngularVelocity;
    }

    public Vector3 GetRotateAxis()
    {
        return _rotateAxis;
    }
}
