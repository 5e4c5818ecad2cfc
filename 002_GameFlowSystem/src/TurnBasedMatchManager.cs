/*
 * Keeps the local player's list of turn-based versus matches and sends the server requests that
 * create, list, join, play, finish, cancel and leave them. Four lists indexed by the same slot
 * number hold each match, its computed state, whether its full game data has arrived, and whether
 * a turn is queued; UpdateMatch and RemoveMatchFromList keep them in step. A full refresh chains
 * three list requests, merges the results in SetMatchList, and then lets Update fetch each match's
 * data one request at a time. Turns are queued in the persistent pending-request store before they
 * are sent, and outcomes reach callers through events. A ghost-match pass reuses the same list and
 * data machinery to refund stakes and leave dead matches.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using WWWPlayer;

/// <summary>
/// Singleton service reached through UnityService&lt;TurnBasedMatchManager&gt;.Instance. A slot is
/// an index into _turnBasedMatches, _matchStates, _gotGameData and _pendingTurnRequest at once, and
/// -1 from GetSlotNumFromMatchId means the match is not stored. Most slot overloads return early or
/// a default value for -1. Slots are positions and not stable ids: removing a match shifts every
/// later slot down by one, so do not hold a slot across calls that can remove matches.
/// </summary>
public class TurnBasedMatchManager : UnityService<TurnBasedMatchManager>
{
    /// <summary>
    /// Each Description carries a string id for the value; Count is a sentinel equal to the number
    /// of real values. GetLevelsForMatch turns each value into concrete hole numbers.
    /// </summary>
    public enum RoundLength
    {
        [Description("id_versusGameMode_18_holes")]
        Holes18 = 0,
        [Description("id_versusGameMode_9_holes_in")]
        Holes9In,
        [Description("id_versusGameMode_9_holes_out")]
        Holes9Out,
        [Description("id_versusGameMode_3_random_holes")]
        Random3,
        Count
    }

    /// <summary>
    /// Only the non-zero values carry a Description string id; Count is a sentinel.
    /// </summary>
    public enum PowerUpLimit
    {
        none = 0,
        [Description("id_versus_poweruplimit_1")]
        one,
        [Description("id_versus_poweruplimit_nolimit")]
        noLimit,
        Count
    }

    /// <summary>
    /// CalculateMatchState derives these values from the server status, the player statuses, the
    /// turn data and the turn clock. PendingTurnSubmission is never stored in _matchStates:
    /// GetMatchState reports it in place of the stored state while a turn is queued.
    /// </summary>
    public enum MatchState
    {
        None,
        MyTurn,
        NotMyTurn,
        IDeclined,
        ILeft,
        ITimedOut,
        IFinished,
        OpponentDeclined,
        OpponentLeft,
        OpponentTimedOut,
        WaitingForJoin,
        IAmInvited,
        AllJoinedNotStarted,
        GameComplete,
        PendingTurnSubmission,
        WaitingForJoinExpired
    }

    public enum TurnDataType
    {
        None,
        MyTurn,
        TheirTurn
    }

    /// <summary>
    /// Outcome from the local player's point of view, produced by GetWinningOrLosing. Error means
    /// the slot is unknown or no rule applied.
    /// </summary>
    public enum TurnBasedMatchWinning
    {
        Tied,
        Winning,
        Losing,
        Error
    }

    public enum TurnTimeLimit
    {
        None,
        Hours24,
        Hours72,
        Count
    }

    /// <summary>
    /// Progress of the three-step list refresh started by GetAllMatches. Only AllListed lets
    /// SyncMatches run, makes HasListedAllMatches true, and triggers ClearStaleVersusTurnRetries at
    /// the end of SetMatchList.
    /// </summary>
    private enum MatchRefreshCompleted
    {
        None,
        ActiveListed,
        OpenListed,
        AllListed
    }


    private List<TurnBasedMatch> _turnBasedMatches = new List<TurnBasedMatch>();
    /// <summary>
    /// Cached result of CalculateMatchState for each slot. It is recomputed only when UpdateMatch
    /// or UpdateMatchInList touches the slot, so clock-based states such as the timeouts do not
    /// change on their own as time passes.
    /// </summary>
    public List<MatchState> _matchStates = new List<MatchState>();
    /// <summary>
    /// True once the full game data for the slot has arrived. UpdateMatch resets it to false
    /// whenever it stores a new or replaced entry. CalculateMatchState and GetWinningOrLosing read
    /// turn data only while it is true, and SendTurnData refuses to send without it.
    /// </summary>
    private List<bool> _gotGameData = new List<bool>();
    /// <summary>
    /// Set when AddAndSendTurnData queues a turn and cleared when the server accepts it. Together
    /// with the persistent queue it makes GetMatchState report PendingTurnSubmission.
    /// </summary>
    private List<bool> _pendingTurnRequest = new List<bool>();
    private List<Friend> _friendsList;

    /// <summary>
    /// Starts as an empty TurnBasedMatch rather than null, so Id comparisons elsewhere need no null
    /// check. It is reset to an empty match when the selected match is removed or the store is
    /// cleared.
    /// </summary>
    private TurnBasedMatch _currentTurnBasedMatch = new TurnBasedMatch();
    private bool _syncRequestOut = false;
    /// <summary>
    /// Collects the replies of the three list requests in one refresh. GetAllMatches empties it
    /// first, so one refresh cannot mix with an earlier one.
    /// </summary>
    private TurnBasedMatchResultList _allMatchesQueryResultList = new TurnBasedMatchResultList();
    /// <summary>
    /// Set by the reply handler for each legacy fetch. Both must be true before LegacyMatchRemoved
    /// can be raised, so a failed fetch leaves the event unraised.
    /// </summary>
    private bool _isActiveLegacyMatchesFetched = false;
    private bool _isAutoMatchingLegacyMatchesFetched = false;
    /// <summary>
    /// Total cancel requests sent for legacy matches, compared with _legacyMatchesRemovedCount,
    /// which counts cancels that succeeded.
    /// </summary>
    private int _legacyMatchesCount = 0;
    private int _legacyMatchesRemovedCount = 0;
    private MatchRefreshCompleted _refreshCompletedStep = MatchRefreshCompleted.None;
    /// <summary>
    /// True while Update is sending one match-data request per time slice; GetEachMatchData sets
    /// it.
    /// </summary>
    private bool _startingTimeSliceMatchInfoRequest = false;
    private float _cumulateMatchInfoRequestTime = 0.0f;
    /// <summary>
    /// Spacing in seconds between time-sliced match-data requests, and also between ghost-match
    /// leave requests. Request n goes out once the accumulated time reaches 0.15 × n: slot 0 at
    /// once, slot 1 after 0.15 s, slot 2 after 0.30 s.
    /// </summary>
    private const float kRequestDeltaTime = 0.15f;
    /// <summary>
    /// Seconds with no match-data reply, measured from the last reply, before the ghost pass starts
    /// leaving the matches it collected.
    /// </summary>
    private const float kGhostMatchRequestTimeOut = 5.0f;
    private int _currentRequestIndex = 0;
    /// <summary>
    /// While true, SetMatchList neither cancels nor expires matches on the server and skips the
    /// pending-request upkeep and the list-changed event.
    /// </summary>
    private bool _processingGhostMatches = false;
    /// <summary>
    /// Sum of entry fees refunded during one ghost pass; it is reported through
    /// GhostMatchesProcessed.
    /// </summary>
    private int _ghostMatchesTotalRefund = 0;
    /// <summary>
    /// Time.time of the most recent match-data reply during a ghost pass. Zero means no reply yet,
    /// which holds off the quiet-period timeout.
    /// </summary>
    private float _ghostMatchesLastRetrieval = 0.0f;
    private float _ghostMatchesNextClearTime = 0.0f;
    /// <summary>
    /// Counts every match-data reply, successful or not.
    /// </summary>
    private int _matchDataReplyCount;
    /// <summary>
    /// Matches that the ghost pass will leave, one at a time, after the quiet period ends.
    /// </summary>
    private List<TurnBasedMatch> _ghostMatchesToClear = new List<TurnBasedMatch>();

    #region Events

    public delegate void MatchListDataChangedHandler();
    /// <summary>
    /// Each event starts with an empty lambda, so raising it needs no null check even when nothing
    /// has subscribed.
    /// </summary>
    public event MatchListDataChangedHandler MatchListDataChanged = () => { };

    private void OnMatchListDataChanged()
    {
        MatchListDataChanged();
    }

    public delegate void MatchListFailedHandler();
    public event MatchListFailedHandler MatchListFailed = () => { };

    private void OnMatchListFailed()
    {
        MatchListFailed();
    }

    public delegate void MatchScoresReceivedHandler(TurnBasedMatch receivedMatch);
    /// <summary>
    /// Raised by both UpdateMatchInList overloads, by UpdateMatchList for each match it keeps, and
    /// by FillMissingTurnData when it adds turns.
    /// </summary>
    public event MatchScoresReceivedHandler MatchScoresChanged = (TurnBasedMatch a) => { };

    private void OnMatchScoresChanged(TurnBasedMatch match)
    {
        MatchScoresChanged(match);
    }

    public delegate void JoinRequestCompletedHandler(TurnBasedMatch match);
    /// <summary>
    /// Receives the joined match on success and null on failure.
    /// </summary>
    public event JoinRequestCompletedHandler JoinRequestCompleted = (TurnBasedMatch a) => { };

    private void OnJoinRequestCompleted(TurnBasedMatch match)
    {
        JoinRequestCompleted(match);
    }

    public delegate void RankedMatchFoundHandler(TurnBasedMatch match);
    /// <summary>
    /// Three outcomes: the first open ranked match found, an empty TurnBasedMatch when the search
    /// returned none, or null when the request failed.
    /// </summary>
    public event RankedMatchFoundHandler RankedMatchFound = (TurnBasedMatch a) => { };

    private void OnRankedMatchFound(TurnBasedMatch match)
    {
        RankedMatchFound(match);
    }

    public delegate void MatchDataReceivedHandler(string matchId);
    /// <summary>
    /// Raised once for every match-data reply. The argument is the match id, or an empty string
    /// when the reply was unusable. The ghost pass subscribes to it for the length of the pass.
    /// </summary>
    public event MatchDataReceivedHandler MatchDataReceived = (string a) => { };

    private void OnMatchDataReceived(string matchId)
    {
        MatchDataReceived(matchId);
    }

    public delegate void MatchInfoRequestFinishedHandler();
    /// <summary>
    /// Raised by Update after the time slice has walked past the last slot.
    /// </summary>
    public event MatchInfoRequestFinishedHandler MatchInfoRequestFinished = () => { };

    private void OnAllMatchInfoRequestFinished()
    {
        MatchInfoRequestFinished();
    }

    public delegate void LegacyMatchRemovedHandler(int matchRemovedCount);
    /// <summary>
    /// Receives the number of legacy matches whose cancel succeeded.
    /// </summary>
    public event LegacyMatchRemovedHandler LegacyMatchRemoved = (int a) => { };
    
    private void OnLegacyMatchRemoved(int matchRemovedCount)
    {
        LegacyMatchRemoved(matchRemovedCount);
    }

    public delegate void ExpiredWaitingMatchRemovedHandler();
    public event ExpiredWaitingMatchRemovedHandler ExpiredWaitingMatchRemoved = () => { };

    private void OnExpiredWaitingMatchRemoved()
    {
        ExpiredWaitingMatchRemoved();
    }

    public delegate void GhostMatchesProcessedHandler(int ghostMatchesTotalRefund);
    /// <summary>
    /// Receives the total soft currency refunded during the ghost pass.
    /// </summary>
    public event GhostMatchesProcessedHandler GhostMatchesProcessed = (int a) => { };

    private void OnGhostMatchesProcessed(int ghostMatchesTotalRefund)
    {
        GhostMatchesProcessed(ghostMatchesTotalRefund);
    }
    #endregion

    #region Getters/Setters
    public WWWPlayer.TurnBasedMatchFullGameData CurrentTurnBasedMatchFullGameData
    {
        get
        {
            // Reads the full game data nested in the selected match's data container.
            return _currentTurnBasedMatch.Data.Data;
        }
        set
        {
        }
    }

    public TurnBasedMatch CurrentTurnBasedMatch
    {
        get
        {
            return _currentTurnBasedMatch;
        }
        set
        {
            _currentTurnBasedMatch = value;
        }
    }

    public List<TurnBasedMatch> TurnBasedMatches
    {
        get
        {
            // Returns the live list, not a copy; slot numbers are indices into it.
            return _turnBasedMatches;
        }
        set
        {
            _turnBasedMatches = value;
        }
    }

    public List<Friend> FriendsList
    {
        get
        {
            return _friendsList;
        }
        set
        {
            _friendsList = value;
        }
    }
    #endregion

    /// <summary>
    /// Returns without sending anything when asked to challenge the logged-in user. Otherwise the
    /// server reply goes to OnChallengeCompleted.
    /// </summary>
    public void IssueChallenge(string userIdToChallenge, TurnBasedMatchCreationData creationData)
    {
        OVOChallengeRequest request = new OVOChallengeRequest();

        if (WWWCache.Instance.LoginUserId == userIdToChallenge)
        {
            return;
        }

        request.SetupRequest(userIdToChallenge, creationData);
        request.OnCompleted += OnChallengeCompleted;

        UnityService<WWWManager>.Instance.Commit(request);
    }

    public void OnChallengeCompleted(RequestResult result, OVOChallengeRequest request)
    {
        // The match id and its creation time go into VersusMatchData before the result is checked.
        // Having that entry is what later lets OnCancelCompleted and the ghost pass refund the
        // entry fee.
        VersusMatchData.Instance.AddMatchData(request.RequestTurnBasedMatch.Id, VersusMatchData.UnixDateTimeStampToTime(request.RequestTurnBasedMatch.Timestamp).ToString());
        if (result == RequestResult.Success)
        {
            // On success the match is added or updated, and its data flag is set so that
            // SendTurnData will accept a turn for it straight away.
            UpdateMatch(request.RequestTurnBasedMatch);

            int slot = GetSlotNumFromMatchId(request.RequestTurnBasedMatch.Id);
            if (slot != -1)
            {
                _gotGameData[slot] = true;
            }
        }
    }

    public void CreateRankedPlayMatch(int rankLevel, TurnBasedMatchCreationData creationData)
    {
        OVOCreateRankedRequest request = new OVOCreateRankedRequest();

        request.SetupRequest(rankLevel, creationData);
        request.OnCompleted += OnCreateRankedCompleted;

        UnityService<WWWManager>.Instance.Commit(request);
    }

    /// <summary>
    /// SentRequestCompleted is called first whatever the result, and the pending queue is advanced
    /// in both branches. A failure passes true to SendNextPendingNetworkRequest.
    /// </summary>
    public void OnCreateRankedCompleted(RequestResult result, OVOCreateRankedRequest request)
    {
        UnityService<PersistentManager>.Instance.ProfilePendingNetworkRequests.SentRequestCompleted();
        if (result == RequestResult.Success)
        {
            UpdateMatch(request.RequestTurnBasedMatch);
            UnityService<PersistentManager>.Instance.ProfilePlayerStats.CreateMatchTurnInfo(request.RequestTurnBasedMatch.Id);
            // Game data queued before the match existed is stored under the "NewRankedMatch" key.
            // It is moved onto a turn-result request keyed by the new match id, and the
            // placeholder entry is then cleared before the queue advances.
            WWWPlayer.TurnBasedMatchFullGameData pendingGameData = UnityService<PersistentManager>.Instance.ProfilePendingNetworkRequests.GetPendingRequestGameData("NewRankedMatch");
            UnityService<PersistentManager>.Instance.ProfilePendingNetworkRequests.AddPendingTurnResultRequest(request.RequestTurnBasedMatch.Id, WWWCache.Instance.LoginUserId, pendingGameData);
            UnityService<PersistentManager>.Instance.ProfilePendingNetworkRequests.ClearPendingNetworkRequest("NewRankedMatch");
            UnityService<PersistentManager>.Instance.ProfilePendingNetworkRequests.SendNextPendingNetworkRequest();

        }
        else
        {
            UnityService<PersistentManager>.Instance.ProfilePendingNetworkRequests.SendNextPendingNetworkRequest(true);
        }
    }

    public void FindAvailableRankedPlayMatch(int rankLevel, int gameTypeId = 0)
    {
        OVOFindAvailableRankedRequest request = new OVOFindAvailableRankedRequest();

        request.SetupRequest(rankLevel, gameTypeId);
        request.OnCompleted += OnFindAvailableRankedCompleted;

        UnityService<WWWManager>.Instance.Commit(request);   
    }

    public void OnFindAvailableRankedCompleted(RequestResult result, OVOFindAvailableRankedRequest request)
    {
        if (result == RequestResult.Success)
        {
            // Only the first match returned is offered; any others in the reply are ignored.
            if (request.RequestTurnBasedMatches.Content.Count > 0)
            {
                OnRankedMatchFound(request.RequestTurnBasedMatches.Content[0]);
            }
            else
            {
                OnRankedMatchFound(new TurnBasedMatch());
            }
        }
        else
        {
            OnRankedMatchFound(null);
        }
    }

    /// <summary>
    /// Starts a full refresh. The step marker goes back to None, so HasListedAllMatches and
    /// SyncMatches see the list as incomplete until all three replies arrive. Requests run in
    /// sequence: Closed, then Opened, then WaitingInvitees, each one sent from the previous reply's
    /// handler.
    /// </summary>
    public void GetAllMatches()
    {
        Debug.Log("<color=red> check server data...</color>");
        ResetRefreshedMatches();

        _allMatchesQueryResultList.Content.Clear();

        OVOGetMatchesRequest request = new OVOGetMatchesRequest();
        request.SetupRequest("Closed");
        request.OnCompleted += GetActiveMatchesCompleted;

        UnityService<WWWManager>.Instance.Commit(request);
    }

    /// <summary>
    /// First step of the refresh. On success it stores the Closed matches and sends the Opened
    /// request. A failure or a null content list raises MatchListFailed and ends the chain, leaving
    /// the stored matches untouched.
    /// </summary>
    void GetActiveMatchesCompleted(RequestResult result, OVOGetMatchesRequest request)
    {
        if (result == RequestResult.Success && request.RequestTurnBasedMatches.Content != null)
        {
            _allMatchesQueryResultList.Content.AddRange(request.RequestTurnBasedMatches.Content);
            _refreshCompletedStep = MatchRefreshCompleted.ActiveListed;

            OVOGetMatchesRequest nextRequest = new OVOGetMatchesRequest();
            nextRequest.SetupRequest("Opened");
            nextRequest.OnCompleted += GetOpenMatchesCompleted;

            UnityService<WWWManager>.Instance.Commit(nextRequest);
        }
        else
        {
            OnMatchListFailed();
        }
    }

    /// <summary>
    /// Second step: appends the Opened matches and asks for the WaitingInvitees matches.
    /// </summary>
    void GetOpenMatchesCompleted(RequestResult result, OVOGetMatchesRequest request)
    {
        if (result == RequestResult.Success && request.RequestTurnBasedMatches.Content != null)
        {
            _allMatchesQueryResultList.Content.AddRange(request.RequestTurnBasedMatches.Content);
            _refreshCompletedStep = MatchRefreshCompleted.OpenListed;

            OVOGetMatchesRequest nextRequest = new OVOGetMatchesRequest();
            nextRequest.SetupRequest("WaitingInvitees");
            nextRequest.OnCompleted += GetWaitingInviteesMatchesCompleted;

            UnityService<WWWManager>.Instance.Commit(nextRequest);
        }
        else
        {
            OnMatchListFailed();
        }
    }

    /// <summary>
    /// Last step: with all three lists merged, the stored list is rebuilt, and GetEachMatchData
    /// starts fetching each slot's game data through Update.
    /// </summary>
    void GetWaitingInviteesMatchesCompleted(RequestResult result, OVOGetMatchesRequest request)
    {
        if (result == RequestResult.Success && request.RequestTurnBasedMatches.Content != null)
        {
            _allMatchesQueryResultList.Content.AddRange(request.RequestTurnBasedMatches.Content);
            _refreshCompletedStep = MatchRefreshCompleted.AllListed;

            SetMatchList(_allMatchesQueryResultList);

            GetEachMatchData();
        }
        else
        {
            OnMatchListFailed();
        }
    }

    /// <summary>
    /// Sends both legacy fetches at once, and their replies may arrive in either order. The two
    /// fetched flags make the completion event wait for both.
    /// </summary>
    public void GetAndRemoveAllLegacyMatches()
    {
        OVOGetLegacyMatchesRequest request = new OVOGetLegacyMatchesRequest();
        request.SetupRequest(TurnBasedMatchStatus.MATCH_ACTIVE);
        request.OnCompleted += GetActiveLegacyMatchesCompleted;

        UnityService<WWWManager>.Instance.Commit(request);

        OVOGetLegacyMatchesRequest autoRequest = new OVOGetLegacyMatchesRequest();
        autoRequest.SetupRequest(TurnBasedMatchStatus.MATCH_AUTO_MATCHING);
        autoRequest.OnCompleted += GetAutoMatchingLegacyMatchesCompleted;

        UnityService<WWWManager>.Instance.Commit(autoRequest);
    }

    void GetActiveLegacyMatchesCompleted(RequestResult result, OVOGetLegacyMatchesRequest request)
    {
        if (result == RequestResult.Success)
        {
            _isActiveLegacyMatchesFetched = true;
            CancelLegacyMatches(request.RequestTurnBasedMatches.Result);
        }
    }

    void GetAutoMatchingLegacyMatchesCompleted(RequestResult result, OVOGetLegacyMatchesRequest request)
    {
        if (result == RequestResult.Success)
        {
            _isAutoMatchingLegacyMatchesFetched = true;
            CancelLegacyMatches(request.RequestTurnBasedMatches.Result);
        }
    }

    /// <summary>
    /// The expected count grows before any cancel is sent, so a fast cancel reply cannot match the
    /// counter early. When both fetches have returned and neither found a match, no cancel reply
    /// will ever arrive, so the event is raised here instead. For example, both fetches returning 0
    /// matches raises LegacyMatchRemoved(0) from the second call.
    /// </summary>
    void CancelLegacyMatches(List<TurnBasedMatch> matches)
    {
        _legacyMatchesCount += matches.Count;
        foreach (TurnBasedMatch match in matches)
        {
            OVOLegacyCancelRequest cancelLegacyMatchRequest = new OVOLegacyCancelRequest();
            cancelLegacyMatchRequest.SetupRequest(match.Id);
            cancelLegacyMatchRequest.OnCompleted += OnCancelLegacyMatchCompleted;

            UnityService<WWWManager>.Instance.Commit(cancelLegacyMatchRequest);
        }

        if (_legacyMatchesCount == 0 && _isActiveLegacyMatchesFetched && _isAutoMatchingLegacyMatchesFetched)
        {
            OnLegacyMatchRemoved(_legacyMatchesRemovedCount);
        }
    }

    /// <summary>
    /// Starts a ghost pass. Only the Closed matches are fetched, and they replace the stored list
    /// for the length of the pass.
    /// </summary>
    public void GetAndProcessActiveGhostMatches()
    {
        OVOGetMatchesRequest request = new OVOGetMatchesRequest();
        request.SetupRequest("Closed");
        request.OnCompleted += GetActiveGhostMatchesCompleted;

        UnityService<WWWManager>.Instance.Commit(request);
    }

    void GetActiveGhostMatchesCompleted(RequestResult result, OVOGetMatchesRequest request)
    {
        // The flag is set before SetMatchList runs so that it skips server cancels and queue
        // upkeep. The refund total and the reply timer restart from zero for this pass.
        _processingGhostMatches = true;
        _ghostMatchesLastRetrieval = 0.0f;
        _ghostMatchesTotalRefund = 0;

        if (result == RequestResult.Success && request.RequestTurnBasedMatches.Content != null)
        {
            SetMatchList(request.RequestTurnBasedMatches);
            // Subscribed before the fetches start so that no reply is missed.
            // TerminateGhostMatchProcess unsubscribes it.
            MatchDataReceived += OnGhostMatchDataRetrieved;
            GetEachMatchData();
        }
        else
        {
            _processingGhostMatches = false;
            OnMatchListFailed();
        }
    }

    /// <summary>
    /// Every reply, including an unusable one with an empty id, restarts the quiet-period timer
    /// used by Update.
    /// </summary>
    void OnGhostMatchDataRetrieved(string matchId)
    {
        Debug.LogError("17...");
        _ghostMatchesLastRetrieval = UnityEngine.Time.time;

        if (!string.IsNullOrEmpty(matchId))
        {
            TurnBasedMatch match = GetMatch(matchId);
            TurnBasedMatchManager.MatchState matchState = GetMatchState(matchId);
            // Timed-out matches, and matches the opponent left, are collected for leaving. The
            // entry fee is refunded only while VersusMatchData still holds the match id, and the
            // id is removed right after. This means a match refunded by an earlier path or an
            // earlier pass is not paid twice.
            if (matchState == TurnBasedMatchManager.MatchState.ITimedOut || matchState == TurnBasedMatchManager.MatchState.OpponentTimedOut || matchState == TurnBasedMatchManager.MatchState.OpponentLeft)
            {
                // The refund amount is the entry fee configured for the match's game type.
                int betSoftCurrency = ConfigPattern<VersusGameDataSettings, VersusGameSettings>.Instance.GetVersusGameData(match.GameTypeId).EntryFee;
                if (VersusMatchData.Instance.matchData.ContainsKey(matchId))
                {
                    UnityService<PersistentManager>.Instance.ProfileWallet.Deposit(WalletName.SoftCurrency, betSoftCurrency, "Versus Betting - Refund");
                    VersusMatchData.Instance.RemoveKey(matchId);
                    _ghostMatchesTotalRefund += betSoftCurrency;
                }
                _ghostMatchesToClear.Add(match);
            }
            // The responding player in a 2 player match - regular age mode, will never see the result after the challenger has lost. So we clear after turn!
            else if (matchState == TurnBasedMatchManager.MatchState.GameComplete && match.GetPlayer2Id() == WWWCache.Instance.LoginUserId)
            {
                _ghostMatchesToClear.Add(match);
            }
        }
    }

    /// <summary>
    /// Ends the pass: unsubscribes the reply handler, wipes every stored match that was loaded for
    /// the pass, then reports the total refunded.
    /// </summary>
    void TerminateGhostMatchProcess()
    {
        _processingGhostMatches = false;
        MatchDataReceived -= OnGhostMatchDataRetrieved;
        ClearStoredMatches();
        OnGhostMatchesProcessed(_ghostMatchesTotalRefund);
    }

    /// <summary>
    /// Rebuilds the stored list from a server list by mark and sweep. Every stored id is first
    /// marked for removal. Each incoming match with status Closed, Opened or WaitingInvitees is
    /// then kept unless the local player declined, left or finished, or a waiting match has
    /// expired. Matches with any other status are neither kept nor updated, so a stored copy of one
    /// is removed.
    /// </summary>
    void SetMatchList(TurnBasedMatchResultList matchList)
    {
        // First make the assumption that all matches should go.
        List<string> matchesToRemove = new List<string>();
        List<string> matchesToCancel = new List<string>();
        List<string> matchesToExpire = new List<string>();
        foreach (TurnBasedMatch match in _turnBasedMatches)
        {
            matchesToRemove.Add(match.Id);
        }

        // Now see if we can keep any currently stored matches.
        foreach (TurnBasedMatch match in matchList.Result)
        {
            bool keepMatch = true;
            if (match.MatchStatus == "Closed" || match.MatchStatus == "Opened" || match.MatchStatus == "WaitingInvitees")
            {
                // The state is computed before the match is stored. For a match not yet in the
                // list, the slot is -1, so the game-data checks and the Opened expiry check inside
                // CalculateMatchState do not run for it here.
                TurnBasedMatchManager.MatchState state = CalculateMatchState(match);
                if (state == TurnBasedMatchManager.MatchState.IDeclined ||
                    state == TurnBasedMatchManager.MatchState.ILeft ||
                    state == TurnBasedMatchManager.MatchState.IFinished)
                {
                    keepMatch = false;

                    // A dropped match is cancelled on the server only when every participant is
                    // Done or Left. If someone is still playing, it is only dropped locally.
                    if (AllParticipantsFinishedOrLeft(match))
                    {
                        matchesToCancel.Add(match.Id);
                    }
                }

                if (state == TurnBasedMatchManager.MatchState.WaitingForJoinExpired)
                {
                    keepMatch = false;
                    matchesToExpire.Add(match.Id);
                }

                if (state == TurnBasedMatchManager.MatchState.WaitingForJoin && !VersusMatchData.Instance.matchData.ContainsKey(match.Id))
                {
                    // Opened matches get a VersusMatchData entry if missing, recording their
                    // creation time; that entry is what later allows a refund on cancel.
                    VersusMatchData.Instance.AddMatchData(match.Id, VersusMatchData.UnixDateTimeStampToTime(match.Timestamp).ToString());
                }

                if (keepMatch)
                {
                    // forceUpdate replaces the stored copy even when its timestamp is not newer.
                    // This also resets the slot's data flag, so after a refresh every kept match
                    // needs its data fetched again, which GetEachMatchData then does.
                    UpdateMatch(match, false, true);
                    matchesToRemove.Remove(match.Id);
                }
            }
        }

        if (!_processingGhostMatches)
        {
            // Matches where everyone finished or left are cancelled with no completion handler, so
            // no refund runs. Expired waiting matches go through CancelMatch, whose handler may
            // refund the entry fee.
            foreach (string matchId in matchesToCancel)
            {
                CancelStaleMatch(matchId);
            }

            foreach (string matchId in matchesToExpire)
            {
                CancelMatch(matchId);
            }

            if (matchesToExpire.Count > 0)
            {
                OnExpiredWaitingMatchRemoved();
            }
        }

        // Finally remove any matches that we no longer have.
        foreach (string matchId in matchesToRemove)
        {
            // Removals use notify false; a single MatchListDataChanged is raised further down.
            RemoveMatchFromList(matchId, false);
        }

        // A ghost pass stops here: the list is only a working copy, so the pending-request store
        // and listeners are left alone.
        if (_processingGhostMatches)
        {
            return;
        }

        //clear any pending requests that are no longer relevant.
        UnityService<PersistentManager>.Instance.ProfilePendingNetworkRequests.ClearOrphanedNetworkRequests();

        //clear any pending requsts that are too old to continue playing.
        UnityService<PersistentManager>.Instance.ProfilePendingNetworkRequests.ClearStaleNetworkRequests();

        // Make sure we have matches for any pending requests that were at the server but not in the match list.
        UnityService<PersistentManager>.Instance.ProfilePendingNetworkRequests.AddPendingResultsToTurnBasedMatchManager();

        OnMatchListDataChanged();
        // The queue advances only after the list is final, so queued turns find their matches in
        // the list.
        UnityService<PersistentManager>.Instance.ProfilePendingNetworkRequests.SendNextPendingNetworkRequest();

        if (_refreshCompletedStep == MatchRefreshCompleted.AllListed)
        {
            UnityService<PersistentManager>.Instance.ProfilePlayerStats.ClearStaleVersusTurnRetries();
        }
    }

    /// <summary>
    /// Runs two independent jobs each frame. The first sends at most one time-sliced match-data
    /// request per frame. The second, during a ghost pass, waits for the replies to go quiet and
    /// then leaves the collected matches one by one.
    /// </summary>
    public override void Update()
    {
        if (_startingTimeSliceMatchInfoRequest)
        {
            _cumulateMatchInfoRequestTime += UnityEngine.Time.deltaTime;
            // With three stored matches, requests go out at 0, 0.15 and 0.30 s, and the pass
            // finishes once 0.45 s have accumulated. The count is read each frame, so matches
            // removed meanwhile shorten the pass and shift the slots still to be fetched.
            if (_cumulateMatchInfoRequestTime >= kRequestDeltaTime * _currentRequestIndex)
            {
                if (_currentRequestIndex < _turnBasedMatches.Count)
                {
                    GetMatchData(_currentRequestIndex);
                    _currentRequestIndex++;
                }
                else
                {
                    // The counters are reset before the event is raised, so a listener can start a
                    // new pass from inside it.
                    _startingTimeSliceMatchInfoRequest = false;
                    _cumulateMatchInfoRequestTime = 0.0f;
                    _currentRequestIndex = 0;
                    OnAllMatchInfoRequestFinished();
                }
            }
        }

        if (_processingGhostMatches)
        {
            // An empty list ends the pass at once. Otherwise nothing happens until at least one
            // reply has arrived and none has come for 5 s; for example, a last reply at 10 s means
            // clearing starts once Time.time reaches 15 s.
            if (_turnBasedMatches.Count > 0)
            {
                if (_ghostMatchesLastRetrieval > 0.0f && _ghostMatchesLastRetrieval + kGhostMatchRequestTimeOut <= UnityEngine.Time.time)
                {
                    if (_ghostMatchesToClear.Count > 0)
                    {
                        if (_ghostMatchesNextClearTime <= UnityEngine.Time.time)
                        {
                            // make sure we may clear the match
                            LeaveMatch(_ghostMatchesToClear[0].Id);
                            _ghostMatchesToClear.RemoveAt(0);

                            _ghostMatchesNextClearTime = UnityEngine.Time.time + kRequestDeltaTime;
                        }
                    }
                    else
                    {
                        TerminateGhostMatchProcess();
                    }
                }
            }
            else
            {
                TerminateGhostMatchProcess();
            }
        }
    }

    /// <summary>
    /// Restarts the time slice from slot 0, even if a pass is already running.
    /// </summary>
    void GetEachMatchData()
    {
        _startingTimeSliceMatchInfoRequest = true;
        _cumulateMatchInfoRequestTime = 0.0f;
        _currentRequestIndex = 0;
    }

    /// <summary>
    /// Does nothing until a full refresh has completed, so it cannot start a second request chain
    /// while one is midway. If an earlier refresh failed partway, this stays a no-op until
    /// GetAllMatches is called directly.
    /// </summary>
    public void SyncMatches()
    {
        if (_refreshCompletedStep == MatchRefreshCompleted.AllListed)
        {
            GetAllMatches();
        }
    }
    /// <summary>
    /// Clears the outstanding-sync flag before handling the result, so a failed sync does not leave
    /// the flag set.
    /// </summary>
    void SyncMatchesCompleted(RequestResult result, OVOSyncRequest request)
    {
        _syncRequestOut = false;
        if (result == RequestResult.Success)
        {
            UpdateMatchList(request.RequestTurnBasedMatches);
        }
    }

    /// <summary>
    /// Merges a delta instead of rebuilding. Stored matches missing from the reply are kept, and an
    /// empty reply changes nothing. UpdateMatch without forceUpdate replaces a stored copy only
    /// when the incoming timestamp is newer, but MatchScoresChanged is raised for each kept match
    /// either way.
    /// </summary>
    void UpdateMatchList(TurnBasedMatchResultList matchList)
    {
        // Do not clear all the matches, but rather 'delta' update
        if (matchList.Result.Count == 0)
        {
            return;
        }

        List<string> matchesToRemove = new List<string>();
        foreach (TurnBasedMatch match in matchList.Result)
        {
            bool keepMatch = true;
            // Matches the local player declined, left or finished are removed.
            if (match.MatchStatus == "Closed" || match.MatchStatus == "Opened" || match.MatchStatus == "WaitingInvitees")
            {
                TurnBasedMatchManager.MatchState state = CalculateMatchState(match);
                if (state == TurnBasedMatchManager.MatchState.IDeclined ||
                    state == TurnBasedMatchManager.MatchState.ILeft ||
                    state == TurnBasedMatchManager.MatchState.IFinished)
                {
                    keepMatch = false;
                }

                if (keepMatch)
                {
                    UpdateMatch(match, false);
                    OnMatchScoresChanged(match);
                }
                else
                {
                    matchesToRemove.Add(match.Id);
                }
            }
        }

        foreach (string matchId in matchesToRemove)
        {
            RemoveMatchFromList(matchId, false);
        }

        //clear any pending requests that are no longer relevant.
        UnityService<PersistentManager>.Instance.ProfilePendingNetworkRequests.ClearOrphanedNetworkRequests();

        //clear any pending requsts that are too old to continue playing.
        UnityService<PersistentManager>.Instance.ProfilePendingNetworkRequests.ClearStaleNetworkRequests();

        OnMatchListDataChanged();
    }

    /// <summary>
    /// A slot of -1 is ignored; any other slot must be in range. The reply goes to
    /// OnGetMatchDataCompleted.
    /// </summary>
    public void GetMatchData(int slotNum)
    {
        if (slotNum != -1)
        {
            OVOGetMatchDataRequest request = new OVOGetMatchDataRequest();
            request.SetupRequest(_turnBasedMatches[slotNum].Id);
            request.OnCompleted += OnGetMatchDataCompleted;
            UnityService<WWWManager>.Instance.Commit(request);
        }
    }

    public void GetMatchData(string matchId)
    {
        GetMatchData(GetSlotNumFromMatchId(matchId));
    }

    /// <summary>
    /// Raises MatchDataReceived exactly once per reply, on every path, which the ghost pass relies
    /// on for its timing. The slot is found from the requested id, because the reply container's id
    /// may be empty.
    /// </summary>
    void OnGetMatchDataCompleted(RequestResult result, OVOGetMatchDataRequest request)
    {
        _matchDataReplyCount++;

        if (result == RequestResult.Success)
        {
            int slot = GetSlotNumFromMatchId(request.RequestedMatchId);
            if (slot != -1 && !String.IsNullOrEmpty(request.RequestTurnBasedMatchDataContainer.IdMatch))
            {
                // The data flag is set before UpdateMatchInList so that the state recomputed there
                // can read the new turn data.
                _gotGameData[slot] = true;
                UpdateMatchInList(request.RequestTurnBasedMatchDataContainer);
                OnMatchDataReceived(request.RequestTurnBasedMatchDataContainer.IdMatch);
            }
            else
            {
                // we don't always clear out match data from an OVOSync request -- specifically hot seat games and rematch offers
                // need to move on after being processed by the opponent. This conditional will have a requestedMatchId if fetching
                // is okay; if getting the match data fails, we wouldn't want to default to same-slot data
                if (slot != -1 && (_turnBasedMatches[slot].IsFriendlyMatch() || _turnBasedMatches[slot].IsRematch()))
                {
                    // For a friendly or rematch match whose reply held no data, the stored copy is
                    // treated as complete. It is passed back through UpdateMatchInList to
                    // recompute its state and notify listeners under the requested id.
                    _gotGameData[slot] = true;
                    UpdateMatchInList(GetMatch(request.RequestedMatchId));
                    OnMatchDataReceived(request.RequestedMatchId);
                }
                else 
                {
                    // Here the container id may be empty, which listeners treat like a failed
                    // fetch.
                    OnMatchDataReceived(request.RequestTurnBasedMatchDataContainer.IdMatch);
                }
            }
        }
        else
        {
            OnMatchDataReceived(String.Empty); // we have gotten the match data but it is unusable
        }
    }

    public void DeclineMatch(int slotNum)
    {
        if (slotNum != -1)
        {
            OVODeclineRequest request = new OVODeclineRequest();
            request.SetupRequest(_turnBasedMatches[slotNum].Id);
            request.OnCompleted += OnDeclineCompleted;
            UnityService<WWWManager>.Instance.Commit(request);
        }
    }

    public void DeclineMatch(string matchId)
    {
        DeclineMatch(GetSlotNumFromMatchId(matchId));
    }

    /// <summary>
    /// A successful decline removes the match locally and raises MatchListDataChanged.
    /// </summary>
    void OnDeclineCompleted(RequestResult result, OVODeclineRequest request)
    {
        if (result == RequestResult.Success)
        {
            RemoveMatchFromList(request.RequestTurnBasedMatch.Id);
        }
    }

    public void CancelMatch(string matchId)
    {
        OVOCancelRequest request = new OVOCancelRequest();
        request.SetupRequest(matchId);
        request.OnCompleted += OnCancelCompleted;
        UnityService<WWWManager>.Instance.Commit(request);
    }

    /// <summary>
    /// On success the match is removed locally, then the entry fee may be refunded. That happens
    /// for a friendly betting game, or for a ranked match with fewer than two participants, such as
    /// a ranked match nobody joined. Removing the VersusMatchData key after the deposit keeps a
    /// second cancel reply from paying again.
    /// </summary>
    void OnCancelCompleted(RequestResult result, OVOCancelRequest request)
    {
        UnityEngine.Debug.LogError("On Cancel complete....");
        if (result == RequestResult.Success)
        {
            RemoveMatchFromList(request.RequestTurnBasedMatch.Id);
            // Refund the softcurrency balance when either the challenger if the opponent did not accept the invitation, cancelled/left match before joining
            if (request.RequestTurnBasedMatch.IsFriendlyBettingGame || (request.RequestTurnBasedMatch.IsRankedMatch() && (request.RequestTurnBasedMatch.Participants.Count < 2)))
            {
                if (VersusMatchData.Instance.matchData.ContainsKey(request.RequestTurnBasedMatch.Id))
                {
                    UnityService<PersistentManager>.Instance.ProfileWallet.Deposit(WalletName.SoftCurrency, ConfigPattern<VersusGameDataSettings, VersusGameSettings>.Instance.GetVersusGameData(request.RequestTurnBasedMatch.GameTypeId).EntryFee, "Versus Betting - Refund");
                    VersusMatchData.Instance.RemoveKey(request.RequestTurnBasedMatch.Id);
                }
            }
        }
    }

    /// <summary>
    /// Counts successful legacy cancels and raises the event once the count reaches the total sent
    /// and both fetches have returned. For example, 2 active and 1 auto-matching legacy match give
    /// a total of 3, and the third success raises LegacyMatchRemoved(3).
    /// </summary>
    void OnCancelLegacyMatchCompleted(RequestResult result, OVOCancelRequest request)
    {
        if (result == RequestResult.Success)
        {
            _legacyMatchesRemovedCount++;
            if (_legacyMatchesCount == _legacyMatchesRemovedCount && _isActiveLegacyMatchesFetched && _isAutoMatchingLegacyMatchesFetched)
            {
                OnLegacyMatchRemoved(_legacyMatchesRemovedCount);
            }
        }
    }

    /// <summary>
    /// Sends the cancel with no completion handler, so there is no local removal and no refund;
    /// SetMatchList's sweep removes the match locally.
    /// </summary>
    void CancelStaleMatch(string matchId)
    {
        OVOCancelRequest request = new OVOCancelRequest();
        request.SetupRequest(matchId);
        UnityService<WWWManager>.Instance.Commit(request);
    }

    public void LeaveMatch(string matchId)
    {
        OVOLeaveRequest request = new OVOLeaveRequest();
        request.SetupRequest(matchId);
        request.OnCompleted += OnLeaveCompleted;
        UnityService<WWWManager>.Instance.Commit(request);
    }

    /// <summary>
    /// Unlike most slot overloads, this one has no -1 check; the slot must be valid.
    /// </summary>
    public void LeaveMatch(int slot)
    {
        OVOLeaveRequest request = new OVOLeaveRequest();
        request.SetupRequest(_turnBasedMatches[slot].Id);
        request.OnCompleted += OnLeaveCompleted;
        UnityService<WWWManager>.Instance.Commit(request);
    }

    void OnLeaveCompleted(RequestResult result, OVOLeaveRequest request)
    {
        if (result == RequestResult.Success)
        {
            RemoveMatchFromList(request.RequestTurnBasedMatch.Id);
        }
    }

    /// <summary>
    /// Removes the match locally once a leave-turn request succeeds.
    /// </summary>
    void OnLeaveTurnCompleted(RequestResult result, OVOLeaveTurnRequest request)
    {
        if (result == RequestResult.Success)
        {
            RemoveMatchFromList(request.RequestTurnBasedMatch.Id);
        }
    }

    public void FinishMatch(int slotNum)
    {
        if (slotNum != -1)
        {
            OVOFinishRequest request = new OVOFinishRequest();
            request.SetupRequest(_turnBasedMatches[slotNum].Id);
            request.OnCompleted += OnFinishCompleted;
            UnityService<WWWManager>.Instance.Commit(request);
        }
    }

    public void FinishMatch(string matchId)
    {
        FinishMatch(GetSlotNumFromMatchId(matchId));
    }

    /// <summary>
    /// Mirrors the turn-result handler: the request is marked complete first, and the queue
    /// advances on both paths, with true passed on failure.
    /// </summary>
    void OnFinishCompleted(RequestResult result, OVOFinishRequest request)
    {
        UnityService<PersistentManager>.Instance.ProfilePendingNetworkRequests.SentRequestCompleted();
        if (result == RequestResult.Success)
        {
            TurnBasedMatch match = _turnBasedMatches.Find(item => item.Id == request.RequestTurnBasedMatch.Id);
            if (match != null)
            {
                // The outcome is read before RemoveMatchFromList, because GetWinningOrLosing needs
                // the slot and its cached state. Ranked matches count as ranked games played.
                // Friendly matches count a game played, advance the friendly achievement, and
                // count a win when the outcome is Winning.
                TurnBasedMatchManager.TurnBasedMatchWinning outcomeFinished = UnityService<TurnBasedMatchManager>.Instance.GetWinningOrLosing(match.Id);
                if (match.IsRankedMatch())
                {
                    UnityService<PersistentManager>.Instance.ProfilePlayerStats.RegisterRankedGamesPlayed();
                }
                else
                {
                    UnityService<PersistentManager>.Instance.ProfilePlayerStats.RegisterFriendlyGamesPlayed();
                    UnityService<AchievementHandler>.Instance.IncrementAchievement(AchievementIdentifier.PlayFriendly1.ToString(), 1);
                    if (outcomeFinished == TurnBasedMatchManager.TurnBasedMatchWinning.Winning)
                    {
                        UnityService<PersistentManager>.Instance.ProfilePlayerStats.RegisterFriendlyGamesWon();
                    }
                }

                UnityService<PersistentManager>.Instance.ProfilePlayerStats.GiveVersusReward(match.Id, outcomeFinished);
            }

            // After the match is removed, its queued request is cleared by match id, so the finish
            // is not sent again.
            RemoveMatchFromList(request.RequestTurnBasedMatch.Id);
            UnityService<PersistentManager>.Instance.ProfilePendingNetworkRequests.ClearPendingNetworkRequest(request.RequestTurnBasedMatch.Id);
            UnityService<PersistentManager>.Instance.ProfilePendingNetworkRequests.SendNextPendingNetworkRequest();
        }
        else
        {
            UnityService<PersistentManager>.Instance.ProfilePendingNetworkRequests.SendNextPendingNetworkRequest(true);
        }
    }

    public void JoinMatch(int slotNum)
    {
        if (slotNum != -1)
        {
            OVOJoinRequest request = new OVOJoinRequest();
            request.SetupRequest(_turnBasedMatches[slotNum].Id);
            request.OnCompleted += OnJoinCompleted;
            UnityService<WWWManager>.Instance.Commit(request);
        }
    }

    public void JoinMatch(string matchId)
    {
        JoinMatch(GetSlotNumFromMatchId(matchId));
    }

    /// <summary>
    /// Joins by id, without needing the match in the stored list first, as for a match found by
    /// FindAvailableRankedPlayMatch.
    /// </summary>
    public void JoinRankedMatch(string matchId)
    {
        OVOJoinRequest request = new OVOJoinRequest();
        request.SetupRequest(matchId);
        request.OnCompleted += OnJoinCompleted;
        UnityService<WWWManager>.Instance.Commit(request);
    }

    /// <summary>
    /// A match not yet stored is added without its own list-changed event; a stored one is replaced
    /// in place. JoinRequestCompleted then fires either way, with null on failure.
    /// </summary>
    void OnJoinCompleted(RequestResult result, OVOJoinRequest request)
    {
        if (result == RequestResult.Success)
        {
            if (GetSlotNumFromMatchId(request.RequestTurnBasedMatch.Id) == -1)
            {
                UpdateMatch(request.RequestTurnBasedMatch, false);
            }
            else
            {
                UpdateMatchInList(request.RequestTurnBasedMatch);
            }
            OnJoinRequestCompleted(request.RequestTurnBasedMatch);
        }
        else
        {
            OnJoinRequestCompleted(null);
        }
    }

    /// <summary>
    /// Replaces the stored match with the server's copy after a successful pending-participant
    /// change.
    /// </summary>
    void OnParticipantSet(RequestResult result, OVOSetPendingParticipantRequest request)
    {
        if (result == RequestResult.Success)
        {
            UpdateMatchInList(request.RequestTurnBasedMatch);
        }
    }

    /// <summary>
    /// Accepts a turn only when the cached state is MyTurn. It reads _matchStates directly, so an
    /// earlier queued turn does not block it. The pending flag is set first so GetMatchState shows
    /// PendingTurnSubmission at once. The result is then added to the local game data and sorted
    /// before SendTurnData builds the summary from it.
    /// </summary>
    public void AddAndSendTurnData(int slotNum, int levelNum, int strokes, int points, List<TurnBasedMatchScoreInformation> pointActions, bool passTurnToOpponent, LevelReplay levelReplay, bool finishAfterTurn = false, bool incompleteTurn = false)
    {
        if (slotNum == -1 || _matchStates[slotNum] != MatchState.MyTurn)
        {
            return;
        }

        TurnBasedMatch match = _turnBasedMatches[slotNum];
        _pendingTurnRequest[slotNum] = true;
        AddTurnResult(match.Id, WWWCache.Instance.LoginUserId, levelNum, strokes, points, pointActions);
        //Let's make sure the turn data is sorted so we can read it from top to bottom.
        match.Data.Data.ValidateTurnResults(match.GetPlayer1Id(), match.GetPlayer2Id());
        SendTurnData(slotNum, levelNum, strokes, passTurnToOpponent, levelReplay, finishAfterTurn, incompleteTurn);
    }

    /// <summary>
    /// Builds the turn summary, stores it with the game data in the persistent pending queue, then
    /// asks the queue to send it. A slot of -1, or a slot without game data, returns without
    /// queueing anything.
    /// </summary>
    public void SendTurnData(int slotNum, int levelNum, int strokes, bool passTurnToOpponent, LevelReplay levelReplay, bool finishAfterTurn = false, bool incompleteTurn = false)
    {
        if (slotNum == -1)
        {
            return;
        }

        if (!_gotGameData[slotNum])
        {
            return;
        }

        // save the last level replay or clear it out if asked -- we need to clear out the 
        // level replay data if we need to maintain incomplete turn data in the
        // VersusTurnRetries dictionary for when the app gets killed after the team timeout
        TurnBasedMatch match = _turnBasedMatches[slotNum];
        if (!incompleteTurn)
        {
            // A complete turn stores the compressed replay of the level just played. For an
            // incomplete turn, any stored replay is decompressed, Reset and compressed again. If
            // none is stored, the field is left as is.
            match.Data.Data.LastLevelReplayDeflatedInBase64 = ReplayDataUtils.GetDeflatedBase64(levelReplay);
        }
        else if (!String.IsNullOrEmpty(match.Data.Data.LastLevelReplayDeflatedInBase64))
        {
            LevelReplay dehydratedReplay = ReplayDataUtils.GetReplayFromDeflatedBase64(match.Data.Data.LastLevelReplayDeflatedInBase64);
            dehydratedReplay.Reset();
            match.Data.Data.LastLevelReplayDeflatedInBase64 = ReplayDataUtils.GetDeflatedBase64(dehydratedReplay);
        }

        // The opponent is the player behind the participant who follows the local player; the
        // relative score is read from that opponent's side.
        string nextParticipantId = match.GetNextParticipantIdFromPlayerId(WWWCache.Instance.LoginUserId);
        TurnBasedMatchSummary summary = new TurnBasedMatchSummary();
        string opponentId = match.GetPlayerIdFromParticipantId(nextParticipantId);
        int pendingRelativeScore = match.Data.Data.GetRelativeScoreForPlayerId(opponentId);
        // When the game is complete, winner and loser ids come from GetWinningOrLosing, with
        // "tied" in both fields for a tie. An Error outcome matches no case and leaves the ids
        // untouched.
        if (_matchStates[slotNum] == TurnBasedMatchManager.MatchState.GameComplete)
        {
            TurnBasedMatchManager.TurnBasedMatchWinning outcome = GetWinningOrLosing(slotNum);
            switch (outcome)
            {
                case TurnBasedMatchManager.TurnBasedMatchWinning.Tied:
                    summary.WinningPlayerId = "tied";
                    summary.LosingPlayerId = "tied";
                    break;
                case TurnBasedMatchManager.TurnBasedMatchWinning.Winning:
                    summary.WinningPlayerId = WWWCache.Instance.LoginUserId;
                    summary.LosingPlayerId = opponentId;
                    break;
                case TurnBasedMatchManager.TurnBasedMatchWinning.Losing:
                    summary.WinningPlayerId = opponentId;
                    summary.LosingPlayerId = WWWCache.Instance.LoginUserId;
                    break;
            }
        }
        else
        {
            // Otherwise the summary records the opponent's next level and its position in the
            // round. GetNextLevelToPlay returns -1 when the opponent has played the last level.
            int pendingNextLevel = GetNextLevelToPlay(slotNum, opponentId);
            summary.PendingParticipantNumLevelsInRound = match.CustomData.LevelsToPlay.Count;
            // this will be -1 if we are ending early! GetLevelOrderInMatch() for -1 == 0
            summary.PendingParticipantLevelOrdinalToPlay = match.GetLevelOrderInMatch(pendingNextLevel); 
        }

        summary.PendingParticipantRelativeScore = pendingRelativeScore;

        // grab the current rank and build version and store them in the TurnBasedMatchFullGameData on the first hole
        if (match.GetLevelOrderInMatch(levelNum) == 1)
        {
            match.Data.Data.PlayerRankLevels.Add(UnityService<PersistentManager>.Instance.ProfilePlayerStats.GetRankLevel());
            match.Data.Data.PlayerBuildVersions.Add(BundleVersionBindings.GetVersion());
        }

        UnityService<PersistentManager>.Instance.ProfilePendingNetworkRequests.AddPendingTurnResultRequest(match.Id, WWWCache.Instance.LoginUserId, match.Data.Data, summary);
        // The in-progress match id is cleared once the turn is queued.
        UnityService<PersistentManager>.Instance.ProfilePlayerStats.SetVersusMatchInProgressId(string.Empty); // erase stale match id data
        UnityService<PersistentManager>.Instance.ProfilePendingNetworkRequests.SendTurnResultRequest(match.Id);
    }

    // internal for versus challenges where challengers don't play in turn
    public void SendTurnData(string matchId, int levelNum, int strokes, bool passTurnToOpponent, LevelReplay levelReplay)
    {
        // Calls the slot overload with finishAfterTurn and incompleteTurn left at false, so the
        // replay is always stored.
        int slot = GetSlotNumFromMatchId(matchId);
        SendTurnData(slot, levelNum, strokes, passTurnToOpponent, levelReplay);
    }

    public void AddAndSendTurnData(string matchId, int levelNum, int strokes, int points, List<TurnBasedMatchScoreInformation> pointsAction, bool passTurnToOpponent, LevelReplay levelReplay, bool finishAfterTurn = false, bool incompleteTurn = false)
    {
        int slot = GetSlotNumFromMatchId(matchId);
        AddAndSendTurnData(slot, levelNum, strokes, points, pointsAction, passTurnToOpponent, levelReplay, finishAfterTurn, incompleteTurn);
    }

    /// <summary>
    /// The match must be stored: an unknown id gives slot -1, and indexing the list with it throws.
    /// The list and listeners are refreshed only when AddTurnResult reports that it changed the
    /// data.
    /// </summary>
    public void AddTurnResult(string matchId, string playerId, int levelNum, int strokes, int points, List<TurnBasedMatchScoreInformation> pointActions)
    {
        TurnBasedMatch match = _turnBasedMatches[GetSlotNumFromMatchId(matchId)];
        if (match.Data.Data.AddTurnResult(playerId, levelNum, strokes, points, pointActions))
        {
            UpdateMatchInList(match);
        }
    }

    /// <summary>
    /// Sends the game data held by a queued turn entry. The reply goes to OnSendTurnCompleted.
    /// </summary>
    public void SendPendingTurnRequest(TurnBasedPendingNetworkRequest pendingTurnRequest)
    {
        OVOTurnResultRequest request = new OVOTurnResultRequest();
        request.SetupRequest(pendingTurnRequest.MatchId, pendingTurnRequest.GameData);
        request.OnCompleted += OnSendTurnCompleted;
        UnityService<WWWManager>.Instance.Commit(request);
    }

    /// <summary>
    /// Marks the queued request complete whatever the result. On success it clears the pending
    /// flag, marks the data present before merging the server's copy so the new state sees it, then
    /// removes the queue entry and sends the next. On failure it advances the queue with true.
    /// </summary>
    void OnSendTurnCompleted(RequestResult result, OVOTurnResultRequest request)
    {
        UnityService<PersistentManager>.Instance.ProfilePendingNetworkRequests.SentRequestCompleted();
        if (result == RequestResult.Success)
        {
            int slot = GetSlotNumFromMatchId(request.RequestTurnBasedMatchDataContainer.IdMatch);
            if (slot != -1)
            {
                _pendingTurnRequest[slot] = false;
                _gotGameData[slot] = true;
            }
            UpdateMatchInList(request.RequestTurnBasedMatchDataContainer);
            UnityService<PersistentManager>.Instance.ProfilePendingNetworkRequests.ClearPendingNetworkRequest(request.RequestTurnBasedMatchDataContainer.IdMatch);
            UnityService<PersistentManager>.Instance.ProfilePendingNetworkRequests.SendNextPendingNetworkRequest();
        }
        else
        {
            UnityService<PersistentManager>.Instance.ProfilePendingNetworkRequests.SendNextPendingNetworkRequest(true);
        }
    }

    /// <summary>
    /// Copies into the stored match any turns from another copy of the game data that it lacks.
    /// Points are written as 0 with no point actions. The results are re-sorted after each turn
    /// added, and listeners hear once at the end. The match must be stored, as in AddTurnResult.
    /// </summary>
    public bool FillMissingTurnData(string matchId, TurnBasedMatchFullGameData inGameData)
    {
        TurnBasedMatchFullGameTurnDataSorted turnData = inGameData.GetSortedTurnData();
        TurnBasedMatch match = _turnBasedMatches[GetSlotNumFromMatchId(matchId)];
        bool added = false;
        foreach (string id in turnData.FullGameTurnDataDict.Keys)
        {
            foreach (TurnBasedMatchTurnResultData proposedTurn in turnData.FullGameTurnDataDict[id])
            {
                if (match.Data.Data.AddTurnResult(id, proposedTurn.LevelNumber, proposedTurn.Strokes, 0, null))
                {
                    match.Data.Data.ValidateTurnResults(match.GetPlayer1Id(), match.GetPlayer2Id());
                    added = true;
                }
            }
        }
        if (added)
        {
            OnMatchScoresChanged(match);
        }
        return added;
    }

    /// <summary>
    /// Returns true if any turn in the given data, by player and level, is missing locally; the
    /// loop checks every turn rather than stopping at the first. The match must be stored.
    /// </summary>
    public bool CheckForMissingTurnData(string matchId, TurnBasedMatchFullGameData inGameData)
    {
        TurnBasedMatch match = _turnBasedMatches[GetSlotNumFromMatchId(matchId)];
        bool missing = false;
        foreach (TurnBasedMatchTurnResultData proposedTurn in inGameData.TurnData)
        {
            if (!match.Data.Data.ContainsTurnResult(proposedTurn.PlayerId, proposedTurn.LevelNumber))
            {
                missing = true;
            }
        }
        return missing;
    }

    /// <summary>
    /// Empties all four lists together, resets the selection and clears TurnNotifier, then tells
    /// listeners the list changed.
    /// </summary>
    void ClearStoredMatches()
    {
        _currentTurnBasedMatch = new TurnBasedMatch();
        _matchStates.Clear();
        _turnBasedMatches.Clear();
        _gotGameData.Clear();
        _pendingTurnRequest.Clear();
        TurnNotifier.Instance.Clear();
        OnMatchListDataChanged();
    }

    /// <summary>
    /// Adds or replaces a match by id. A new match is appended to all four lists. Its pending flag
    /// comes from the persistent queue, so a turn queued before a restart still shows as pending. A
    /// stored match is replaced only when the incoming timestamp is newer, or when forced; for
    /// example, incoming 100 against stored 120 changes nothing unless forceUpdate is true.
    /// </summary>
    void UpdateMatch(TurnBasedMatch match, bool notify = true, bool forceUpdate = false)
    {
        int slot = GetSlotNumFromMatchId(match.Id);
        bool matchChanged = false;
        if (slot == -1)
        {
            matchChanged = true;
            _turnBasedMatches.Add(match);
            _gotGameData.Add(false);
            // The data flag is appended before CalculateMatchState runs, because that method finds
            // the new slot and reads _gotGameData at it.
            _matchStates.Add(CalculateMatchState(match));
            _pendingTurnRequest.Add((UnityService<PersistentManager>.Instance.ProfilePendingNetworkRequests.GetPendingNetworkRequest(match.Id) != null));
        }
        else if (match.Timestamp > _turnBasedMatches[slot].Timestamp || forceUpdate)
        {
            matchChanged = true;
            _turnBasedMatches[slot] = match;
            // The data flag is reset before the state is computed, so the new state ignores the
            // old copy's turn data.
            _gotGameData[slot] = false;
            _matchStates[slot] = CalculateMatchState(match);
            _pendingTurnRequest[slot] = (UnityService<PersistentManager>.Instance.ProfilePendingNetworkRequests.GetPendingNetworkRequest(match.Id) != null);
        }

        if (notify && matchChanged)
        {
            OnMatchListDataChanged();
        }
    }

    /// <summary>
    /// Unknown ids are ignored. The match is also dropped from TurnNotifier.
    /// </summary>
    void RemoveMatchFromList(string matchId, bool notify = true)
    {
        TurnBasedMatch match = _turnBasedMatches.Find(item => item.Id == matchId);
        if (match != null)
        {
            int slot = GetSlotNumFromMatchId(matchId);
            RemoveMatchFromList(slot, notify);
            TurnNotifier.Instance.Remove(matchId);
        }
    }

    /// <summary>
    /// Removes the same index from all four lists so they stay aligned. If the removed match was
    /// selected, the selection becomes an empty match. The slot must be valid.
    /// </summary>
    void RemoveMatchFromList(int slot, bool notify = true)
    {
        if (_turnBasedMatches[slot].Id == CurrentTurnBasedMatch.Id)
        {
            _currentTurnBasedMatch = new TurnBasedMatch();
        }
        _turnBasedMatches.RemoveAt(slot);
        _gotGameData.RemoveAt(slot);
        _matchStates.RemoveAt(slot);
        _pendingTurnRequest.RemoveAt(slot);
        TickerController.Instance.RefreshOneOnOneTicker();
        if (notify)
        {
            OnMatchListDataChanged();
        }
    }

    /// <summary>
    /// Replaces the stored object and recomputes its state, and refreshes the selection if this is
    /// the selected match. The data and pending flags are left as they are. An unknown id only
    /// refreshes the ticker.
    /// </summary>
    void UpdateMatchInList(TurnBasedMatch match)
    {
        int slot = GetSlotNumFromMatchId(match.Id);

        if (slot != -1)
        {
            _turnBasedMatches[slot] = match;
            _matchStates[slot] = CalculateMatchState(match);

            if (match.Id == _currentTurnBasedMatch.Id)
            {
                _currentTurnBasedMatch = match;
            }

            OnMatchScoresChanged(match);
            TurnNotifier.Instance.ProcessMatchInfo(match, _matchStates[slot]);
        }
        TickerController.Instance.RefreshOneOnOneTicker();
    }

    /// <summary>
    /// Swaps the data container into the stored match object rather than replacing the match
    /// itself. The state is recomputed from the new data, which callers have already flagged as
    /// present.
    /// </summary>
    void UpdateMatchInList(TurnBasedMatchGameDataContainer gameDataContainer)
    {
        int slot = GetSlotNumFromMatchId(gameDataContainer.IdMatch);

        if (slot != -1)
        {
            TurnBasedMatch match = _turnBasedMatches[slot];

            match.Data = gameDataContainer;
            _matchStates[slot] = CalculateMatchState(match);

            if (gameDataContainer.IdMatch == _currentTurnBasedMatch.Id)
            {
                _currentTurnBasedMatch = match;
            }

            OnMatchScoresChanged(match);
            TurnNotifier.Instance.ProcessMatchInfo(match, _matchStates[slot]);
        }
        TickerController.Instance.RefreshOneOnOneTicker();
    }
    /// <summary>
    /// For Closed matches, a Left, Done or Declined status on the local player returns at once. A
    /// winner in the summary returns GameComplete. An opponent who declined or left comes next.
    /// Once everyone not ignored has joined, complete turn data can give GameComplete. After that,
    /// the pending player and the turn clock choose between MyTurn and ITimedOut, or NotMyTurn and
    /// OpponentTimedOut. If not everyone has joined, the result stays None. Any status other than
    /// Closed, Opened or WaitingInvitees also gives None.
    /// </summary>
    MatchState CalculateMatchState(TurnBasedMatch match)
    {
        MatchState state = MatchState.None;

        if (match.MatchStatus == "Closed")
        {
            List<TurnBasedPlayerStatus> playersToIgnore = match.GetParticipantsToIgnore();
            int joinedCount = 0;

            // Check to see if local user is the one that left
            foreach (TurnBasedPlayerStatus playerStatus in match.PlayersStatus)
            {
                if (playerStatus.IdPlayer == WWWCache.Instance.LoginUserId)
                {
                    if (playerStatus.MatchingStatus == "Left")
                    {
                        return MatchState.ILeft;
                    }
                    else if (playerStatus.MatchingStatus == "Done")
                    {
                        return MatchState.IFinished;
                    }
                    else if (playerStatus.MatchingStatus == "Declined")
                    {
                        return MatchState.IDeclined;
                    }
                    else if (playerStatus.MatchingStatus == "Joined")
                    {
                        joinedCount++;
                    }
                }
                else if (!playersToIgnore.Contains(playerStatus))
                {
                    if (playerStatus.MatchingStatus == "Declined")
                    {
                        state = MatchState.OpponentDeclined;
                    }
                    else if (playerStatus.MatchingStatus == "Left")
                    {
                        state = MatchState.OpponentLeft;
                    }
                    else if (playerStatus.MatchingStatus == "Joined" || playerStatus.MatchingStatus == "Done")
                    {
                        joinedCount++;
                    }
                }
            }

            // A winner recorded in the summary means GameComplete even if an opponent has since
            // left.
            if (match.Data.Data.Summary.WinningPlayerId.Length > 0)
            {
                return MatchState.GameComplete;
            }

            if (state == MatchState.OpponentDeclined || state == MatchState.OpponentLeft || state == MatchState.OpponentTimedOut)
            {
                return state;
            }

            // The join test passes when every participant not ignored has joined. For example,
            // with two players, both Joined and none ignored, the count is 2 == 2 - 0.
            if (joinedCount == match.PlayersStatus.Count - playersToIgnore.Count && state == MatchState.None)
            {
                // Turn data is read only for a stored slot whose data has arrived. For a match not
                // yet stored, this step is skipped.
                int slot = GetSlotNumFromMatchId(match.Id);
                if (slot != -1 && _gotGameData[slot])
                {
                    TurnBasedMatchFullGameTurnDataSorted turnData = _turnBasedMatches[slot].Data.Data.GetSortedTurnData();

                    int numCompletedStates = 0;
                    foreach (string id in turnData.FullGameTurnDataDict.Keys)
                    {
                        int lastLevelPlayed = GetLastLevelPlayed(slot, id);
                        if (_turnBasedMatches[slot].CustomData.LevelsToPlay.Count > 0)
                        {
                            // Counts players whose last level played is the final level of the
                            // round. With LevelsToPlay [19, 20, 21], a player whose last turn was
                            // level 21 counts as done. An empty LevelsToPlay returns
                            // WaitingForJoinExpired at once.
                            if (lastLevelPlayed == _turnBasedMatches[slot].CustomData.LevelsToPlay[_turnBasedMatches[slot].CustomData.LevelsToPlay.Count - 1])
                            {
                                numCompletedStates++;
                            }
                        }
                        else
                        {
                            return MatchState.WaitingForJoinExpired;
                        }
                    }

                    //Make sure all participants have finished the game
                    if (numCompletedStates == _turnBasedMatches[slot].PlayersStatus.Count - playersToIgnore.Count)
                    {
                        return MatchState.GameComplete;
                    }
                }

                if (match.PendingPlayerId == WWWCache.Instance.LoginUserId)
                {
                    // No time left, or negative time, means the turn clock has run out for whoever
                    // is pending.
                    if (GetTurnTimeRemaining(match.Id).Ticks <= 0)
                    {
                        state = MatchState.ITimedOut;
                    }
                    else
                    {
                        state = MatchState.MyTurn;
                    }
                }
                else
                {
                    if (GetTurnTimeRemaining(match.Id).Ticks <= 0)
                    {
                        state = MatchState.OpponentTimedOut;
                    }
                    else
                    {
                        state = MatchState.NotMyTurn;
                    }
                }
            }
        }
        else if (match.MatchStatus == "Opened")
        {
            // An Opened match waits for an opponent. Expiry is checked only for a match already
            // stored. For an unknown id, GetMatchUpdateTimestamp returns tick zero, which would
            // make any new match look expired.
            state = MatchState.WaitingForJoin;

            int slot = GetSlotNumFromMatchId(match.Id);
            if (slot != -1)
            {                
                if (GetTurnTimeRemaining(match.Id).Ticks <= 0)
                {
                    state = MatchState.WaitingForJoinExpired;
                }
            }
        }
        else if (match.MatchStatus == "WaitingInvitees")
        {
            // The local player's Declined or Invited status returns at once. Otherwise the state
            // comes from the last player checked whose status is Declined, Invited or Joined.
            foreach (TurnBasedPlayerStatus playerStatus in match.PlayersStatus)
            {
                
                if (playerStatus.IdPlayer == WWWCache.Instance.LoginUserId)
                {
                    if (playerStatus.MatchingStatus == "Declined")
                    {
                        return MatchState.IDeclined;
                    }
                    else if (playerStatus.MatchingStatus == "Invited")
                    {
                        return MatchState.IAmInvited;
                    }
                    else if (playerStatus.MatchingStatus == "Joined")
                    {
                        state = MatchState.WaitingForJoin;
                    }
                }
                else if (playerStatus.MatchingStatus == "Declined")
                {
                    state = MatchState.OpponentDeclined;
                }
                else if (playerStatus.MatchingStatus == "Invited")
                {
                    state = MatchState.WaitingForJoin;
                }
                else if (playerStatus.MatchingStatus == "Joined")
                {
                    state = MatchState.IAmInvited;
                }
            }
        }

        return state;
    }

    /// <summary>
    /// Returns true only if every player's status is Done or Left; an empty player list also gives
    /// true.
    /// </summary>
    bool AllParticipantsFinishedOrLeft(TurnBasedMatch match)
    {
        bool finishedOrLeft = true;
        foreach (TurnBasedPlayerStatus playerStatus in match.PlayersStatus)
        {
            if (playerStatus.MatchingStatus != "Done" && playerStatus.MatchingStatus != "Left")
            {
                finishedOrLeft = false;
                break;
            }
        }
        return finishedOrLeft;
    }

    /// <summary>
    /// Returns false for slot -1; any other slot must be in range.
    /// </summary>
    public bool HasMatchData(int slot)
    {
        if (slot != -1)
        {
            return _gotGameData[slot];
        }
        return false;
    }

    public bool HasMatchData(string matchId)
    {
        return HasMatchData(GetSlotNumFromMatchId(matchId));
    }

    /// <summary>
    /// Prefers the data container's timestamp, which game data updates move on, over the match's
    /// own timestamp; a default DateTime counts as unset. An unknown id returns tick zero.
    /// </summary>
    public DateTime GetMatchUpdateTimestamp(string matchId)
    {
        int slot = GetSlotNumFromMatchId(matchId);
        if (slot == -1)
        {
            return new DateTime(0);
        }

        if(_turnBasedMatches[slot].Data.Timestamp != default(DateTime))
           return _turnBasedMatches[slot].Data.Timestamp;

        return _turnBasedMatches[slot].Timestamp;
    }

    /// <summary>
    /// Each turn gets 24 hours, or 60 seconds when the fast-timeout cheat is on, counted from the
    /// last update against server time. A match updated 10 hours ago has 14 hours left; one updated
    /// 30 hours ago gives minus 6 hours, which CalculateMatchState treats as timed out.
    /// </summary>
    public TimeSpan GetTurnTimeRemaining(string matchId)
    {
        TimeSpan turnAllotment = TimeSpan.FromHours(24);
        if (Cheats.EnableFastTurnTimeOut)
        {
            turnAllotment = TimeSpan.FromSeconds(60);
        }
        return GetMatchUpdateTimestamp(matchId) + turnAllotment - WWWCache.Instance.GetServerTime();
    }

    public TurnBasedMatch GetMatch(string matchId)
    {
        int slot = GetSlotNumFromMatchId(matchId);
        if (slot != -1)
        {
            return _turnBasedMatches[slot];
        }
        return null;
    }

    /// <summary>
    /// A turn queued locally, or still waiting in the persistent queue, is reported as
    /// PendingTurnSubmission instead of the cached state.
    /// </summary>
    public MatchState GetMatchState(int slot)
    {
        if (slot == -1)
        {
            return MatchState.None;
        }
        if (_pendingTurnRequest[slot] || UnityService<PersistentManager>.Instance.ProfilePendingNetworkRequests.GetPendingNetworkRequest(_turnBasedMatches[slot].Id) != null)
        {
            return MatchState.PendingTurnSubmission;
        }

        return _matchStates[slot];
    }

    public MatchState GetMatchState(string matchId)
    {
        return GetMatchState(GetSlotNumFromMatchId(matchId));
    }

    /// <summary>
    /// A player with no turns gets the first level of the round; otherwise they get the level after
    /// their last one, and -1 after the final level. With LevelsToPlay [19, 20, 21], a last turn on
    /// 20 gives 21, and a last turn on 21 gives -1. The first-level case expects a non-empty
    /// LevelsToPlay.
    /// </summary>
    public int GetNextLevelToPlay(int slotNum, string playerId)
    {
        if (slotNum == -1)
        {
            return -1;
        }

        TurnBasedMatchFullGameTurnDataSorted turnData = _turnBasedMatches[slotNum].Data.Data.GetSortedTurnData();
        if (turnData.FullGameTurnDataDict.ContainsKey(playerId))
        {
            int lastLevelPlayed = turnData.FullGameTurnDataDict[playerId][turnData.FullGameTurnDataDict[playerId].Count - 1].LevelNumber;
            int lastIndexPlayed = _turnBasedMatches[slotNum].CustomData.LevelsToPlay.IndexOf(lastLevelPlayed);
            if (lastIndexPlayed < _turnBasedMatches[slotNum].CustomData.LevelsToPlay.Count - 1)
            {
                return _turnBasedMatches[slotNum].CustomData.LevelsToPlay[lastIndexPlayed + 1];
            }
            return -1;
        }

        return _turnBasedMatches[slotNum].CustomData.LevelsToPlay[0];
    }

    public int GetNextLevelToPlay(string matchId, string playerId)
    {
        return GetNextLevelToPlay(GetSlotNumFromMatchId(matchId), playerId);
    }

    /// <summary>
    /// Uses the selected match.
    /// </summary>
    public int GetNextLevelToPlay(string playerId)
    {
        return GetNextLevelToPlay(GetSlotNumFromMatchId(_currentTurnBasedMatch.Id), playerId);
    }

    /// <summary>
    /// Reads the last entry of the player's sorted turns, which is their most recent level. Returns
    /// 0 when the slot is -1 or the player has no turns.
    /// </summary>
    public int GetLastLevelPlayed(int slotNum, string playerId)
    {
        if (slotNum == -1)
        {
            return 0;
        }

        TurnBasedMatchFullGameTurnDataSorted turnData = _turnBasedMatches[slotNum].Data.Data.GetSortedTurnData();
        if (turnData.FullGameTurnDataDict.ContainsKey(playerId))
        {
            return turnData.FullGameTurnDataDict[playerId][turnData.FullGameTurnDataDict[playerId].Count - 1].LevelNumber;
        }

        return 0;
    }

    public int GetLastLevelPlayed(string matchId, string playerId)
    {
        return GetLastLevelPlayed(GetSlotNumFromMatchId(matchId), playerId);
    }

    /// <summary>
    /// Linear scan that returns the first slot whose id matches, or -1.
    /// </summary>
    public int GetSlotNumFromMatchId(string matchId)
    {
        for (int i = 0; i < _turnBasedMatches.Count; i++)
        {
            if (_turnBasedMatches[i].Id == matchId)
            {
                return i;
            }
        }
        return -1;
    }

    public string GetOpponentPlayerId(int slotNum)
    {
        if (slotNum == -1)
        {
            return String.Empty;
        }

        return _turnBasedMatches[slotNum].GetOpponentPlayerId();
    }

    public string GetOpponentPlayerId(string matchId)
    {
        return GetOpponentPlayerId(GetSlotNumFromMatchId(matchId));
    }

    /// <summary>
    /// Goes through GetMatchState, so a queued turn shows the submit-pending text whatever the
    /// match state. Slot -1 yields None and an empty string before any list access. A completed
    /// match shows "see results" until its reward has been received, and after that won, lost or
    /// tied according to the summary ids.
    /// </summary>
    public string GetMatchStatusString(int slotNum)
    {
        MatchState state = GetMatchState(slotNum);

        switch (state)
        {
            case MatchState.IAmInvited:
                if(_turnBasedMatches[slotNum].IsRematch())
                {
                    return Localization.instance.Get("id_versus_invite_rematch_pending");
                }
                return Localization.instance.Get("id_versus_invite_friendly_pending");
            case MatchState.WaitingForJoin:
            case MatchState.WaitingForJoinExpired:
                if (_turnBasedMatches[slotNum].IsRankedMatch())
                {
                    return Localization.instance.Get("id_versus_not_your_turn");
                }
                return Localization.instance.Get("id_versus_invite_pending");
            case MatchState.OpponentDeclined:
                return Localization.instance.Get("id_versus_opponent_declined");
            case MatchState.OpponentLeft:
                return Localization.instance.Get("id_versus_opponent_left");
            case MatchState.OpponentTimedOut:
                return Localization.instance.Get("id_versus_opponent_timeout");
            case MatchState.ITimedOut:
                return Localization.instance.Get("id_versus_my_timeout");
            case MatchState.MyTurn:
                return Localization.instance.Get("id_versus_my_turn");
            case MatchState.NotMyTurn:
                if (_turnBasedMatches[slotNum].IsRankedMatch())
                {
                    return Localization.instance.Get("id_versus_opponent_turn");
                }
                return Localization.instance.Get("id_versus_friend_turn");
            case MatchState.GameComplete:
                if (!UnityService<PersistentManager>.Instance.ProfilePlayerStats.HasReceivedVersusReward(_turnBasedMatches[slotNum].Id))
                {
                    return Localization.instance.Get("id_versus_see_results");
                }
                if (_turnBasedMatches[slotNum].Summary.WinningPlayerId == WWWCache.Instance.LoginUserId)
                {
                    return Localization.instance.Get("id_versus_you_won");
                }
                if (_turnBasedMatches[slotNum].Summary.LosingPlayerId == WWWCache.Instance.LoginUserId)
                {
                    return Localization.instance.Get("id_versus_you_lost");
                }
                return Localization.instance.Get("id_versus_tied_game");
            case MatchState.PendingTurnSubmission:
                return Localization.instance.Get("id_versus_submit_pending");
            case MatchState.AllJoinedNotStarted:
                return Localization.instance.Get("id_versus_join_not_started");
            case MatchState.None:
                return string.Empty;
            default:
                return Localization.instance.Get("id_versus_turn_based_status_string_error");
        }
    }

    public string GetMatchStatusString(string matchId)
    {
        return GetMatchStatusString(GetSlotNumFromMatchId(matchId));
    }

    /// <summary>
    /// A slot past the end is ignored, and -1 selects an empty match. The match is selected at
    /// once, even while a data fetch for it is still outstanding. When the data arrives,
    /// UpdateMatchInList writes it into the same match object and refreshes the selection.
    /// </summary>
    public void SelectMatch(int slotNum)
    {
        if (slotNum >= _turnBasedMatches.Count)
        {
            return;
        }

        if (slotNum == -1)
        {
            CurrentTurnBasedMatch = new TurnBasedMatch();
            return;
        }
        if (!_gotGameData[slotNum])
        {
            GetMatchData(_turnBasedMatches[slotNum].Id);
        }
        CurrentTurnBasedMatch = _turnBasedMatches[slotNum];
    }

    public void SelectMatch(string matchId)
    {
        SelectMatch(GetSlotNumFromMatchId(matchId));
    }

    /// <summary>
    /// Levels are numbered from 1, 18 per course. For courseIndex 2, Holes18 gives 37 to 54,
    /// Holes9In gives 37 to 45, and Holes9Out gives 46 to 54. Random3 starts from all 18 and
    /// removes random entries until 3 are left, still in ascending order. Count or any other value
    /// gives an empty list.
    /// </summary>
    public List<int> GetLevelsForMatch(RoundLength roundLength, int courseIndex)
    {
        List<int> levels = new List<int>();
        switch (roundLength)
        {
            case RoundLength.Holes18:
                for (int i = 0; i < 18; ++i)
                {
                    levels.Add(courseIndex * 18 + (i + 1));
                }
                break;
            case RoundLength.Holes9In:
                for (int i = 0; i < 9; ++i)
                {
                    levels.Add(courseIndex * 18 + (i + 1));
                }
                break;
            case RoundLength.Holes9Out:
                for (int i = 9; i < 18; ++i)
                {
                    levels.Add(courseIndex * 18 + (i + 1));
                }
                break;
            case RoundLength.Random3:
                for (int i = 0; i < 18; ++i)
                {
                    levels.Add(courseIndex * 18 + (i + 1));
                }
                while (levels.Count > 3)
                {
                    levels.RemoveAt(UnityEngine.Random.Range(0, levels.Count));
                }
                break;
        }
        return levels;
    }

    /// <summary>
    /// Builds one course pool and one par pool, shuffles each, and pairs them by index. For each
    /// pair it picks a random level on that course with that par that has not been chosen yet.
    /// parPool needs at least as many entries as courseIndexPool, and each pair needs at least one
    /// candidate level; otherwise the indexing throws. The result is sorted ascending.
    /// </summary>
    public List<int> GetLevelsForMatch(VersusGameHoleSettings availableHoleSettings)
    {
        List<int> matchLevels = new List<int>();
        List<int> courseIndexPool = new List<int>();
        List<ParType> parPool = new List<ParType>();

        // create a list for number of holes in each course
        // -1 because of reasons, game levels are 1 indexed
        for (int i = 0; i < availableHoleSettings.AvailableCourses.Count; ++i)
        {
            for (int j = 0; j < availableHoleSettings.HoleAmountPerCourse[i]; ++j)
            {
                // Course numbers in the settings start at 1 while course indices start at 0.
                // Courses [1, 3] with amounts [2, 1] give the pool [0, 0, 2].
                courseIndexPool.Add(availableHoleSettings.AvailableCourses[i] - 1);
            }
        }

        // create a list for number of holes in each par type
        for (int i = 0; i < availableHoleSettings.AvailableParTypes.Count; ++i)
        {
            for (int j = 0; j < availableHoleSettings.HoleAmountPerParType[i]; ++j)
            {
                parPool.Add(availableHoleSettings.AvailableParTypes[i]);
            }
        }

        Utilities.Shuffle(courseIndexPool);
        Utilities.Shuffle(parPool);

        for (int i = 0; i < courseIndexPool.Count; i++)
        {
            // find levels that are in the par type range and that are not already in matchLevels
            List<LevelInfo> levelsThatMatchParType = ConfigPattern<GameProgressionMapSettings, GameProgressionCourseSettings>.Instance.GetCourseInfoByCourseIndex(courseIndexPool[i]).Levels.FindAll(x => x.Par == (int)parPool[i] && (!matchLevels.Contains(x.LevelNumber)));
            // select random level from that pool
            matchLevels.Add(levelsThatMatchParType[UnityEngine.Random.Range(0, levelsThatMatchParType.Count)].LevelNumber);
        }

        matchLevels.Sort();

        return matchLevels;
    }

    /// <summary>
    /// Copies the match's cup size, pin placement, tee position and wind-speed range onto the
    /// level. It then decides whether wind is randomized or taken from the match. Replays never
    /// randomize, and a match with no turns yet randomizes. If some participant has no turns yet,
    /// the stored wind is used. When everyone has turns, equal counts randomize and unequal counts
    /// use the stored wind. The slot must be valid.
    /// </summary>
    public void ConfigureLevelWithSlotSettings(int slotNum, LevelInfo levelInfo)
    {
        levelInfo.CupSize = _turnBasedMatches[slotNum].CustomData.CupSize;
        levelInfo.HolePlacementDifficulty = _turnBasedMatches[slotNum].CustomData.PinPlacement;
        levelInfo.SetTeePosition(_turnBasedMatches[slotNum].CustomData.TeeStartPosition);
        levelInfo.LevelWindSpeed = _turnBasedMatches[slotNum].CustomData.WindSpeedRange;

        WWWPlayer.TurnBasedMatchFullGameTurnDataSorted sortedData = _turnBasedMatches[slotNum].Data.Data.GetSortedTurnData();
        bool? shouldRandomizeLevelParameters = null;

        //Not a perfect way to determine who's next, but if it's a team match, there would always be data from both people before the second person has begun their turns.
        //So if there is data for both opponents in a two player match, it must be our turn since the challenger would have written the initial game data.
        if (UnityService<TransientDataManager>.Instance.CurrentGameMode == TransientDataManager.GameMode.Replay)
        {
            shouldRandomizeLevelParameters = false;
        }
        else if (sortedData.FullGameTurnDataDict.Keys.Count == 0) //No data at all, players haven't started
        {
            shouldRandomizeLevelParameters = true;
        }
        else if(sortedData.FullGameTurnDataDict.Keys.Count < _turnBasedMatches[slotNum].Participants.Count) //Not all participants have data
        {
            shouldRandomizeLevelParameters = false;
        }
        else //Have data for each play, so need to check if they have an equal number of levels completed.
        {
            shouldRandomizeLevelParameters = true;
            int dataLength = -1;
            foreach (string turnDataPlayer in sortedData.FullGameTurnDataDict.Keys)
            {
                if (dataLength == -1)
                {
                    // For example, two participants with 3 turns each randomize; counts of 3 and 2
                    // mean someone is still catching up, so the stored wind is used.
                    dataLength = sortedData.FullGameTurnDataDict[turnDataPlayer].Count;
                }
                else if (dataLength != sortedData.FullGameTurnDataDict[turnDataPlayer].Count)
                {
                    shouldRandomizeLevelParameters = false;
                    break;
                }
            }
        }

        if (shouldRandomizeLevelParameters == true)
        {
            UnityService<TransientDataManager>.Instance.RandomizeLevelParameters = true;
        }
        else if (shouldRandomizeLevelParameters == false) 
        {
            UnityService<TransientDataManager>.Instance.RandomizeLevelParameters = false;
            // The fixed wind direction and force come from the match's custom data.
            levelInfo.WindDirection = _turnBasedMatches[slotNum].CustomData.WindDirection.ToUEVector3();
            levelInfo.WindForce = _turnBasedMatches[slotNum].CustomData.WindForce;
        }
    }
    public void ConfigureLevelWithCurrentSlotSettings(LevelInfo levelInfo)
    {
        ConfigureLevelWithSlotSettings(GetSlotNumFromMatchId(_currentTurnBasedMatch.Id), levelInfo);
    }

    /// <summary>
    /// An opponent who left or timed out makes the local player the winner. With game data, a
    /// higher relative score loses: a relative score of +2 gives Losing. Equal scores are split by
    /// relative points, where more points wins, for example 0 strokes apart and +150 points gives
    /// Winning.
    /// </summary>
    public TurnBasedMatchWinning GetWinningOrLosing(int slot)
    {
        if (slot == -1)
        {
            return TurnBasedMatchWinning.Error;
        }

        if (_matchStates[slot] == TurnBasedMatchManager.MatchState.OpponentLeft ||
            _matchStates[slot] == TurnBasedMatchManager.MatchState.OpponentTimedOut)
        {
            return TurnBasedMatchWinning.Winning;
        }

        if (_gotGameData[slot])
        {
            int relativeScore = _turnBasedMatches[slot].Data.Data.GetRelativeScoreForPlayerId(WWWCache.Instance.LoginUserId);
            if (relativeScore > 0)
            {
                return TurnBasedMatchWinning.Losing;
            }
            else if (relativeScore < 0)
            {
                return TurnBasedMatchWinning.Winning;
            }
            else
            {
                int relativePoints = _turnBasedMatches[slot].Data.Data.GetRelativePointsForPlayerId(WWWCache.Instance.LoginUserId);
                if (relativePoints > 0)
                {
                    return TurnBasedMatchWinning.Winning;
                }
                else if (relativePoints < 0)
                {
                    return TurnBasedMatchWinning.Losing;
                }
                else
                {
                    return TurnBasedMatchWinning.Tied;
                }
            }
        }

        // Without game data, the summary's relative score is used, and it belongs to whoever is
        // pending. On MyTurn that is the local player, so a negative value means Winning. On
        // NotMyTurn it is the opponent, so a positive value means Winning.
        if (_matchStates[slot] == TurnBasedMatchManager.MatchState.MyTurn)
        {
            if (_turnBasedMatches[slot].Summary.PendingParticipantRelativeScore < 0)
            {
                return TurnBasedMatchWinning.Winning;
            }
            else if (_turnBasedMatches[slot].Summary.PendingParticipantRelativeScore > 0)
            {
                return TurnBasedMatchWinning.Losing;
            }
            else
            {
                return TurnBasedMatchWinning.Tied;
            }
        }
        else if (_matchStates[slot] == TurnBasedMatchManager.MatchState.NotMyTurn)
        {
            if (_turnBasedMatches[slot].Summary.PendingParticipantRelativeScore > 0)
            {
                return TurnBasedMatchWinning.Winning;
            }
            else if (_turnBasedMatches[slot].Summary.PendingParticipantRelativeScore < 0)
            {
                return TurnBasedMatchWinning.Losing;
            }
            else
            {
                return TurnBasedMatchWinning.Tied;
            }
        }
        else if (_matchStates[slot] == TurnBasedMatchManager.MatchState.GameComplete)
        {
            if (_turnBasedMatches[slot].Summary.WinningPlayerId == WWWCache.Instance.LoginUserId)
            {
                return TurnBasedMatchWinning.Winning;
            }
            else if (_turnBasedMatches[slot].Summary.LosingPlayerId == WWWCache.Instance.LoginUserId)
            {
                return TurnBasedMatchWinning.Losing;
            }
            else if(_turnBasedMatches[slot].Summary.WinningPlayerId == "tied")
            {
                return TurnBasedMatchWinning.Tied;
            }
        }

        return TurnBasedMatchWinning.Error;
    }

    public TurnBasedMatchWinning GetWinningOrLosing(string matchId)
    {
        return GetWinningOrLosing(GetSlotNumFromMatchId(matchId));
    }

    /// <summary>
    /// Checks to make sure the manager has data for the ranked match. 
    /// </summary>
    public bool HasMatchDataForAllRankedMatches()
    {
        // False until a full refresh has completed. After that it is true unless some ranked match
        // still lacks its data, so it is also true when there are no ranked matches.
        if (_refreshCompletedStep != MatchRefreshCompleted.AllListed)
        {
            return false;
        }

        for (int slot = 0; slot < _turnBasedMatches.Count; ++slot)
        {
            if (_turnBasedMatches[slot].IsRankedMatch() && !HasMatchData(slot))
            {
                return false;
            }
        }

        return true;
    }

    public bool HasListedAllMatches()
    {
        return (_refreshCompletedStep == MatchRefreshCompleted.AllListed);
    }

    /// <summary>
    /// Compares creation timestamps exactly, so a DateTime differing by a single tick counts as a
    /// different match.
    /// </summary>
    public bool MatchIsNotAlreadyCreated(DateTime time)
    {
        return _turnBasedMatches.Find(x => x.CustomData.CreationTimeStamp == time) == null;
    }

    public TurnBasedMatch GetMatchByCreationTimeStamp(DateTime time)
    {
        return _turnBasedMatches.Find(x => x.CustomData.CreationTimeStamp == time);
    }

    public void ResetRefreshedMatches()
    {
        _refreshCompletedStep = TurnBasedMatchManager.MatchRefreshCompleted.None;
    }

    /// <summary>
    /// Runs the stored match back through UpdateMatchInList, which recomputes its cached state, for
    /// example to pick up a timeout, and notifies listeners.
    /// </summary>
    public void RefreshMatchInList(string matchId)
    {
        TurnBasedMatch matchToBeRefreshed = GetMatch(matchId);
        if (matchToBeRefreshed != null)
        {
            UpdateMatchInList(matchToBeRefreshed);
        }
    }

    /// <summary>
    /// Goes through GetMatchState, so a match with a queued turn reads as PendingTurnSubmission and
    /// does not count as playable.
    /// </summary>
    public bool HasPlayableActiveMatch()
    {
        MatchState matchState = MatchState.None;
        foreach (TurnBasedMatch turnBasedMatch in TurnBasedMatches)
        {
            matchState = UnityService<TurnBasedMatchManager>.Instance.GetMatchState(turnBasedMatch.Id);
            if (matchState == MatchState.MyTurn)
            {
                return true;
            }
        }
        return false;
    }
}
