using WWWPlayer;

/// <summary>
/// Lists the player's matches that have the given MatchStatus.
/// </summary>
public class OVOGetMatchesRequest : BaseRequest<OVOGetMatchesRequest>
{
    public string MatchStatus;
    public TurnBasedMatchResultList RequestTurnBasedMatches = new TurnBasedMatchResultList();

    public void SetupRequest(string matchStatus)
    {
        MatchStatus = matchStatus;
    }
}
