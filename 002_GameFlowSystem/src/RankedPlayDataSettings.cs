using System;

/// <summary>
/// Ranked progression: the player's rank and ball collection, and the medal of each rank.
/// </summary>
public class RankedPlayDataSettings : ConfigPattern<RankedPlayDataSettings, RankedPlaySettings>
{
    public int GetBallCollectionSizeForRank(int rank)
    {
        throw new NotImplementedException();
    }

    /// <summary>
    /// Applies a ranked result to the player's profile.
    /// </summary>
    public void UpdateRankAndBalls(bool victory, out int oldRank, out int oldBallCount, out int newRank, out int newBallCount)
    {
        throw new NotImplementedException();
    }

    /// <summary>
    /// The Resources path of the rank's big medal material.
    /// </summary>
    public string GetBigMedalMaterialNameForRank(int rank)
    {
        throw new NotImplementedException();
    }
}
