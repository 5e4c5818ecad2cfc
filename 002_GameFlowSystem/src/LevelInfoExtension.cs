public static class LevelInfoExtension
{
    public static LeaderboardName RetrieveHoleLeaderboardName(int levelNumber)
    {
        return LeaderboardName.HOLE_1 + (levelNumber - 1);
    }

    /// <summary>
    /// The level number of the hole at this map position on the current course.
    /// </summary>
    public static int GetLogicalIndexForCurrentHoleDisplayIndex(int holeDisplayIndex)
    {
        return UnityService<TransientDataManager>.Instance.CurrentCourseIndex * 18 + holeDisplayIndex;
    }
}
