using System.Collections.Generic;

/// <summary>
/// Reads and writes the older leaderboard score format, where one value holds a player's hits on a
/// hole or course and the points earned there: (MaxHits - hits) * PointsRange + points. Fewer hits,
/// then more points, give a higher value, the order the server ranks by; 0 or less is no score. The
/// golf score read from it is the hits above par (the hole's par, or the sum of the course's pars).
/// </summary>
public static class LeaderboardLegacyConvertor
{
    private const int MaxHits = 1000;
    private const int PointsRange = 1000000;

    public static int ToLbScore(int hits, int points)
    {
        return hits > 0 ? (MaxHits - hits) * PointsRange + points : 0;
    }

    public static KeyValuePair<int, int>? ConvertLbScore(int lbScore, bool isCourse, CourseInfo course, LevelInfo level)
    {
        if (lbScore <= 0)
        {
            return null;
        }
        int hits = MaxHits - lbScore / PointsRange;
        return new KeyValuePair<int, int>(hits - (isCourse ? CoursePar(course) : level.Par), lbScore % PointsRange);
    }

    public static int GolfScoreToLevelHits(int? golfScore, LevelInfo level)
    {
        return golfScore != null ? golfScore.Value + level.Par : 0;
    }

    private static int CoursePar(CourseInfo course)
    {
        int par = 0;
        foreach (LevelInfo level in course.Levels)
        {
            par += level.Par;
        }
        return par;
    }
}
