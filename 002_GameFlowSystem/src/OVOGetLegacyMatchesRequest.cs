using WWWPlayer;

/// <summary>
/// Lists the player's matches made with the old match API that have the given status.
/// </summary>
public class OVOGetLegacyMatchesRequest : BaseRequest<OVOGetLegacyMatchesRequest>
{
    public TurnBasedMatchStatus MatchStatus;
    public TurnBasedMatchResultList RequestTurnBasedMatches = new TurnBasedMatchResultList();

    public void SetupRequest(TurnBasedMatchStatus matchStatus)
    {
        MatchStatus = matchStatus;
    }
}
