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

    public void ProcessMatchInfoFromPayload(string matchId, string action)
    {
        throw new NotImplementedException();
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
