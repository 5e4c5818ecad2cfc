using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Threading;
using UnityEngine;
using WWWPlayer;
using Xunit;

/// <summary>
/// Two players against one server stand-in: each is a login (WWWCache.LoginUserId, the UserId header the
/// client sends), switched between calls the way two devices would play. The game runs as the program
/// starts it: a UnityServiceManager under the player loop.
/// </summary>
public abstract class VersusTest : IClassFixture<GameServerFixture>, IDisposable
{
    protected readonly GameServerFixture _server;
    private readonly string _data = Path.Combine(Path.GetTempPath(), "versus-" + Guid.NewGuid().ToString("N"));

    protected VersusTest(GameServerFixture server)
    {
        _server = server;
        PlayerLoop.Reset();
        Environment.SetEnvironmentVariable("GAME_SERVER_URL", server.Url);
        Environment.SetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH", _data);
        new GameObject("UnityServiceManager", typeof(UnityServiceManager));
        // The game's own log-in at its start ends before a test logs in as its players.
        GameServerFixture.PrepareLogIn();
    }

    public virtual void Dispose()
    {
        PlayerLoop.Reset();
        Environment.SetEnvironmentVariable("GAME_SERVER_URL", null);
        Environment.SetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH", null);
        WWWCache.Instance.LoginUserId = string.Empty;
        Cheats.EnableRequestDebug = false;
        Cheats.RequestError = RequestErrorCode.None;
        Cheats.ServerTimeOverride = null;
        if (Directory.Exists(_data))
        {
            Directory.Delete(_data, true);
        }
    }

    protected static TurnBasedMatchManager Matches
    {
        get { return UnityService<TurnBasedMatchManager>.Instance; }
    }

    protected static PendingNetworkRequests Pending
    {
        get { return UnityService<PersistentManager>.Instance.ProfilePendingNetworkRequests; }
    }

    protected static int Coins
    {
        get { return UnityService<PersistentManager>.Instance.ProfileWallet.GetValue(WalletName.SoftCurrency); }
    }

    protected static void Login(string playerId)
    {
        WWWCache.Instance.LoginUserId = playerId;
    }

    /// <summary>Every request the client sends fails as if the server had refused it, until cleared.</summary>
    protected static void FailRequests(bool fail)
    {
        Cheats.EnableRequestDebug = fail;
        Cheats.RequestError = fail ? (RequestErrorCode)5 : RequestErrorCode.None;
    }

    // Runs frames, as the program does, until the condition holds (the server answers in real time).
    protected static void Pump(Func<bool> condition)
    {
        Stopwatch watch = Stopwatch.StartNew();
        while (!condition() && watch.Elapsed < TimeSpan.FromSeconds(20))
        {
            PlayerLoop.Frame();
            Thread.Sleep(1);
        }
        Assert.True(condition());
    }

    /// <summary>A player known to the server, logged in.</summary>
    protected static string NewPlayer(string name)
    {
        string id = Guid.NewGuid().ToString("N");
        Login(id);
        UpdatePlayerInfoRequest request = new UpdatePlayerInfoRequest();
        request.SetupRequest(new Player { Id = id, Name = name });
        bool done = false;
        request.OnCompleted += (result, completed) => done = true;
        UnityService<WWWManager>.Instance.Commit(request);
        Pump(() => done);
        return id;
    }

    /// <summary>The three listings, then every match's game data (asked for, then arrived).</summary>
    protected static void ListMatches()
    {
        bool finished = false;
        TurnBasedMatchManager.MatchInfoRequestFinishedHandler onFinished = () => finished = true;
        Matches.MatchInfoRequestFinished += onFinished;
        Matches.GetAllMatches();
        Pump(() => finished && Matches.TurnBasedMatches.TrueForAll(m => Matches.HasMatchData(m.Id)));
        Matches.MatchInfoRequestFinished -= onFinished;
    }

    protected static TurnBasedMatchCreationData Holes(params int[] levels)
    {
        TurnBasedMatchCreationData creationData = new TurnBasedMatchCreationData();
        creationData.LevelsToPlay.AddRange(levels);
        return creationData;
    }

    /// <summary>The challenger challenges the opponent: the new match's id.</summary>
    protected static string Challenge(string challenger, string opponent, TurnBasedMatchCreationData creationData)
    {
        Login(challenger);
        List<TurnBasedMatch> before = new List<TurnBasedMatch>(Matches.TurnBasedMatches);
        Matches.IssueChallenge(opponent, creationData);
        Func<TurnBasedMatch> created = () => Matches.TurnBasedMatches.Find(m => m.GetPlayer2Id() == opponent && !before.Exists(b => b.Id == m.Id));
        Pump(() => created() != null);
        return created().Id;
    }

    protected static void Join(string player, string matchId)
    {
        Login(player);
        ListMatches();
        TurnBasedMatch joined = null;
        TurnBasedMatchManager.JoinRequestCompletedHandler onJoined = match => joined = match;
        Matches.JoinRequestCompleted += onJoined;
        Matches.JoinMatch(matchId);
        Pump(() => joined != null);
        Matches.JoinRequestCompleted -= onJoined;
    }

    /// <summary>The logged-in player plays the level of the match, as the tally sends a sunk ball.</summary>
    protected static void PlayTurn(string matchId, int level, int strokes, int points)
    {
        Matches.AddAndSendTurnData(matchId, level, strokes, points, null, true, new LevelReplay());
        Pump(() => Pending.GetPendingNetworkRequest(matchId) == null);
    }
}
