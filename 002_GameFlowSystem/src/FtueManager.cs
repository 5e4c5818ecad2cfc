/*
 * Tracks one player's progress through the first-time tutorial hole and reacts to gameplay
 * callbacks. OnEnterPlay turns the tutorial on only when the profile says it has not been
 * completed. The other On... hooks then check that flag, plus per-phase flags (fairway reached,
 * green reached, putt taken), to show or hide HUD indicators, show caddy messages and log
 * marketing steps. Completion rewards are granted at most once, from OnHoleComplete or OnQuitGame.
 * Reset returns every flag to its starting value, and Destroy drops the instance so the next
 * access builds a fresh one.
 */
using System.Collections.Generic;
using UnityEngine;

public class FtueManager
{
#region Private Variables
  private bool _isFtueActive;
  private bool _hasLandedOnFairway;
  private bool _hasLandedOnGreen;
  private bool _hasPutted;

  private bool _isFtueRewardsGiven;

  /// <summary>
  /// Outcome of the tutorial drive. OnBallStopped writes it and OnDriveReady reads it when the next
  /// drive becomes ready; its default value is DriveNotTaken.
  /// </summary>
  private enum FirstDriveResult
  {
    DriveNotTaken,
    DriveMissed,
    DriveSuccessful
  }
  private FirstDriveResult _firstDriveResult;
#endregion

  #region Constructors
  private FtueManager() { }
  #endregion

  #region Singleton
  private static FtueManager _instance = null;
  /// <summary>
  /// Built lazily on first access. After Destroy, the next access creates a new instance with every
  /// flag false.
  /// </summary>
  public static FtueManager Instance
  {
    get
    {
      if (_instance == null)
      {
        // Create a new Singleton instance
        _instance = new FtueManager();
      }
      return _instance;
    }
  }

  public static void Destroy()
  {
    _instance = null;
  }
  #endregion

#region Public Functions
  /// <summary>
  /// Call when hole starts; initializes customized FTUE stuff
  /// </summary>
  public void OnEnterPlay()
  {
    // Re-evaluated at every hole start, so once GiveFtueCompletionRewards sets HasCompletedFtue,
    // later holes run with the tutorial off.
    _isFtueActive = !UnityService<PersistentManager>.Instance.ProfilePlayerStats.HasCompletedFtue;

    if (_isFtueActive)
    {
      ManagerSingleton<HUDController>.Instance.ShowPowerUpButton(false);
      ManagerSingleton<PauseMenu>.Instance.ShowObjectives(false);
      // The missed-aim callback is hooked only while the tutorial is active, so OnBallAimMissed is
      // normally reached only in that state.
      ManagerSingleton<BallAimCtrl>.Instance.OnBallMissedEvent += OnBallAimMissed;
    }
  }

  public void OnDriveReady()
  {
    // The else branch runs when the tutorial is off or the fairway has been reached. Example:
    // course index 0, level number 3 and NFtueManager.InFtue all true starts the
    // "PowerupsExplanation" tutorial.
    if (_isFtueActive && !_hasLandedOnFairway)
    {
      // Show appropriate popup text depending on results of drive
      switch(_firstDriveResult)
      {
        // Before any drive has stopped, the result is still DriveNotTaken, so the first ready
        // state shows the pull-back instruction.
        case FirstDriveResult.DriveNotTaken:
          // Did not take drive
          CaddyPopup.Instance.ShowMessage("id_ftue_pull_aim_fairway",
              CaddyPopup.DisplayHeightPosition.MiddleTop, true, 0.3f);

          UnityService<MarketingServices>.Instance.LogFtue("gameplay.tutorial.3_pull_back");
          break;

        case FirstDriveResult.DriveMissed:
          // Show Missed feedback
          CaddyPopup.Instance.ShowMessage("id_ftue_fairway_try_again",
              CaddyPopup.DisplayHeightPosition.MiddleTop, true, 0.6f);
          break;

        case FirstDriveResult.DriveSuccessful:
          // Show Successful feedback
          CaddyPopup.Instance.ShowMessage("id_ftue_keep_going",
              CaddyPopup.DisplayHeightPosition.MiddleTop, true, 0.6f);

          UnityService<MarketingServices>.Instance.LogFtue("gameplay.tutorial.5_keep_going");
          // Setting this ends the drive phase: this switch, OnDriveWait, OnBallAim, OnBallAimGood
          // and OnBallStopped all stop acting on later shots.
          _hasLandedOnFairway = true;
          break;
      }
     }
    else
    if (UnityService<TransientDataManager>.Instance.CurrentCourseIndex == 0 && UnityService<TransientDataManager>.Instance.CurrentLevelInfo.LevelNumber == 3 && NFtueManager.Instance.InFtue)
    {
      NFtueManager.Instance.ExecuteTutorial("PowerupsExplanation");
    }

  }

  public void OnDriveWait()
  {
    if (_isFtueActive && !_hasLandedOnFairway)
    {
      ManagerSingleton<HUDController>.Instance.ShowPullBackIndicator(true);
    }
  }

  public void OnDrivePull()
  {
    if (_isFtueActive)
    {
      ManagerSingleton<HUDController>.Instance.ShowPullBackIndicator(false);
    }
  }

  public void OnBallAim()
  {
    if (_isFtueActive && !_hasLandedOnFairway)
    {
      ManagerSingleton<BallAimCtrl>.Instance.SetDisplayTapFeedback(true);
      ManagerSingleton<HUDController>.Instance.SetFtueInputBlocker(true);
    }
  }

  public void OnBallAimGood()
  {
    if (_isFtueActive && !_hasLandedOnFairway)
    {
      // Pauses aiming so the contact-ring message can be read, and lifts the input blocker that
      // OnBallAim set.
      ManagerSingleton<BallAimCtrl>.Instance.PauseForFtue();
      ManagerSingleton<HUDController>.Instance.SetFtueInputBlocker(false);
     
      CaddyPopup.Instance.ShowMessage("id_ftue_contact_ring",
          CaddyPopup.DisplayHeightPosition.MiddleTop, true);
      UnityService<MarketingServices>.Instance.LogFtue("gameplay.tutorial.4_tap_ball");

      ManagerSingleton<HUDController>.Instance.ShowTapIndicator(true);
    }
  }

  public void OnBallAimPress()
  {
    if (_isFtueActive)
    {
      ManagerSingleton<HUDController>.Instance.ShowTapIndicator(false);
    }
  }

  public void OnBallAimMissed()
  {
    if (_isFtueActive)
    {
      CaddyPopup.Instance.ShowMessage("id_ftue_remember_tap",
          CaddyPopup.DisplayHeightPosition.MiddleTop, true);
    }
  }

  /// <summary>
  /// This will register when the ball stops for any context (putt or just drive stopping)
  /// </summary>
  /// <param name="groundType">The ground type the ball stopped on</param>
  public void OnBallStopped(TerrainManager.GroundType groundType)
  {
    if (_isFtueActive && !_hasLandedOnFairway)
    {
      // Fairway counts as success. Rough leaves the result unchanged, and any other ground counts
      // as a miss.
      if (groundType == TerrainManager.GroundType.Fairway)
      {
        // Successful if fairway;
        _firstDriveResult = FirstDriveResult.DriveSuccessful;
      }
      else
      if(groundType != TerrainManager.GroundType.Rough)
      {
        // Failed if not fairway (assuming not rough because the ball would
        // just stop and this function wouldn't be called)
        _firstDriveResult = FirstDriveResult.DriveMissed;
        // Rolls the level's shot count back to the value held in LastShotsForLevel after a missed
        // tutorial drive.
        UnityService<ScoreManager>.Instance.ShotsForLevel = UnityService<ScoreManager>.Instance.LastShotsForLevel;
        // Do not reset from last putt on the miss!
        ManagerSingleton<SimulationStats>.Instance.ResetEndPositionThisShot();

      }
    }
  }

  public void OnPuttReady()
  {
    // Setting the flag at once makes this block run only on the first putt-ready of the hole.
    if (_isFtueActive && !_hasLandedOnGreen)
    {
      _hasLandedOnGreen = true;

      // Both branches show the same message. Only a ball 1.0 or more from the hole also logs
      // tutorial step 6.
      if (ManagerSingleton<SimulationStats>.Instance.DistanceToHoleThisShot >= 1.0f)
      {
        CaddyPopup.Instance.ShowMessage("id_ftue_pull_use_grid",
          CaddyPopup.DisplayHeightPosition.MiddleTop, true, 0.6f);
        UnityService<MarketingServices>.Instance.LogFtue("gameplay.tutorial.6_putting");
      }
      else
      {
        CaddyPopup.Instance.ShowMessage("id_ftue_pull_use_grid",
          CaddyPopup.DisplayHeightPosition.MiddleTop, true, 0.6f);
      }
    }
  }

  public void OnPuttWait()
  {
    if (_isFtueActive && !_hasPutted)
    {
      ManagerSingleton<HUDController>.Instance.ShowPullBackIndicator(true);
    }
  }

  public void OnPuttPull()
  {
    if (_isFtueActive)
    {
      ManagerSingleton<HUDController>.Instance.ShowPullBackIndicator(false);
    }
  }

  public void OnPuttShooting()
  {
    if (_isFtueActive)
    {
      // After the first putt, OnPuttWait stops showing the pull-back indicator.
      _hasPutted = true;
    }
  }

  public void OnHoleComplete()
  {
    if (_isFtueActive)
    {
      CaddyPopup.Instance.ShowMessage("id_ftue_tutorial_complete",
          CaddyPopup.DisplayHeightPosition.Center, true, 0.3f);

      // The sunk event carries the level's final score as a string parameter.
      Dictionary<string, string> parameters = new Dictionary<string, string>();
      parameters.Add("gameplay.tutorial.sunk_ball", UnityService<ScoreManager>.Instance.FinalScoreForLevel.ToString());
      UnityService<MarketingServices>.Instance.LogFtue("gameplay.tutorial.7_sunk", parameters);

      GiveFtueCompletionRewards();
    }
  }
  public void OnQuitGame()
  {
    if (_isFtueActive)
    {
      // Quitting mid-tutorial still completes it and grants the rewards.
      GiveFtueCompletionRewards();
    }
  }

  public void LoadTutorialLevel()
  {
    if (!UnityService<PersistentManager>.Instance.ProfilePlayerStats.HasCompletedFtue) 
    {
      // Sets up the tutorial level as a single-player game before asking the flow service to move
      // from the title screen to the course.
      UnityService<TransientDataManager>.Instance.SetupLevel(ConfigPattern<GameProgressionMapSettings, GameProgressionCourseSettings>.Instance.GetFtueLevelInfo(), TransientDataManager.GameMode.SinglePlayer);
      UnityService<GameFlowService>.Instance.RequestTransition(FlowState.TitleScreen, FlowState.GolfCourse);
    }
  }

  private void GiveFtueCompletionRewards()
  {
    // Guards against a double grant, since both OnHoleComplete and OnQuitGame call this. The flag
    // is cleared only by Reset or a fresh instance.
    if (!_isFtueRewardsGiven)
    {
      _isFtueRewardsGiven = true;
      // Writing completion here means the next OnEnterPlay leaves the tutorial inactive.
      UnityService<PersistentManager>.Instance.ProfilePlayerStats.HasCompletedFtue = true;
      UnityService<PersistentManager>.Instance.Profile.FlagForSave(ProfileName.PlayerStats);
      // Give rewards for quitting the FTUE
      if (UnityService<PersistentManager>.Instance.ProfileWallet.GetValue(WalletName.SoftCurrency) == 0)
      {
UnityEngine.Debug.LogError("Deposit 13...");
        UnityService<PersistentManager>.Instance.ProfileWallet.Deposit(WalletName.SoftCurrency, 1500, "Tutorial");
      }

      // complete ftue achievement, this will also initiate HandleAchievementEarned, which will add Pending Feedback
      UnityService<AchievementHandler>.Instance.IncrementAchievement(AchievementIdentifier.FTUE.ToString(),1);

      // Adds one of each power-up whose enum value is 0 through 5.
      for (int i = 0; i < 6; ++i)
      {
        UnityService<PersistentManager>.Instance.ProfilePowerUpInventory.Add((PowerUpType)i, 1);
      }
      // The profile sections changed here are flagged for saving so the rewards are persisted.
      UnityService<PersistentManager>.Instance.Profile.FlagForSave(ProfileName.PowerUpInventory);
      UnityService<PersistentManager>.Instance.Profile.FlagForSave(ProfileName.Wallet);
    }
  }

  public void Reset()
  {
    _isFtueActive = false;
    _hasLandedOnFairway = false;
    _hasLandedOnGreen = false;
    _hasPutted = false;

    _isFtueRewardsGiven = false;

    _firstDriveResult = FirstDriveResult.DriveNotTaken;
  }
#endregion

#region Private Functions
#endregion
}
