/// <summary>
/// The leaderboard collections; only the social one is defined.
/// </summary>
public enum LeaderboardCollection
{
    SOCIAL
}
