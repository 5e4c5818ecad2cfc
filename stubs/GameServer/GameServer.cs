// Stand-in for the game's server: HTTP on 127.0.0.1 with its state in memory. The client posts each request as
// JSON to /<request class name>, with the logged-in user id in the UserId header; the method of that name here
// answers with the members that fill the request's response fields. A refused request gets an error status.
// GET /status is the server-status page, GET /time the server clock, GET /bundles/<name> the file
// Bundles/<name>.json (the remote bundle dictionary and its bundles).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Text;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Text.RegularExpressions;
using System.Threading;

public partial class GameServer
{
    /// <summary>The entries a leaderboard answer lists before the player's own.</summary>
    private const int TopEntries = 10;

    private readonly HttpListener _listener = new HttpListener();
    private readonly Dictionary<string, JsonObject> _players = new Dictionary<string, JsonObject>();
    private readonly Dictionary<string, Dictionary<string, int>> _leaderboards = new Dictionary<string, Dictionary<string, int>>();
    private readonly HashSet<string> _receipts = new HashSet<string>();

    /// <summary>What the status page reports: Up, Warning or Down.</summary>
    public string Status = "Up";

    /// <summary>How far the server clock is ahead of this machine's.</summary>
    public TimeSpan ClockOffset;

    private class Refused : Exception
    {
        public readonly int Code;

        public Refused(int code, string message) : base(message)
        {
            Code = code;
        }
    }

    public void Start(int port)
    {
        _listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
        _listener.Start();
        new Thread(Serve) { IsBackground = true }.Start();
    }

    public void Stop()
    {
        _listener.Close();
    }

    // One request at a time, so the state needs no lock.
    private void Serve()
    {
        while (_listener.IsListening)
        {
            HttpListenerContext context;
            try
            {
                context = _listener.GetContext();
            }
            catch (Exception)
            {
                return;
            }
            try
            {
                Answer(context);
            }
            catch (Exception e) when (e is ObjectDisposedException || e is HttpListenerException)
            {
                // The server was stopped, or the client went away, while the request was answered.
            }
        }
    }

    private void Answer(HttpListenerContext context)
    {
        HttpListenerResponse response = context.Response;
        byte[] body;
        try
        {
            body = Reply(context.Request);
        }
        catch (Refused e)
        {
            response.StatusCode = e.Code;
            body = Encoding.UTF8.GetBytes(new JsonObject { ["Error"] = e.Message }.ToJsonString());
        }
        catch (Exception e)
        {
            response.StatusCode = 400;
            body = Encoding.UTF8.GetBytes(new JsonObject { ["Error"] = "Bad request: " + e.Message }.ToJsonString());
        }
        response.ContentType = "application/json";
        response.OutputStream.Write(body, 0, body.Length);
        response.Close();
    }

    private byte[] Reply(HttpListenerRequest request)
    {
        string path = request.Url.AbsolutePath;
        if (path == "/status")
            return Json(new JsonObject { ["Status"] = Status });
        if (path == "/time")
            return Json(new JsonObject { ["ServerTime"] = DateTime.UtcNow + ClockOffset });

        Match bundle = Regex.Match(path, "^/bundles/([A-Za-z0-9_]+)$");
        if (bundle.Success)
        {
            string file = Path.Combine(AppContext.BaseDirectory, "Bundles", bundle.Groups[1].Value + ".json");
            if (!File.Exists(file))
                throw new Refused(404, "No bundle " + bundle.Groups[1].Value);
            return File.ReadAllBytes(file);
        }

        MethodInfo handler = path.EndsWith("Request") && request.HttpMethod == "POST"
            ? GetType().GetMethod(path.Substring(1), BindingFlags.NonPublic | BindingFlags.Instance, new[] { typeof(JsonObject), typeof(string) })
            : null;
        if (handler == null)
            throw new Refused(404, "No endpoint " + request.HttpMethod + " " + path);

        string posted = new StreamReader(request.InputStream, Encoding.UTF8).ReadToEnd();
        string user = request.Headers["UserId"];
        try
        {
            return Json((JsonObject)handler.Invoke(this, new object[] { JsonNode.Parse(posted).AsObject(), string.IsNullOrEmpty(user) ? null : user }));
        }
        catch (TargetInvocationException e)
        {
            throw e.InnerException;
        }
    }

    private static byte[] Json(JsonObject reply)
    {
        return Encoding.UTF8.GetBytes(reply.ToJsonString());
    }

    private static string Text(JsonNode node)
    {
        string text = (string)node;
        return string.IsNullOrEmpty(text) ? null : text;
    }

    private JsonObject Player(string id)
    {
        JsonObject player;
        if (id == null || !_players.TryGetValue(id, out player))
            throw new Refused(404, "No player " + id);
        return player;
    }

    // Players: a player sent without an id is the logged-in user, else a new player with a new id.
    private JsonObject UpdatePlayerInfoRequest(JsonObject request, string user)
    {
        JsonObject player = request["RequestPlayer"].DeepClone().AsObject();
        string id = Text(player["Id"]) ?? user ?? Guid.NewGuid().ToString("N");
        player["Id"] = id;
        _players[id] = player;
        return new JsonObject { ["ResponsePlayer"] = player.DeepClone() };
    }

    // No player id: the logged-in user's info.
    private JsonObject FetchPlayerInfoRequest(JsonObject request, string user)
    {
        return new JsonObject { ["ResponsePlayer"] = Player(Text(request["PlayerId"]) ?? user).DeepClone() };
    }

    // The stand-in knows no social network: every other player is a friend. A friend comes with the saved
    // section the request names (GameServer.Map.cs), else without State.
    private JsonObject GetFriendsRequest(JsonObject request, string user)
    {
        Player(user);
        JsonArray friends = new JsonArray(_players.Values.Where(p => Text(p["Id"]) != user).Select(p => Friend(p, (string)request["Profile"])).ToArray());
        return new JsonObject { ["RequestFriendsList"] = new JsonObject { ["Result"] = friends } };
    }

    private Dictionary<string, int> Leaderboard(JsonObject request)
    {
        string name = request["Target"] + "/" + Text(request["LeaderboardId"]);
        Dictionary<string, int> scores;
        if (!_leaderboards.TryGetValue(name, out scores))
            _leaderboards[name] = scores = new Dictionary<string, int>();
        return scores;
    }

    // A leaderboard keeps each player's best (highest) value.
    private JsonObject PostScoreRequest(JsonObject request, string user)
    {
        Player(user);
        Dictionary<string, int> scores = Leaderboard(request);
        int value = (int)request["Value"];
        int best;
        scores[user] = scores.TryGetValue(user, out best) ? Math.Max(best, value) : value;
        return new JsonObject();
    }

    // The top entries by value, ranked (equal values share a rank), the total count and the user's own entry,
    // marked Appended when it is not among the top ones. Social and global are the same players here.
    private JsonObject FetchLeaderboardRequest(JsonObject request, string user)
    {
        Dictionary<string, int> scores = Leaderboard(request);
        List<KeyValuePair<string, int>> sorted = scores.OrderByDescending(s => s.Value).ToList();
        Func<int, JsonObject> entry = i => new JsonObject
        {
            ["Player"] = Player(sorted[i].Key).DeepClone(),
            ["Value"] = sorted[i].Value,
            ["Rank"] = 1 + sorted.Count(s => s.Value > sorted[i].Value),
            ["Appended"] = i >= TopEntries
        };
        int mine = sorted.FindIndex(s => s.Key == user);
        JsonObject leaderboard = new JsonObject
        {
            ["Id"] = Text(request["LeaderboardId"]) ?? string.Empty,
            ["Items"] = new JsonArray(Enumerable.Range(0, Math.Min(TopEntries, sorted.Count)).Select(entry).ToArray()),
            ["Count"] = sorted.Count,
            ["PlayerScore"] = mine >= 0 ? entry(mine) : null
        };
        return new JsonObject { ["ResponseLeaderboard"] = leaderboard };
    }

    // A receipt is valid when it is signed, names the product bought and was not verified before.
    private JsonObject PurchaseVerifyRequest(JsonObject request, string user)
    {
        string data = Text(request["Data"]);
        bool valid = false;
        try
        {
            valid = Text(request["Signature"]) != null && data != null
                && Text((JsonNode.Parse(data) as JsonObject)?["productId"]) == Text(request["ProductIdentifier"])
                && _receipts.Add(data);
        }
        catch (JsonException)
        {
        }
        return new JsonObject { ["ReceiptValidationValid"] = valid };
    }
}
