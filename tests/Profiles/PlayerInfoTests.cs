/*
 * One test of the game's start-up log-in with a Facebook account whose id and name come from
 * FB_USER_ID and FB_USER_NAME. It uses the shared GameServer and a temporary data folder. It runs
 * a frame, lets the start's own log-in end, and starts a PersistentManager. Then it pumps frames
 * until the log-in has ended and the server's id is cached. Finally it fetches the player back
 * from the server and checks the saved profile, the log-in statistics and the analytics event.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class PlayerInfoTests : IClassFixture<GameServerFixture>, IDisposable
{
    private readonly string _data = Path.Combine(Path.GetTempPath(), "profiles-" + Guid.NewGuid().ToString("N"));

    public PlayerInfoTests(GameServerFixture server)
    {
        PlayerLoop.Reset();
        Environment.SetEnvironmentVariable("GAME_SERVER_URL", server.Url);
        Environment.SetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH", _data);
        new GameObject("UnityServiceManager", typeof(UnityServiceManager));
    }

    public void Dispose()
    {
        PlayerLoop.Reset();
        Environment.SetEnvironmentVariable("GAME_SERVER_URL", null);
        Environment.SetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH", null);
        Environment.SetEnvironmentVariable("FB_USER_ID", null);
        Environment.SetEnvironmentVariable("FB_USER_NAME", null);
        WWWCache.Instance.LoginUserId = string.Empty;
        // The folder exists by then, because the test's Update saves PlayerData.xml into it.
        Directory.Delete(_data, true);
    }

    [Fact]
    public void AtItsStartTheGameLogsInWithTheFacebookAccountsNameAndPictureAndKeepsTheIdTheServerGives()
    {
        Environment.SetEnvironmentVariable("FB_USER_ID", "fb-ann");
        Environment.SetEnvironmentVariable("FB_USER_NAME", "Ann");
        LogInManager.LoginStatistics login = LogInManager.Instance.LoginStats;
        PlayerLoop.Frame();
        GameServerFixture.PrepareLogIn();
        List<KeyValuePair<string, Dictionary<string, string>>> events = UnityService<MarketingServices>.Instance.SwrveService.SDK.Events;
        // Only events recorded after this count are searched at the end, so earlier log-ins cannot
        // satisfy the check.
        int sent = events.Count;
        PersistentManager manager = new PersistentManager();
        manager.Start();
        WWWPlayer.Player me = manager.Players.ActivePlayer;
        // Both parts must hold: the log-in has ended, and it has left an id in the cache.
        GameServerFixture.Pump(() => login.LoginEnd >= login.LoginStart && !string.IsNullOrEmpty(WWWCache.Instance.LoginUserId));
        // Update writes the profile, so PlayerData.xml holds the id the server gave.
        manager.Update();

        Assert.Equal(me.Id, WWWCache.Instance.LoginUserId);
        FetchPlayerInfoRequest fetch = new FetchPlayerInfoRequest();
        fetch.SetupRequest();
        RequestResult? result = null;
        fetch.OnCompleted += (r, request) => result = r;
        // Committed directly, as in NetworkTests' Send: the result stays null until OnCompleted
        // fires.
        UnityService<WWWManager>.Instance.Commit(fetch);
        GameServerFixture.Pump(() => result != null);
        Assert.Equal("Ann", fetch.ResponsePlayer.Name);
        Assert.EndsWith("facebook-picture-fb-ann.png", fetch.ResponsePlayer.AvatarImageUrl);
        Assert.Contains("<Id>" + me.Id + "</Id>", File.ReadAllText(Path.Combine(_data, "PlayerData.xml")));
        Assert.Equal("ServerLogin", login.EndPoint);
        Assert.Equal("Profile", login.FacebookStep);
        Assert.Contains(events.Skip(sent), e => e.Key == "sellaria.login" && e.Value["End Point"] == "ServerLogin");
    }
}
