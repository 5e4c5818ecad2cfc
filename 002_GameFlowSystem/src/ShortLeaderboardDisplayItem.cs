/// <summary>
/// A short leaderboard row that also shows how far the player got: completed with a score, in
/// progress, or not started.
/// </summary>
public class ShortLeaderboardDisplayItem : ShortLeaderboardDisplayItemBase
{
    public UILabel RankLabel;
    public UILabel ScoreLabel;
    public UILabel PointsLabel;
    public UILabel StatusLabel;

    public void DisplayPlayerInProgress(int holeCount)
    {
        Show(string.Empty, string.Empty, string.Empty, string.Format(Localization.instance.Get("id_leaderboard_in_progress"), holeCount));
    }

    public void DisplayPlayerNotStarted()
    {
        Show(string.Empty, string.Empty, string.Empty, Localization.instance.Get("id_leaderboard_not_started"));
    }

    /// <summary>
    /// The rank ("-" when it has none), the golf score (signed hits above par) and the points.
    /// </summary>
    public void DisplayPlayerCompleted(LeaderboardPlayerSlot slot)
    {
        Show(slot.IsRankValid() ? slot.rank.ToString() : "-", (slot.value1 > 0 ? "+" : string.Empty) + slot.value1, slot.value2.ToString(), string.Empty);
    }

    private void Show(string rank, string score, string points, string status)
    {
        RankLabel.text = rank;
        ScoreLabel.text = score;
        PointsLabel.text = points;
        StatusLabel.text = status;
    }
}
