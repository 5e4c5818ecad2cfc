// "--versus <name> <friend>": logged in as <name>, challenges <friend> to 3 random holes of course 1 once the
// server lists that friend; "--versus <name>": joins the first challenge sent. Then lists the matches every
// second as the versus menu does, plays each turn on the test course (the game ends it in the tally, which
// sends the turn), and once the match is over finishes it and quits.
using System;
using System.Collections;
using UnityEngine;
using WWWPlayer;
using WWWTypes;
using MatchState = TurnBasedMatchManager.MatchState;

public class VersusRun : MenuHook
{
    private string _friend;
    private string _matchId;

    public static void Register(string[] args)
    {
        int i = Array.IndexOf(args, "--versus");
        Create<VersusRun>(args[i + 1])._friend = i + 2 < args.Length && !args[i + 2].StartsWith("--") ? args[i + 2] : null;
        TestCourse.Register();
        // The tally scene holds the versus tally (the single player's is not in this part).
        PlayerLoop.RegisterScene("Tally", () => UnityEngine.Object.Instantiate(Resources.Load("Tally")));
    }

    private static TurnBasedMatchManager Matches
    {
        get { return UnityService<TurnBasedMatchManager>.Instance; }
    }

    protected override IEnumerator Run()
    {
        if (_friend != null)
        {
            yield return Challenge();
        }
        MatchState shown = MatchState.None;
        while (true)
        {
            bool listed = false;
            TurnBasedMatchManager.MatchInfoRequestFinishedHandler onListed = () => listed = true;
            Matches.MatchInfoRequestFinished += onListed;
            Matches.GetAllMatches();
            yield return Until(() => listed && Matches.TurnBasedMatches.TrueForAll(m => Matches.HasMatchData(m.Id)));
            Matches.MatchInfoRequestFinished -= onListed;

            TurnBasedMatch match = _matchId != null ? Matches.GetMatch(_matchId)
                : Matches.TurnBasedMatches.Find(m => Matches.GetMatchState(m.Id) == MatchState.IAmInvited);
            MatchState state = match != null ? Matches.GetMatchState(match.Id) : MatchState.None;
            if (state != shown)
            {
                Debug.Log(PlayerName + ": " + Matches.GetMatchStatusString(match.Id) + " (" + state + ")");
            }
            shown = state;
            if (state == MatchState.IAmInvited)
            {
                _matchId = match.Id;
                bool joined = false;
                TurnBasedMatchManager.JoinRequestCompletedHandler onJoined = m => joined = true;
                Matches.JoinRequestCompleted += onJoined;
                Matches.JoinMatch(_matchId);
                yield return Until(() => joined);
                Matches.JoinRequestCompleted -= onJoined;
                Debug.Log(PlayerName + " joined the match " + _matchId + ", holes " + string.Join(", ", match.CustomData.LevelsToPlay));
            }
            else if (state == MatchState.MyTurn)
            {
                yield return PlayTurn();
                shown = MatchState.None;
            }
            else if (state == MatchState.GameComplete)
            {
                TurnBasedMatchFullGameData data = match.Data.Data;
                string result = data.GetGolfScoreStringForPlayerId(WWWCache.Instance.LoginUserId, false) + " against "
                    + data.GetGolfScoreStringForPlayerId(match.GetOpponentPlayerId(), false) + ", " + Matches.GetWinningOrLosing(_matchId);
                Matches.FinishMatch(_matchId);
                yield return Until(() => Matches.GetMatch(_matchId) == null);
                Debug.Log(PlayerName + " finished the match: " + result + ", coins " + UnityService<PersistentManager>.Instance.ProfileWallet.GetValue(WalletName.SoftCurrency));
                yield break;
            }
            else if (state == MatchState.OpponentDeclined || state == MatchState.OpponentLeft)
            {
                yield break;
            }
            else
            {
                yield return new WaitForSeconds(1f);
            }
        }
    }

    // As the match list's Play does: the turn's hole set up as the match's, then the golf course; the course's
    // player plays it, the game goes on to the tally, which sends the turn; the player taps Continue until the
    // game is back at the versus menu.
    private IEnumerator PlayTurn()
    {
        GameFlowService flow = UnityService<GameFlowService>.Instance;
        TransientDataManager transient = UnityService<TransientDataManager>.Instance;
        int level = Matches.GetNextLevelToPlay(_matchId, WWWCache.Instance.LoginUserId);
        Matches.SelectMatch(_matchId);
        transient.SetupLevel(new LevelInfo(GameProgressionMapSettings.Instance.GetLevelInfoByLevelNumber(level)), TransientDataManager.GameMode.Versus);
        Matches.ConfigureLevelWithCurrentSlotSettings(transient.CurrentLevelInfo);
        flow.RequestTransition(flow.GetCurrentContextUid(), FlowState.GolfCourse);
        Debug.Log(PlayerName + " plays hole " + level + " (par " + transient.CurrentLevelInfo.Par + ")");
        yield return Until(() => FindObjectOfType<EndOfHoleResultMenu>() != null);
        yield return Until(() => UnityService<PersistentManager>.Instance.ProfilePendingNetworkRequests.GetPendingNetworkRequest(_matchId) == null);
        yield return new WaitForSeconds(1f);
        EndOfHoleResultMenu tally = FindObjectOfType<EndOfHoleResultMenu>();
        foreach (VersusStrokesLevelResultLine line in FindObjectsOfType<VersusStrokesLevelResultLine>())
        {
            Debug.Log(PlayerName + "'s tally: hole " + line.LevelNumLabel.text + ", " + line.P1ScoreLabel.text + " against " + line.P2ScoreLabel.text);
        }
        while (flow.GetCurrentContextUid() != FlowState.VersusMainMenu)
        {
            GameObject button = tally == null ? null : tally.transform.Find("Continue").gameObject;
            if (button != null && button.activeInHierarchy)
            {
                button.SendMessage("OnClick");
            }
            yield return new WaitForSeconds(1f);
        }
    }

    // As the versus menu's friend list does: the server's friends, the one with the friend's name challenged.
    private IEnumerator Challenge()
    {
        Friend friend = null;
        while (friend == null)
        {
            GetFriendsRequest request = new GetFriendsRequest();
            request.SetupRequest(ProfileName.PlayerScore);
            yield return Send(request);
            friend = request.RequestFriendsList.Result.FindLast(f => f.Name == _friend);
            if (friend == null)
            {
                Debug.Log(PlayerName + " waits for " + _friend + " to be among the friends");
                yield return new WaitForSeconds(1f);
            }
        }
        TurnBasedMatchCreationData creationData = new TurnBasedMatchCreationData();
        creationData.LevelsToPlay.AddRange(Matches.GetLevelsForMatch(TurnBasedMatchManager.RoundLength.Random3, 0));
        Matches.IssueChallenge(friend.Id, creationData);
        yield return Until(() => Matches.TurnBasedMatches.Exists(m => m.GetPlayer2Id() == friend.Id));
        _matchId = Matches.TurnBasedMatches.Find(m => m.GetPlayer2Id() == friend.Id).Id;
        Debug.Log(PlayerName + " challenged " + _friend + " to holes " + string.Join(", ", creationData.LevelsToPlay) + ": match " + _matchId);

        // The match list's card of the game type: the three-hole game.
        VersusNewGameSlot card = ((GameObject)UnityEngine.Object.Instantiate(Resources.Load("GUI/VersusNewGameSlot"))).GetComponent<VersusNewGameSlot>();
        card.Init(VersusGameDataSettings.Instance.GetVersusGameData(1), Vector3.zero);
        Debug.Log(PlayerName + "'s game card: " + card.BackTitleLabel.text + ", " + card.NbHolesLabel.text + ", prize " + card.PrizeLabel.text + ", fee " + card.FeeLabel.text);
    }
}
