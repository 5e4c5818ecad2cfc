using System;

public static class LevelInfoExtension
{
    public static LeaderboardName RetrieveHoleLeaderboardName(int levelNumber)
    {
        throw new NotImplementedException();
    }

    public static int GetLogicalIndexForCurrentHoleDisplayIndex(int holeDisplayIndex)
    {
        throw new NotImplementedException();
    }
}
