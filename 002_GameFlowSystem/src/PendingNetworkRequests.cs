using System.Collections.Generic;
using WWWPlayer;

/// <summary>
/// The versus requests kept until the server accepts them, sent one at a time: turn results keyed
/// by match id, and the creation of a ranked match under "NewRankedMatch". The queue is a saved
/// profile section, so requests survive the app being closed.
/// </summary>
public class PendingNetworkRequests
{
    private const string kNewRankedMatchKey = "NewRankedMatch";

    public List<TurnBasedPendingNetworkRequest> Requests = new List<TurnBasedPendingNetworkRequest>();
    public string NewRankedMatchUserId;
    public TurnBasedMatchCreationData NewRankedMatchCreationData;

    /// <summary>
    /// The key of the request sent and not answered yet; null when none is out.
    /// </summary>
    private string _sentKey;

    /// <summary>
    /// The requests that failed since the last answered one; they wait for the next plain call to
    /// SendNextPendingNetworkRequest, so a failure does not resend at once.
    /// </summary>
    private List<string> _failedKeys = new List<string>();

    public TurnBasedPendingNetworkRequest GetPendingNetworkRequest(string key)
    {
        return Requests.Find(x => x.MatchId == key);
    }

    public TurnBasedMatchFullGameData GetPendingRequestGameData(string key)
    {
        TurnBasedPendingNetworkRequest request = GetPendingNetworkRequest(key);
        return request != null ? request.GameData : null;
    }

    public void ClearPendingNetworkRequest(string key)
    {
        Requests.RemoveAll(x => x.MatchId == key);
        if (key == kNewRankedMatchKey)
        {
            NewRankedMatchUserId = null;
            NewRankedMatchCreationData = null;
        }
        FlagForSave();
    }

    public void AddPendingTurnResultRequest(string matchId, string userId, TurnBasedMatchFullGameData gameData, TurnBasedMatchSummary summary = null)
    {
        if (summary != null)
        {
            gameData.Summary = summary;
        }
        AddPendingRequest(matchId, gameData);
    }

    public void AddPendingCreateRankedRequest(string userId, TurnBasedMatchCreationData creationData, TurnBasedMatchFullGameData gameData)
    {
        NewRankedMatchUserId = userId;
        NewRankedMatchCreationData = creationData;
        AddPendingRequest(kNewRankedMatchKey, gameData);
    }

    private void AddPendingRequest(string key, TurnBasedMatchFullGameData gameData)
    {
        Requests.RemoveAll(x => x.MatchId == key);
        TurnBasedPendingNetworkRequest request = new TurnBasedPendingNetworkRequest();
        request.MatchId = key;
        request.GameData = gameData;
        Requests.Add(request);
        FlagForSave();
    }

    /// <summary>
    /// Sends the first queued request, unless one is already out. After a failure the failed request
    /// goes to the back of the queue and only the requests that have not failed since are sent; a
    /// plain call sends them all again.
    /// </summary>
    public void SendNextPendingNetworkRequest(bool afterFailure = false)
    {
        if (afterFailure)
        {
            if (_sentKey != null)
            {
                TurnBasedPendingNetworkRequest failed = GetPendingNetworkRequest(_sentKey);
                if (failed != null)
                {
                    Requests.Remove(failed);
                    Requests.Add(failed);
                }
                _failedKeys.Add(_sentKey);
                _sentKey = null;
            }
        }
        else
        {
            _failedKeys.Clear();
        }

        TurnBasedPendingNetworkRequest next = Requests.Find(x => !_failedKeys.Contains(x.MatchId));
        if (next != null)
        {
            Send(next);
        }
    }

    public void SendTurnResultRequest(string matchId)
    {
        TurnBasedPendingNetworkRequest request = GetPendingNetworkRequest(matchId);
        if (request != null)
        {
            Send(request);
        }
    }

    public void SendCreateRankedRequest()
    {
        TurnBasedPendingNetworkRequest request = GetPendingNetworkRequest(kNewRankedMatchKey);
        if (request != null)
        {
            Send(request);
        }
    }

    /// <summary>
    /// One request at a time: while one is out the others wait in the queue.
    /// </summary>
    private void Send(TurnBasedPendingNetworkRequest request)
    {
        if (_sentKey != null)
        {
            return;
        }
        _sentKey = request.MatchId;
        if (request.MatchId == kNewRankedMatchKey)
        {
            UnityService<TurnBasedMatchManager>.Instance.CreateRankedPlayMatch(UnityService<PersistentManager>.Instance.ProfilePlayerStats.GetRankLevel(), NewRankedMatchCreationData);
        }
        else
        {
            UnityService<TurnBasedMatchManager>.Instance.SendPendingTurnRequest(request);
        }
    }

    public void SentRequestCompleted()
    {
        _sentKey = null;
    }

    /// <summary>
    /// Drops the turn results of matches no longer in the match list; the ranked match being created
    /// has no match yet and stays.
    /// </summary>
    public void ClearOrphanedNetworkRequests()
    {
        TurnBasedMatchManager matchManager = UnityService<TurnBasedMatchManager>.Instance;
        if (Requests.RemoveAll(x => x.MatchId != kNewRankedMatchKey && x.MatchId != _sentKey && matchManager.GetMatch(x.MatchId) == null) > 0)
        {
            FlagForSave();
        }
    }

    /// <summary>
    /// Drops the turn results whose turn time has run out: the server no longer takes them.
    /// </summary>
    public void ClearStaleNetworkRequests()
    {
        TurnBasedMatchManager matchManager = UnityService<TurnBasedMatchManager>.Instance;
        if (Requests.RemoveAll(x => x.MatchId != kNewRankedMatchKey && x.MatchId != _sentKey && matchManager.GetMatch(x.MatchId) != null && matchManager.GetTurnTimeRemaining(x.MatchId).Ticks <= 0) > 0)
        {
            FlagForSave();
        }
    }

    /// <summary>
    /// Puts the queued turns into the listed matches whose server data does not have them yet.
    /// </summary>
    public void AddPendingResultsToTurnBasedMatchManager()
    {
        TurnBasedMatchManager matchManager = UnityService<TurnBasedMatchManager>.Instance;
        foreach (TurnBasedPendingNetworkRequest request in Requests)
        {
            if (matchManager.GetMatch(request.MatchId) != null && matchManager.CheckForMissingTurnData(request.MatchId, request.GameData))
            {
                matchManager.FillMissingTurnData(request.MatchId, request.GameData);
            }
        }
    }

    private void FlagForSave()
    {
        UnityService<PersistentManager>.Instance.Profile.FlagForSave(ProfileName.PendingNetworkRequests);
    }
}
