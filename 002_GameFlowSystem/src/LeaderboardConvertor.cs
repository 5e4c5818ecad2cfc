using System;

public static class LeaderboardConvertor
{
    private static int _uidCount;

    public static string GenerateUid(string prefix)
    {
        _uidCount++;
        return prefix + "_" + _uidCount;
    }

    public static string GenerateCurrentVersusLeaderboardId(bool flag)
    {
        throw new NotImplementedException();
    }
}
