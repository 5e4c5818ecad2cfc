/// <summary>
/// Saves one profile section of the logged-in player on the server, as the game saves it (XML): the
/// player's state, which the player's friends receive.
/// </summary>
public class UpdatePlayerStateRequest : BaseRequest<UpdatePlayerStateRequest>
{
    public ProfileName Profile;
    public string State;

    public void SetupRequest(ProfileName profile, string state)
    {
        Profile = profile;
        State = state;
    }
}
