/*
 * Integration tests that drive the game's networking code against a local GameServer, advancing
 * the engine's player loop frame by frame until answers arrive. GameServerFixture starts one
 * server for each test class on a port the operating system picks. Its static helpers poll frames
 * under time limits until a condition holds or a log-in under way has ended. NetworkTests points
 * GAME_SERVER_URL at that server and lets the game's own start-up log-in finish before each test.
 * Dispose then puts back every cheat, cache value and server setting a test may change, because
 * the server and the singletons outlive a single test. Each test commits requests through
 * WWWManager and checks the result, the parsed response and the stashboard flags.
 */
using System;
using System.Diagnostics;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using UnityEngine;
using WWWPlayer;
using Xunit;

/// <summary>The game server stand-in, started once for these tests on a free port of this machine.</summary>
public class GameServerFixture : IDisposable
{
    /// <summary>
    /// xUnit builds an IClassFixture once for each test class, so every test in a class shares this
    /// server and its Status and ClockOffset settings.
    /// </summary>
    public readonly GameServer Server = new GameServer();
    /// <summary>
    /// The field initializer runs before the constructor, so the port is chosen first and the
    /// constructor can parse it back out of the URL.
    /// </summary>
    public readonly string Url = "http://127.0.0.1:" + FreePort();

    public GameServerFixture()
    {
        Server.Start(new Uri(Url).Port);
    }

    /// <summary>
    /// Binding to port 0 makes the operating system assign an unused loopback port. The listener is
    /// stopped straight away so the server can bind that port.
    /// </summary>
    public static int FreePort()
    {
        TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        int port = ((IPEndPoint)listener.LocalEndpoint).Port;
        listener.Stop();
        return port;
    }

    public void Dispose()
    {
        Server.Stop();
    }

    /// <summary>Runs frames, as the program does, until the condition holds (the server answers in real time).</summary>
    public static void Pump(Func<bool> condition)
    {
        Stopwatch watch = Stopwatch.StartNew();
        // Each turn runs one frame and sleeps 1 ms, for at most 10 seconds in all.
        while (!condition() && watch.Elapsed < TimeSpan.FromSeconds(10))
        {
            PlayerLoop.Frame();
            Thread.Sleep(1);
        }
        // The condition is checked once more here, so a timeout fails the test instead of
        // returning quietly.
        Assert.True(condition());
    }

    /// <summary>
    /// Before a log-in: the server's status read again, as the start does (an earlier test may have left the server
    /// unreached), and a log-in under way ended (2 s at most: one cut short by an earlier test's end never ends).
    /// </summary>
    public static void PrepareLogIn()
    {
        UnityService<WWWManager>.Instance.Start();
        // Waits, within Pump's 10 second limit, for the re-read status to report the server as
        // connected.
        Pump(() => WWWStashboard.IsConnectedToServer);
        AwaitLogIn();
    }

    public static void AwaitLogIn()
    {
        LogInManager.LoginStatistics login = LogInManager.Instance.LoginStats;
        Stopwatch watch = Stopwatch.StartNew();
        // A log-in is under way while its recorded end is earlier than its recorded start. Unlike
        // Pump, this loop asserts nothing and simply returns after 2 seconds.
        while (login.LoginEnd < login.LoginStart && watch.Elapsed < TimeSpan.FromSeconds(2))
        {
            PlayerLoop.Frame();
            Thread.Sleep(1);
        }
    }

    /// <summary>The game's log-in of its active player, once a log-in under way has ended; the id the server gave.</summary>
    public static string LogIn()
    {
        PrepareLogIn();
        // Clearing the id first makes the Pump below wait for the id from this log-in, not for one
        // left over from an earlier one.
        WWWCache.Instance.LoginUserId = string.Empty;
        // The log-in runs as a coroutine on UnityServiceManager, so it only advances while Pump
        // runs frames.
        UnityServiceManager.Instance.StartCoroutine(LogInManager.Instance.LogIn(UnityService<PersistentManager>.Instance.Players));
        Pump(() => !string.IsNullOrEmpty(WWWCache.Instance.LoginUserId));
        return WWWCache.Instance.LoginUserId;
    }
}

public class NetworkTests : IClassFixture<GameServerFixture>, IDisposable
{
    private readonly GameServerFixture _server;

    public NetworkTests(GameServerFixture server)
    {
        _server = server;
        // Resets the player loop before this test creates its own UnityServiceManager object.
        PlayerLoop.Reset();
        // Set before the first frame, so requests sent from then on go to this class's server. One
        // test changes it mid-test to reach a closed port.
        Environment.SetEnvironmentVariable("GAME_SERVER_URL", server.Url);
        new GameObject("UnityServiceManager", typeof(UnityServiceManager));
        // The game's own log-in at its start ends before a test logs in as its players.
        PlayerLoop.Frame();
        // The next line waits up to 2 seconds for the start-up log-in begun on that frame to end.
        GameServerFixture.AwaitLogIn();
    }

    public void Dispose()
    {
        // Dispose puts back every global the tests change: the server URL, the cached log-in id
        // and server time, the request and stashboard cheats, and the shared server's status and
        // clock.
        PlayerLoop.Reset();
        Environment.SetEnvironmentVariable("GAME_SERVER_URL", null);
        WWWCache.Instance.LoginUserId = string.Empty;
        WWWCache.Instance.ServerTimeOffset = TimeSpan.Zero;
        WWWCache.Instance.IsServerTimeValid = false;
        Cheats.EnableRequestDebug = false;
        Cheats.RequestError = RequestErrorCode.None;
        Cheats.EnableStashboardDebug = false;
        _server.Server.Status = "Up";
        _server.Server.ClockOffset = TimeSpan.Zero;
    }

    /// <summary>
    /// Sends the request and pumps frames until OnCompleted hands back its result. A null result
    /// means the request has not completed yet; Pump fails the test if that lasts 10 seconds.
    /// </summary>
    private static RequestResult Send<T>(T request) where T : BaseRequest<T>
    {
        RequestResult? result = null;
        request.OnCompleted += (r, completed) => result = r;
        UnityService<WWWManager>.Instance.Commit(request);
        GameServerFixture.Pump(() => result != null);
        return result.Value;
    }

    // A new device's first info: no player logged in yet.
    private static Player Register(string name)
    {
        // With no logged-in id, the update is sent as a new device. The server's answer carries
        // the new player's Id, which tests later put into LoginUserId to act as that player.
        WWWCache.Instance.LoginUserId = string.Empty;
        UpdatePlayerInfoRequest request = new UpdatePlayerInfoRequest();
        request.SetupRequest(new Player { Name = name });
        Send(request);
        return request.ResponsePlayer;
    }

    [Fact]
    public void AReceiptReachesTheServerAndItsVerdictComesBackAsSuccess()
    {
        // A fresh Guid as order id makes the receipt new to the server on every run.
        string receipt = "{\"productId\":\"coins_1\",\"orderId\":\"" + Guid.NewGuid() + "\"}";
        PurchaseVerifyRequest request = new PurchaseVerifyRequest();
        request.SetupRequest(receipt, PurchaseProductType.Unlockable, "coins_1", "detail", "signature");

        Assert.Equal(RequestResult.Success, Send(request));
        Assert.True(request.ReceiptValidationValid);
        Assert.Contains("ReceiptValidationValid", request.GetResponseBodyString());
        Assert.True(WWWStashboard.IsConnectedToServer);

        // The same receipt sent again still completes with Success, but its validation comes back
        // false because the server has already seen that order.
        PurchaseVerifyRequest again = new PurchaseVerifyRequest();
        again.SetupRequest(receipt, PurchaseProductType.Unlockable, "coins_1", "detail", "signature");
        Assert.Equal(RequestResult.Success, Send(again));
        Assert.False(again.ReceiptValidationValid);
    }

    [Fact]
    public void ARequestTheServerCannotAnswerOrRefusesFailsAndTheRequestErrorCheatForcesItsError()
    {
        // A port just freed by FreePort has nothing listening, so the request cannot connect and
        // the stashboard marks the server unreachable.
        Environment.SetEnvironmentVariable("GAME_SERVER_URL", "http://127.0.0.1:" + GameServerFixture.FreePort());
        FetchPlayerInfoRequest down = new FetchPlayerInfoRequest();
        down.SetupRequest("nobody");
        Assert.Equal(RequestResult.Failed, Send(down));
        Assert.True(WWWStashboard.IsServerNotReachable);
        Assert.True(WWWStashboard.HasFailedToConnectServer);
        Assert.False(WWWStashboard.IsConnectedToServer);

        Environment.SetEnvironmentVariable("GAME_SERVER_URL", _server.Url);
        // The real server answers but knows no player "nobody": the request fails while the server
        // counts as reachable.
        FetchPlayerInfoRequest unknown = new FetchPlayerInfoRequest();
        unknown.SetupRequest("nobody");
        Assert.Equal(RequestResult.Failed, Send(unknown));
        Assert.False(WWWStashboard.IsServerNotReachable);

        // With request debugging on, the RequestError cheat makes the request fail, and that same
        // code is read back from the response body.
        Cheats.EnableRequestDebug = true;
        Cheats.RequestError = (RequestErrorCode)5;
        UpdatePlayerInfoRequest forced = new UpdatePlayerInfoRequest();
        forced.SetupRequest(new Player { Name = "Cheater" });
        Assert.Equal(RequestResult.Failed, Send(forced));
        Assert.Equal((RequestErrorCode)5, forced.ResponseBody.GetErrorCode(RequestErrorCode.None));
    }

    [Fact]
    public void APlayersInfoIsFetchedByIdAndMyUpdatedNameAndAvatarReadBack()
    {
        Player other = Register("Other");
        Player me = Register("Me");
        // From here on, requests act as "Me".
        WWWCache.Instance.LoginUserId = me.Id;

        UpdatePlayerInfoRequest update = new UpdatePlayerInfoRequest();
        update.SetupRequest(new Player { Name = "Renamed", AvatarImageUrl = "http://avatars/me.png" });
        Assert.Equal(RequestResult.Success, Send(update));
        Assert.Equal(me.Id, update.ResponsePlayer.Id);

        FetchPlayerInfoRequest mine = new FetchPlayerInfoRequest();
        // With no id, the fetch returns the logged-in player. With an id, as below, it returns
        // that player.
        mine.SetupRequest();
        Assert.Equal(RequestResult.Success, Send(mine));
        Assert.Equal("Renamed", mine.ResponsePlayer.Name);
        Assert.Equal("http://avatars/me.png", mine.ResponsePlayer.AvatarImageUrl);

        FetchPlayerInfoRequest byId = new FetchPlayerInfoRequest();
        byId.SetupRequest(other.Id);
        Assert.Equal(RequestResult.Success, Send(byId));
        Assert.Equal("Other", byId.ResponsePlayer.Name);
    }

    [Fact]
    public void APostedScoreLandsInItsLeaderboardWithMyEntryAndTheTotal()
    {
        // A board name unique to this run keeps scores from earlier runs out of the fetched board.
        string board = Guid.NewGuid().ToString("N");
        Player leader = Register("Leader");
        Player me = Register("Me");
        // A lower second post keeps my best value.
        foreach (Tuple<Player, int> score in new[] { Tuple.Create(leader, 900), Tuple.Create(me, 500), Tuple.Create(me, 400) })
        {
            // Each post is sent as its own player by switching the logged-in id.
            WWWCache.Instance.LoginUserId = score.Item1.Id;
            PostScoreRequest post = new PostScoreRequest();
            post.SetupRequest(LeaderboardName.COUNT, score.Item2, board);
            Assert.Equal(RequestResult.Success, Send(post));
        }

        FetchLeaderboardRequest fetch = new FetchLeaderboardRequest();
        fetch.SetupRequest(LeaderboardName.COUNT, LeaderboardCollection.SOCIAL, board);
        Assert.Equal(RequestResult.Success, Send(fetch));
        Leaderboard leaderboard = fetch.ResponseLeaderboard;
        Assert.Equal(2, leaderboard.Count);
        Assert.Equal(new[] { leader.Id, me.Id }, leaderboard.Items.ConvertAll(x => x.Player.Id));
        Assert.Equal("Leader", leaderboard.Items[0].Player.Name);
        Assert.Equal(me.Id, leaderboard.PlayerScore.Player.Id);
        Assert.Equal(2, leaderboard.PlayerScore.Rank);
        Assert.Equal(500, leaderboard.PlayerScore.Value);
    }

    [Fact]
    public void ServerStatusAndServerTimeReachTheStashboardAndTheCache()
    {
        // The server will report a Warning status and a clock three days ahead of the real one.
        _server.Server.Status = "Warning";
        _server.Server.ClockOffset = TimeSpan.FromDays(3);

        // Starting WWWManager again makes it fetch the status and server time afresh.
        UnityService<WWWManager>.Instance.Start();
        GameServerFixture.Pump(() => WWWCache.Instance.IsServerTimeValid);

        Assert.Equal(ServerStatus.Warning, WWWStashboard.ServerCurrentStatus);
        Assert.True(WWWStashboard.IsConnectedToServer);
        // The one-minute margin on each side of three days allows for the time the request takes.
        Assert.InRange(WWWCache.Instance.GetServerTime() - DateTime.UtcNow, TimeSpan.FromDays(3) - TimeSpan.FromMinutes(1), TimeSpan.FromDays(3) + TimeSpan.FromMinutes(1));

        Cheats.EnableStashboardDebug = true;
        // With stashboard debugging on, the cheat's status replaces the one read from the server
        // at once, without a new request.
        Cheats.StashboardServerStatus = ServerStatus.Down;
        Assert.False(WWWStashboard.IsConnectedToServer);
        Assert.True(WWWStashboard.HasFailedToConnectServer);
    }
}
