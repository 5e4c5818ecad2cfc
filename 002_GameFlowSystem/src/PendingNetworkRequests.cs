using System;
using System.Collections.Generic;
using WWWPlayer;

/// <summary>
/// The versus requests kept until the server accepts them, sent one at a time: turn results keyed
/// by match id, and the creation of a ranked match under "NewRankedMatch".
/// </summary>
public class PendingNetworkRequests
{
    private const string kNewRankedMatchKey = "NewRankedMatch";

    public List<TurnBasedPendingNetworkRequest> Requests = new List<TurnBasedPendingNetworkRequest>();
    public string NewRankedMatchUserId;
    public TurnBasedMatchCreationData NewRankedMatchCreationData;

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
    }

    public void SendNextPendingNetworkRequest(bool afterFailure = false)
    {
        throw new NotImplementedException();
    }

    public void SendTurnResultRequest(string matchId)
    {
        throw new NotImplementedException();
    }

    public void SendCreateRankedRequest()
    {
        throw new NotImplementedException();
    }

    public void SentRequestCompleted()
    {
        throw new NotImplementedException();
    }

    public void ClearOrphanedNetworkRequests()
    {
        throw new NotImplementedException();
    }

    public void ClearStaleNetworkRequests()
    {
        throw new NotImplementedException();
    }

    public void AddPendingResultsToTurnBasedMatchManager()
    {
        throw new NotImplementedException();
    }
}
