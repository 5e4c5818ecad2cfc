/// <summary>
/// The saved profile sections, each flagged for save on its own.
/// </summary>
public enum ProfileName
{
    PlayerStats,
    PlayerScore,
    Wallet,
    PowerUpInventory,
    FtueProgress,
    AchievementStats,
    PendingNetworkRequests,
    VersusMatchData
}
