using WWWPlayer;

/// <summary>
/// Sends the match's game data with the player's new turn; the server answers with the stored data.
/// </summary>
public class OVOTurnResultRequest : BaseRequest<OVOTurnResultRequest>
{
    public string MatchId;
    public TurnBasedMatchFullGameData GameData;
    public TurnBasedMatchGameDataContainer RequestTurnBasedMatchDataContainer = new TurnBasedMatchGameDataContainer();

    public void SetupRequest(string matchId, TurnBasedMatchFullGameData gameData)
    {
        MatchId = matchId;
        GameData = gameData;
    }
}
