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

    public bool IsPlayerAuthenticated { get; private set; }

    public PlayerInfo LocalPlayerInfo { get; private set; }
}
