/*
 * Holds the opponent's user id and the creation data, both set by SetupRequest, beside a
 * TurnBasedMatch created with the request.
 */
using WWWPlayer;

public class OVOChallengeRequest : BaseRequest<OVOChallengeRequest>
{
    public string OpponentUserId;
    public TurnBasedMatchCreationData CreationData;
    public TurnBasedMatch RequestTurnBasedMatch = new TurnBasedMatch();

    public void SetupRequest(string opponentUserId, TurnBasedMatchCreationData creationData)
    {
        OpponentUserId = opponentUserId;
        CreationData = creationData;
    }
}
