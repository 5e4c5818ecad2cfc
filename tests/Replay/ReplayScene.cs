using UnityEngine;

/// <summary>
/// The test course (Resources/TestCourse.json) with a new level replay, recorded as the hole
/// (LevelManager) records it: each shot is prepared for recording just before it is hit.
/// </summary>
internal static class ReplayScene
{
    public static ReplayManager Build()
    {
        Course.Load();
        PlayerLoop.Frame();
        ReplayManager replays = ManagerSingleton<ReplayManager>.Instance;
        replays.StartNewLevelReplay();
        return replays;
    }

    public static int State
    {
        get { return ManagerSingleton<ReplayManager>.Instance.GetComponent<ReplayStateMachine>().CurrentState.GetId(); }
    }

    /// <summary>
    /// Hits the ball at target (a drive carries to it, a putt rolls toward it at force m/s) and runs
    /// until the shot is stored.
    /// </summary>
    public static ShotReplay Shoot(ShotReplay.Type type, Vector3 target, float force = 0f)
    {
        ReplayManager replays = ManagerSingleton<ReplayManager>.Instance;
        SimulationManager simulation = ManagerSingleton<SimulationManager>.Instance;
        replays.PrepareForRecording(Time.fixedDeltaTime, type);
        Vector3 carry = target - Ball.Instance.RawPosition;
        carry.y = 0f;
        if (type == ShotReplay.Type.Drive)
        {
            simulation.Shot(new Club().GetNoSpinSpeedByHeight(carry.magnitude, 0f), target, 0f, 0f);
        }
        else
        {
            simulation.Putt(carry.normalized, force);
        }
        PlayerLoop.RunUntil(() => State == (int)ReplayStateMachine.States.StateReplayIdle, 900);
        return replays.CurrentShotReplay;
    }

    /// <summary>
    /// A recorded drive then putt, ready to be replayed in Replay mode.
    /// </summary>
    public static ReplayManager RecordAndStartReplay()
    {
        ReplayManager replays = Build();
        Shoot(ShotReplay.Type.Drive, new Vector3(0f, 0f, 150f));
        Shoot(ShotReplay.Type.Putt, new Vector3(0f, 0f, 180f), 2f);
        // The replay played is the game's current one, as for a versus turn's received replay.
        UnityService<TransientDataManager>.Instance.CurrentLevelReplay = replays.CurrentLevelReplay;
        UnityService<TransientDataManager>.Instance.CurrentGameMode = TransientDataManager.GameMode.Replay;
        replays.OnGameStarted();
        replays.InitializeReplay();
        return replays;
    }
}
