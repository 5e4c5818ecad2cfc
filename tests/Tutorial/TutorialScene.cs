using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// The tutorial hole as the program plays it: a UnityServiceManager with the game's services and a new
/// player's profile (in a temp folder), the test course's view, frames run by the player loop.
/// </summary>
public abstract class TutorialScene : IDisposable
{
    protected readonly string Data = Path.Combine(Path.GetTempPath(), "tutorial-" + Guid.NewGuid().ToString("N"));
    private readonly int _mark;

    protected TutorialScene()
    {
        PlayerLoop.Reset();
        Environment.SetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH", Data);
        new GameObject("UnityServiceManager", typeof(UnityServiceManager));
        PlayerLoop.Frame();
        Assert.True(PlayerLoop.RunUntil(() => Persistent.ProfileFtue != null, 30));
        NewPlayer();
        _mark = Sdk.Events.Count;
    }

    // The profile and the session state outlive a test: each starts and ends as a new player's.
    private static void NewPlayer()
    {
        Persistent.ProfilePlayerStats.HasCompletedFtue = false;
        Persistent.ProfileWallet.Balances.Clear();
        Array.Clear(Persistent.ProfilePowerUpInventory.Quantities, 0, Persistent.ProfilePowerUpInventory.Quantities.Length);
        Persistent.ProfileAchievementStats.CompletedAchievements.Clear();
        foreach (AchievementHandler.LocalAchievementRecord a in UnityService<AchievementHandler>.Instance.Achievements)
            a.Progress = 0;
        UnityService<TransientDataManager>.Instance.CurrentLevelInfo = null;
        UnityService<TransientDataManager>.Instance.CurrentGameMode = TransientDataManager.GameMode.SinglePlayer;
        UnityService<ScoreManager>.Instance.ResetForLevel();
        FtueManager.Destroy();
    }

    public void Dispose()
    {
        NewPlayer();
        PlayerLoop.Reset();
        Environment.SetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH", null);
        if (Directory.Exists(Data))
            Directory.Delete(Data, true);
    }

    protected static PersistentManager Persistent
    {
        get { return UnityService<PersistentManager>.Instance; }
    }

    private static SwrveSDK Sdk
    {
        get { return UnityService<MarketingServices>.Instance.SwrveService.SDK; }
    }

    protected List<string> Logged()
    {
        return Sdk.Events.Skip(_mark).Select(e => e.Key).ToList();
    }

    protected Dictionary<string, string> LoggedParams(string eventId)
    {
        return Sdk.Events.Skip(_mark).Last(e => e.Key == eventId).Value;
    }

    protected static void BuildCourse()
    {
        Course.Load();
        PlayerLoop.Frame();
    }

    /// <summary>
    /// A press on the screen, held for two frames.
    /// </summary>
    protected static void Tap()
    {
        PlayerLoop.SetMouseButton(0, true);
        PlayerLoop.Run(2);
        PlayerLoop.SetMouseButton(0, false);
        PlayerLoop.Run(2);
    }

    /// <summary>
    /// The caddy's message once it has opened: its localized text.
    /// </summary>
    protected static string Says()
    {
        PlayerLoop.Run(30);
        Assert.True(CaddyPopup.Instance.IsPanelEnable);
        return CaddyPopup.Instance.MessageLabel.text;
    }

    protected static string Text(string key)
    {
        return Localization.instance.Get(key);
    }
}
