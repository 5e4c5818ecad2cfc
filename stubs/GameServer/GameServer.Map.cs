// Stand-in for the game's server: the saved profile sections the server keeps for each player (as the game saves
// them, XML), sent by the game's online save; a player's friends receive the section their request names as State.
using System.Collections.Generic;
using System.Text.Json.Nodes;

public partial class GameServer
{
    private readonly Dictionary<string, Dictionary<string, string>> _states = new Dictionary<string, Dictionary<string, string>>();

    private JsonObject UpdatePlayerStateRequest(JsonObject request, string user)
    {
        Player(user);
        Dictionary<string, string> sections;
        if (!_states.TryGetValue(user, out sections))
            _states[user] = sections = new Dictionary<string, string>();
        sections[(string)request["Profile"]] = Text(request["State"]);
        return new JsonObject();
    }

    // A player as a friend: with the player's saved section of that name as State, when there is one.
    private JsonObject Friend(JsonObject player, string profile)
    {
        JsonObject friend = player.DeepClone().AsObject();
        Dictionary<string, string> sections;
        string state;
        if (_states.TryGetValue(Text(player["Id"]), out sections) && sections.TryGetValue(profile, out state))
            friend["State"] = state;
        return friend;
    }
}
