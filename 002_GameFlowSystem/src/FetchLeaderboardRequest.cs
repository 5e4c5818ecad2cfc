/// <summary>
/// Fetches a leaderboard. RequestUid is the caller's tag, kept so it can tell an outdated reply.
/// </summary>
public class FetchLeaderboardRequest : BaseRequest<FetchLeaderboardRequest>
{
    public LeaderboardName Target;
    public LeaderboardCollection Collection;
    public string LeaderboardId;
    public string RequestUid;
    public WWWPlayer.Leaderboard ResponseLeaderboard;

    public void SetupRequest(LeaderboardName target, LeaderboardCollection collection, string leaderboardId = "")
    {
        Target = target;
        Collection = collection;
        LeaderboardId = leaderboardId;
    }
}
