using System;

/// <summary>
/// The player's log-in to the game server, with the figures of the last one.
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
}
