// Stand-in for the game's server: the saved profile section the server keeps for a player, which their friends
// receive (GetFriendsRequest's State). The game has no request that uploads it, so a host or a test gives it.
public partial class GameServer
{
    /// <summary>Keeps a player's saved section (as the game saves it, XML); their friends get it as State.</summary>
    public void SetPlayerState(string playerId, string state)
    {
        Player(playerId)["State"] = state;
    }
}
