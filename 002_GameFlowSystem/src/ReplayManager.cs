/*
 * Records each shot's ball frames, swipes, spin and FX into a ShotReplay while the
 * ReplayStateMachine is in its recording state, gathers finished shots into one LevelReplay, and
 * later plays them back in order. To record, call PrepareForRecording, which creates the shot and
 * hooks StartRecording to SimulationManager.OnShotStarted. StartRecording stores the camera, club
 * and emote and enters the recording state. StopRecording keeps the shot, returns to idle and
 * unhooks the handler. For playback, InitializeReplay selects shot 0 and sets the Replay flags;
 * FadeOutComplete enters the drive or putt replay state, NextShotReplay and SkipReplay advance,
 * and StopReplay ends playback. While Replay is true, PrepareForRecording does nothing.
 */
using System;
using System.Collections;
using UnityEngine;

public class ReplayManager : ManagerSingleton<ReplayManager>
{
    public ReplayManager() { }

    /// <summary>
    /// Fetched in Awake from the same GameObject. Its current state id gates RecordBallFrame and
    /// RecordSwipeFrame, and it is switched between the idle, recording, drive and putt replay
    /// states.
    /// </summary>
    private ReplayStateMachine _stateMachine;
    /// <summary>
    /// Holds the shot being recorded, or during playback the shot being replayed. It is null after
    /// InitializeReplay when no usable shot remains.
    /// </summary>
    public ShotReplay CurrentShotReplay;
    public LevelReplay CurrentLevelReplay;
    /// <summary>
    /// Index into CurrentLevelReplay.ShotReplays during playback. InitializeReplay sets it to 0 and
    /// NextShotReplay increments it.
    /// </summary>
    public int CurrentShotReplayNum;
    public bool SkipCurrentShotReplayFlag { get; set; }

    public delegate void VoidDelegateHandler();
    public event VoidDelegateHandler OnGameStartedDelegate;
    /// <summary>
    /// True from InitializeReplay until StopReplay. While it is set, PrepareForRecording returns
    /// early, so replayed shots are not recorded again.
    /// </summary>
    public bool Replay { get; private set; }
    public bool StartReplayFlag { get; private set; }
    /// <summary>
    /// InitializeReplay clears it and StopReplay sets it.
    /// </summary>
    public bool ReplayDone { get; private set; }

    public void Awake()
    {
        base.Awake();
        // Requires a ReplayStateMachine component on the same GameObject, because the record and
        // state-change methods use _stateMachine without a null check.
        _stateMachine = GetComponent<ReplayStateMachine>();
    }

    public void OnGameStarted()
    {
        // In Replay game mode the live drive and putt state machines are turned off; in any other
        // mode screen sleep is enabled instead.
        if (UnityService<TransientDataManager>.Instance.CurrentGameMode == TransientDataManager.GameMode.Replay)
        {
            ManagerSingleton<SimulationManager>.Instance.EnableDriveAndPuttStateMachines(false);
        }
        else
        {
            UnityService<ScreenSleepManager>.Instance.EnableScreenSleep();
        }

        // Subscribers are notified after the mode-specific setup, in both modes.
        if (OnGameStartedDelegate != null)
        {
            OnGameStartedDelegate();
        }
    }

    /// <summary>
    /// The same LevelReplay instance is reused across levels; Reset clears its shots.
    /// </summary>
    public void StartNewLevelReplay()
    {
        // Must run before SetLevelParameters, SetGolferCustomization and StopRecording, which use
        // CurrentLevelReplay without a null check.
        if (CurrentLevelReplay == null)
        {
            CurrentLevelReplay = new LevelReplay();
        }
        else
        {
            CurrentLevelReplay.Reset();
        }
    }

    public void SetLevelParameters(int levelNum, Vector3 windDirection, float windForce, LevelInfo.StartPosition teePosition, LevelInfo.HoleDifficulty holeDifficulty, int holeIndex)
    {
        CurrentLevelReplay.LevelNum = levelNum;
        // Vectors are wrapped in WWWSerializable.Vector3 so they can be stored inside the
        // serializable LevelReplay.
        CurrentLevelReplay.WindDirection = new WWWSerializable.Vector3(windDirection);
        CurrentLevelReplay.WindForce = windForce;
        CurrentLevelReplay.TeePosition = teePosition;
        CurrentLevelReplay.HoleDifficulty = holeDifficulty;
        CurrentLevelReplay.HoleIndex = holeIndex;
    }

    public void SetGolferCustomization(GolferGender gender, Customization.GolferParts parts)
    {
        CurrentLevelReplay.GolferCustomization.PlayerGender = gender;
        CurrentLevelReplay.GolferCustomization.PlayerParts = parts;
    }

    /// <summary>
    /// CurrentShotReplay must already exist from PrepareForRecording; it is not null-checked here.
    /// </summary>
    public void SetShotParameters(float forceRatio, Vector3 direction, Vector3 target)
    {
        CurrentShotReplay.ShotForceRatio = forceRatio;
        CurrentShotReplay.ShotDirection = new WWWSerializable.Vector3(direction);
        CurrentShotReplay.ShotTarget = new WWWSerializable.Vector3(target);
    }

    public void SetGolferAnimState(Golfer.AnimState animState)
    {
        CurrentShotReplay.animState = animState;
    }

    public void PrepareForRecording(float deltaTime, ShotReplay.Type replayType)
    {
        if (Replay)
        {
            //If in replay mode dont save and prepare for recording
            return;
        }

        // The ball's starting frame is recorded immediately, before the shot starts and before the
        // state machine enters recording.
        CurrentShotReplay = new ShotReplay(deltaTime, replayType);
        CurrentShotReplay.AddFrame(Ball.Instance);
        // Removing the handler first means StartRecording is attached only once, even if this
        // method is called again before the shot starts.
        ManagerSingleton<SimulationManager>.Instance.OnShotStarted -= StartRecording;
        ManagerSingleton<SimulationManager>.Instance.OnShotStarted += StartRecording;
    }

    public void RecordBallFrame()
    {
        // Ball frames are added only in the recording state, so calls before the shot starts or
        // after StopRecording are ignored.
        if (_stateMachine.CurrentState.GetId() == (int)ReplayStateMachine.States.StateReplayRecording)
        {
            CurrentShotReplay.AddFrame(Ball.Instance);
        }
    }

    public void RecordFXFrame(PowerUpType powerUp)
    {
        // Unlike ball and swipe frames, FX are added whenever a shot exists, whatever the state.
        if (CurrentShotReplay != null)
        {
            CurrentShotReplay.AddFX(powerUp);
        }
    }

    public void ClearShotFX()
    {
        if (CurrentShotReplay != null)
        {
            CurrentShotReplay.ClearFX();
        }
    }

    public void RecordSwipeFrame(Vector2 dir)
    {
        if (_stateMachine.CurrentState.GetId() == (int)ReplayStateMachine.States.StateReplayRecording)
        {
            CurrentShotReplay.AddAirSpinSwipe(dir);
        }
    }

    public void RecordSpinFrame(BallMovementState state, float angularVelocity, Vector3 axis)
    {
        // Spin is recorded regardless of the recording state, like FX.
        if (CurrentShotReplay != null)
        {
            CurrentShotReplay.AddSpin(state, angularVelocity, axis);
        }
    }

    public void StartRecording()
    {
        // Camera, club index and the emote for the current shot number
        // (ScoreManager.ShotsForLevel) are stored before entering the recording state. This means
        // they are set before any frame from RecordBallFrame.
        CurrentShotReplay.SetInitialCamera(ManagerSingleton<CameraController>.Instance.GetComponent<Camera>());
        CurrentShotReplay.FindClubIndex();
        CurrentShotReplay.SetEmoteForShot(UnityService<TransientDataManager>.Instance.GetEmoteDescriptionOnShotIndex(UnityService<ScoreManager>.Instance.ShotsForLevel));
        _stateMachine.ChangeState(ReplayStateMachine.States.StateReplayRecording);
    }

    public void StopRecording()
    {
        //Save only if the replay has a camera associated
        if (CurrentShotReplay.InitialCamera != null)
        {
            // InitialCamera is set only in StartRecording, so a shot that was prepared but never
            // started is not added to the level.
            CurrentLevelReplay.AddShotReplay(CurrentShotReplay);
        }

        // Going back to idle stops further ball and swipe frames. Removing the handler means the
        // next shot needs a new PrepareForRecording.
        _stateMachine.ChangeState(ReplayStateMachine.States.StateReplayIdle);
        ManagerSingleton<SimulationManager>.Instance.OnShotStarted -= StartRecording;
    }

    public void InitializeReplay()
    {
        ManagerSingleton<HUDController>.Instance.ShowPauseButton(false);
        ManagerSingleton<HUDController>.Instance.ShowPowerUpButton(false);
        ManagerSingleton<HUDController>.Instance.ShowEmoteButton(false);
        ManagerSingleton<HUDController>.Instance.ActivateSkipButton(false);
        ManagerSingleton<HUDController>.Instance.ShowSkipButton(false);

        // Only the first shot's appVersion is compared with the running build. If it is missing or
        // different, the whole level replay is cleared and CurrentShotReplay becomes null.
        if (CurrentLevelReplay.ShotReplays.Count > 0)
        {
            CurrentShotReplay = CurrentLevelReplay.ShotReplays[0];
            if (string.IsNullOrEmpty(CurrentShotReplay.appVersion) || string.Compare(CurrentShotReplay.appVersion, BundleVersionBindings.GetVersion()) != 0)
            {
                CurrentShotReplay = null;
                CurrentLevelReplay.Reset();
            }
        }
        else
        {
            CurrentShotReplay = null;
        }

        CurrentShotReplayNum = 0;

        // The playback flags are set whether or not a shot was selected.
        StartReplayFlag = true;
        Replay = true;
        ReplayDone = false;
    }

    public void NextShotReplay()
    {
        Debug.LogError("Next shot replay");

        // Once the incremented index reaches the shot count, playback stops. For example, with 3
        // shots, the call after shot index 2 makes the index 3, which is >= 3, so StopReplay runs.
        CurrentShotReplayNum++;
        // Rolling sound, terrain, HUD and power-up effects are reset before either branch, both
        // for the next shot and for the end of playback.
        InGameSound.Instance.StopRollingSFX();
        TerrainManager.Instance.PrepareForNextShot();
        ManagerSingleton<HUDController>.Instance.PrepareForNextShot();
        ManagerSingleton<PowerUpManager>.Instance.DeactivateAllAndEffects(false);

        if (CurrentShotReplayNum >= CurrentLevelReplay.ShotReplays.Count)
        {
            Debug.LogError("Next shot replay if");
            StopReplay();
            // Sink effects play only when at least one shot was replayed.
            if (CurrentLevelReplay.ShotReplays.Count > 0)
            {
                ManagerSingleton<Hole>.Instance.PlaySinkVFX();
                InGameSound.Instance.PlaySinkSFX();
            }
            Debug.LogError("Next shot replay if 1");
        }
        else
        {
            Debug.LogError("Next shot replay else");
            CurrentShotReplay = CurrentLevelReplay.ShotReplays[CurrentShotReplayNum];
        }
    }
    #region Skip functions
    public void SkipAllReplay()
    {
        Debug.LogError("Skip All Replay");

        CurrentShotReplayNum++;
        InGameSound.Instance.StopRollingSFX();
        TerrainManager.Instance.PrepareForNextShot();
        ManagerSingleton<HUDController>.Instance.PrepareForNextShot();
        ManagerSingleton<PowerUpManager>.Instance.DeactivateAllAndEffects(false);
        // Setting the index to Count + 1 makes the check below true, so playback stops at once.
        // For example, with 4 shots the index becomes 5.
        CurrentShotReplayNum = CurrentLevelReplay.ShotReplays.Count + 1;

        if (CurrentShotReplayNum >= CurrentLevelReplay.ShotReplays.Count)
        {
            StopReplay();
            if (CurrentLevelReplay.ShotReplays.Count > 0)
            {
                ManagerSingleton<Hole>.Instance.PlaySinkVFX();
                if (SkipReplayVersusGame.Instance)
                {
                }
                else
                {
                    Debug.LogError("SkipReplayVersusGame not instance");
                }
                InGameSound.Instance.PlaySinkSFX();
            }
        }
        else
        {
            Debug.LogError("Inside else...");
            CurrentShotReplay = CurrentLevelReplay.ShotReplays[CurrentShotReplayNum];
        }
    }
    IEnumerator DelaySkip()
    {
        Debug.LogError("DelaySkip11");
        yield return new WaitForSeconds(0.5f);
        if (SkipReplayVersusGame.Instance)
        {
            Debug.LogError("SkipReplayVersusGame instance");
        }
        else
        {
            Debug.LogError("SkipReplayVersusGame not instance");
        }
        SkipReplayVersusGame.Instance.SkipReplayResult();
    }
    public void SkipReplay()
    {
        Debug.LogError("Skip Replay");
        // Golfer animation callbacks are removed and the animation paused before advancing. If
        // NextShotReplay ended playback, Replay is now false and nothing more happens here.
        ManagerSingleton<Golfer>.Instance.UnregisterAnimCallbacks();
        ManagerSingleton<Golfer>.Instance.PauseAnim();
        NextShotReplay();
        if (Replay)
        {
            Debug.LogError("Skip Replay replay");
            ManagerSingleton<HUDController>.Instance.HideEmote();
            ManagerSingleton<HUDController>.Instance.ActivateSkipButton(false);
            ManagerSingleton<HUDController>.Instance.ShowSkipButton(false);
            ManagerSingleton<Golfer>.Instance.ResumeAnim();
            // A 0.5 second fade-out leads to FadeOutComplete, which starts the next shot's replay
            // state.
            Fader.FadeOut(0.5f, FadeOutComplete);
        }
    }
    #endregion
    public void FadeOutComplete()
    {
        Debug.LogError("Fade out complete...." + CurrentShotReplay.ReplayType);

        // The shot type selects the replay state: Drive goes to the drive replay state, and every
        // other type goes to the putt replay state.
        if (CurrentShotReplay.ReplayType == ShotReplay.Type.Drive)
        {
            _stateMachine.ChangeState(ReplayStateMachine.States.StateReplayDrive);
        }
        else
        {
            _stateMachine.ChangeState(ReplayStateMachine.States.StateReplayPutt);
        }
    }

    public void StopReplay()
    {
        Debug.LogError("stop replay....");
        StartReplayFlag = false;
        ManagerSingleton<HUDController>.Instance.ActivateSkipButton(false);
        ManagerSingleton<HUDController>.Instance.Show();
        _stateMachine.ChangeState(ReplayStateMachine.States.StateReplayIdle);
        // Clearing Replay lets PrepareForRecording record again.
        Replay = false;
        ReplayDone = true;

        // The coroutine runs on this component and turns the opponent shirt off five seconds after
        // playback stops.
        StartCoroutine(DelayedShirtSwapping());
    }
    public IEnumerator DelayedShirtSwapping()
    {
        yield return new WaitForSeconds(5);
        ManagerSingleton<Golfer>.Instance.customization.SetOpponentShirt(false);

    }
}

//CLASSES 
[System.Serializable]
public class LevelReplay
{
    public int LevelNum;
    public ReplayGolferCustomization GolferCustomization = new ReplayGolferCustomization();
    /// <summary>
    /// Shots in recording order, capped by AddShotReplay.
    /// </summary>
    public System.Collections.Generic.List<ShotReplay> ShotReplays;
    public WWWSerializable.Vector3 WindDirection;
    public float WindForce;

    public LevelInfo.StartPosition TeePosition;
    public LevelInfo.HoleDifficulty HoleDifficulty;
    public int HoleIndex;

    /// <summary>
    /// Once on, each new shot replaces every shot after the first _strokesToSaveBeforeGap.
    /// </summary>
    private bool _saveMemoryMode = false;
    private int _maxStrokesToSave = 7;
    private int _strokesToSaveBeforeGap = 3;

    public LevelReplay()
    {
        // Created here so AddShotReplay and Count never see a null list.
        ShotReplays = new System.Collections.Generic.List<ShotReplay>();
    }

    public void Reset()
    {
        ShotReplays.Clear();
        // Turning the mode off restores the full seven-shot allowance for the next level.
        _saveMemoryMode = false;
    }

    public void AddShotReplay(ShotReplay replay)
    {
        // With the defaults 7 and 3, shots 1–7 are appended. Shot 8 turns the mode on, trims the
        // list to shots 1–3 and appends 8. Shot 9 trims back to 1–3 and appends 9. The list then
        // keeps the first three shots plus the latest one.
        if (ShotReplays.Count < _maxStrokesToSave && !_saveMemoryMode)
        {
            ShotReplays.Add(replay);
        }
        else
        {
            // Once set, the mode stays on until Reset.
            _saveMemoryMode = true;
            while (ShotReplays.Count > _strokesToSaveBeforeGap)
            {
                ShotReplays.RemoveAt(ShotReplays.Count - 1);
            }

            ShotReplays.Add(replay);
        }
    }

}

/// <summary>
/// Serializable pair of golfer gender and parts stored with a level replay.
/// </summary>
[System.Serializable]
public class ReplayGolferCustomization
{
    public Customization.GolferParts PlayerParts;
    public GolferGender PlayerGender;

}
