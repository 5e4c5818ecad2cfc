using System;
using System.Collections.Generic;
using WWWPlayer;

/// <summary>
/// Follows each versus match's state to tell the player when a turn comes to them.
/// </summary>
public class TurnNotifier
{
    private static TurnNotifier _instance;

    public static TurnNotifier Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new TurnNotifier();
            }
            return _instance;
        }
    }

    private Dictionary<string, TurnBasedMatchManager.MatchState> _matchStates = new Dictionary<string, TurnBasedMatchManager.MatchState>();

    public void ProcessMatchInfo(TurnBasedMatch match, TurnBasedMatchManager.MatchState state)
    {
        _matchStates[match.Id] = state;
    }

    /// <summary>
    /// Records the state a push payload's action gives the match; other actions, or no id, change nothing.
    /// </summary>
    public void ProcessMatchInfoFromPayload(string matchId, string action)
    {
        if (matchId == null)
        {
            return;
        }

        switch (action)
        {
            case "invite":
                _matchStates[matchId] = TurnBasedMatchManager.MatchState.IAmInvited;
                break;
            case "nextTurn":
                _matchStates[matchId] = TurnBasedMatchManager.MatchState.MyTurn;
                break;
            case "finishRanked":
            case "finishFriendly":
                _matchStates[matchId] = TurnBasedMatchManager.MatchState.GameComplete;
                break;
        }
    }

    public TurnBasedMatchManager.MatchState GetMatchState(string matchId)
    {
        TurnBasedMatchManager.MatchState state;
        _matchStates.TryGetValue(matchId, out state);
        return state;
    }

    public void Remove(string matchId)
    {
        _matchStates.Remove(matchId);
    }

    public void Clear()
    {
        _matchStates.Clear();
    }
}
