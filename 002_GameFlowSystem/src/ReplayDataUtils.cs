using System;

/// <summary>
/// Packs a hole's replay into a compressed Base64 string for the server, and back.
/// </summary>
public static class ReplayDataUtils
{
    public enum CrunchAlgorithm
    {
        ThreeQuarters
    }

    public static LevelReplay CrunchData(LevelReplay replay, CrunchAlgorithm algorithm)
    {
        throw new NotImplementedException();
    }

    public static string GetDeflatedBase64(LevelReplay replay)
    {
        throw new NotImplementedException();
    }

    public static LevelReplay GetReplayFromDeflatedBase64(string deflatedBase64)
    {
        throw new NotImplementedException();
    }
}
