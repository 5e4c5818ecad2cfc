/// <summary>
/// Maps a course index to a leaderboard: index 2 gives COURSE_1 + 2.
/// </summary>
public static class CourseInfoExtension
{
    public static LeaderboardName RetrieveCourseLeaderboardName(int courseIndex)
    {
        return LeaderboardName.COURSE_1 + courseIndex;
    }
}
