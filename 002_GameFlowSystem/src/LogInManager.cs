using System;

/// <summary>
/// The player's log-in to the game server, with the figures of the last one.
/// </summary>
public class LogInManager
{
    /// <summary>
    /// Where the last log-in ended and how long its steps took.
    /// </summary>
    public class LoginStatistics
    {
        public string GetLoginEndPoint()
        {
            throw new NotImplementedException();
        }

        public string GetLoginDuration()
        {
            throw new NotImplementedException();
        }

        public string GetFacebookStep()
        {
            throw new NotImplementedException();
        }

        public string GetDurationSinceLoginEnd()
        {
            throw new NotImplementedException();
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
