using System;

/// <summary>
/// A short leaderboard row that also shows how far the player got: completed with a score, in
/// progress, or not started.
/// </summary>
public class ShortLeaderboardDisplayItem : ShortLeaderboardDisplayItemBase
{
    public void DisplayPlayerInProgress(int holeCount)
    {
        throw new NotImplementedException();
    }

    public void DisplayPlayerNotStarted()
    {
        throw new NotImplementedException();
    }

    public void DisplayPlayerCompleted(LeaderboardPlayerSlot slot)
    {
        throw new NotImplementedException();
    }
}
