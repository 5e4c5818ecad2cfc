using WWWPlayer;

/// <summary>
/// A turn kept until the server has accepted it.
/// </summary>
public class TurnBasedPendingNetworkRequest
{
    public string MatchId;
    public TurnBasedMatchFullGameData GameData;
}
