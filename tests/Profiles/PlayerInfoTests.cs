using System;
using System.Diagnostics;
using System.IO;
using System.Threading;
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
        Directory.Delete(_data, true);
    }

    [Fact]
    public void TheActivePlayersNameAndAvatarReachTheServerAndTheIdItAnswersIsSaved()
    {
        PersistentManager manager = new PersistentManager();
        manager.Start();
        WWWPlayer.Player me = manager.Players.ActivePlayer;
        manager.Players.SetActivePlayerName("Ann");
        manager.Players.SetActivePlayerImageURL("http://avatars/ann.png");

        manager.Players.UpdateActivePlayerInfo();
        GameServerFixture.Pump(() => !string.IsNullOrEmpty(me.Id));
        manager.Update();

        FetchPlayerInfoRequest fetch = new FetchPlayerInfoRequest();
        fetch.SetupRequest(me.Id);
        RequestResult? result = null;
        fetch.OnCompleted += (r, request) => result = r;
        UnityService<WWWManager>.Instance.Commit(fetch);
        GameServerFixture.Pump(() => result != null);
        Assert.Equal("Ann", fetch.ResponsePlayer.Name);
        Assert.Equal("http://avatars/ann.png", fetch.ResponsePlayer.AvatarImageUrl);
        Assert.Contains("<Id>" + me.Id + "</Id>", File.ReadAllText(Path.Combine(_data, "PlayerData.xml")));
    }
}
