using System;
using UnityEngine;
using Xunit;

/// <summary>
/// The debug pages' jobs that go through the game server stand-in: mock pushes and daily posts.
/// </summary>
public class DebugServerTests : IClassFixture<GameServerFixture>, IDisposable
{
    private readonly DebugScene _scene;

    public DebugServerTests(GameServerFixture server)
    {
        Environment.SetEnvironmentVariable("GAME_SERVER_URL", server.Url);
        _scene = new DebugScene();
        UnityService<PersistentManager>.Instance.Players.ActivePlayer.Id = null;
        GameServerFixture.LogIn();
    }

    public void Dispose()
    {
        _scene.Dispose();
        Environment.SetEnvironmentVariable("GAME_SERVER_URL", null);
        WWWCache.Instance.LoginUserId = string.Empty;
    }

    [Fact]
    public void Page6MockPushGoesThroughTheDispatcherToANotice()
    {
        // One notice per match id: the mock has none, and an earlier test may have announced one without.
        TickerController.Instance.matchIdList.Remove(string.Empty);
        // Notices wait while the map is shown, where an earlier test may have left the game: back to the
        // title screen, which loads no scene over the debug menu.
        GameFlowService flow = UnityService<GameFlowService>.Instance;
        if (flow.GetCurrentContextUid() == (uint)GameFlowContextGroup.ContextID.Map)
        {
            GameFlowSystem.TaskHandle handle = flow.RequestTransition(flow.GetCurrentContextUid(), FlowState.TitleScreen);
            PlayerLoop.RunUntil(() => handle.IsDone, 5);
        }
        _scene.Open(6);
        _scene.Click("OnShowTurnClicked");
        // Notices queued by earlier tests show first, 4 s each: frames of 2.5 s, in real time for the server.
        System.Diagnostics.Stopwatch watch = System.Diagnostics.Stopwatch.StartNew();
        while (!(FeedbackPopup.Instance.Message != null && FeedbackPopup.Instance.Message.Type == FeedbackType.VersusGameYourTurn) && watch.Elapsed.TotalSeconds < 20)
        {
            PlayerLoop.Frame(2.5f);
            System.Threading.Thread.Sleep(5);
        }
        Assert.Equal(WWWCache.Instance.LoginUserId, FeedbackPopup.Instance.Message.OpponentPlayerId);
    }

    [Fact]
    public void Page7PostsACompletedDailyToItsLeaderboard()
    {
        _scene.Open(7);
        _scene.Click("OnCompleteCurrentDaily");
        WWWPlayer.Daily daily = UnityService<DailyManager>.Instance.CurrentDaily;
        FetchLeaderboardRequest fetch = null;
        GameServerFixture.Pump(() =>
        {
            if (fetch == null || fetch.ResponseLeaderboard != null && fetch.ResponseLeaderboard.PlayerScore == null)
            {
                fetch = new FetchLeaderboardRequest();
                fetch.SetupRequest(LeaderboardName.COUNT, LeaderboardCollection.SOCIAL, daily.Leaderboard.Id);
                UnityService<WWWManager>.Instance.Commit(fetch);
            }
            return fetch.ResponseLeaderboard != null && fetch.ResponseLeaderboard.PlayerScore != null;
        });
        Assert.Equal(500, fetch.ResponseLeaderboard.PlayerScore.Value);
    }
}
