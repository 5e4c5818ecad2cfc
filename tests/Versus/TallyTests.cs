/*
 * Tests the end-of-hole tally menu: Tally puts the level, strokes, sunk flag and sound in place,
 * then instantiates the menu. The tests check its labels, rewards and leaderboard posts, and where
 * Continue takes the game flow. Transient game state and cheats are shared between tests, so
 * Dispose puts them back. WeeklyScore reads a leaderboard from the server so the tests can wait
 * for a post to land.
 */
using UnityEngine;
using WWWPlayer;
using Xunit;

/// <summary>
/// The end-of-hole tally as its scene holds it: the menu with its widgets, the simulation stats saying
/// whether the ball was sunk, and the hole's sounds.
/// </summary>
public class TallyTests : VersusTest
{
    private readonly TransientDataManager _transient = UnityService<TransientDataManager>.Instance;

    public TallyTests(GameServerFixture server) : base(server)
    {
    }

    /// <summary>
    /// Resets the game and versus modes, replay level, restart mode, current match and network
    /// cheats, so each test starts single-player with a fresh match.
    /// </summary>
    public override void Dispose()
    {
        _transient.CurrentGameMode = TransientDataManager.GameMode.SinglePlayer;
        _transient.CurrentVersusMode = TransientDataManager.VersusMode.Friendly;
        _transient.ReplayedLevelNumber = -1;
        _transient.CurrentRestartMode = TransientDataManager.RestartMode.None;
        Matches.CurrentTurnBasedMatch = new TurnBasedMatch();
        Cheats.EnableStashboardDebug = false;
        Cheats.UseFakeOfflineConnection = false;
        base.Dispose();
    }

    /// <summary>
    /// Every value the menu reads is set before the prefab is instantiated, so the menu sees the
    /// level, stroke count, sunk flag and sound object it needs.
    /// </summary>
    private EndOfHoleResultMenu Tally(int level, bool ballSunk, int strokes)
    {
        GameFlowService flow = UnityService<GameFlowService>.Instance;
        // The flow returns to the title screen first, so each tally starts from the same flow
        // state.
        flow.RequestTransition(flow.GetCurrentContextUid(), FlowState.TitleScreen);
        Pump(() => flow.GetCurrentContextUid() == FlowState.TitleScreen);
        _transient.CurrentLevelInfo = new LevelInfo(GameProgressionMapSettings.Instance.GetLevelInfoByLevelNumber(level));
        _transient.CurrentLevelReplay = new LevelReplay();
        UnityService<ScoreManager>.Instance.ShotsForLevel = strokes;
        new GameObject("SimulationStats").AddComponent<SimulationStats>().BallIsSunk = ballSunk;
        InGameSound sound = new GameObject("InGameSound").AddComponent<InGameSound>();
        // The sound object gets an AudioSource as its music source.
        sound.MusicSource = sound.gameObject.AddComponent<AudioSource>();

        // The tally scene, loaded over the course scene.
        return ((GameObject)Object.Instantiate(Resources.Load("Tally"))).GetComponent<EndOfHoleResultMenu>();
    }

    // The logged-in player's value on this week's versus leaderboard (posted scores land in the server's order).
    private static int? WeeklyScore(bool flag)
    {
        FetchLeaderboardRequest fetch = new FetchLeaderboardRequest();
        // The flag selects which of this week's two versus leaderboards is fetched.
        fetch.SetupRequest(LeaderboardName.COUNT, LeaderboardCollection.SOCIAL, LeaderboardConvertor.GenerateCurrentVersusLeaderboardId(flag));
        bool done = false;
        fetch.OnCompleted += (result, request) => done = true;
        UnityService<WWWManager>.Instance.Commit(fetch);
        Pump(() => done);
        // No score for the player gives null, which never equals the expected reward.
        return fetch.ResponseLeaderboard.PlayerScore != null ? fetch.ResponseLeaderboard.PlayerScore.Value : (int?)null;
    }

    private static void Continue(EndOfHoleResultMenu tally)
    {
        // A click is sent to the continue button, as a tap would do.
        tally.ContinueButtonMessage.SendMessage("OnClick");
    }

    [Fact]
    public void AFirstRankedHoleSunkQueuesTheMatchWithItsTurnAndGoesBackToTheVersusMenu()
    {
        string lena = NewPlayer("Lena");
        _transient.CurrentGameMode = TransientDataManager.GameMode.Versus;
        _transient.CurrentVersusMode = TransientDataManager.VersusMode.Ranked;
        Matches.CurrentTurnBasedMatch = new TurnBasedMatch();
        Matches.CurrentTurnBasedMatch.CustomData.LevelsToPlay.Add(3);

        // Level 3 in 4 strokes, ball sunk; the "+1" below puts the hole's par at 3.
        EndOfHoleResultMenu tally = Tally(3, true, 4);
        // The match has no players yet, so the player's column is the second one.
        Assert.Equal("0", tally.P2PointsLabel[0].text);
        Assert.Equal("+1", tally.P2ScoreLabel[0].text);
        Assert.Equal("+1", tally.P2TotalScoreLabel[0].text);
        Assert.Equal("-", tally.P1ScoreLabel[0].text);
        Assert.Equal("Hole 1", tally.HoleNumberLabel[0].text);
        Assert.True(tally.SmallWindowsBackground.activeSelf);
        Assert.False(tally.FbSharedButtons[0].gameObject.activeSelf);
        Assert.True(tally.VideoSharedButton.gameObject.activeSelf);

        // The match is created at the server with the turn played, through the pending queue.
        Pump(() => Pending.Requests.Count == 0);
        TurnBasedMatch created = Matches.TurnBasedMatches.Find(m => m.GetPlayer1Id() == lena);
        ListMatches();
        // The queued creation carried the turn's 4 strokes to the server.
        Assert.Equal(4, Matches.GetMatch(created.Id).Data.Data.TurnData[0].Strokes);

        Continue(tally);
        Pump(() => UnityService<GameFlowService>.Instance.GetCurrentContextUid() == FlowState.VersusMainMenu);
        // The flag tells the versus menu to open on the active games.
        Assert.True(_transient.ReturnToVersusActiveGames);
    }

    [Fact]
    public void TheLastHoleOfAMatchShowsTheWinnerAndEveryHoleGivesTheBettingRewardAndPostsTheWeeklyScores()
    {
        string mia = NewPlayer("Mia");
        string ned = NewPlayer("Ned");
        // Mia plays level 3 in 4 strokes for 10 points, Ned level 3 in 3 for 8, and Mia level 4 in
        // 4 for 12.
        string matchId = Challenge(mia, ned, Holes(3, 4));
        Join(ned, matchId);
        Login(mia);
        ListMatches();
        PlayTurn(matchId, 3, 4, 10);
        Login(ned);
        ListMatches();
        PlayTurn(matchId, 3, 3, 8);
        Login(mia);
        ListMatches();
        PlayTurn(matchId, 4, 4, 12);

        // Ned plays the last hole and sinks the ball: 7 strokes against 8.
        Login(ned);
        ListMatches();
        Matches.SelectMatch(matchId);
        _transient.CurrentGameMode = TransientDataManager.GameMode.Versus;
        PlayerStats stats = UnityService<PersistentManager>.Instance.ProfilePlayerStats;
        int coins = Coins;
        // Level 4 in 4 strokes; the "-1" below puts its par at 5.
        EndOfHoleResultMenu tally = Tally(4, true, 4);
        // Ned is player 2. Level on strokes for the hole, Mia leads it on points; Ned leads the match.
        Assert.Equal("-1", tally.P2ScoreLabel[1].text);
        Assert.Equal("-1", tally.P2TotalScoreLabel[1].text);
        Assert.Equal("0", tally.P1TotalScoreLabel[1].text);
        Assert.Equal("22", tally.P1TotalPointsLabel[1].text);
        Assert.Equal(Color.green, tally.P1PointsLabel[1].color);
        Assert.Equal(Color.green, tally.P2TotalScoreLabel[1].color);
        Assert.True(tally.GameWinWidget[1].activeSelf);
        // The 180 betting reward is paid during the tally, before any Continue.
        Assert.Equal(coins + 180, Coins);
        Assert.Equal(180, _transient.CurrentBettingReward);

        // The score card: a row per hole, the leader of each in colour.
        VersusStrokesLevelResultLine[] rows = tally.HolesResultGrid[1].GetComponentsInChildren<VersusStrokesLevelResultLine>();
        // One row for each of the match's two holes.
        Assert.Equal(2, rows.Length);
        Assert.Equal("1", rows[0].LevelNumLabel.text);
        Assert.Equal("+1", rows[0].P1ScoreLabel.text);
        Assert.Equal("0", rows[0].P2ScoreLabel.text);
        Assert.Equal("-1", rows[1].P2ScoreLabel.text);
        Assert.Equal(Color.green, rows[0].P2ScoreLabel.color);
        Assert.Equal("2", rows[1].LevelNumLabel.text);
        Assert.Equal(Color.green, rows[1].P1PointsLabel.color);

        // The weekly versus reward is posted to both of this week's leaderboards.
        foreach (bool flag in new[] { false, true })
        {
            // Waits until each leaderboard reports the player's weekly versus reward.
            Pump(() => WeeklyScore(flag) == stats.CurrentWeeklyVersusReward);
        }

        // Continue: the results fade out and the reward shows; Continue again goes back to the menu.
        Continue(tally);
        // The reward panel is shown, and the continue button is enabled again only after the fade.
        Pump(() => tally.GameBettingRewardPanel.gameObject.activeSelf && tally.ContinueButtonMessage.enabled);
        Assert.False(tally.GameResultsPanel.gameObject.activeSelf);
        Assert.Equal("You won!", tally.BettingMessageLabel.text);
        Assert.Equal("180", tally.BettingRewardLabel.text);
        Continue(tally);
        Pump(() => UnityService<GameFlowService>.Instance.GetCurrentContextUid() == FlowState.VersusMainMenu);

        // With the server down, the scores wait in the profile and the player is told.
        int pending = UnityService<PersistentManager>.Instance.ProfilePlayerScore.PendingVersusLeaderboardScores.Count;
        Cheats.EnableStashboardDebug = true;
        Cheats.StashboardServerStatus = ServerStatus.Down;
        Cheats.UseFakeOfflineConnection = true;
        Cheats.FakeOfflineConnection = false;
        tally.PostVersusLeaderboard();
        Assert.Equal(pending + 2, UnityService<PersistentManager>.Instance.ProfilePlayerScore.PendingVersusLeaderboardScores.Count);
        Assert.Equal("The server is down. Your score could not be posted.", MessagePopup.Instance.Text);
    }

    [Fact]
    public void ARankedHoleLostWithNoOpponentTakesOneBallAndShowsTheMedal()
    {
        NewPlayer("Olga");
        _transient.CurrentGameMode = TransientDataManager.GameMode.Versus;
        _transient.CurrentVersusMode = TransientDataManager.VersusMode.Ranked;
        Matches.CurrentTurnBasedMatch = new TurnBasedMatch();
        Matches.CurrentTurnBasedMatch.CustomData.LevelsToPlay.Add(3);
        PlayerStats stats = UnityService<PersistentManager>.Instance.ProfilePlayerStats;
        int rank = stats.RankLevel;
        int balls = stats.RankedBallCount;
        // Rank 3 with 2 balls; losing the hole takes one ball and keeps the rank.
        stats.RankLevel = 3;
        stats.RankedBallCount = 2;
        try
        {
            // The ball is not sunk, so the hole counts as not finished.
            EndOfHoleResultMenu tally = Tally(3, false, 0);
            Assert.Equal(1, stats.RankedBallCount);
            Assert.Equal(3, tally.NewRankLevel);
            Assert.Equal("You lost a ball.", tally.RankedProgressionMessage.text);
            Assert.Equal("Did not finish", tally.P2ScoreLabel[0].text);

            // Continue: no reward, so the medal panel comes at once.
            Continue(tally);
            // A medal panel at full alpha means its fade-in has finished.
            Pump(() => tally.GameMedalPanel.gameObject.activeSelf && tally.GameMedalPanel.alpha == 1f);
        }
        finally
        {
            stats.RankLevel = rank;
            stats.RankedBallCount = balls;
        }
    }

    [Fact]
    public void WatchingTheOpponentsHoleBeforeMyTurnGoesOnToPlayIt()
    {
        string pia = NewPlayer("Pia");
        string quin = NewPlayer("Quin");
        string matchId = Challenge(pia, quin, Holes(5, 6));
        Join(quin, matchId);
        Login(pia);
        ListMatches();
        // Pia plays level 5 in 6 strokes for 7 points; the "+2" below puts its par at 4.
        PlayTurn(matchId, 5, 6, 7);

        Login(quin);
        ListMatches();
        Matches.SelectMatch(matchId);
        _transient.CurrentGameMode = TransientDataManager.GameMode.Replay;
        // Quin watches Pia's level 5 as a replay before taking his turn.
        _transient.ReplayedLevelNumber = 5;
        bool restarted = false;
        EndOfHoleResultMenu tally = Tally(5, false, 0);
        // The handler is attached after the menu is built but before Continue, which raises the
        // event.
        tally.OnRestartHole += () => restarted = true;
        // Quin has not played the hole yet, so his score shows "-".
        Assert.Equal("-", tally.P2ScoreLabel[1].text);
        Assert.Equal("+2", tally.P1ScoreLabel[1].text);
        Assert.Equal("7", tally.P1PointsLabel[1].text);

        Continue(tally);
        // Continue after the replay restarts the hole in Versus mode on the same level and moves
        // the flow to the course.
        Assert.True(restarted);
        Assert.Equal(TransientDataManager.GameMode.Versus, _transient.CurrentGameMode);
        Assert.Equal(5, _transient.CurrentLevelInfo.LevelNumber);
        Pump(() => UnityService<GameFlowService>.Instance.GetCurrentContextUid() == FlowState.GolfCourse);
    }
}
