/*
 * Holds the id of the requested match, set by SetupRequest, beside a game data container created
 * with the request.
 */
using WWWPlayer;

public class OVOGetMatchDataRequest : BaseRequest<OVOGetMatchDataRequest>
{
    public string RequestedMatchId;
    public TurnBasedMatchGameDataContainer RequestTurnBasedMatchDataContainer = new TurnBasedMatchGameDataContainer();

    public void SetupRequest(string matchId)
    {
        RequestedMatchId = matchId;
    }
}
