/*
 * Tests of downloadable configs, the bundle dictionary and downloader, download progress, and
 * localization. Each test instance gets its own temporary persistent-data folder through
 * UNITY_PERSISTENT_DATA_PATH, so downloaded bundles never outlive the test. The constructor runs
 * one frame so the boot services start before the test begins. Dispose resets the loop, the
 * offline cheats and InternetChecker's unreachable flag, clears the variable and deletes the
 * folder. BundleServer supplies remote answers, and RunUntil gives its thread real time between
 * frames.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Threading;
using UnityEngine;
using Xunit;

public class ConfigTests : IDisposable
{
    /// <summary>
    /// xUnit builds a new instance for each test, so each test gets a new folder.
    /// </summary>
    private readonly string _data = Path.Combine(Path.GetTempPath(), "configs-data-" + Guid.NewGuid().ToString("N"));

    public class MissingAsset : ScriptableObject
    {
    }

    /// <summary>A config whose bundle is in no dictionary; it always asks to update first.</summary>
    public class MissingConfig : DownloadableConfig<MissingConfig, MissingAsset>
    {
        protected override bool ShouldUpdateIfAvailableOnLoad()
        {
            return true;
        }
    }

    public class AutoBallConfig : AutoUpdateConfig<AutoBallConfig, UnityBallConfig>
    {
        public readonly List<string> Loaded = new List<string>();

        protected override void OnLocalConfigLoaded()
        {
            // The first stat's name records which copy was loaded, so tests can tell the local
            // bundle from a served one named Remote.
            Loaded.Add("local " + Config.BallStatList[0].Name);
        }

        protected override void OnRemoteConfigLoaded()
        {
            Loaded.Add("remote " + Config.BallStatList[0].Name);
        }
    }

    public ConfigTests()
    {
        PlayerLoop.Reset();
        Environment.SetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH", _data);
        new GameObject("UnityServiceManager", typeof(UnityServiceManager));
        // The boot's ConfigDownloader starts the BundleLibrary, which loads the local dictionary.
        PlayerLoop.Frame();
    }

    public void Dispose()
    {
        PlayerLoop.Reset();
        Cheats.UseFakeOfflineConnection = Cheats.FakeOfflineConnection = false;
        // The flag is private, so it is reset by reflection. The downloader test leaves it set.
        typeof(InternetChecker).GetField("_isInternetNotReachable", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(UnityService<InternetChecker>.Instance, false);
        Environment.SetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH", null);
        if (Directory.Exists(_data))
            Directory.Delete(_data, true);
    }

    /// <summary>Frames of 1/30 s, each after 10 ms of real time, for answers over HTTP to arrive.</summary>
    private static bool RunUntil(Func<bool> condition, int frames)
    {
        // Each frame waits 10 ms first, so 300 frames allow at least 3 s of real time for the
        // listener to answer.
        return PlayerLoop.RunUntil(() =>
        {
            Thread.Sleep(10);
            return condition();
        }, frames);
    }

    [Fact]
    public void BallConfigLoadsFromItsBundleWithEachLevelNamedByIdLevel()
    {
        bool? succeeded = null;
        Action<bool, bool> completed = (ok, updated) => succeeded = ok;
        // The handler is added before loading and removed afterwards, so it stays off the shared
        // instance once the test ends.
        BallConfig.Instance.OnLoadConfigCompleted += completed;
        BallConfig.Instance.LoadConfig();
        RunUntil(() => succeeded != null, 300);
        BallConfig.Instance.OnLoadConfigCompleted -= completed;

        Assert.True(succeeded);
        List<BallLevel> levels = BallConfig.Instance.Config.BallStatList.SelectMany(b => b.BallLevels).ToList();
        Assert.NotEmpty(levels);
        // Each level's localized name must be "Level " followed by its Name.
        Assert.All(levels, level => Assert.Equal("Level " + level.Name, level.LocalizeName));
    }

    [Fact]
    public void AFailedLoadRetriesOnceASecondLaterWithoutUpdatingThenFails()
    {
        List<string> results = new List<string>();
        MissingConfig.Instance.OnLoadConfigCompleted += (ok, updated) => results.Add(ok + " " + updated);
        MissingConfig.Instance.LoadConfig();

        // No result comes in the first 25 frames. By 55 frames, which is past the one-second
        // retry, exactly one failure has arrived, with the updated flag false.
        PlayerLoop.Run(25);
        Assert.Empty(results);
        PlayerLoop.Run(30);
        Assert.Equal(new[] { "False False" }, results);
        Assert.False(MissingConfig.Instance.IsLoaded(40));
        Assert.Equal(40, UnityService<ContextProgression>.Instance.TargetProgression);
    }

    [Fact]
    public void AnAutoUpdateConfigLoadsLocallyThenTakesANewerRemoteVersionInTheBackground()
    {
        BundleInfo ball = UnityService<BundleLibrary>.Instance.GetBundleInfo("UnityBallConfig", false);
        AutoBallConfig config = AutoBallConfig.Instance;
        using (BundleServer server = new BundleServer())
        {
            server.Files["UnityBallConfig"] = "{\"type\": \"UnityBallConfig\", \"asset\": {\"BallStatList\": [{\"Name\": \"Remote\"}]}}";
            // One version above the local copy makes the remote bundle count as newer.
            ball.RemoteVersion = ball.LocalVersion + 1;
            config.LoadConfig();
            PlayerLoop.Run(5);

            Assert.Single(config.Loaded);
            Assert.StartsWith("local ", config.Loaded[0]);
            Assert.NotEqual("local Remote", config.Loaded[0]);
            // After five frames only the local copy has been reported, and the config counts as
            // loaded while the newer version still downloads.
            Assert.True(config.IsLoaded());
            Assert.Null(config.Config);

            Assert.True(RunUntil(() => config.Loaded.Count == 2, 300));
            Assert.Equal("remote Remote", config.Loaded[1]);
            // Taking the remote copy raises the local version to match it.
            Assert.Equal(ball.RemoteVersion, ball.LocalVersion);
        }

        // The server is gone; the downloaded bundle is now the local one.
        config.LoadConfig();
        PlayerLoop.Run(5);
        // The download was stored in this test's data folder, so a plain local load now reads the
        // served name.
        Assert.Equal("local Remote", config.Loaded[2]);
        config.UnloadConfig();
        Assert.False(config.IsLoaded());
    }

    [Fact]
    public void TheDownloaderReportsOnceTheRemoteDictionaryLoadsOrWithoutInternetOrAfterTenSeconds()
    {
        ConfigDownloader downloader = UnityService<ConfigDownloader>.Instance;
        InternetChecker internet = UnityService<InternetChecker>.Instance;
        List<DownloadResult> results = new List<DownloadResult>();
        using (BundleServer server = new BundleServer())
        {
            server.Files["BundleDictionary"] = "{\"Courses\": {\"RemoteOnly\": {\"version\": 1, \"size\": 5}}}";
            downloader.RefreshRemoteDictionary();
            downloader.OnDownloadCompleted += results.Add;
            // The handler is attached before any frame runs, so the completion is still caught
            // after the refresh has started.
            Assert.True(RunUntil(() => results.Count == 1, 300));

            Assert.Equal(DownloadResult.Success, results[0]);
            Assert.True(downloader.IsExistInDictionary("RemoteOnly"));
            // The dictionary lists RemoteOnly, but no file has been downloaded for it, while
            // UnityClubConfig exists locally.
            Assert.False(downloader.IsFileExisted("RemoteOnly"));
            Assert.True(downloader.IsFileExisted("UnityClubConfig"));
            Assert.False(downloader.IsExistInDictionary("Unknown"));
        }

        using (new BundleServer(false))
        {
            // Without internet the result comes at once; else after 10 s, which marks it unreachable.
            Cheats.UseFakeOfflineConnection = Cheats.FakeOfflineConnection = true;
            downloader.RefreshRemoteDictionary();
            downloader.OnDownloadCompleted += results.Add;
            Assert.True(RunUntil(() => results.Count == 2, 90));
            Cheats.UseFakeOfflineConnection = false;

            downloader.RefreshRemoteDictionary();
            downloader.OnDownloadCompleted += results.Add;
            // 9 × 30 frames, which is nine seconds, pass with nothing reported and the internet
            // still counted as reachable.
            PlayerLoop.Run(9 * 30);
            Assert.Equal(2, results.Count);
            Assert.False(internet.IsInternetNotReachable);
            Assert.False(downloader.IsExistInDictionary("UnityClubConfig"));

            // Within three more seconds the ten-second wait ends. It reports Success and marks the
            // internet unreachable.
            Assert.True(RunUntil(() => results.Count == 3, 3 * 30));
            Assert.Equal(DownloadResult.Success, results[2]);
            Assert.True(internet.IsInternetNotReachable);
            // Without the remote dictionary, the local one answers.
            Assert.True(downloader.IsFileExisted("UnityClubConfig"));
        }
    }

    [Fact]
    public void DownloadProgressIsWeightedBySizeAndReadsOneAboveNinetyNinePercentOrWhenEmpty()
    {
        DownloadInfo info = new DownloadInfo();
        // An empty download reads as complete.
        Assert.Equal(1f, info.GetDownloadProgress());

        BundleInfo small = new BundleInfo { ID = "small", RemoteSize = 30 };
        BundleInfo big = new BundleInfo { ID = "big", RemoteSize = 70 };
        info.Add(small);
        info.Add(big);
        big.DownloadProgress = 0.5f;
        // Weighted by size: (30 × 0 + 70 × 0.5) / 100 = 0.35.
        Assert.Equal(0.35f, info.GetDownloadProgress(), 4);

        small.DownloadProgress = 1f;
        big.DownloadProgress = 0.99f;
        // (30 × 1 + 70 × 0.99) / 100 = 0.993, which is above 0.99, so it reads as 1. The size is
        // 30 + 70 = 100, and the IDs keep the order they were added in.
        Assert.Equal(1f, info.GetDownloadProgress());
        Assert.Equal(100, info.GetDownloadSize());
        Assert.Equal(new[] { "small", "big" }, info.GetDownloadIDs());
    }

    [Fact]
    public void EveryKeyTheCodeAsksForHasAnEnglishLine()
    {
        string dir = AppContext.BaseDirectory;
        // Walks up from the test binaries to the folder that holds the game flow sources.
        while (!Directory.Exists(Path.Combine(dir, "002_GameFlowSystem", "src")))
            dir = Path.GetDirectoryName(dir);
        // Collects every distinct quoted literal that starts with id_ in those sources.
        IEnumerable<string> keys = Directory.GetFiles(Path.Combine(dir, "002_GameFlowSystem", "src"), "*.cs", SearchOption.AllDirectories)
            .SelectMany(file => Regex.Matches(File.ReadAllText(file), "\"(id_[A-Za-z0-9_]+)\"").Select(m => m.Groups[1].Value))
            .Distinct();

        // Get returns the key itself when no line exists, so a match means the key has no English
        // line.
        Assert.DoesNotContain(keys, key => Localization.instance.Get(key) == key);
        Assert.Equal("Level 3", string.Format(Localization.instance.Get("id_level"), 3));
    }

    [Fact]
    public void BuiltInTextIsTheCurrentLanguagesElseTheId()
    {
        BuildInLocalization builtIn = BuildInLocalization.Instance;
        UnityBuildInLocalization.LocalizedText text = new UnityBuildInLocalization.LocalizedText { Id = "id_test" };
        text.Languages.AddRange(new[] { "French", Localization.instance.currentLanguage });
        text.Texts.AddRange(new[] { "Bonjour", "Hello" });
        builtIn.Config.BuildInLocalizedTexts.Add(text);
        try
        {
            // The text is taken at the index of the current language in Languages. An unknown id,
            // or a list without the current language, gives back the id.
            Assert.Equal("Hello", builtIn.Get("id_test"));
            Assert.Equal("id_other", builtIn.Get("id_other"));
            text.Languages[1] = "German";
            Assert.Equal("id_test", builtIn.Get("id_test"));
        }
        finally
        {
            // The config is shared, so the added entry is taken out even when an assert fails.
            builtIn.Config.BuildInLocalizedTexts.Remove(text);
        }
    }

    [Fact]
    public void TheSceneTableHoldsEveryContextWithEmptySceneLists()
    {
        SceneLoaderConfig config = ScriptableObject.CreateInstance<SceneLoaderConfig>();

        // One entry per ContextID, in enum order.
        Assert.Equal(Enum.GetValues(typeof(GameFlowContextGroup.ContextID)).Cast<GameFlowContextGroup.ContextID>(), config.AllContexts.Select(c => c.ContextId));
        Assert.All(config.AllContexts, c => Assert.Empty(c.AdditionalSceneNames));
    }
}
