using System;

public static class CourseInfoExtension
{
    public static LeaderboardName RetrieveCourseLeaderboardName(int courseIndex)
    {
        throw new NotImplementedException();
    }
}
