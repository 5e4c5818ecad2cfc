/*
 * Checks ball configuration lookups and the predicted shot arc that BallCurve draws. Each test
 * starts from a reset player loop and points UNITY_PERSISTENT_DATA_PATH at a fresh temporary
 * folder, which Dispose unsets and deletes. The first test loads the config asynchronously: it
 * pumps frames until the completion event sets a flag, then queries stats by name, by level and by
 * the equipped ball. The arc tests build the test course, add a curve through MakeCurve, and read
 * the LineRenderer's private positions and colours by reflection.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

public class BallDataTests : IDisposable
{
    /// <summary>
    /// xUnit creates a new class instance for each test, so each test gets its own folder name; the
    /// "N" format writes the Guid without dashes.
    /// </summary>
    private readonly string _data = Path.Combine(Path.GetTempPath(), "ball-tests-" + Guid.NewGuid().ToString("N"));

    public BallDataTests()
    {
        PlayerLoop.Reset();
        Environment.SetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH", _data);
    }

    public void Dispose()
    {
        PlayerLoop.Reset();
        Environment.SetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH", null);
        // The folder exists only if something was written into it, so it is deleted only when
        // present.
        if (Directory.Exists(_data))
            Directory.Delete(_data, true);
    }

    /// <summary>
    /// Reads a private instance field by name, here the LineRenderer's positions and startColor. If
    /// no field has that name, GetField returns null and this call throws.
    /// </summary>
    private static T Field<T>(object target, string name)
    {
        return (T)target.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(target);
    }

    [Fact]
    public void BallStatsAreLookedUpByNameByLevelAndByWhatThePlayerHasEquipped()
    {
        // The service manager is created and given one frame before BallConfig and the persistent
        // profile are used below.
        new GameObject("UnityServiceManager", typeof(UnityServiceManager));
        PlayerLoop.Frame();
        BallConfig config = BallConfig.Instance;
        // Stays null until the completion handler runs, which keeps only the first (success) flag.
        bool? loaded = null;
        Action<bool, bool> completed = (ok, updated) => loaded = ok;
        config.OnLoadConfigCompleted += completed;
        config.LoadConfig();
        // Pumps at most 300 frames; if loading never completes, loaded stays null and Assert.True
        // fails on it.
        PlayerLoop.RunUntil(() => loaded != null, 300);
        config.OnLoadConfigCompleted -= completed;
        Assert.True(loaded);

        BallStats standard = config.Config.BallStatList[0];
        Assert.Equal("Distance", config.GetBallStats("Distance").Name);
        // An unknown name falls back to the first entry of BallStatList, index 0, and not to null.
        Assert.Same(standard, config.GetBallStats("No such ball"));
        Assert.Equal(1, config.GetBallStatsIndex("Distance"));
        Assert.Equal(0, config.GetBallStatsIndex("No such ball"));
        Assert.Equal("Level 2", config.GetBallLevel("Distance", 1).LocalizeName);
        // Level 5 is past Distance's last level (max index 1), so the default lookup returns level
        // 0. With the third argument false, the out-of-range -1 gives null instead.
        Assert.Same(config.GetBallStats("Distance").BallLevels[0], config.GetBallLevel("Distance", 5));
        Assert.Null(config.GetBallLevel("Distance", -1, false));
        Assert.Equal(1, config.GetBallStats("Distance").GetMaxBallLevelIndex());

        PlayerStats player = UnityService<PersistentManager>.Instance.ProfilePlayerStats;
        // Level index 1 is the level named "2", and its localized name is "Level 2".
        player.EquippedBallName = "Distance";
        player.EquippedBallLevel = 1;
        Assert.Equal("2", config.GetEquippedBallLevel().Name);
        Assert.Same(config.GetBallStats("Distance"), config.GetEquippedBallStats());
        // With the level set to -1, GetAvailableBallLevel returns the level named "1".
        player.EquippedBallLevel = -1;
        Assert.Equal("1", config.GetEquippedBallStats().GetAvailableBallLevel().Name);
        // Resets the profile's equipped ball to an empty name and level 0.
        player.EquippedBallName = string.Empty;
        player.EquippedBallLevel = 0;
    }

    /// <summary>
    /// The holder stays inactive until the prefab and PowerColor are assigned, so the component's
    /// activation code sees them. The line prefab itself stays inactive; the tests find the drawn
    /// LineRenderers among the curve's children.
    /// </summary>
    private static BallCurve MakeCurve()
    {
        GameObject line = new GameObject("Line", typeof(LineRenderer), typeof(DetectTrees));
        line.GetComponent<LineRenderer>().sharedMaterial = (Material)Resources.Load("ShotArc", typeof(Material));
        line.SetActive(false);
        GameObject holder = new GameObject("Curve");
        holder.SetActive(false);
        BallCurve curve = holder.AddComponent<BallCurve>();
        curve._lineRendererObjectPrefab = line;
        curve.PowerColor = Color.red;
        holder.SetActive(true);
        return curve;
    }

    [Fact]
    public void ThePredictedArcFollowsTheFlightForItsAirTimeAndStopsAtTheTargetHeight()
    {
        Course.Build();
        BallCurve curve = MakeCurve();
        LineRenderer line = curve.GetComponentInChildren<LineRenderer>();
        Club club = new Club();

        // The first setup returns true. The same call repeated with identical inputs returns
        // false.
        Assert.True(curve.SetupCurve(Vector3.zero, new Vector3(0f, 0f, 100f), 0.5f, club, 100f));
        Assert.False(curve.SetupCurve(Vector3.zero, new Vector3(0f, 0f, 100f), 0.5f, club, 100f));
        Vector3[] points = Field<Vector3[]>(line, "positions");
        // 3.43 s in the air at a 0.5 s step: 7 points, 0.5 s apart, all above the target height.
        Assert.Equal(Mathf.CeilToInt(club.GetNoSpinAirTime(100f) / 0.5f), points.Length);
        // The first point is the start, and the second is half a second of the no-spin speed along
        // z.
        Assert.Equal(Vector3.zero, points[0]);
        Assert.Equal(club.GetNoSpinSpeedByHeight(100f, 0.5f).z * 0.5f, points[1].z, 3);
        Assert.True(points.Skip(1).All(p => p.y > 0.5f));
        // Without a power-up the arc starts white. With PowerShot armed it starts in PowerColor,
        // which MakeCurve set to red.
        Assert.Equal(Color.white, Field<Color>(line, "startColor"));

        // An uphill target: the arc ends where it comes down through the plane above it.
        ManagerSingleton<PowerUpManager>.Instance.Activate(PowerUpType.PowerShot);
        // Target height 7 plus the 0.5 height argument gives 7.5. The sixth point is still above
        // 7.5 and the seventh is cut to exactly 7.5.
        Assert.True(curve.SetupCurve(Vector3.zero, new Vector3(0f, 7f, 100f), 0.5f, club, 100f));
        points = Field<Vector3[]>(line, "positions");
        Assert.Equal(7, points.Length);
        Assert.True(points[5].y > 7.5f);
        Assert.Equal(7.5f, points[6].y, 3);
        Assert.Equal(Color.red, Field<Color>(line, "startColor"));
    }

    [Fact]
    public void OnAWeakDeviceTheArcIsDrawnWithFewerLongerSegments()
    {
        // This changes the shared device config, so the finally block puts Regular back; otherwise
        // later tests would run as a low-end device.
        UnityDeviceConfig devices = DeviceConfig.Instance.Config;
        devices.DefaultGroupId = DeviceConfig.GroupId.LowEnd;
        try
        {
            Course.Build();
            BallCurve curve = MakeCurve();
            // The low-end settings expected here are a 2.75 s step, at least 1 vertex and 15 child
            // segments.
            Assert.Equal(2.75f, curve.TrajectoryDeltaTime);
            Assert.Equal(1, curve.VertexCountMin);
            LineRenderer[] segments = curve.GetComponentsInChildren<LineRenderer>();
            Assert.Equal(15, segments.Length);

            curve.SetupCurve(Vector3.zero, new Vector3(0f, 0f, 150f), 0.5f, new Club(), 150f);
            // 4.2 s in the air at a 2.75 s step: two points, so one segment shown, the others hidden and cleared.
            Assert.Equal(1, segments.Count(s => s.enabled));
            // The shown segment runs from the start to a point past z 50.
            Assert.Equal(Vector3.zero, Field<Vector3[]>(segments[0], "positions")[0]);
            Assert.True(Field<Vector3[]>(segments[0], "positions")[1].z > 50f);
            // Each hidden segment is reset to two zero points.
            Assert.All(segments.Skip(1), s => Assert.Equal(new[] { Vector3.zero, Vector3.zero }, Field<Vector3[]>(s, "positions")));
        }
        finally
        {
            devices.DefaultGroupId = DeviceConfig.GroupId.Regular;
        }
        // Confirms that the restore in finally took effect.
        Assert.False(DeviceConfig.Instance.IsLowEndDevice());
    }
}
