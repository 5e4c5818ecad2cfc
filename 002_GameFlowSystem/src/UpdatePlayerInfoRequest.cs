/// <summary>
/// Posts the player set by SetupRequest; the reply's ResponsePlayer member fills ResponsePlayer.
/// </summary>
public class UpdatePlayerInfoRequest : BaseRequest<UpdatePlayerInfoRequest>
{
    public WWWPlayer.Player RequestPlayer;
    public WWWPlayer.Player ResponsePlayer;

    public void SetupRequest(WWWPlayer.Player player)
    {
        RequestPlayer = player;
    }
}
