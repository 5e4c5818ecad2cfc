/// <summary>
/// Owns the player list and the active player's saved profile sections. At start it loads the
/// players, makes the signed-in platform account's player (else the local one) active and reads
/// that player's sections, then logs that player in to the game server.
/// </summary>
public class PersistentManager : UnityService<PersistentManager>
{
    /// <summary>
    /// The profile sections below start as new objects and are replaced with the loaded ones in
    /// OnLoadPlayersCompleted. Until then, readers of the properties get these defaults.
    /// </summary>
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
    private VersusMatchData _profileVersusMatchData = new VersusMatchData();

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
    public VersusMatchData ProfileVersusMatchData { get { return _profileVersusMatchData; } }

    public override void Start()
    {
        // Subscribes before calling Load, so the completion event is not missed if Load raises it
        // at once.
        _players.OnLoadPlayersCompleted += OnLoadPlayersCompleted;
        _players.Load();
    }

    private void OnLoadPlayersCompleted()
    {
        // Either way the active player is picked by the same login user id. The branch only
        // chooses whether the online or the local entry becomes active.
        if (GamePlatformServicesManager.Instance.IsPlayerAuthenticated)
        {
            _players.SetOnlinePlayerActive(WWWCache.Instance.LoginUserId);
        }
        else
        {
            _players.SetLocalPlayerActive(WWWCache.Instance.LoginUserId);
        }

        // Every section is read from the active player's sub-folder, so the sections must be
        // loaded after the active player is set above.
        string subFolder = _players.ActivePlayer.SubFolder;
        _profilePlayerStats = _profile.Load<PlayerStats>(subFolder, ProfileName.PlayerStats);
        _profilePlayerScore = _profile.Load<PlayerScore>(subFolder, ProfileName.PlayerScore);
        _profileWallet = _profile.Load<Wallet>(subFolder, ProfileName.Wallet);
        _profilePowerUpInventory = _profile.Load<PowerUpInventory>(subFolder, ProfileName.PowerUpInventory);
        _profileAchievementStats = _profile.Load<AchievementStats>(subFolder, ProfileName.AchievementStats);
        _profileFtue = _profile.Load<FtueProgress>(subFolder, ProfileName.FtueProgress);
        _profilePendingNetworkRequests = _profile.Load<PendingNetworkRequests>(subFolder, ProfileName.PendingNetworkRequests);
        _profileVersusMatchData = _profile.Load<VersusMatchData>(subFolder, ProfileName.VersusMatchData);
        // The login runs as a coroutine on UnityServiceManager, with the player handler, and
        // starts only once the sections above are in place.
        UnityServiceManager.Instance.StartCoroutine(LogInManager.Instance.LogIn(_players));
    }

    public override void Update()
    {
        // Each frame the player handler is updated first, then the profile.
        _players.Update();
        _profile.Update();
    }
}
