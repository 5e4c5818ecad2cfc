using UnityEngine;

/// <summary>
/// The hole being played: once the course scene is ready it starts the hole (the cup placed, the score
/// reset, the level's replay started; in Replay mode, the recorded level played back), records and
/// counts each shot, runs the next-shot sequence when the ball rests and ends the hole when it sinks:
/// the sink plays, the score is computed, the replay is kept for the tally and the game goes on to it.
/// </summary>
public class LevelManager : ManagerSingleton<LevelManager>
{
    private Transform _cachedTransform;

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

    private void Start()
    {
        SimulationManager.OnReady += OnSimulationReady;
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        SimulationManager.OnReady -= OnSimulationReady;
        if (ManagerSingleton<SimulationManager>.Instance != null)
        {
            ManagerSingleton<SimulationManager>.Instance.OnBeforeShot -= OnBeforeShot;
            ManagerSingleton<SimulationManager>.Instance.OnShotEnded -= OnShotEnded;
        }
    }

    private void OnSimulationReady()
    {
        TransientDataManager transient = UnityService<TransientDataManager>.Instance;
        ReplayManager replays = ManagerSingleton<ReplayManager>.Instance;
        if (transient.IsReplay())
        {
            // The recorded level holds its own pin placement.
            replays.CurrentLevelReplay = transient.CurrentLevelReplay;
            HolePositionManager.Instance.SetChosenHole(replays.CurrentLevelReplay.HoleDifficulty, replays.CurrentLevelReplay.HoleIndex);
            replays.OnGameStarted();
            replays.InitializeReplay();
        }
        else
        {
            HolePositionManager.Instance.SetHolePlacement();
            UnityService<ScoreManager>.Instance.ResetForLevel();
            LevelInfo level = transient.CurrentLevelInfo;
            replays.StartNewLevelReplay();
            replays.SetLevelParameters(level.LevelNumber, level.WindDirection, level.WindForce, level.GetTeePosition(), HolePositionManager.Instance.ChosenHoleDifficulty, HolePositionManager.Instance.ChosenHoleIndex);
            PlayerCustomization golfer = UnityService<PersistentManager>.Instance.ProfileCustomization;
            replays.SetGolferCustomization(golfer.Gender, golfer.GetGolferParts());
            replays.OnGameStarted();
            ManagerSingleton<SimulationManager>.Instance.OnBeforeShot += OnBeforeShot;
            ManagerSingleton<SimulationManager>.Instance.OnShotEnded += OnShotEnded;
        }
        ManagerSingleton<CameraController>.Instance.AimingView();
        FtueManager.Instance.OnEnterPlay();
    }

    private void OnBeforeShot()
    {
        ManagerSingleton<ReplayManager>.Instance.PrepareForRecording(Time.fixedDeltaTime, ManagerSingleton<SimulationManager>.Instance.IsPutting() ? ShotReplay.Type.Putt : ShotReplay.Type.Drive);
        UnityService<ScoreManager>.Instance.AddShot();
    }

    /// <summary>
    /// The ball rests: the tutorial hears where; then the hole ends, or the next shot is made ready,
    /// a putt waiting for the player on the green.
    /// </summary>
    private void OnShotEnded()
    {
        SimulationStats stats = ManagerSingleton<SimulationStats>.Instance;
        SimulationManager simulation = ManagerSingleton<SimulationManager>.Instance;
        FtueManager.Instance.OnBallStopped(TerrainManager.Instance.CurrentGround.type);
        if (stats.BallIsSunk)
        {
            EndHole();
            return;
        }

        simulation.ResetForNextShot();
        Ball.Instance.PrepareForNextShot(stats.EndPositionThisShot);
        TerrainManager.Instance.PrepareForNextShot();
        simulation.PrepareForNextShot();
        ManagerSingleton<Hole>.Instance.PrepareForNextShot();
        ManagerSingleton<HUDController>.Instance.PrepareForNextShot();
        ManagerSingleton<CameraController>.Instance.AimingView();
        if (simulation.IsPutting())
        {
            FtueManager.Instance.OnPuttReady();
            simulation.PuttingStateMachine.ChangeState(PuttingStateMachine.States.StatePuttWait);
        }
    }

    private void EndHole()
    {
        TransientDataManager transient = UnityService<TransientDataManager>.Instance;
        ManagerSingleton<Hole>.Instance.PlaySinkVFX();
        InGameSound.Instance.PlaySinkSFX();
        UnityService<ScoreManager>.Instance.ComputeFinalScore(transient.CurrentLevelInfo.LevelNumber);
        transient.CurrentLevelReplay = ManagerSingleton<ReplayManager>.Instance.CurrentLevelReplay;
        FtueManager.Instance.OnHoleComplete();
        UnityService<GameFlowService>.Instance.RequestTransition(FlowState.GolfCourse, (uint)GameFlowContextGroup.ContextID.Tally);
    }
}
