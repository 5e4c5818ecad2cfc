/*
 * Tests of how PersistentManager loads and saves player profiles, each test using its own
 * temporary data folder named by UNITY_PERSISTENT_DATA_PATH. Start loads the profiles, but changes
 * reach disk only on a later Update, so tests check the files before and after that call. Restart
 * stands for a program restart by building a fresh manager over the same folder. Dispose clears
 * the environment variables and the cookie flag the tests set, and deletes the folder.
 */
using System;
using System.IO;
using UnityEngine;
using Xunit;

public class PersistentManagerTests : IDisposable
{
    /// <summary>
    /// xUnit makes a new instance for each test, so the Guid gives every test a folder of its own
    /// that does not exist yet.
    /// </summary>
    private readonly string _data = Path.Combine(Path.GetTempPath(), "profiles-" + Guid.NewGuid().ToString("N"));

    public PersistentManagerTests()
    {
        PlayerLoop.Reset();
        Environment.SetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH", _data);
    }

    public void Dispose()
    {
        PlayerLoop.Reset();
        Environment.SetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH", null);
        Environment.SetEnvironmentVariable("GOOGLE_PLAY_PLAYER_ID", null);
        Environment.SetEnvironmentVariable("GOOGLE_PLAY_PLAYER_NAME", null);
        WWWCache.Instance.IsCookieValid = false;
        // A test that writes nothing leaves no folder, so the folder is deleted only if it exists.
        if (Directory.Exists(_data))
        {
            Directory.Delete(_data, true);
        }
    }

    // What the program does at a (re)start: UnityServiceManager starts the service, then updates it.
    private static PersistentManager Restart()
    {
        PersistentManager manager = new PersistentManager();
        manager.Start();
        return manager;
    }

    private string DataFile(string relativePath)
    {
        return Path.Combine(_data, relativePath);
    }

    // The service is one for the whole test run: whichever test boots first starts it.
    [Fact]
    public void TheStartedProgramLoadsTheProfilesOnItsFirstFrame()
    {
        new GameObject("UnityServiceManager", typeof(UnityServiceManager));
        // A single frame is enough for the profiles to be loaded and the active player to be
        // valid.
        PlayerLoop.Frame();

        Assert.True(UnityService<PersistentManager>.Instance.Players.IsActivePlayerValid);
    }

    [Fact]
    public void TheLocalPlayerIsCreatedTakesItsLegacyFolderAndIsSavedOnTheNextUpdate()
    {
        // This builds the older layout: PlayerData.xml names Bob as the active player, and Bob's
        // folder holds a wallet with 70 soft currency.
        Directory.CreateDirectory(DataFile("Bob"));
        File.WriteAllText(DataFile("PlayerData.xml"), "<PlayerData><ActivePlayerName>Bob</ActivePlayerName></PlayerData>");
        File.WriteAllText(DataFile("Bob/Wallet.xml"), "<Wallet><Balances><Balance><Name>SoftCurrency</Name><Value>70</Value></Balance></Balances></Wallet>");
        PersistentManager manager = new PersistentManager();
        int completions = 0;
        manager.Players.OnLoadPlayersCompleted += () => completions++;

        manager.Start();

        // After Start, the player is LocalUser, the Bob folder has been moved away and the 70
        // coins came with it. PlayerData.xml does not mention LocalUser until Update saves it.
        Assert.Equal("LocalUser", manager.Players.ActivePlayer.SubFolder);
        Assert.Equal("LocalUser", manager.Players.ActivePlayer.Name);
        Assert.True(manager.Players.LegacyDataImported);
        Assert.False(Directory.Exists(DataFile("Bob")));
        Assert.Equal(70, manager.ProfileWallet.GetValue(WalletName.SoftCurrency));
        Assert.DoesNotContain("LocalUser", File.ReadAllText(DataFile("PlayerData.xml")));
        manager.Update();
        Assert.Contains("<ActivePlayerSubFolder>LocalUser</ActivePlayerSubFolder>", File.ReadAllText(DataFile("PlayerData.xml")));

        // A handler runs for one load only.
        manager.Players.Load();
        Assert.Equal(1, completions);
    }

    [Fact]
    public void TheSignedInAccountsPlayerIsActiveAndAGuestWithACookieIsNamedAfterTheSupportId()
    {
        WWWCache.Instance.IsCookieValid = true;
        // A valid cookie with no signed-in account gives a guest whose name is "Guest" followed by
        // the support id.
        Assert.Equal("Guest" + AppSettingsBinding.GetSupportId(), Restart().Players.ActivePlayer.Name);

        // These variables supply a signed-in Google Play account. Its name and id become the
        // active player's Name and SubFolder, and Update saves the SubFolder.
        Environment.SetEnvironmentVariable("GOOGLE_PLAY_PLAYER_ID", "g-42");
        Environment.SetEnvironmentVariable("GOOGLE_PLAY_PLAYER_NAME", "Ann");
        PersistentManager manager = Restart();
        manager.Update();

        Assert.Equal("Ann", manager.Players.ActivePlayer.Name);
        Assert.Equal("g-42", manager.Players.ActivePlayer.SubFolder);
        Assert.Contains("<SubFolder>g-42</SubFolder>", File.ReadAllText(DataFile("PlayerData.xml")));
    }

    [Fact]
    public void SavedProgressIsWrittenOnTheNextUpdateAndReadBackAfterARestart()
    {
        PersistentManager manager = Restart();
        manager.ProfileWallet.Deposit(WalletName.SoftCurrency, 1500, "Tutorial");
        // Adding 2 AirSpin and removing one leaves 1, which is also the total across all power-up
        // types.
        manager.ProfilePowerUpInventory.Add(PowerUpType.AirSpin, 2);
        manager.ProfilePowerUpInventory.Remove(PowerUpType.AirSpin);
        // GetBestLevelShots(2) later reads back 5, the second entry of this list.
        manager.ProfilePlayerScore.LevelShots.AddRange(new[] { 3, 5 });
        manager.Profile.FlagForSave(ProfileName.Wallet);
        manager.Profile.FlagForSave(ProfileName.PowerUpInventory);
        manager.Profile.FlagForSave(ProfileName.PlayerScore);
        // Claiming a deep-link reward or showing an achievement's notice flags nothing: enabling the
        // online save takes the whole profile.
        manager.ProfilePlayerStats.ClaimDeepLinkReward("link-1");
        manager.ProfileAchievementStats.SetAchievementRewardFeedbackShown("PlayFriendly1");
        manager.ProfileFtue.SwrveEvents["FTUEGender"] = true;
        manager.Profile.EnableSaveOnline(true);

        // Nothing reaches disk until Update.
        Assert.False(File.Exists(DataFile("LocalUser/Wallet.xml")));
        manager.Update();
        Assert.True(File.Exists(DataFile("LocalUser/Wallet.xml")));

        PersistentManager restarted = Restart();
        Assert.Equal(1500, restarted.ProfileWallet.GetValue(WalletName.SoftCurrency));
        Assert.Equal(1, restarted.ProfilePowerUpInventory.GetQuantity(PowerUpType.AirSpin));
        Assert.Equal(1, restarted.ProfilePowerUpInventory.GetQuantity());
        Assert.True(restarted.ProfilePlayerStats.HasDeepLinkRewardClaimed("link-1"));
        Assert.True(restarted.ProfileAchievementStats.IsAchievementRewardFeedbackShown("PlayFriendly1"));
        Assert.Equal(5, restarted.ProfilePlayerScore.GetBestLevelShots(2));
        Assert.True(restarted.ProfileFtue.SwrveEvents["FTUEGender"]);
        // FTUELoading was never set, so after the restart it reads false.
        Assert.False(restarted.ProfileFtue.SwrveEvents["FTUELoading"]);
    }
}
