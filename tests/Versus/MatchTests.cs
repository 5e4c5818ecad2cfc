/*
 * Drives turn-based versus matches end to end against the game server fixture, using the
 * VersusTest helpers to create players, challenge, join, switch the logged-in player and list
 * matches. Each step changes server state that the next listing reads back, so the order of Login
 * and ListMatches calls decides which player's view of a match is asserted. Pump is given a
 * condition to wait on whenever a request or queue completes asynchronously. Cheats and
 * failing-request switches steer time and network errors for the expiry, retry and failure cases.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using WWWPlayer;
using Xunit;
using MatchState = TurnBasedMatchManager.MatchState;
using Winning = TurnBasedMatchManager.TurnBasedMatchWinning;

public class MatchTests : VersusTest
{
    public MatchTests(GameServerFixture server) : base(server)
    {
    }

    /// <summary>
    /// A friendly match over levels 3 and 4: Alice plays 4 then 4 strokes (8), Bob 3 then 4 (7), so
    /// Bob wins.
    /// </summary>
    [Fact]
    public void TwoPlayersChallengeJoinTakeTurnsAndFinishAMatch()
    {
        string alice = NewPlayer("Alice");
        string bob = NewPlayer("Bob");
        TurnBasedMatchCreationData creationData = Holes(3, 4);
        // Cup size and wind set at creation are what the players' levels are later configured
        // with.
        creationData.CupSize = 1.5f;
        creationData.WindForce = 7f;

        string matchId = Challenge(alice, bob, creationData);
        Assert.Equal(MatchState.WaitingForJoin, Matches.GetMatchState(matchId));
        // The local match data gets an entry for the match as soon as it is created.
        Assert.True(VersusMatchData.Instance.matchData.ContainsKey(matchId));

        Join(bob, matchId);
        Assert.Equal("Closed", Matches.GetMatch(matchId).MatchStatus);

        // The challenger plays first, with the match's conditions and a fresh wind.
        Login(alice);
        ListMatches();
        Assert.Equal(MatchState.MyTurn, Matches.GetMatchState(matchId));
        Assert.Equal("Your turn", Matches.GetMatchStatusString(matchId));
        // The next level is the first of the match's holes, 3, since no turn has been played.
        Assert.Equal(3, Matches.GetNextLevelToPlay(matchId, alice));
        // The turn clock starts near 24 hours; the range allows for time spent running the test.
        Assert.InRange(Matches.GetTurnTimeRemaining(matchId).TotalHours, 23.9, 24.1);
        Matches.SelectMatch(matchId);
        LevelInfo level = new LevelInfo();
        // For the first player the level is told to randomize its parameters, which is where the
        // fresh wind comes from.
        Matches.ConfigureLevelWithCurrentSlotSettings(level);
        Assert.Equal(1.5f, level.CupSize);
        Assert.True(UnityService<TransientDataManager>.Instance.RandomizeLevelParameters);
        // Level 3 in 4 strokes for 10 points; the same argument order is used by PlayTurn below.
        Matches.AddAndSendTurnData(matchId, 3, 4, 10, null, true, new LevelReplay());
        Assert.Equal(MatchState.PendingTurnSubmission, Matches.GetMatchState(matchId));
        Assert.Equal("Sending your turn...", Matches.GetMatchStatusString(matchId));
        // Until the request leaves the pending queue the match reports PendingTurnSubmission.
        Pump(() => Pending.GetPendingNetworkRequest(matchId) == null);
        ListMatches();
        Assert.Equal(MatchState.NotMyTurn, Matches.GetMatchState(matchId));
        Assert.Equal(3, Matches.GetLastLevelPlayed(matchId, alice));

        // The turn is the opponent's, who gets the challenger's wind on the same hole.
        Login(bob);
        ListMatches();
        Assert.Equal(MatchState.MyTurn, Matches.GetMatchState(matchId));
        // The second player configures from the match's slot instead, with randomizing off, so the
        // stored wind of 7 is reused.
        Matches.ConfigureLevelWithSlotSettings(Matches.GetSlotNumFromMatchId(matchId), level);
        Assert.False(UnityService<TransientDataManager>.Instance.RandomizeLevelParameters);
        Assert.Equal(7f, level.WindForce);
        PlayTurn(matchId, 3, 3, 8);
        // Bob's 3 strokes on level 3 against Alice's 4 put him ahead.
        Assert.Equal(Winning.Winning, Matches.GetWinningOrLosing(matchId));

        Login(alice);
        ListMatches();
        PlayTurn(matchId, 4, 4, 12);
        // -1 means Alice has no holes left to play.
        Assert.Equal(-1, Matches.GetNextLevelToPlay(matchId, alice));

        // The last turn completes the match: its summary names the winner (7 strokes against 8).
        Login(bob);
        ListMatches();
        PlayTurn(matchId, 4, 4, 6);
        Assert.Equal(MatchState.GameComplete, Matches.GetMatchState(matchId));
        // Hole 3: Alice 4, Bob 3; hole 4: both 4. Totals 8 and 7 make Bob the winner.
        Assert.Equal(bob, Matches.GetMatch(matchId).Data.Data.Summary.WinningPlayerId);

        PlayerStats stats = UnityService<PersistentManager>.Instance.ProfilePlayerStats;
        // Stats and coins are read before FinishMatch so their changes can be measured.
        int played = stats.FriendlyGamesPlayed;
        int won = stats.FriendlyGamesWon;
        int coins = Coins;
        // Finishing removes the match, counts a friendly game played and won, pays 180 coins,
        // records the reward for this match and completes PlayFriendly1.
        Matches.FinishMatch(matchId);
        Pump(() => Matches.GetMatch(matchId) == null);
        Assert.Equal(played + 1, stats.FriendlyGamesPlayed);
        Assert.Equal(won + 1, stats.FriendlyGamesWon);
        Assert.Equal(coins + 180, Coins);
        Assert.True(stats.HasReceivedVersusReward(matchId));
        Assert.True(UnityService<AchievementHandler>.Instance.GetAchievementByIdentifier("PlayFriendly1").IsCompleted);

        // The loser sees the match over: lost on strokes.
        Login(alice);
        ListMatches();
        Assert.Equal(MatchState.GameComplete, Matches.GetMatchState(matchId));
        Assert.Equal(Winning.Losing, Matches.GetWinningOrLosing(matchId));
        // The loser's listing still has the match, as complete and lost.
        Assert.Equal("You lost", Matches.GetMatchStatusString(matchId));
    }

    [Fact]
    public void ARankedMatchIsCreatedThroughThePendingQueueThenFoundAndJoined()
    {
        PlayerStats stats = UnityService<PersistentManager>.Instance.ProfilePlayerStats;
        // The rank is saved and set to a random high value so a search at it is unlikely to meet
        // open matches from other tests; finally restores it.
        int rank = stats.RankLevel;
        stats.RankLevel = new System.Random().Next(1000, 100000);
        try
        {
            string carol = NewPlayer("Carol");
            string dave = NewPlayer("Dave");

            // Nothing open at that rank yet: an empty match.
            TurnBasedMatch found = null;
            TurnBasedMatchManager.RankedMatchFoundHandler onFound = match => found = match;
            Matches.RankedMatchFound += onFound;
            Matches.FindAvailableRankedPlayMatch(stats.RankLevel);
            Pump(() => found != null);
            // With no open match at this rank, the found match has an empty Id.
            Assert.Equal(string.Empty, found.Id);

            // As the tally does after a first sunk ball: the creation is queued with its first turn.
            Login(carol);
            TurnBasedMatchFullGameData gameData = new TurnBasedMatchFullGameData();
            // Level 3 in 3 strokes for 5 points, recorded for Carol.
            gameData.AddTurnResult(carol, 3, 3, 5, null);
            Pending.AddPendingCreateRankedRequest(carol, Holes(3), gameData);
            Pending.SendCreateRankedRequest();
            // An empty request queue means the creation reached the server.
            Pump(() => Pending.Requests.Count == 0);
            TurnBasedMatch created = Matches.TurnBasedMatches.Find(m => m.IsRankedMatch() && m.GetPlayer1Id() == carol);
            // An open ranked match is "Opened" and waits for a joiner.
            Assert.Equal("Opened", created.MatchStatus);
            Assert.Equal(MatchState.WaitingForJoin, Matches.GetMatchState(created.Id));

            Login(dave);
            found = null;
            Matches.FindAvailableRankedPlayMatch(stats.RankLevel);
            Pump(() => found != null);
            // The handler is removed before asserting, so a failed assertion leaves no handler
            // behind.
            Matches.RankedMatchFound -= onFound;
            Assert.Equal(created.Id, found.Id);
            TurnBasedMatch joined = null;
            TurnBasedMatchManager.JoinRequestCompletedHandler onJoined = match => joined = match;
            Matches.JoinRequestCompleted += onJoined;
            Matches.JoinRankedMatch(found.Id);
            Pump(() => joined != null);
            Matches.JoinRequestCompleted -= onJoined;
            // Joining closes the match to further joiners.
            Assert.Equal("Closed", joined.MatchStatus);
            ListMatches();
            // Carol's first turn came with the creation, so it is now Dave's turn.
            Assert.Equal(MatchState.MyTurn, Matches.GetMatchState(created.Id));
        }
        finally
        {
            stats.RankLevel = rank;
        }
    }

    [Fact]
    public void ListingDropsDeclinedAndLeftMatchesCancelsExpiredOnesWithOneRefundAndReportsFailure()
    {
        string erin = NewPlayer("Erin");
        string frank = NewPlayer("Frank");
        // Two friendly challenges and one open ranked match give the listing three cases to
        // handle.
        string declined = Challenge(erin, frank, Holes(3));
        string left = Challenge(erin, frank, Holes(3));
        TurnBasedMatchFullGameData gameData = new TurnBasedMatchFullGameData();
        gameData.AddTurnResult(erin, 3, 3, 5, null);
        Pending.AddPendingCreateRankedRequest(erin, Holes(3), gameData);
        Pending.SendCreateRankedRequest();
        Pump(() => Pending.Requests.Count == 0);
        string opened = Matches.TurnBasedMatches.Find(m => m.IsRankedMatch() && m.GetPlayer1Id() == erin).Id;

        Login(frank);
        ListMatches();
        // Before declining, Frank sees the challenge as an invitation.
        Assert.Equal(MatchState.IAmInvited, Matches.GetMatchState(declined));
        Matches.DeclineMatch(declined);
        Pump(() => Matches.GetMatch(declined) == null);
        // Frank joins before leaving, so the match is one he was part of.
        Join(frank, left);
        Matches.LeaveMatch(left);
        Pump(() => Matches.GetMatch(left) == null);
        // A fresh listing does not bring the declined or left matches back for Frank.
        ListMatches();
        Assert.Null(Matches.GetMatch(declined));
        Assert.Null(Matches.GetMatch(left));

        // Each match's data is asked for 0.15 s after the one before.
        Login(erin);
        float listed = 0f;
        TurnBasedMatchManager.MatchListDataChangedHandler onListed = () => listed = Time.time;
        Matches.MatchListDataChanged += onListed;
        ListMatches();
        Matches.MatchListDataChanged -= onListed;
        // The gap must cover one 0.15 s step per match after the first, for example 0.3 s with
        // three matches.
        Assert.True(Time.time - listed >= 0.15f * (Matches.TurnBasedMatches.Count - 1));
        Assert.Equal(MatchState.OpponentDeclined, Matches.GetMatchState(declined));
        Assert.Equal(MatchState.OpponentLeft, Matches.GetMatchState(left));
        Assert.Equal(MatchState.WaitingForJoin, Matches.GetMatchState(opened));
        Assert.True(VersusMatchData.Instance.matchData.ContainsKey(opened));

        // Two days on, nobody has joined: the open match is cancelled and its entry fee paid back, once.
        Cheats.ServerTimeOverride = WWWCache.Instance.GetServerTime().AddDays(2);
        bool expired = false;
        TurnBasedMatchManager.ExpiredWaitingMatchRemovedHandler onExpired = () => expired = true;
        Matches.ExpiredWaitingMatchRemoved += onExpired;
        int coins = Coins;
        ListMatches();
        // The refund arrives asynchronously, so the test waits for the coin count to change.
        Pump(() => Coins != coins);
        Matches.ExpiredWaitingMatchRemoved -= onExpired;
        Assert.True(expired);
        Assert.Null(Matches.GetMatch(opened));
        Assert.Equal(coins + 100, Coins);
        ListMatches();
        // A second listing finds the match already gone and pays nothing more.
        Assert.Equal(coins + 100, Coins);

        bool failed = false;
        TurnBasedMatchManager.MatchListFailedHandler onFailed = () => failed = true;
        Matches.MatchListFailed += onFailed;
        // With requests failing, GetAllMatches raises MatchListFailed and the list is not marked
        // complete.
        FailRequests(true);
        Matches.GetAllMatches();
        Pump(() => failed);
        Matches.MatchListFailed -= onFailed;
        Assert.False(Matches.HasListedAllMatches());
    }

    /// <summary>
    /// A turn sent while requests fail stays queued, survives a restart through the saved profile,
    /// and goes out with the next listing.
    /// </summary>
    [Fact]
    public void ATurnTheServerDidNotTakeStaysPendingAndIsSentAgainWithTheNextListing()
    {
        string gina = NewPlayer("Gina");
        string hank = NewPlayer("Hank");
        string matchId = Challenge(gina, hank, Holes(5));
        Join(hank, matchId);
        Login(gina);
        ListMatches();

        FailRequests(true);
        Matches.AddAndSendTurnData(matchId, 5, 5, 9, null, true, new LevelReplay());
        // Frames are run so the failed send has time to finish, yet the turn must still be queued.
        PlayerLoop.Run(10);
        Assert.NotNull(Pending.GetPendingNetworkRequest(matchId));
        Assert.Equal(MatchState.PendingTurnSubmission, Matches.GetMatchState(matchId));

        // The queue is a saved section: the turn is still there when the app starts again.
        PersistentManager restarted = new PersistentManager();
        restarted.Start();
        Assert.Equal(5, restarted.ProfilePendingNetworkRequests.GetPendingRequestGameData(matchId).TurnData[0].LevelNumber);

        FailRequests(false);
        // Listing with requests working resends the queued turn.
        ListMatches();
        Pump(() => Pending.GetPendingNetworkRequest(matchId) == null);
        Login(hank);
        ListMatches();
        Assert.Equal(MatchState.MyTurn, Matches.GetMatchState(matchId));
        // Hank sees Gina's level 5 as her last played, so the resent turn reached the server.
        Assert.Equal(5, Matches.GetLastLevelPlayed(matchId, gina));
    }

    [Fact]
    public void TheGhostSweepOnALaterStartPaysEachGhostMatchsEntryFeeBackOnce()
    {
        string ivy = NewPlayer("Ivy");
        string jack = NewPlayer("Jack");
        // Jack joins and then leaves, which leaves a ghost match behind for Ivy.
        string matchId = Challenge(ivy, jack, Holes(7));
        Join(jack, matchId);
        Matches.LeaveMatch(matchId);
        Pump(() => Matches.GetMatch(matchId) == null);

        Login(ivy);
        // A new start: nothing of this run is left in memory, the profile is read back from its files.
        VersusMatchData.Instance.matchData.Clear();
        // Clearing the match data and restarting the persistent manager leaves only what was saved
        // to disk.
        UnityService<PersistentManager>.Instance.Start();

        // Listing the matches and sweeping the ghosts at once, as a menu would on entry: the listing's
        // data fetches also reach the sweep.
        bool processed = false;
        TurnBasedMatchManager.GhostMatchesProcessedHandler onProcessed = total => processed = true;
        Matches.GhostMatchesProcessed += onProcessed;
        int coins = Coins;
        Matches.GetAllMatches();
        // The sweep runs while the listing's data fetches are still in flight, and those fetches
        // must also serve the sweep.
        Matches.GetAndProcessActiveGhostMatches();
        Pump(() => processed);
        // One ghost match pays back one entry fee of 100.
        Assert.Equal(coins + 100, Coins);

        // A second sweep in the same session waits for its own match data: the new ghost is paid back too.
        string second = Challenge(ivy, jack, Holes(8));
        Join(jack, second);
        Matches.LeaveMatch(second);
        Pump(() => Matches.GetMatch(second) == null);
        Login(ivy);
        processed = false;
        // A second sweep in the same session must fetch its own data, so the new ghost raises the
        // total to 200.
        Matches.GetAndProcessActiveGhostMatches();
        Pump(() => processed);
        Matches.GhostMatchesProcessed -= onProcessed;
        Assert.Equal(coins + 200, Coins);
    }

    [Fact]
    public void LegacyMatchesAreListedAndCancelled()
    {
        string kate = NewPlayer("Kate");
        // Two active legacy matches and one auto-matching one.
        _server.Server.AddLegacyMatch(kate, "MATCH_ACTIVE");
        _server.Server.AddLegacyMatch(kate, "MATCH_ACTIVE");
        _server.Server.AddLegacyMatch(kate, "MATCH_AUTO_MATCHING");
        int removed = -1;
        TurnBasedMatchManager.LegacyMatchRemovedHandler onRemoved = count => removed = count;
        Matches.LegacyMatchRemoved += onRemoved;
        Matches.GetAndRemoveAllLegacyMatches();
        Pump(() => removed != -1);
        Matches.LegacyMatchRemoved -= onRemoved;
        // All three legacy matches are reported removed, whatever their state.
        Assert.Equal(3, removed);
    }

    [Fact]
    public void TheHolesOfAMatchComeFromTheRoundLengthOrTheGameTypesHoleSettings()
    {
        // The expected levels fit 18 a course: course 2's In nine starts at 2×18+1 = 37, and
        // course 1's Out nine starts at 1×18+10 = 28.
        Assert.Equal(new List<int> { 37, 38, 39, 40, 41, 42, 43, 44, 45 }, Matches.GetLevelsForMatch(TurnBasedMatchManager.RoundLength.Holes9In, 2));
        Assert.Equal(28, Matches.GetLevelsForMatch(TurnBasedMatchManager.RoundLength.Holes9Out, 1)[0]);
        Assert.Equal(18, Matches.GetLevelsForMatch(TurnBasedMatchManager.RoundLength.Holes18, 0).Count);
        List<int> random = Matches.GetLevelsForMatch(TurnBasedMatchManager.RoundLength.Random3, 0);
        Assert.Equal(3, random.Count);
        // Random3 on course 0 gives three strictly ascending levels no higher than 18.
        Assert.True(random[0] < random[1] && random[1] < random[2] && random[2] <= 18);

        // Game type 1: two holes from course 1 and one from course 2, one of each par, in level order.
        List<int> levels = Matches.GetLevelsForMatch(VersusGameDataSettings.Instance.GetVersusGameData(1).HoleSettings);
        // Two levels of at most 18 means two come from course 1; the third is from course 2.
        Assert.Equal(2, levels.FindAll(x => x <= 18).Count);
        Assert.True(levels[0] < levels[1] && levels[1] < levels[2]);
        List<int> pars = levels.ConvertAll(x => GameProgressionMapSettings.Instance.GetLevelInfoByLevelNumber(x).Par);
        pars.Sort();
        Assert.Equal(new List<int> { 3, 4, 5 }, pars);
    }
}
