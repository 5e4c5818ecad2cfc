public enum LeaderboardName
{
    COUNT
}
