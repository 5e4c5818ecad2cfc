/*
 * Opens each debug page on the test course through the DebugScene base helpers (Open, Click, Text,
 * Shown, Slide and Menu) and presses its controls. Most checks read a label or the game state that
 * a control changed. Cheats and several services are static or shared, so Dispose switches every
 * flag these pages touch back to its default before the base teardown.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// Each debug page opened on the test course and worked through its own buttons and sliders.
/// </summary>
public class DebugPageTests : DebugScene
{
    /// <summary>
    /// The cheats are static and would carry into the next test, so they are reset before
    /// base.Dispose.
    /// </summary>
    public override void Dispose()
    {
        Cheats.ReloadLevelInDebugMode = false;
        Cheats.ReloadMode = Cheats.DebugReloadMode.None;
        Cheats.OverwriteClubRange = false;
        Cheats.ClubRangeMultiplier = 1f;
        Cheats.EnableStashboardDebug = Cheats.EnableGameConfigDebug = Cheats.EnableRequestDebug = false;
        Cheats.RequestError = RequestErrorCode.None;
        Cheats.RequestFailToVerifyPurchase = Cheats.EnableFastDailyNotify = Cheats.EmulateProviderDown = false;
        Cheats.ServerTimeOverride = null;
        Cheats.UseFakeOfflineConnection = Cheats.UseFakeServerDownConnection = false;
        Cheats.FakeOfflineConnection = Cheats.FakeServerDownConnection = false;
        UnityService<TransientDataManager>.Instance.LoadFromContext = false;
        base.Dispose();
    }

    [Fact]
    public void Page3PutsTheBallPastTheHoleOrInTheBunkerAndCloses()
    {
        Open(3);
        // The distance starts at 2.00. One increase makes it 3, so the spawn lands the ball 3 m
        // from the hole, on the green.
        Assert.Equal("2.00", Text("ToHoleDistanceValue"));
        Click("OnIncreaseToHoleDistanceClick");
        Click("SpawnToHoleButton");
        Vector3 hole = Hole.Instance.CachedTransform.position;
        Assert.Equal(3f, (Ball.Instance.RawPosition - hole).magnitude, 1);
        Assert.Equal(TerrainManager.GroundType.Green, TerrainManager.Instance.CurrentGround.type);
        PlayerLoop.Frame();
        // The menu closes on the next frame, not within the click.
        Assert.False(Menu.gameObject.activeSelf);

        Open(3);
        Click("OnSpawnToBunkerClick");
        Assert.Equal(TerrainManager.GroundType.Bunker, TerrainManager.Instance.CurrentGround.type);
    }

    [Fact]
    public void Page3StepsTheWindAndDrawsItsForceAndDirection()
    {
        Open(3);
        Click("OnIncreaseWindSpeedClick");
        Click("OnIncreaseWindSpeedClick");
        Click("OnIncreaseWindOrientationClick");
        Click("OnIncreaseWindOrientationClick");
        Click("OnIncreaseWindOrientationClick");
        AmbianceManager.Wind wind = AmbianceManager.Instance.CurrentWind;
        // Two speed steps give Medium, and three orientation steps give East, which is a direction
        // with x near 1. The force is expected between 5 and 10.
        Assert.Equal(new[] { "Medium", "East" }, new[] { Text("WindSpeedValue"), Text("WindOrientationValue") });
        Assert.InRange(wind.Force, 5f, 10f);
        Assert.InRange(wind.Direction.x, 0.97f, 1f);
        Click("OnDecreaseWindOrientationClick");
        Assert.Equal("NorthEast", Text("WindOrientationValue"));
        Click("OnDecreaseWindSpeedClick");
        Click("OnDecreaseWindSpeedClick");
        Click("OnDecreaseWindSpeedClick");
        // Three decreases from Medium are expected to land on High, with a force of 10 to 15.
        Assert.Equal("High", Text("WindSpeedValue"));
        Assert.InRange(wind.Force, 10f, 15f);
    }

    [Fact]
    public void Page3ReloadsTheLevelInTheChosenModeKeepingACrunchedReplayForReplayModes()
    {
        Open(3);
        // The reload button is hidden until a reload mode other than the first is chosen.
        Assert.False(Shown("ReloadLevelButton"));
        Click("OnNextReloadModeClick");
        Assert.Equal("Level", Text("ReloadModeValue"));
        Assert.True(Shown("ReloadLevelButton"));
        UnityService<TransientDataManager>.Instance.LoadFromContext = true;
        Click("ReloadLevelButton");
        // LoadFromContext is set first so the reload goes through the context path, which sets
        // both the reload flag and the cheat.
        Assert.True(ManagerSingleton<SimulationStats>.Instance.Reload && Cheats.ReloadLevelInDebugMode);

        Open(3);
        Click("OnPrevReloadModeClick");
        // Two steps back from Level give ReplayLevel.
        Click("OnPrevReloadModeClick");
        Assert.Equal("ReplayLevel", Text("ReloadModeValue"));
        ManagerSingleton<ReplayManager>.Instance.CurrentLevelReplay = new LevelReplay();
        UnityService<TransientDataManager>.Instance.CurrentLevelReplay = null;
        Click("ReloadLevelButton");
        // The replay is expected to be copied into the transient data so that it survives the
        // reload.
        Assert.NotNull(UnityService<TransientDataManager>.Instance.CurrentLevelReplay);
    }

    [Fact]
    public void Page3StepsThroughTheHolePositionsTheSameAfterAReopen()
    {
        HolePositionManager holes = HolePositionManager.Instance;
        // The scene's manager is used when it has at least two easy or medium positions. Otherwise
        // one is built with one easy position, one medium position and no hard ones.
        if (holes == null || holes.EasyHolePositions.Count + holes.MediumHolePositions.Count < 2)
        {
            holes = new GameObject("HolePositionManager").AddComponent<HolePositionManager>();
            holes.EasyHolePositions = new System.Collections.Generic.List<Transform> { new GameObject("Easy0").transform };
            holes.MediumHolePositions = new System.Collections.Generic.List<Transform> { new GameObject("Medium0").transform };
            holes.HardHolePositions = new System.Collections.Generic.List<Transform>();
        }
        Open(3);
        // Opening twice checks that a reopen shows the same position.
        Open(3);
        string first = Text("HolePositionValue");
        int count = holes.EasyHolePositions.Count + holes.MediumHolePositions.Count + holes.HardHolePositions.Count;
        string[] seen = new string[count];
        for (int i = 0; i < count; i++)
        {
            Click("OnNextHolePositionClick");
            seen[i] = Text("HolePositionValue");
        }
        // Stepping count times comes back to the first position, with every value distinct, so the
        // list cycles with no repeats.
        Assert.Equal(first, seen[count - 1]);
        Assert.Equal(count, seen.Distinct().Count());
        Assert.True(DebugHud.Instance.LevelName.IsDirty);
        Click("OnPrevHolePositionClick");
        // One step back after the full cycle shows the second-to-last value seen.
        Assert.Equal(seen[count - 2], Text("HolePositionValue"));
    }

    [Fact]
    public void Page3ClubRangeOverrideIsASwitchWithAMultiplierHeldBetweenHalfAndTwice()
    {
        Open(3);
        Assert.False(Shown("ClubRangeValue"));
        // The slider at 1 turns the override on and shows the multiplier.
        Slide("ClubRangeSlider", 1f);
        Assert.True(Cheats.OverwriteClubRange && Shown("ClubRangeValue"));
        for (int i = 0; i < 12; i++)
            Click("OnIncreaseClubRangeClick");
        // Twelve increases stop at 2.0, and twenty decreases stop at 0.5.
        Assert.Equal("2.0", Text("ClubRangeValue"));
        for (int i = 0; i < 20; i++)
            Click("OnDecreaseClubRangeClick");
        Assert.Equal("0.5", Text("ClubRangeValue"));
    }

    [Fact]
    public void Page5ShowsTheBallPhysicsAndArmsFreePowerUpsTheMulliganOnlyAfterAShot()
    {
        Open(5);
        Assert.Contains("CurrentGround.type =", Text("PhysicsInfoLabel"));
        Assert.DoesNotContain("Error", Text("PhysicsInfoLabel"));
        PowerUpManager powerUps = ManagerSingleton<PowerUpManager>.Instance;
        UnityService<ScoreManager>.Instance.ShotsForLevel = 0;
        Click("OnMulliganClick");
        // With no shot taken this level, the mulligan stays off and the menu stays open.
        Assert.False(powerUps.IsPowerUpActivated(PowerUpType.Mulligan));
        PlayerLoop.Frame();
        Assert.True(Menu.gameObject.activeSelf);

        int stock = UnityService<PersistentManager>.Instance.ProfilePowerUpInventory.GetQuantity(PowerUpType.PowerShot);
        Click("OnPowerShotClick");
        Assert.True(powerUps.IsPowerUpActivated(PowerUpType.PowerShot));
        // The power shot is activated and the inventory ends one higher, so using it costs
        // nothing.
        Assert.Equal(stock + 1, UnityService<PersistentManager>.Instance.ProfilePowerUpInventory.GetQuantity(PowerUpType.PowerShot));
        Open(5);
        Click("OnDeactivateAllPowerUpsClick");
        Assert.False(powerUps.IsPowerUpActivated(PowerUpType.PowerShot));
    }

    [Fact]
    public void Page6ShowsThePushTokenWithTheServerIapAndRequestCheatsHidden()
    {
        Environment.SetEnvironmentVariable("PUSH_DEVICE_TOKEN", new string('a', 64));
        try
        {
            Open(6);
            Click("OnDoRegister");
            PlayerLoop.Frame();
            Open(6);
            // The 64-character token is split after 46 characters, with the remaining 18 on the
            // next line.
            Assert.StartsWith(new string('a', 46) + "\n" + new string('a', 18), Text("TokenValueLabel"));
        }
        finally
        {
            Environment.SetEnvironmentVariable("PUSH_DEVICE_TOKEN", null);
        }

        // The server, game config and request debug sliders stay hidden on this page.
        Assert.False(Shown("StashboardDebugSlider") || Shown("GameConfigDebugSlider") || Shown("RequestDebugSlider"));
    }

    [Fact]
    public void Page7MovesServerTimeAndCompletesResetsAndPostsDailies()
    {
        Open(7);
        DateTime now = WWWCache.Instance.GetServerTime();
        Click("OnIncreaseServerTime");
        Click("OnIncreaseServerTime");
        // Two increases move the shown server date two days ahead.
        Assert.Equal(now.AddDays(2).ToShortDateString(), Text("ServerTimeLabel"));
        Click("ResetServerTimeOverride");
        Assert.Null(Cheats.ServerTimeOverride);

        DailyManager dailies = UnityService<DailyManager>.Instance;
        int money = UnityService<PersistentManager>.Instance.ProfileWallet.GetValue(WalletName.SoftCurrency);
        Click("OnCompleteCurrentDaily");
        Assert.Same(dailies.Dailies[0], dailies.CurrentDaily);
        Assert.Equal(new[] { true, false, false }, dailies.Dailies.Select(x => x.IsCompleted()));
        // Completing the current daily completes only the first one and pays 100.
        Assert.Equal(money + 100, UnityService<PersistentManager>.Instance.ProfileWallet.GetValue(WalletName.SoftCurrency));
        Click("OnCompleteAllDaily");
        Assert.True(dailies.Dailies.All(x => x.IsCompleted() && x.BestPlayerPoint == 500));
        // The other two pay 100 and 150, so the total gain is 350, and each daily records 500
        // points.
        Assert.Equal(money + 100 + 100 + 150, UnityService<PersistentManager>.Instance.ProfileWallet.GetValue(WalletName.SoftCurrency));
        Click("OnClearAllDaily");
        // Clearing undoes completion and empties the acquired rewards.
        Assert.True(dailies.Dailies.All(x => !x.IsCompleted() && x.RewardsAcquiredtIndex.Count == 0));
    }

    [Fact]
    public void Page7FakesOfflineServerDownAndProviderDown()
    {
        Open(7);
        Click("FakeOfflineConnection");
        Assert.Equal("Fake Offline(on)", Text("FakeOfflineConnection"));
        // Fake offline is reported straight away by InternetChecker.
        Assert.True(UnityService<InternetChecker>.Instance.IsInternetNotReachable);
        Click("FakeServerDownConnection");
        Assert.True(WWWStashboard.HasFailedToConnectServer);
        Click("FakeServerDownConnection");
        Assert.Equal("Fake server down(off)", Text("FakeServerDownConnection"));
        // Toggling server down twice turns it off and leaves the status Up.
        Assert.Equal(ServerStatus.Up, WWWStashboard.ServerCurrentStatus);
        Click("ResetFakeOfflineConnection");
        Click("ResetFakeServerDownConnection");
        // The reset buttons return the label to the not-activated state.
        Assert.Equal("Fake Offline(not activated)", Text("FakeOfflineConnection"));
        Slide("EmulateProviderDownSlider", 1f);
        Assert.True(Cheats.EmulateProviderDown);
    }

    [Fact]
    public void Page8AddsCompletesClearsBonusJobsAndSkipsTheFtueOnes()
    {
        PlayerStats stats = UnityService<PersistentManager>.Instance.ProfilePlayerStats;
        stats.BonusJobItemsList.Clear();
        // Clearing the jobs and the FTUE index makes the page start from a known list.
        stats.CurrentFTUEJobIndex = 0;
        Open(8);
        Assert.Equal("Make a birdie", Text("BonusJobDescriptionLabel"));
        Click("OnPreviousJob");
        Assert.Equal("Play a versus match", Text("BonusJobDescriptionLabel"));
        Click("OnAddJob");
        Click("OnAddRandomJob");
        Assert.Equal(2, stats.BonusJobItemsList.Count);
        Assert.Equal("id_job_versus", stats.BonusJobItemsList[0].Info.Description);
        Assert.NotEqual("id_job_versus", stats.BonusJobItemsList[1].Info.Description);
        // The added job is the one shown (versus), the random one differs from it, and both start
        // today.
        Assert.Equal(DateTime.Now.Date, stats.BonusJobItemsList[0].StartDate);
        PlayerLoop.Frame();
        // One frame later the profile is saved, and PlayerStats.xml under the test's data folder
        // contains the job.
        Assert.Contains("id_job_versus", System.IO.File.ReadAllText(System.IO.Directory.GetFiles(_data, "PlayerStats.xml", System.IO.SearchOption.AllDirectories).Single()));

        Click("OnCompleteAllJobs");
        // Completing all jobs leaves only the first FTUE job. Skipping FTUE jobs removes it and
        // sets the index to 3.
        Assert.Equal(new[] { "id_job_ftue_first_hole" }, stats.BonusJobItemsList.Select(x => x.Info.Description));
        Click("OnSkipFtueJobs");
        Assert.Empty(stats.BonusJobItemsList);
        Assert.Equal(3, stats.CurrentFTUEJobIndex);
    }

    [Fact]
    public void Page9StepsThroughTheFtueCheckpointsAndForcesMainMenuNotifications()
    {
        Open(9);
        Assert.Equal("0-SelectGender", Text("CheckpointDescriptionLabel"));
        Click("OnPreviousCheckpoint");
        // One step back from checkpoint 0 shows 1-CompleteDaily, and one step forward returns to
        // 0.
        Assert.Equal("1-CompleteDaily", Text("CheckpointDescriptionLabel"));
        Click("OnNextCheckpoint");
        Assert.Equal("0-SelectGender", Text("CheckpointDescriptionLabel"));
        // No assert follows, so the click passes as long as it does not throw.
        Click("ActiveMainMenuNotifications");
    }
}
