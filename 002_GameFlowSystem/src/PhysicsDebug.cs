using System;

public static class PhysicsDebug
{
    public static void AppendPhysicsInfo(string text, bool once, string key)
    {
        throw new NotImplementedException();
    }

    public static string GetPercentageStr(float ratio, bool signed)
    {
        throw new NotImplementedException();
    }
}
