/*
 * Holds a rank level and the creation data, both set by SetupRequest, beside a TurnBasedMatch
 * created with the request.
 */
using WWWPlayer;

public class OVOCreateRankedRequest : BaseRequest<OVOCreateRankedRequest>
{
    public int RankLevel;
    public TurnBasedMatchCreationData CreationData;
    public TurnBasedMatch RequestTurnBasedMatch = new TurnBasedMatch();

    public void SetupRequest(int rankLevel, TurnBasedMatchCreationData creationData)
    {
        RankLevel = rankLevel;
        CreationData = creationData;
    }
}
