/*
 * Tests the first-hole tutorial manager driven through the same calls the hole's shot states make,
 * on the test course of TutorialScene. Shoot takes a stroke toward a target and runs frames until
 * the ball stops; Stopped checks the ground, reports it to the manager, then readies the ball,
 * terrain and simulation for the next shot in that order. The tests cover the hints and funnel
 * events, the reward payout and its saved files, and loading the tutorial level.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// The first-hole tutorial (FtueManager) as the hole's shot states report to it, on the test course.
/// </summary>
public class FtueTests : TutorialScene
{
    /// <summary>
    /// Read on each use because the base class destroys the manager between tests.
    /// </summary>
    private static FtueManager Ftue
    {
        get { return FtueManager.Instance; }
    }

    private static void Shoot(Vector3 target)
    {
        UnityService<ScoreManager>.Instance.AddShot();
        // Height is dropped so the speed depends only on ground distance: a ball at x 0, z 0 and a
        // target of (0, 0, 140) give a carry of 140.
        Vector3 carry = target - Ball.Instance.RawPosition;
        carry.y = 0f;
        ManagerSingleton<SimulationManager>.Instance.Shot(new Club().GetNoSpinSpeedByHeight(carry.magnitude, 0f), target, 0f, 0f);
        // Fails if the ball is still moving after 900 frames; one more frame follows once it
        // stops.
        Assert.True(PlayerLoop.RunUntil(() => !Ball.Instance.IsMoving(), 900));
        PlayerLoop.Frame();
    }

    private void Stopped(TerrainManager.GroundType expected)
    {
        Assert.Equal(expected, TerrainManager.Instance.CurrentGround.type);
        Ftue.OnBallStopped(expected);
        // The ball is readied from the shot's end position, which after water is the start
        // position again.
        Ball.Instance.PrepareForNextShot(ManagerSingleton<SimulationStats>.Instance.EndPositionThisShot);
        TerrainManager.Instance.PrepareForNextShot();
        ManagerSingleton<SimulationManager>.Instance.PrepareForNextShot();
    }

    [Fact]
    public void TheTutorialHintsEachStepLogsItsFunnelAndTakesBackAMissedDrive()
    {
        BuildCourse();
        HUDController hud = ManagerSingleton<HUDController>.Instance;
        ScoreManager score = UnityService<ScoreManager>.Instance;
        SimulationStats stats = ManagerSingleton<SimulationStats>.Instance;
        Ftue.OnEnterPlay();
        // Entering play hides the power-up button and the pause menu's objectives.
        Assert.False(hud.PowerUpButton.activeSelf);
        Assert.False(ManagerSingleton<PauseMenu>.Instance.Objectives.activeSelf);

        Ftue.OnDriveReady();
        Ftue.OnDriveWait();
        Assert.Equal(Text("id_ftue_pull_aim_fairway"), Says());
        Assert.True(hud.PullBackIndicator.activeSelf);
        Tap();
        Ftue.OnDrivePull();
        Assert.False(hud.PullBackIndicator.activeSelf);
        Ftue.OnBallAim();
        Assert.True(hud.FtueInputBlocker.activeSelf);
        Assert.True(ManagerSingleton<BallAimCtrl>.Instance.TapFeedback.activeSelf);
        Ftue.OnBallAimGood();
        Assert.False(hud.FtueInputBlocker.activeSelf);
        Assert.True(hud.TapIndicator.activeSelf);
        Assert.Equal(Text("id_ftue_contact_ring"), Says());
        Tap();
        Ftue.OnBallAimPress();
        Assert.False(hud.TapIndicator.activeSelf);

        // Into the water: the stroke is not counted and the ball goes back where it was hit from.
        Shoot(new Vector3(-50f, 0f, 100f));
        // The stroke counts when taken and is taken back once the ball stops in water.
        Assert.Equal(1, score.ShotsForLevel);
        Stopped(TerrainManager.GroundType.Water);
        Assert.Equal(0, score.ShotsForLevel);
        Assert.Equal(stats.StartPositionThisShot, stats.EndPositionThisShot);
        Ftue.OnDriveReady();
        Assert.Equal(Text("id_ftue_fairway_try_again"), Says());
        Tap();

        // The aim ring runs out without a tap.
        ManagerSingleton<BallAimCtrl>.Instance.Open();
        // 40 frames with the aim ring open and no tap bring the reminder hint.
        PlayerLoop.Run(40);
        Assert.Equal(Text("id_ftue_remember_tap"), Says());
        Tap();

        Shoot(new Vector3(0f, 0f, 140f));
        Stopped(TerrainManager.GroundType.Fairway);
        Ftue.OnDriveReady();
        Assert.Equal(Text("id_ftue_keep_going"), Says());
        Tap();
        Ftue.OnDriveWait();
        // A second drive wait no longer shows the pull-back indicator.
        Assert.False(hud.PullBackIndicator.activeSelf);

        Shoot(new Vector3(0f, 0f, 170f));
        Stopped(TerrainManager.GroundType.Green);
        Ftue.OnPuttReady();
        Assert.Equal(Text("id_ftue_pull_use_grid"), Says());
        Tap();
        // Two more shots, then the final score; the sunk event records its name, "Par".
        score.AddShot();
        score.AddShot();
        score.ComputeFinalScore(1);
        Ftue.OnHoleComplete();
        Assert.Equal(Text("id_ftue_tutorial_complete"), Says());

        // Only events logged since the test began are read; the prefix "gameplay.tutorial." is 18
        // characters, so Substring(18) leaves the step name.
        Assert.Equal(new[] { "3_pull_back", "4_tap_ball", "5_keep_going", "6_putting", "7_sunk" },
            Logged().Where(e => e.StartsWith("gameplay.tutorial.")).Select(e => e.Substring(18)));
        Assert.Equal("Par", LoggedParams("gameplay.tutorial.7_sunk")["gameplay.tutorial.sunk_ball"]);
    }

    [Fact]
    public void TheRewardsArePaidOnceCoinsOnlyToAnEmptyWalletAndNothingOnceTheTutorialIsDone()
    {
        BuildCourse();
        Ftue.OnEnterPlay();
        // Completing and quitting pay 1500 coins into the empty wallet, one of each of the first
        // six power-ups and the FTUE achievement; after two frames the wallet, inventory and stats
        // files hold them.
        Ftue.OnHoleComplete();
        Ftue.OnQuitGame();
        PlayerLoop.Run(2);
        int[] quantities = Persistent.ProfilePowerUpInventory.Quantities;
        Assert.Equal(1500, Persistent.ProfileWallet.GetValue(WalletName.SoftCurrency));
        Assert.Equal(new[] { 1, 1, 1, 1, 1, 1 }, quantities.Take(6));
        Assert.Contains("FTUE", Persistent.ProfileAchievementStats.CompletedAchievements);
        string folder = Path.Combine(Data, Persistent.Players.ActivePlayer.SubFolder);
        Assert.Contains(">1500<", File.ReadAllText(Path.Combine(folder, "Wallet.xml")));
        Assert.True(File.Exists(Path.Combine(folder, "PowerUpInventory.xml")));
        Assert.Contains("<HasCompletedFtue>true<", File.ReadAllText(Path.Combine(folder, "PlayerStats.xml")));
        Assert.Equal(Text("id_ftue_tutorial_complete"), Says());
        Tap();

        // The level is set up again with the power-up button shown, and the manager reset to
        // replay the tutorial.
        UnityService<TransientDataManager>.Instance.SetupLevel(GameProgressionMapSettings.Instance.GetFtueLevelInfo(), TransientDataManager.GameMode.SinglePlayer);
        ManagerSingleton<HUDController>.Instance.ShowPowerUpButton(true);
        Ftue.Reset();
        Ftue.OnEnterPlay();
        Ftue.OnDriveReady();
        Ftue.OnQuitGame();
        // A tutorial already done leaves the button visible, shows no caddy and pays nothing more:
        // the same quantities array still holds 1.
        Assert.True(ManagerSingleton<HUDController>.Instance.PowerUpButton.activeSelf);
        Assert.False(CaddyPopup.Instance.IsDisplay);
        Assert.Equal(1, quantities[0]);
    }

    [Fact]
    public void StartingTheTutorialSetsUpItsLevelAsSinglePlayerAndGoesToTheCourseUnlessItIsDone()
    {
        GameFlowService flow = UnityService<GameFlowService>.Instance;
        TransientDataManager transient = UnityService<TransientDataManager>.Instance;
        // Starting from versus mode shows the level is forced to single player.
        transient.CurrentGameMode = TransientDataManager.GameMode.Versus;
        Ftue.LoadTutorialLevel();
        Assert.Same(GameProgressionMapSettings.Instance.GetFtueLevelInfo(), transient.CurrentLevelInfo);
        Assert.Equal(TransientDataManager.GameMode.SinglePlayer, transient.CurrentGameMode);
        Assert.True(PlayerLoop.RunUntil(() => flow.GetCurrentContextUid() == FlowState.GolfCourse, 10));

        flow.RequestTransition(FlowState.GolfCourse, FlowState.TitleScreen);
        Assert.True(PlayerLoop.RunUntil(() => flow.GetCurrentContextUid() == FlowState.TitleScreen, 10));
        // With the tutorial marked done and no current level, loading it sets no level and stays
        // on the title screen.
        flow.ClearNavigationStack();
        Persistent.ProfilePlayerStats.HasCompletedFtue = true;
        transient.CurrentLevelInfo = null;
        Ftue.LoadTutorialLevel();
        PlayerLoop.Run(3);
        Assert.Null(transient.CurrentLevelInfo);
        Assert.Equal(FlowState.TitleScreen, flow.GetCurrentContextUid());
    }
}
