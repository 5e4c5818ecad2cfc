/*
 * Extends the ball's physics with its visuals, sounds and replay spin data. Awake registers the
 * single live instance and OnDestroy clears it. Start hooks the water callback into
 * TerrainManager, and OnDestroy unhooks it. Update runs every frame to spin the mesh, switch the
 * trails and turn the air spin ring. Shot and each collision record the current spin into
 * ReplayManager. In replay mode, SetReplaySpin feeds those records back, and RotateBallMesh reads
 * them in place of the live projectile.
 */
using UnityEngine;

public class Ball : BallPhysics {
    #region Public Fields

    public BallCurve Curve;

    public ParticleImpactFX BunkerFX;

    public ParticleImpactFX WaterFX;

    public ParticleImpactFX TreeFX;

    public ParticleImpactFX SwingGrassFX;

    public ParticleImpactFX SwingBunkerFX;

    public ParticleImpactFX PowerShotFX;

    public ParticleImpactFX AirSpinFX;

    public ParticleImpactFX MulliganFX;

    public ParticleImpactFX LuckyBallFX;

    public ParticleImpactFX HandBrakeFX;

    public ParticleImpactFX NoWindNoLieFX;

    public ParticleImpactFX TrailFlyingFX;

    public ParticleImpactFX TrailRollingFX;

    public RainbowTrailActivation RainbowTrailActivation;

    /// <summary>
    /// Shown only while air spin is non-zero. RotateAirSpinBallRing turns it to the spin direction,
    /// and DeactivateAllEffects and ResetAirSpin hide it.
    /// </summary>
    public Transform BallRing;

    /// <summary>
    /// Child mesh spun about its local X axis by the accumulated _ballRingRotation.
    /// </summary>
    public Transform BallRingMesh;

    /// <summary>
    /// May be left unassigned; ShowShadow checks for null before toggling it.
    /// </summary>
    public GameObject ShadowProjector;

    #endregion

    #region Private Fields

    /// <summary>
    /// Degrees added to every frame while air spin is active. It keeps growing and is never
    /// wrapped.
    /// </summary>
    private float _ballRingRotation;

    /// <summary>
    /// Last spin frame given by SetReplaySpin. It is used only in replay mode, and while null the
    /// live projectile spin is used instead.
    /// </summary>
    private ShotReplay.BallSpinFrameData _ballSpinReplayData;

    private static Ball _instance = null;

    private bool _shadowEnabled = true;

    /// <summary>
    /// Set by Shot and cleared on the first ground touch after it.
    /// </summary>
    private bool _firstHit = true;

    #endregion

    #region Properties

    /// <summary>
    /// The setter is public, so other code can replace or clear the instance that Awake assigned.
    /// </summary>
    public static Ball Instance {
        set { _instance = value; }
        get { return _instance; }
    }

    #endregion

    #region Unity Methods

    private void Awake() {
        _instance = this;

        TerrainManager.Instance.SetActiveCurrentGround(this);
    }

    protected override void Start() {
        base.Start();

        TerrainManager.Instance.RegisterOnEffect(TerrainManager.GroundType.Water, OnWaterEffect);
    }

    protected override void OnDestroy() {
        base.OnDestroy();

        if (TerrainManager.Instance != null)
        {
            TerrainManager.Instance.UnregisterOnEffect(TerrainManager.GroundType.Water, OnWaterEffect);
        }

        _instance = null;
    }

    protected void Update() {
        RotateBallMesh();
        ShowBallTrail();
        RotateAirSpinBallRing();
    }

    #endregion

    #region Private Methods

    /// <summary>
    /// Rotate the ball ring for visual indication of air spin application
    /// </summary>
    private void RotateAirSpinBallRing() {
        // The ring is only shown and updated here. With zero spin it is left as it was, so hiding
        // depends on DeactivateAllEffects or ResetAirSpin.
        if (_airSpin != Vector2.zero) {
            BallRing.gameObject.SetActive(true);
            float ringRotation = Mathf.Atan2(-Velocity.z, Velocity.x);
            // The yaw is the flight heading plus the spin direction, both measured with Z negated.
            // Example: velocity along +X and _airSpin (1,0) give 0 + 0 radians, so the ring yaw is
            // 0 - 180 = -180 degrees. _airSpin (0,1) gives -90 - 180 = -270 degrees.
            ringRotation += Mathf.Atan2(-_airSpin.y, _airSpin.x);
            BallRing.rotation = Quaternion.Euler(0, ringRotation * Mathf.Rad2Deg - 180, 0);

            // Visual - rotate the mesh around its local axis for spinning effect
            float ringRotationSpeed = _airSpin.magnitude;
            // The step is per frame and not scaled by Time.deltaTime. A spin magnitude of 2 adds 1
            // degree each frame.
            _ballRingRotation += ringRotationSpeed / 2;

            BallRingMesh.localRotation = Quaternion.Euler(_ballRingRotation, 0, 90f);
        }
    }

    private void RotateBallMesh() {
        switch (_movementState) {
            case BallMovementState.Flight: {
                    float angularSpeed;
                    Vector3 angularAxis;

                    // Replay data is used only when a spin frame has been supplied. Its angular
                    // velocity was already multiplied by 200 in RecordSpin, so only deltaTime is
                    // applied here.
                    if (UnityService<TransientDataManager>.Instance.CurrentGameMode == TransientDataManager.GameMode.Replay
                        && _ballSpinReplayData != null) {
                        angularSpeed = _ballSpinReplayData.AngularVelocity * Time.deltaTime;
                        angularAxis = _ballSpinReplayData.Axis.ToUEVector3();
                    }
                    else {
                        // The factor 200 must match the one in RecordSpin, or replays would spin
                        // at a different rate from live play.
                        angularSpeed = _flightProjectile.GetRotateAngularVelocity() * 200f * Time.deltaTime;
                        angularAxis = _flightProjectile.GetRotateAxis();
                    }

                    BallMesh.Rotate(angularAxis, angularSpeed, Space.World);
                }
                break;
            case BallMovementState.Bounce: {
                    float angularSpeed;
                    Vector3 angularAxis;

                    if (UnityService<TransientDataManager>.Instance.CurrentGameMode == TransientDataManager.GameMode.Replay
                        && _ballSpinReplayData != null) {
                        angularSpeed = _ballSpinReplayData.AngularVelocity * Time.deltaTime;
                        angularAxis = _ballSpinReplayData.Axis.ToUEVector3();
                    }
                    else {
                        angularSpeed = _bounceProjectile.GetRotateAngularVelocity() * 200f * Time.deltaTime;
                        angularAxis = _bounceProjectile.GetRotateAxis();
                    }

                    BallMesh.Rotate(angularAxis, angularSpeed, Space.World);
                }

                break;
            case BallMovementState.Roll:
            case BallMovementState.FreeFall:
                {
                    // The axis is up crossed with velocity, so the ball rolls forward along its
                    // motion. Example: speed 2 with deltaTime 0.02 gives 2 × 1500 × 0.02 = 60
                    // degrees this frame. Other states such as None leave the mesh still.
                    float angularSpeed = VelocityMagnitude * 1500f * Time.deltaTime;
                    Vector3 angularAxis = Vector3.Cross(Vector3.up, Velocity);
                    BallMesh.Rotate(angularAxis, angularSpeed, Space.World);
                }
                break;
        }
    }

    #endregion

    #region Public Methods

    public void ShowBall(bool show) {
        CachedRenderer.enabled = show;
    }

    /// <summary>
    /// Depend on ball movement state, show the ball trail
    /// </summary>
    private void ShowBallTrail() {
        // While HandBrake is active or super fast forward runs, the trails are left in whatever
        // state they were last set to.
        if (ManagerSingleton<PowerUpManager>.Instance.IsPowerUpActivated(PowerUpType.HandBrake)
            || IsSuperFastForward) {
            return;
        }

        switch (_movementState) {
            case BallMovementState.Flight:
            case BallMovementState.Bounce:
                ShowTrailFlying(true);
                ShowTrailRolling(false);
                break;
            case BallMovementState.Roll:
                ShowTrailFlying(false);
                ShowTrailRolling(true);
                break;
            // Any other state stops only the flying trail. The rolling trail keeps its last state
            // until Restart or SuperFastForward stops it.
            default:
                ShowTrailFlying(false);
                break;
        }
    }

    public void ShowTrailFlying(bool show) {
        if (show) {
            TrailFlyingFX.PlayOnce();
        }
        else {
            TrailFlyingFX.StopOnce(true);
        }
    }

    public void ShowTrailRolling(bool show) {
        if (show) {
            TrailRollingFX.PlayOnce();
        }
        else {
            TrailRollingFX.StopOnce(true);
        }
    }

    public override void PrepareForNextShot(Vector3 startPos) {
        base.PrepareForNextShot(startPos);
        ShowBall(true);
    }

    public override void Reset() {
        base.Reset();
        ShowTrailFlying(false);
    }

    public override void Restart() {
        base.Restart();

        ShowTrailRolling(false);
        ShowBall(true);
    }

    public override void Shot(Vector3 launchSpeed, Vector3 finalTargetPos, float spinX, float spinY, bool putting) {
        // reset fast forward from previous shot
        ResetFastForward();

        base.Shot(launchSpeed, finalTargetPos, spinX, spinY, putting);

        // Recorded after base.Shot so the spin of the new flight, not the previous state, goes
        // into the replay.
        RecordSpin();

        // Plays the swing effect for the ground the ball lies on when struck. Grass-like grounds
        // share one effect, Bunker has its own, and any other type plays none.
        switch (TerrainManager.Instance.CurrentGround.type) {
            case TerrainManager.GroundType.Fairway:
            case TerrainManager.GroundType.LightRough:
            case TerrainManager.GroundType.Rough:
            case TerrainManager.GroundType.HeavyRough:
                SwingGrassFX.Play();
                break;
            case TerrainManager.GroundType.Bunker:
                SwingBunkerFX.Play();
                break;
        }

        _firstHit = true;
    }

    protected override bool ApplyVegetationPenalty() {
        if (base.ApplyVegetationPenalty()) {
            // The tree effect plays only when the base class actually applied a vegetation
            // penalty.
            TreeFX.Play();

            return true;
        }

        return false;
    }

    public void EnableShadow(bool enabled) {
        _shadowEnabled = enabled;
        // Disabling hides the shadow at once. Enabling shows nothing until the next
        // ShowShadow(true), for example on leaving a hole.
        if (!enabled) {
            ShowShadow(false);
        }
    }

    protected override void OnEnterHole() {
        base.OnEnterHole();

        ShowShadow(false);
    }

    protected override void OnExitHole() {
        base.OnExitHole();

        ShowShadow(true);
    }

    protected void ShowShadow(bool show) {
        // Hiding is always allowed. Showing is refused while shadows are disabled through
        // EnableShadow.
        if (!_shadowEnabled && show) {
            return;
        }

        if (ShadowProjector != null) {
            ShadowProjector.SetActive(show);
        }
    }

    protected override void SetMovementState(BallMovementState state) {
        // Sounds are handled before base.SetMovementState, so _movementState still holds the old
        // state. The rolling sound then starts only on a change into Roll at normal speed, not on
        // repeated Roll calls. Entering None stops it.
        switch (state) {
            case BallMovementState.Roll:
                if (_movementState != BallMovementState.Roll && IsNormalSpeed) {
                    InGameSound.Instance.PlayRollingSFX();
                }
                break;
            case BallMovementState.None:
                InGameSound.Instance.StopRollingSFX();
                break;
        }

        base.SetMovementState(state);
    }

    public override void OnTerrainCollisionEnter(RaycastHit hit, bool downwardColliding, TerrainManager.GroundType collisionGroundType) {
        base.OnTerrainCollisionEnter(hit, downwardColliding, collisionGroundType);

        // Landing sound takes the ground type and the vertical speed at impact.
        InGameSound.Instance.PlayLandSFX(collisionGroundType, Velocity.y);
    }

    public override void OnTerrainCollisionStay(RaycastHit hit, bool downwardColliding, TerrainManager.GroundType collisionGroundType) {
        base.OnTerrainCollisionStay(hit, downwardColliding, collisionGroundType);

        // In replay mode the rolling sound is requested again on every stay callback, whatever the
        // movement state.
        if (UnityService<TransientDataManager>.Instance.IsReplay()) {
            InGameSound.Instance.PlayRollingSFX();
        }
    }

    protected override void OnAnyGroundEnter(TerrainManager.GroundType groundType) {
        base.OnAnyGroundEnter(groundType);
        // When the ball rolls onto another ground at normal speed, the rolling sound is restarted
        // for the new ground type.
        if (_movementState == BallMovementState.Roll && IsNormalSpeed) {
            InGameSound.Instance.StopRollingSFX();
            InGameSound.Instance.PlayRollingSFX(groundType);
        }
    }

    protected override void OnAnyGroundTouch(TerrainManager.GroundType groundType) {
        base.OnAnyGroundTouch(groundType);

        if (_firstHit) {
            _firstHit = false;
        }
    }

    protected override void OnBunkerTouch() {
        base.OnBunkerTouch();

        // Sand bursts only when the current ground's touchCountThisShot is still zero and the ball
        // sits deep in the ground.
        if (TerrainManager.Instance.CurrentGround.touchCountThisShot < 1 && IsDeepInGround) {
            BunkerFX.Play();
        }
    }

    /// <summary>
    /// Registered in Start for water ground. It plays the splash at the reported point, resets the
    /// camera follow, hides the ball and stops it. PrepareForNextShot or Restart shows the ball
    /// again.
    /// </summary>
    private void OnWaterEffect(Vector3 effectPos) {
        WaterFX.PlayAt(effectPos);
        InGameSound.Instance.PlayWaterSFX();

        ManagerSingleton<CameraController>.Instance.DriveCamera.ResetFollowMode(false);
        ShowBall(false);
        Stop(true);
    }

    /// <summary>
    /// Each effect is null-checked except BallRing, which must be assigned. Zeroing _airSpin also
    /// stops RotateAirSpinBallRing from updating the ring.
    /// </summary>
    public void DeactivateAllEffects() {
        if (PowerShotFX != null) {
            PowerShotFX.Stop(true);
        }
        if (AirSpinFX != null) {
            AirSpinFX.Stop(true);
        }
        BallRing.gameObject.SetActive(false);
        _airSpin = Vector2.zero;
        if (MulliganFX != null) {
            MulliganFX.Stop(true);
        }
        if (LuckyBallFX != null) {
            LuckyBallFX.Stop(true);
        }
        if (HandBrakeFX != null) {
            HandBrakeFX.Stop(true);
        }
        if (NoWindNoLieFX != null) {
            NoWindNoLieFX.Stop(true);
        }
    }

    /// <summary>
    /// Call when the power up is used, plays the power up effect.
    /// </summary>
    public void ActivatePowerUpEffect(PowerUpType powerUpType) {
        // Deactivate current effect if any
        DeactivateAllEffects();

        switch (powerUpType) {
            case PowerUpType.PowerShot:
                if (PowerShotFX != null) {
                    PowerShotFX.Play();
                }
                break;
            case PowerUpType.AirSpin:
                if (AirSpinFX != null) {
                    AirSpinFX.Play();
                }
                break;
            case PowerUpType.Mulligan:
                if (MulliganFX != null) {
                    MulliganFX.Play();
                }
                break;
            case PowerUpType.LuckyBall:
                if (LuckyBallFX != null) {
                    LuckyBallFX.Play();
                }
                break;
            case PowerUpType.HandBrake:
                if (HandBrakeFX != null) {
                    HandBrakeFX.Play();
                }
                break;
            case PowerUpType.NoWindNoLie:
                if (NoWindNoLieFX != null) {
                    NoWindNoLieFX.Play();
                }
                break;
        }
    }

    public override void ResetAirSpin()
    {
        base.ResetAirSpin();
        BallRing.gameObject.SetActive(false);
    }

    public float GetLiePenalty() {
        if (TerrainManager.Instance.CurrentGround != null &&
            TerrainManager.Instance.CurrentGround.setting != null) {
            // A deep lie uses the ground setting's DeepPenalty and any other lie its Penalty.
            // Without a current ground or setting the penalty is 0.
            return _deepInGround ? TerrainManager.Instance.CurrentGround.setting.DeepPenalty : TerrainManager.Instance.CurrentGround.setting.Penalty;
        }
        return 0.0f;
    }

    /// <summary>
    /// Super Fast-Forward
    /// </summary>
    public override bool SuperFastForward() {
        // Runs only when the base class starts super fast forward. The rolling trail then stays
        // off, because ShowBallTrail skips updates while IsSuperFastForward is set.
        if (base.SuperFastForward()) {
            InGameSound.Instance.StopRollingSFX();
            ShowTrailRolling(false);

            return true;
        }

        return false;
    }

    protected override void HandleCollision(RaycastHit hit, bool downwardColliding, BallMovementState goToState = BallMovementState.None) {
        base.HandleCollision(hit, downwardColliding, goToState);
        // Recorded after the base handling so the replay stores the spin of the state the
        // collision led to.
        RecordSpin();
    }

    private void RecordSpin() {
        // Flight and Bounce store the projectile spin scaled by 200, the same factor
        // RotateBallMesh uses. Every other state stores zero speed and a zero axis.
        switch (MovementState) {
            case BallMovementState.Flight:
                ManagerSingleton<ReplayManager>.Instance.RecordSpinFrame(MovementState, _flightProjectile.GetRotateAngularVelocity() * 200f, _flightProjectile.GetRotateAxis());
                break;
            case BallMovementState.Bounce:
                ManagerSingleton<ReplayManager>.Instance.RecordSpinFrame(MovementState, _bounceProjectile.GetRotateAngularVelocity() * 200f, _bounceProjectile.GetRotateAxis());
                break;
            default:
                ManagerSingleton<ReplayManager>.Instance.RecordSpinFrame(MovementState, 0, Vector3.zero);
                break;
        }
    }

    public void SetReplaySpin(ShotReplay.BallSpinFrameData spinData) {
        // Goes through the override so replayed state changes start and stop the rolling sound as
        // in live play. The data stored next is read by RotateBallMesh.
        SetMovementState(spinData.MovementState);
        _ballSpinReplayData = spinData;
    }

    #endregion
}
