using System;
using System.Collections;
using System.Text.Json.Nodes;

/// <summary>
/// The player's log-in to the game server, with the figures of the last one. Once the players are
/// loaded and the server's status page has answered, the active player's info goes to the server (with
/// a Facebook account, the account's name and picture first) and the id the server answers is the
/// logged-in user's.
/// </summary>
public class LogInManager
{
    /// <summary>
    /// Where the last log-in ended and how long its steps took, as the log-in flow records them; durations
    /// are whole seconds.
    /// </summary>
    public class LoginStatistics
    {
        public string EndPoint = string.Empty;
        public string FacebookStep = string.Empty;
        public DateTime LoginStart;
        public DateTime LoginEnd;

        public string GetLoginEndPoint()
        {
            return EndPoint;
        }

        public string GetLoginDuration()
        {
            return ((int)(LoginEnd - LoginStart).TotalSeconds).ToString();
        }

        public string GetFacebookStep()
        {
            return FacebookStep;
        }

        public string GetDurationSinceLoginEnd()
        {
            return ((int)(DateTime.Now - LoginEnd).TotalSeconds).ToString();
        }
    }

    private static LogInManager _instance = null;
    public static LogInManager Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new LogInManager();
            }
            return _instance;
        }
    }

    private LoginStatistics _loginStats = new LoginStatistics();

    public LoginStatistics LoginStats
    {
        get { return _loginStats; }
    }

    /// <summary>
    /// Logs the players' active player in, as a coroutine: nothing is sent when the server is down or
    /// out of reach. The log-in's figures go to marketing whatever its outcome.
    /// </summary>
    public IEnumerator LogIn(PlayerHandler players)
    {
        _loginStats.LoginStart = DateTime.Now;
        // The server's first answer (its status page, read at start) or the failure to reach it.
        while (!WWWStashboard.IsConnectedToServer && !WWWStashboard.HasFailedToConnectServer)
        {
            yield return null;
        }

        _loginStats.FacebookStep = "Skipped";
        if (FacebookManager.Instance.IsLoggedIn())
        {
            FB.API("/me?fields=name,picture", me => ReadFacebookProfile(me, players));
        }

        RequestResult? result = null;
        if (WWWStashboard.IsConnectedToServer)
        {
            Action<RequestResult> onUpdated = updated => result = updated;
            players.OnActivePlayerInfoUpdated += onUpdated;
            players.UpdateActivePlayerInfo();
            while (result == null)
            {
                yield return null;
            }
            players.OnActivePlayerInfoUpdated -= onUpdated;
        }

        _loginStats.LoginEnd = DateTime.Now;
        _loginStats.EndPoint = result == null ? "Offline" : result == RequestResult.Success ? "ServerLogin" : "ServerLoginFailed";
        if (result == RequestResult.Success)
        {
            WWWCache.Instance.LoginUserId = players.ActivePlayer.Id;
            WWWCustom.DebugLog(players.ActivePlayer.Name + " is logged in, player id " + players.ActivePlayer.Id, "LOGIN");
        }
        UnityService<MarketingServices>.Instance.LogLoginResult();
    }

    // The active player takes the account's name and picture.
    private void ReadFacebookProfile(FBResult result, PlayerHandler players)
    {
        if (result.Error != null)
        {
            _loginStats.FacebookStep = "Failed";
            return;
        }
        JsonNode me = JsonNode.Parse(result.Text);
        players.SetActivePlayerName((string)me["name"]);
        players.SetActivePlayerImageURL((string)me["picture"]["data"]["url"]);
        _loginStats.FacebookStep = "Profile";
    }
}
