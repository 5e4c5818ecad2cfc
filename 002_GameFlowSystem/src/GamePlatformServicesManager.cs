using GooglePlayGames;

/// <summary>
/// The platform game service account (Google Play games) the player is signed in with.
/// </summary>
public class GamePlatformServicesManager
{
    public class PlayerInfo
    {
        public string PlayerID;
        public string PlayerName;
    }

    private static GamePlatformServicesManager _instance;

    public static GamePlatformServicesManager Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new GamePlatformServicesManager();
            }
            return _instance;
        }
    }

    public bool IsPlayerAuthenticated
    {
        get { return PlayGamesPlatform.IsAuthenticated; }
    }

    /// <summary>
    /// The signed-in account, or null when no one is signed in.
    /// </summary>
    public PlayerInfo LocalPlayerInfo
    {
        get
        {
            if (!IsPlayerAuthenticated)
            {
                return null;
            }

            PlayerInfo playerInfo = new PlayerInfo();
            playerInfo.PlayerID = PlayGamesPlatform.PlayerId;
            playerInfo.PlayerName = PlayGamesPlatform.PlayerName;
            return playerInfo;
        }
    }
}
