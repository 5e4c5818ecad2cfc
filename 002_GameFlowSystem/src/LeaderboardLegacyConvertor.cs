using System;
using System.Collections.Generic;

/// <summary>
/// Reads and writes the older leaderboard score format, where one value holds a golf score and points.
/// </summary>
public static class LeaderboardLegacyConvertor
{
    public static KeyValuePair<int, int>? ConvertLbScore(int lbScore, bool isCourse, CourseInfo course, LevelInfo level)
    {
        throw new NotImplementedException();
    }

    public static int GolfScoreToCourseHits(int? golfScore, CourseInfo course)
    {
        throw new NotImplementedException();
    }

    public static int GolfScoreToLevelHits(int? golfScore, LevelInfo level)
    {
        throw new NotImplementedException();
    }
}
