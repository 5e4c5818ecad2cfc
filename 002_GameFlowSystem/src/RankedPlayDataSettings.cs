/// <summary>
/// Ranked progression: the player's rank and ball collection, and the medal of each rank. Rank 1 is
/// the top one; a player not ranked yet (rank 0) starts at the lowest rank.
/// </summary>
public class RankedPlayDataSettings : ConfigPattern<RankedPlayDataSettings, RankedPlaySettings>
{
    public RankedPlaySettings.RankData GetRankData(int rank)
    {
        return Config.Ranks[System.Math.Min(System.Math.Max(rank, 1), Config.Ranks.Length) - 1];
    }

    public int GetBallCollectionSizeForRank(int rank)
    {
        return GetRankData(rank).BallCollectionSize;
    }

    /// <summary>
    /// Applies a ranked result to the player's profile. A win adds a ball, or moves up a rank when
    /// the collection is already full (the top rank stays full); a loss takes a ball, or moves down
    /// a rank with an empty collection (the lowest rank loses nothing).
    /// </summary>
    public void UpdateRankAndBalls(bool victory, out int oldRank, out int oldBallCount, out int newRank, out int newBallCount)
    {
        PlayerStats stats = UnityService<PersistentManager>.Instance.ProfilePlayerStats;
        int lowestRank = Config.Ranks.Length;
        oldRank = stats.RankLevel >= 1 && stats.RankLevel <= lowestRank ? stats.RankLevel : lowestRank;
        oldBallCount = stats.RankedBallCount;
        newRank = oldRank;
        newBallCount = oldBallCount;

        if (victory)
        {
            if (oldBallCount < GetBallCollectionSizeForRank(oldRank))
            {
                newBallCount = oldBallCount + 1;
            }
            else if (oldRank > 1)
            {
                newRank = oldRank - 1;
                newBallCount = 0;
            }
        }
        else if (oldBallCount > 0)
        {
            newBallCount = oldBallCount - 1;
        }
        else if (oldRank < lowestRank)
        {
            newRank = oldRank + 1;
            newBallCount = 0;
        }

        stats.RankLevel = newRank;
        stats.RankedBallCount = newBallCount;
    }

    /// <summary>
    /// The Resources path of the rank's big medal material.
    /// </summary>
    public string GetBigMedalMaterialNameForRank(int rank)
    {
        return GetRankData(rank).BigMedalMaterialName;
    }
}
