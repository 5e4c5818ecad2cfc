using WWWPlayer;

/// <summary>
/// A versus request about one match, answered with that match.
/// </summary>
public abstract class OVOMatchRequest<TSelf> : BaseRequest<TSelf> where TSelf : OVOMatchRequest<TSelf>
{
    public string MatchId;
    public TurnBasedMatch RequestTurnBasedMatch = new TurnBasedMatch();

    public void SetupRequest(string matchId)
    {
        MatchId = matchId;
    }
}
