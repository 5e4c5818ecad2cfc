using System;
using System.IO;
using System.IO.Compression;
using System.Text.Json;

/// <summary>
/// Packs a hole's replay into a compressed Base64 string for the server, and back.
/// </summary>
public static class ReplayDataUtils
{
    public enum CrunchAlgorithm
    {
        ThreeQuarters
    }

    /// <summary>
    /// A copy of the replay with fewer ball frames: ThreeQuarters drops every fourth frame, each
    /// kept frame lasting 4/3 as long, so shots play in the same time.
    /// </summary>
    public static LevelReplay CrunchData(LevelReplay replay, CrunchAlgorithm algorithm)
    {
        LevelReplay crunched = GetReplayFromDeflatedBase64(GetDeflatedBase64(replay));
        foreach (ShotReplay shot in crunched.ShotReplays)
        {
            for (int i = shot.BallFrames.Count - 1; i >= 0; i--)
            {
                if (i % 4 == 3)
                {
                    shot.BallFrames.RemoveAt(i);
                }
            }
            foreach (ShotReplay.BallSpinFrameData spin in shot.SpinFrames)
            {
                spin.Frame -= (spin.Frame + 1) / 4;
            }
            shot.DeltaTime *= 4f / 3f;
        }
        return crunched;
    }

    private static readonly JsonSerializerOptions _jsonOptions = new JsonSerializerOptions
    {
        IncludeFields = true,
        IgnoreReadOnlyProperties = true
    };

    /// <summary>
    /// The replay as JSON, deflated, in Base64.
    /// </summary>
    public static string GetDeflatedBase64(LevelReplay replay)
    {
        byte[] json = JsonSerializer.SerializeToUtf8Bytes(replay, _jsonOptions);
        using (MemoryStream deflated = new MemoryStream())
        {
            using (DeflateStream deflate = new DeflateStream(deflated, CompressionLevel.Optimal))
            {
                deflate.Write(json, 0, json.Length);
            }
            return Convert.ToBase64String(deflated.ToArray());
        }
    }

    public static LevelReplay GetReplayFromDeflatedBase64(string deflatedBase64)
    {
        using (DeflateStream inflate = new DeflateStream(new MemoryStream(Convert.FromBase64String(deflatedBase64)), CompressionMode.Decompress))
        {
            return JsonSerializer.Deserialize<LevelReplay>(inflate, _jsonOptions);
        }
    }
}
