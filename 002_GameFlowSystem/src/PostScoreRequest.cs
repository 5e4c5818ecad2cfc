/// <summary>
/// Carries a leaderboard score post: SetupRequest fills the target, value and leaderboard id, and
/// SaveScoreInfo attaches a pending score entry.
/// </summary>
public class PostScoreRequest : BaseRequest<PostScoreRequest>
{
    public LeaderboardName Target;
    public int Value;
    public string LeaderboardId;
    public PlayerScore.LeaderboardScoreToPost ScoreToPost;

    public void SetupRequest(LeaderboardName target, int value, string leaderboardId)
    {
        Target = target;
        Value = value;
        LeaderboardId = leaderboardId;
    }

    public void SaveScoreInfo(PlayerScore.LeaderboardScoreToPost scoreToPost)
    {
        ScoreToPost = scoreToPost;
    }
}
