// Stand-in for the game server's versus (one-versus-one, "OVO") matches, in memory. A match is "WaitingInvitees"
// (a challenge waiting for the invited player), "Opened" (a ranked match waiting for an opponent) or "Closed" (all
// joined: under way or over). Its players are "Invited", "Joined", "Declined", "Left" or "Done". Every turn result
// stores the match's game data and hands the turn to the other player while that player has holes left. Legacy
// matches (the old match API) are only listed and cancelled.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Nodes;

public partial class GameServer
{
    private readonly Dictionary<string, JsonObject> _matches = new Dictionary<string, JsonObject>();
    private readonly Dictionary<string, JsonObject> _matchData = new Dictionary<string, JsonObject>();
    private readonly Dictionary<string, KeyValuePair<string, string>> _legacyMatches = new Dictionary<string, KeyValuePair<string, string>>();

    /// <summary>Adds a match of the old API for the user, in the status MATCH_ACTIVE or MATCH_AUTO_MATCHING; its id.</summary>
    public string AddLegacyMatch(string user, string status)
    {
        string id = Guid.NewGuid().ToString("N");
        _legacyMatches[id] = new KeyValuePair<string, string>(user, status);
        return id;
    }

    private string Now()
    {
        return (DateTime.UtcNow + ClockOffset).ToString("o");
    }

    private static JsonObject PlayerStatus(string id, string status)
    {
        return new JsonObject { ["IdPlayer"] = id, ["MatchingStatus"] = status };
    }

    private static JsonArray Statuses(JsonObject match)
    {
        return match["PlayersStatus"].AsArray();
    }

    private static JsonObject StatusOf(JsonObject match, string user)
    {
        JsonObject status = Statuses(match).Select(s => s.AsObject()).FirstOrDefault(s => Text(s["IdPlayer"]) == user);
        if (status == null)
            throw new Refused(403, "Not in match " + Text(match["Id"]));
        return status;
    }

    private JsonObject NewMatch(string user, string status, bool ranked, JsonNode creationData)
    {
        Player(user);
        string id = Guid.NewGuid().ToString("N");
        JsonObject match = new JsonObject
        {
            ["Id"] = id,
            ["MatchStatus"] = status,
            ["PendingPlayerId"] = user,
            ["PlayersStatus"] = new JsonArray(PlayerStatus(user, "Joined")),
            ["Participants"] = new JsonArray(new JsonObject { ["IdParticipant"] = "1", ["IdPlayer"] = user }),
            ["Timestamp"] = Now(),
            ["GameTypeId"] = 0,
            ["Ranked"] = ranked,
            ["CustomData"] = creationData?.DeepClone()
        };
        _matches[id] = match;
        return match;
    }

    private JsonObject Match(JsonNode id)
    {
        JsonObject match;
        if (Text(id) == null || !_matches.TryGetValue(Text(id), out match))
            throw new Refused(404, "No match " + Text(id));
        return match;
    }

    private static JsonObject Answer(JsonObject match)
    {
        return new JsonObject { ["RequestTurnBasedMatch"] = match.DeepClone() };
    }

    private static JsonObject Answer(IEnumerable<JsonObject> matches)
    {
        return new JsonObject { ["RequestTurnBasedMatches"] = new JsonObject { ["Content"] = new JsonArray(matches.Select(m => m.DeepClone()).ToArray()) } };
    }

    private static void AddParticipant(JsonObject match, string user)
    {
        JsonArray participants = match["Participants"].AsArray();
        if (!participants.Any(p => Text(p["IdPlayer"]) == user))
            participants.Add(new JsonObject { ["IdParticipant"] = (participants.Count + 1).ToString(), ["IdPlayer"] = user });
    }

    // The holes a player has still to play in the match.
    private int HolesLeft(JsonObject match, string user)
    {
        int holes = match["CustomData"]?["LevelsToPlay"]?.AsArray().Count ?? 0;
        JsonObject data;
        int played = _matchData.TryGetValue(Text(match["Id"]), out data)
            ? data["Data"]["TurnData"].AsArray().Count(t => Text(t["PlayerId"]) == user)
            : 0;
        return holes - played;
    }

    // The turn goes to the first other player with holes left, else stays with the player if they have holes
    // left, else to nobody (the match is played out).
    private void HandTurn(JsonObject match, string user)
    {
        string next = match["Participants"].AsArray().Select(p => Text(p["IdPlayer"]))
            .Where(p => p != user).FirstOrDefault(p => HolesLeft(match, p) > 0);
        if (next == null && HolesLeft(match, user) > 0)
            next = user;
        match["PendingPlayerId"] = next ?? string.Empty;
    }

    private JsonObject OVOChallengeRequest(JsonObject request, string user)
    {
        string opponent = Text(request["OpponentUserId"]);
        Player(opponent);
        JsonObject match = NewMatch(user, "WaitingInvitees", false, request["CreationData"]);
        Statuses(match).Add(PlayerStatus(opponent, "Invited"));
        AddParticipant(match, opponent);
        return Answer(match);
    }

    private JsonObject OVOCreateRankedRequest(JsonObject request, string user)
    {
        JsonObject match = NewMatch(user, "Opened", true, request["CreationData"]);
        match["RankLevel"] = (int)request["RankLevel"];
        return Answer(match);
    }

    // Open ranked matches of that rank and game type made by other players.
    private JsonObject OVOFindAvailableRankedRequest(JsonObject request, string user)
    {
        Player(user);
        return Answer(_matches.Values.Where(m => Text(m["MatchStatus"]) == "Opened"
            && (int)m["RankLevel"] == (int)request["RankLevel"] && (int)m["GameTypeId"] == (int)request["GameTypeId"]
            && !Statuses(m).Any(s => Text(s["IdPlayer"]) == user)));
    }

    // The user's matches in that status.
    private JsonObject OVOGetMatchesRequest(JsonObject request, string user)
    {
        Player(user);
        string status = Text(request["MatchStatus"]);
        return Answer(_matches.Values.Where(m => Text(m["MatchStatus"]) == status && Statuses(m).Any(s => Text(s["IdPlayer"]) == user)));
    }

    // A match nobody has played yet answers an empty container.
    private JsonObject OVOGetMatchDataRequest(JsonObject request, string user)
    {
        JsonObject match = Match(request["RequestedMatchId"]);
        StatusOf(match, user);
        JsonObject data;
        _matchData.TryGetValue(Text(match["Id"]), out data);
        return new JsonObject
        {
            ["RequestedMatchId"] = match["Id"].DeepClone(),
            ["RequestTurnBasedMatchDataContainer"] = data != null ? data.DeepClone() : new JsonObject()
        };
    }

    private JsonObject OVOTurnResultRequest(JsonObject request, string user)
    {
        JsonObject match = Match(request["MatchId"]);
        if (Text(StatusOf(match, user)["MatchingStatus"]) != "Joined")
            throw new Refused(409, "Not playing match " + Text(match["Id"]));
        string now = Now();
        JsonObject data = new JsonObject { ["IdMatch"] = match["Id"].DeepClone(), ["Data"] = request["GameData"].DeepClone(), ["Timestamp"] = now };
        _matchData[Text(match["Id"])] = data;
        match["Summary"] = request["GameData"]["Summary"]?.DeepClone();
        match["Timestamp"] = now;
        HandTurn(match, user);
        return new JsonObject { ["RequestTurnBasedMatchDataContainer"] = data.DeepClone() };
    }

    // The invited player joins a challenge, or a player takes the free seat of an open ranked match; once
    // everyone has joined the match is under way ("Closed").
    private JsonObject OVOJoinRequest(JsonObject request, string user)
    {
        JsonObject match = Match(request["MatchId"]);
        Player(user);
        if (Text(match["MatchStatus"]) == "Opened")
        {
            Statuses(match).Add(PlayerStatus(user, "Joined"));
            AddParticipant(match, user);
        }
        else
        {
            StatusOf(match, user)["MatchingStatus"] = "Joined";
        }
        if (Statuses(match).All(s => Text(s["MatchingStatus"]) == "Joined"))
        {
            match["MatchStatus"] = "Closed";
            string pending = Text(match["PendingPlayerId"]);
            if (pending == null || HolesLeft(match, pending) <= 0)
                HandTurn(match, pending);
        }
        match["Timestamp"] = Now();
        return Answer(match);
    }

    private JsonObject SetStatus(JsonObject request, string user, string status)
    {
        JsonObject match = Match(request["MatchId"]);
        StatusOf(match, user)["MatchingStatus"] = status;
        match["Timestamp"] = Now();
        return Answer(match);
    }

    private JsonObject OVODeclineRequest(JsonObject request, string user)
    {
        return SetStatus(request, user, "Declined");
    }

    private JsonObject OVOLeaveRequest(JsonObject request, string user)
    {
        return SetStatus(request, user, "Left");
    }

    private JsonObject OVOFinishRequest(JsonObject request, string user)
    {
        return SetStatus(request, user, "Done");
    }

    // The match is gone for every player.
    private JsonObject OVOCancelRequest(JsonObject request, string user)
    {
        JsonObject match = Match(request["MatchId"]);
        StatusOf(match, user);
        _matches.Remove(Text(match["Id"]));
        _matchData.Remove(Text(match["Id"]));
        return Answer(match);
    }

    private JsonObject OVOGetLegacyMatchesRequest(JsonObject request, string user)
    {
        string status = Text(request["MatchStatus"]);
        return Answer(_legacyMatches.Where(m => m.Value.Key == user && m.Value.Value == status).Select(m => new JsonObject { ["Id"] = m.Key }));
    }

    private JsonObject OVOLegacyCancelRequest(JsonObject request, string user)
    {
        KeyValuePair<string, string> match;
        string id = Text(request["MatchId"]);
        if (id == null || !_legacyMatches.TryGetValue(id, out match) || match.Key != user)
            throw new Refused(404, "No legacy match " + id);
        _legacyMatches.Remove(id);
        return new JsonObject();
    }
}
