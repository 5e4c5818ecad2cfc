/// <summary>
/// Owns the player list and the active player's saved profile sections.
/// </summary>
public class PersistentManager : UnityService<PersistentManager>
{
    private PlayerHandler _players = new PlayerHandler();
    private Profile _profile = new Profile();
    private PlayerStats _profilePlayerStats = new PlayerStats();
    private PlayerScore _profilePlayerScore = new PlayerScore();
    private Wallet _profileWallet = new Wallet();
    private PowerUpInventory _profilePowerUpInventory = new PowerUpInventory();
    private AchievementStats _profileAchievementStats = new AchievementStats();
    private FtueProgress _profileFtue = new FtueProgress();
    private PlayerCustomization _profileCustomization = new PlayerCustomization();
    private PendingNetworkRequests _profilePendingNetworkRequests = new PendingNetworkRequests();

    public PlayerHandler Players { get { return _players; } }
    public Profile Profile { get { return _profile; } }
    public PlayerStats ProfilePlayerStats { get { return _profilePlayerStats; } }
    public PlayerScore ProfilePlayerScore { get { return _profilePlayerScore; } }
    public Wallet ProfileWallet { get { return _profileWallet; } }
    public PowerUpInventory ProfilePowerUpInventory { get { return _profilePowerUpInventory; } }
    public AchievementStats ProfileAchievementStats { get { return _profileAchievementStats; } }
    public FtueProgress ProfileFtue { get { return _profileFtue; } }
    public PlayerCustomization ProfileCustomization { get { return _profileCustomization; } }
    public PendingNetworkRequests ProfilePendingNetworkRequests { get { return _profilePendingNetworkRequests; } }

    public override void Update()
    {
        _players.Update();
    }
}
