/*
 * Takes no setup and only holds a match result list created with it.
 */
using WWWPlayer;

public class OVOSyncRequest : BaseRequest<OVOSyncRequest>
{
    public TurnBasedMatchResultList RequestTurnBasedMatches = new TurnBasedMatchResultList();
}
