/// <summary>
/// The game's named leaderboards: one per hole, HOLE_1 + level number - 1, then one per course,
/// COURSE_1 + course index. COUNT names none of them: a leaderboard posted under COUNT is told by
/// its id.
/// </summary>
public enum LeaderboardName
{
    HOLE_1 = 0,
    COURSE_1 = 10000,
    COUNT = 20000
}
