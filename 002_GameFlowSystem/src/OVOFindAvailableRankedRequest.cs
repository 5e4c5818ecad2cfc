/*
 * Holds a rank level and a game type id, both set by SetupRequest, beside a match result list
 * created with the request.
 */
using WWWPlayer;

public class OVOFindAvailableRankedRequest : BaseRequest<OVOFindAvailableRankedRequest>
{
    public int RankLevel;
    public int GameTypeId;
    public TurnBasedMatchResultList RequestTurnBasedMatches = new TurnBasedMatchResultList();

    public void SetupRequest(int rankLevel, int gameTypeId)
    {
        RankLevel = rankLevel;
        GameTypeId = gameTypeId;
    }
}
