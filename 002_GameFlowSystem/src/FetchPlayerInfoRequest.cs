/// <summary>
/// Fetches a player's info: the logged-in player's when no id is given.
/// </summary>
public class FetchPlayerInfoRequest : BaseRequest<FetchPlayerInfoRequest>
{
    public string PlayerId;
    public WWWPlayer.Player ResponsePlayer;

    public void SetupRequest()
    {
        PlayerId = null;
    }

    public void SetupRequest(string playerId)
    {
        PlayerId = playerId;
    }
}
