/*
 * Runs the game camera as a state machine over the camera-state components on the same object,
 * keyed by their CameraState. Update, FixedUpdate and LateUpdate call the current state's Execute,
 * FixedExecute and LateExecute, and LateUpdate then hands the transform to the shake. Public view
 * methods such as AimingView, ShottingView, BallView and GolferView pick a target state and switch
 * through EnterState, which lets the new state refuse. Once terrain and simulation report ready,
 * out-of-bound events drive two timers that turn the drive camera's follow off and back on, and
 * each new shot clears both timers.
 */
using UnityEngine;
using System.Collections.Generic;

public class CameraController : ManagerSingleton<CameraController>
{

    /// <summary>
    /// Distance to ground at or below which out-of-bound follow may be turned off even when the
    /// target's ground type is in bounds.
    /// </summary>
    private const float kCameraResetOnOutOfBoundDistanceMin = 5;

    private Camera _cachedCamera;
    private Transform _cachedTransform;
    public Camera CachedCamera
    {
        get
        {
            // Filled from the attached Camera on first read and reused afterwards.
            if (_cachedCamera == null)
            {
                _cachedCamera = camera;
            }
            return _cachedCamera;
        }
    }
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

    // Left and Right threshold in Viewport coordinate.
    // Viewport coordinate is in range of [0.0, 1.0].
    public float OnScreenLeftThreshold = 0.07f;
    public float OnScreenRightThreshold = 0.93f;

    /// <summary>
    /// None means no state runs: the update methods skip the state calls and GetCamera returns null
    /// for it.
    /// </summary>
    private CameraState _curState = CameraState.None;

    /// <summary>
    /// Filled once in Start from this object's components; each CameraState may appear only once,
    /// since Dictionary.Add throws on a duplicate key.
    /// </summary>
    private Dictionary<CameraState, BaseCameraState> _camStates =
        new Dictionary<CameraState, BaseCameraState>();

    /// <summary>
    /// Snapshot of the camera's settings taken in Start and put back by Restart.
    /// </summary>
    private CameraSetting _defaultSetting = new CameraSetting();

    /// <summary>
    /// Given the camera transform in LateUpdate, after the current state's LateExecute has run.
    /// </summary>
    private CameraShake _cameraShake = new CameraShake();

    #region CameraWhenShowDebugCamera

    public CameraSetting DefaultSetting
    {
        get
        {
            return _defaultSetting;
        }
    }
    #endregion

    public BaseCameraState CurCamera
    {
        get
        {
            // Null while the state is None.
            return GetCamera<BaseCameraState>(_curState);
        }
    }

    public FollowCameraState CurFollowCamera
    {
        get
        {
            // Null when the current state's component isn't a FollowCameraState, through the as
            // cast in GetCamera.
            return GetCamera<FollowCameraState>(_curState);
        }
    }

    public FlyThroughCameraState FlyThroughCamera
    {
        get
        {
            return GetCamera<FlyThroughCameraState>(CameraState.FlyThrough);
        }
    }

    public DriveCameraState DriveCamera
    {
        get
        {
            return GetCamera<DriveCameraState>(CameraState.Drive);
        }
    }

    public PuttingCameraState PuttingCamera
    {
        get
        {
            return GetCamera<PuttingCameraState>(CameraState.Putting);
        }
    }

    public GolferCameraState GolferCamera
    {
        get
        {
            return GetCamera<GolferCameraState>(CameraState.Golfer);
        }
    }

    public HoleCameraState HoleCameras
    {
        get
        {
            return GetCamera<HoleCameraState>(CameraState.Hole);
        }
    }

    public BallCameraState BallCamera
    {
        get
        {
            return GetCamera<BallCameraState>(CameraState.Ball);
        }
    }

    public PanCameraState PanCamera
    {
        get
        {
            return GetCamera<PanCameraState>(CameraState.Pan);
        }
    }

    public bool IsNoneState { get { return _curState == CameraState.None; } }
    private bool IsFlyThroughState { get { return _curState == CameraState.FlyThrough; } }
    public bool IsDriveState { get { return _curState == CameraState.Drive; } }
    public bool IsPuttingState { get { return _curState == CameraState.Putting; } }
    private bool IsGolferState { get { return _curState == CameraState.Golfer; } }
    private bool IsHoleState { get { return _curState == CameraState.Hole; } }
    private bool IsPanState { get { return _curState == CameraState.Pan; } }

    //==============================================================================================//

    public bool IsFlyThroughView { get { return IsFlyThroughState; } }
    public bool IsAimingView { get { return IsDriveState || IsPuttingState; } }
    /// <summary>
    /// Hole and Pan count as shot views because ShottingView moves into them from Putting or Drive.
    /// </summary>
    public bool IsShottingView { get { return IsDriveState || IsPuttingState || IsHoleState || IsPanState; } }
    public bool IsGolferView { get { return IsGolferState; } }

    //==============================================================================================//

    public struct CameraTimerParam
    {
        /// <summary>
        /// Countdown timer. StartTimer loads Duration, each TimerCountDown subtracts one frame's
        /// Time.deltaTime, and IsTimeOut is true once Timer is zero or below. Activated marks a
        /// running countdown and callers check it. Being a struct, it has to be used through the
        /// field itself; a copy in a local would count down separately.
        /// </summary>
        public bool Activated;
        public float Timer;
        public float Duration;

        /// <summary>
        /// Starts inactive at zero; for example new CameraTimerParam(0.2f) times out after about
        /// 0.2 s of per-frame countdown once started.
        /// </summary>
        public CameraTimerParam(float duration)
        {
            Activated = false;
            Timer = 0.0f;

            Duration = duration;
        }

        /// <summary>
        /// Keeps Duration; IsTimeOut is true at once afterwards since Timer is zero, so callers
        /// gate on Activated.
        /// </summary>
        public void Reset()
        {
            Activated = false;
            Timer = 0.0f;
        }

        public void StartTimer()
        {
            Activated = true;
            Timer = Duration;
        }

        public void TimerCountDown()
        {
            Timer -= Time.deltaTime;
        }

        public bool IsTimeOut()
        {
            return Timer <= 0.0f;
        }
    }

    //==============================================================================================//

    void Start()
    {

        // Registers and initialises every state with this controller before any view is entered.
        BaseCameraState[] states = GetComponents<BaseCameraState>();
        foreach (BaseCameraState state in states)
        {
            _camStates.Add(state.State, state);
            state.Init(this);
        }

        // Saved before any state moves the camera, so Restart can return to these values.
        _defaultSetting.Save(CachedCamera);

        // Registration with the terrain and simulation singletons waits for their static OnReady
        // events.
        TerrainManager.OnReady += OnTerrainManagerReady;
        SimulationManager.OnReady += OnSimulationReady;
    }

    private void OnTerrainManagerReady()
    {
        // Enter, stay and exit callbacks for the out-of-bound ground type feed the follow timers
        // below.
        TerrainManager.Instance.RegisterOnEnter(TerrainManager.GroundType.OutOfBound, OnOutOfBoundEnter);
        TerrainManager.Instance.RegisterOnStay(TerrainManager.GroundType.OutOfBound, OnOutOfBoundStay);
        TerrainManager.Instance.RegisterOnExit(TerrainManager.GroundType.OutOfBound, OnOutOfBoundExit);
    }

    private void OnSimulationReady()
    {
        ManagerSingleton<SimulationManager>.Instance.OnBeforeShot += OnBeforeShot;
    }

    protected override void OnDestroy()
    {
        // Unhooks from the static ready events and, where the singletons still exist, from their
        // instance events, so neither keeps calling into a destroyed controller.
        base.OnDestroy();

        TerrainManager.OnReady -= OnTerrainManagerReady;
        if (TerrainManager.Instance != null)
        {
            TerrainManager.Instance.UnregisterOnEnter(TerrainManager.GroundType.OutOfBound, OnOutOfBoundEnter);
            TerrainManager.Instance.UnregisterOnStay(TerrainManager.GroundType.OutOfBound, OnOutOfBoundStay);
            TerrainManager.Instance.UnregisterOnExit(TerrainManager.GroundType.OutOfBound, OnOutOfBoundExit);
        }

        SimulationManager.OnReady -= OnSimulationReady;
        if (ManagerSingleton<SimulationManager>.Instance != null)
        {
            ManagerSingleton<SimulationManager>.Instance.OnBeforeShot -= OnBeforeShot;
        }
    }

    void Update()
    {
        if (_curState != CameraState.None)
        {
            // A current state with no registered component throws KeyNotFoundException here.
            _camStates[_curState].Execute();
        }

        #region DisableFollowOnOutOfBound
        // Re-enables drive-camera follow when the 0.5 s timer started by OnOutOfBoundExit runs
        // out; this countdown runs here each frame, unlike the disable countdown in
        // OnOutOfBoundStay.
        if (_enableFollowOnOutOfBoundExit.Activated)
        {
            _enableFollowOnOutOfBoundExit.TimerCountDown();
            if (_enableFollowOnOutOfBoundExit.IsTimeOut())
            {
                ManagerSingleton<CameraController>.Instance.DriveCamera.EnableFollow(true);
                _enableFollowOnOutOfBoundExit.Reset();
            }
        }
        #endregion
    }

    public void FixedUpdate()
    {
        if (_curState != CameraState.None)
        {
            _camStates[_curState].FixedExecute();
        }
    }
    public void LateUpdate()
    {
        if (_curState != CameraState.None)
        {
            _camStates[_curState].LateExecute();
        }

        // Runs every frame, even in None.
        _cameraShake.Update(CachedTransform);
    }

    /*******************************/
    // Constrol Functions
    /*******************************/
    public void FlyThroughView(FlyThroughCamera.OnFlyThroughDoneHandler onDone)
    {
        // Setup comes before EnterState, so the handler is in place when OnEnter runs.
        FlyThroughCamera.Setup(onDone);
        EnterState(CameraState.FlyThrough);
    }

    /// <summary>
    /// Picks Putting or Drive from the simulation's putting check. If the camera is already in that
    /// state, it first exits to None so EnterState doesn't return early and OnEnter runs again. If
    /// OnEnter then refuses, the controller stays in None.
    /// </summary>
    public void AimingView()
    {
        if (ManagerSingleton<SimulationManager>.Instance.IsPutting())
        {
            if (IsPuttingState)
            {
                ExitState(CameraState.Putting);
            }
            EnterState(CameraState.Putting);
        }
        else
        {
            if (IsDriveState)
            {
                ExitState(CameraState.Drive);
            }
            EnterState(CameraState.Drive);
        }
    }

    /// <summary>
    /// Sets Putting and Drive to follow the ball, then tries state changes in order. From Putting
    /// it tries Hole, then Pan, and otherwise stays in Putting. From any other state it tries Pan,
    /// and if Pan is refused and the state isn't Drive it falls back to Drive; from Golfer with Pan
    /// refused, the result is Drive.
    /// </summary>
    public void ShottingView()
    {
        // Set follow mode
        if (IsPuttingState)
        {
            PuttingCamera.SetFollowMode(Ball.Instance.CachedTransform, CameraFollowMode.SnapFollow);
        }

        if (IsDriveState)
        {
            DriveCamera.SetFollowMode(Ball.Instance.CachedTransform, CameraFollowMode.SnapSmoothFollow);
        }

        if (IsPuttingState)
        {
            if (!IsHoleState)
            {
                EnterState(CameraState.Hole);
            }

            if (!IsHoleState)
            {
                if (!IsPanState)
                {
                    EnterState(CameraState.Pan);
                }

                if (!IsPanState && !IsPuttingState)
                {
                    EnterState(CameraState.Putting);
                }
            }
        }
        else
        {
            if (!IsPanState)
            {
                EnterState(CameraState.Pan);
            }

            if (!IsPanState && !IsDriveState)
            {
                EnterState(CameraState.Drive);
            }
        }
    }

    public void BallView(BallCameraState.OnCompletedHandler onCompletedCB)
    {
        BallCamera.Setup(onCompletedCB);
        EnterState(CameraState.Ball);
    }

    public void GolferView(Transform target)
    {
        GolferCamera.Setup(target);
        EnterState(CameraState.Golfer);
    }

    /// <summary>
    /// Returns true without calling anything when already in the state. Otherwise the new state's
    /// OnEnter runs first and may refuse; only on acceptance does the old state get OnExit and
    /// _curState change. For Drive to Pan, Pan.OnEnter returns true, then Drive.OnExit runs and the
    /// state becomes Pan; if OnEnter returns false, Drive stays current.
    /// </summary>
    private bool EnterState(CameraState state)
    {
        if (_curState == state)
        {
            return true;
        }

        bool entered = _camStates[state].OnEnter();
        if (entered)
        {
            if (_curState != CameraState.None)
            {
                _camStates[_curState].OnExit();
            }
            _curState = state;
        }
        return entered;
    }

    /// <summary>
    /// Exits whatever state is current and sets None; the argument isn't consulted, so callers
    /// check the state before calling.
    /// </summary>
    private void ExitState(CameraState state)
    {
        if (_curState == CameraState.None)
        {
            return;
        }
        _camStates[_curState].OnExit();
        _curState = CameraState.None;
    }

    /// <summary>
    /// Resets every registered state but leaves _curState as it is.
    /// </summary>
    public void Reset()
    {
        foreach (KeyValuePair<CameraState, BaseCameraState> pair in _camStates)
        {
            pair.Value.Reset();
        }
    }

    /// <summary>
    /// Resets the states, restores the saved camera settings, then enters an aiming view;
    /// AimingView's exit and re-enter makes OnEnter run even if the camera was already aiming.
    /// </summary>
    public void Restart()
    {

        Reset();
        DefaultSetting.Restore(CachedCamera);
        AimingView();
    }

    /*******************************/
    // End of Constrol Functions
    /*******************************/
    public T GetCamera<T>(CameraState state) where T : class
    {
        // None yields null. Any other state missing from the dictionary throws
        // KeyNotFoundException, and a component not of type T yields null through the as cast.
        return state != CameraState.None ? _camStates[state] as T : null;
    }


    public void SetCamShake(float intensity, float decay)
    {
        _cameraShake.SetCamShake(intensity, decay);
    }


    /*******************************/
    // Accessors
    /*******************************/

    public Vector3 GetPosition()
    {
        return CachedTransform.position;
    }


    public void SetPosition(Vector3 pos)
    {
        CachedTransform.position = pos;
    }


    public Quaternion GetRotation()
    {
        return CachedTransform.rotation;
    }


    public Vector3 GetEulerAngles()
    {
        return CachedTransform.eulerAngles;
    }


    public Vector3 GetForward()
    {
        return CachedTransform.forward;
    }


    public Vector3 GetRight()
    {
        return CachedTransform.right;
    }


    public void SetParent(Transform trans)
    {
        // Makes the given transform a child of the camera, not the other way round.
        trans.parent = CachedTransform;
    }

    /// <summary>
    /// True when the point's viewport x lies within the thresholds, inclusive; y and depth are
    /// ignored.
    /// </summary>
    public bool IsOnScreenMargin(Vector3 pos)
    {
        Vector3 posScreenPoint = ManagerSingleton<CameraController>.Instance.CachedCamera.WorldToViewportPoint(pos);
        return (posScreenPoint.x >= OnScreenLeftThreshold && posScreenPoint.x <= OnScreenRightThreshold);
    }

    /// <summary>
    /// Clamps only the viewport x into the thresholds and converts back, keeping viewport y and
    /// depth. Viewport x 0.02 becomes 0.07 and 0.98 becomes 0.93; a point already inside comes back
    /// unchanged.
    /// </summary>
    public Vector3 GetOnScreenWorldPos(Vector3 pos)
    {
        Vector3 outPos = pos;
        Vector3 posScreenPoint = ManagerSingleton<CameraController>.Instance.CachedCamera.WorldToViewportPoint(outPos);
        if (posScreenPoint.x < OnScreenLeftThreshold)
        {
            posScreenPoint.x = OnScreenLeftThreshold;
            outPos = ManagerSingleton<CameraController>.Instance.CachedCamera.ViewportToWorldPoint(posScreenPoint);
        }
        else if (posScreenPoint.x > OnScreenRightThreshold)
        {
            posScreenPoint.x = OnScreenRightThreshold;
            outPos = ManagerSingleton<CameraController>.Instance.CachedCamera.ViewportToWorldPoint(posScreenPoint);
        }

        return outPos;
    }

    /*******************************/
    // Event callbacks.
    /*******************************/
    public void OnBeforeShot()
    {
        // Each shot starts with both follow timers stopped.
        _disableFollowOnOutOfBoundEnter.Reset();
        _enableFollowOnOutOfBoundExit.Reset();
    }

    /// <summary>
    /// Delay before follow is turned off after entering out of bound, and delay before it is turned
    /// back on after leaving.
    /// </summary>
    private CameraTimerParam _disableFollowOnOutOfBoundEnter = new CameraTimerParam(0.2f);
    private CameraTimerParam _enableFollowOnOutOfBoundExit = new CameraTimerParam(0.5f);

    private void OnOutOfBoundEnter(float distanceToGround)
    {
        #region DisableFollowOnOutOfBound
        // Entering starts the disable countdown and cancels any pending re-enable.
        _disableFollowOnOutOfBoundEnter.StartTimer();
        _enableFollowOnOutOfBoundExit.Reset();
        #endregion
    }

    private void OnOutOfBoundStay(float distanceToGround)
    {
        #region DisableFollowOnOutOfBound
        // Counts down once per stay callback while a disable is pending. Follow goes off only
        // after the timer expires and either the target ground is out of bound or the distance is
        // at most 5. After 0.2 s at distance 8 with the target in bounds, nothing happens until
        // the distance drops to 5.
        if (_disableFollowOnOutOfBoundEnter.Activated)
        {
            _disableFollowOnOutOfBoundEnter.TimerCountDown();

            if (ManagerSingleton<GolfTarget>.Instance.TargetGroundType == TerrainManager.GroundType.OutOfBound
                || distanceToGround <= kCameraResetOnOutOfBoundDistanceMin)
            {
                if (_disableFollowOnOutOfBoundEnter.IsTimeOut())
                {
                    ManagerSingleton<CameraController>.Instance.DriveCamera.EnableFollow(false);
                    _disableFollowOnOutOfBoundEnter.Reset();
                }
            }
        }
        #endregion
    }

    private void OnOutOfBoundExit()
    {
        #region DisableFollowOnOutOfBound
        // Leaving cancels a pending disable and starts the re-enable countdown that Update runs.
        _disableFollowOnOutOfBoundEnter.Reset();
        _enableFollowOnOutOfBoundExit.StartTimer();
        #endregion
    }
}
