using UnityEngine;

/// <summary>
/// Runs the shots of a hole: launches a drive or a putt from the ball and tells when a shot begins;
/// once the ball rests it keeps where the shot ended and how far the hole is, and tells it. Whether the
/// next shot is a putt is decided before it, from the ground under the ball.
/// </summary>
public class SimulationManager : ManagerSingleton<SimulationManager>
{
    public delegate void SimulationEventHandler();

    public static event SimulationEventHandler OnReady;

    public event SimulationEventHandler OnBeforeShot;

    public event SimulationEventHandler OnShotStarted;

    public event SimulationEventHandler OnShotEnded;

    public bool DebugCamera;

    public bool DebugTerrain;

    /// <summary>
    /// The state machines that take the player's drives and putts.
    /// </summary>
    public MonoBehaviour DriveStateMachine;

    public PuttingStateMachine PuttingStateMachine;

    private bool _ready;

    private bool _putting;

    private bool _shotInProgress;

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

        if (_shotInProgress && !Ball.Instance.IsMoving())
        {
            _shotInProgress = false;
            SimulationStats stats = ManagerSingleton<SimulationStats>.Instance;
            stats.EndPositionThisShot = Ball.Instance.RawPosition - Vector3.up * Ball.Instance.Radius;
            stats.BallIsSunk = Ball.Instance.HasFallInHole;
            stats.UpdateToHoleInfoThisShot();
            if (OnShotEnded != null)
            {
                OnShotEnded();
            }
        }
    }

    public bool IsPutting()
    {
        return _putting;
    }

    /// <summary>
    /// A drive; launchSpeed faces the target, as Ball.Shot takes it.
    /// </summary>
    public void Shot(Vector3 launchSpeed, Vector3 target, float spinX, float spinY)
    {
        Launch(launchSpeed, target, spinX, spinY, false);
    }

    /// <summary>
    /// Rolls the ball along forward at force m/s.
    /// </summary>
    public void Putt(Vector3 forward, float force)
    {
        Launch(new Vector3(0f, 0f, force), Ball.Instance.RawPosition + forward, 0f, 0f, true);
    }

    private void Launch(Vector3 launchSpeed, Vector3 target, float spinX, float spinY, bool putting)
    {
        if (OnBeforeShot != null)
        {
            OnBeforeShot();
        }

        ManagerSingleton<SimulationStats>.Instance.StartPositionThisShot = Ball.Instance.RawPosition - Vector3.up * Ball.Instance.Radius;
        Ball.Instance.Shot(launchSpeed, target, spinX, spinY, putting);
        _shotInProgress = true;

        if (OnShotStarted != null)
        {
            OnShotStarted();
        }
    }

    /// <summary>
    /// Takes back the shot just played: it ends where it started. The next-shot sequence puts the
    /// ball there and clears MulliganApplied.
    /// </summary>
    public void ApplyMulligan()
    {
        SimulationStats stats = ManagerSingleton<SimulationStats>.Instance;
        stats.MulliganApplied = true;
        stats.ResetEndPositionThisShot();
        stats.UpdateToHoleInfoThisShot();
    }

    public void DeactivatePuttingGuides()
    {
        ManagerSingleton<GridTarget>.Instance.Deactivate();
        ManagerSingleton<HoleTarget>.Instance.Deactivate();
    }

    public void EnableDriveAndPuttStateMachines(bool enable)
    {
        if (DriveStateMachine != null)
        {
            DriveStateMachine.enabled = enable;
        }
        if (PuttingStateMachine != null)
        {
            PuttingStateMachine.enabled = enable;
        }
    }

    public void ResetForNextShot()
    {
        _shotInProgress = false;
    }

    /// <summary>
    /// Run after the terrain found the ground under the ball again: on the green the next shot is a
    /// putt.
    /// </summary>
    public void PrepareForNextShot()
    {
        _putting = TerrainManager.Instance.IsCurrentGround(TerrainManager.GroundType.Green);
    }
}
