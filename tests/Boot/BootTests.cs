/*
 * Checks how the Preloader starts the game from the main expansion file. Each test gets two
 * temporary folders, named through EXPANSION_FILE_PATH and EXPANSION_STORE_PATH. It also registers
 * a "bootstrap" scene whose builder counts its runs and creates the service manager. If the file
 * is already in the expansion folder, bootstrap loads on the first frame. If it is only in the
 * store, it is copied, polled and loaded a few frames later. An unreadable file is deleted without
 * building bootstrap, and with the expansion path "none" nothing happens.
 */
using System;
using System.IO;
using UnityEngine;
using Xunit;

public class BootTests : IDisposable
{
    private readonly string _expansion = Path.Combine(Path.GetTempPath(), "boot-exp-" + Guid.NewGuid().ToString("N"));
    private readonly string _store = Path.Combine(Path.GetTempPath(), "boot-store-" + Guid.NewGuid().ToString("N"));
    /// <summary>
    /// Counts how many times the bootstrap scene builder ran.
    /// </summary>
    private int _bootstrapBuilt;

    public BootTests()
    {
        PlayerLoop.Reset();
        Directory.CreateDirectory(_expansion);
        Directory.CreateDirectory(_store);
        Environment.SetEnvironmentVariable("EXPANSION_FILE_PATH", _expansion);
        Environment.SetEnvironmentVariable("EXPANSION_STORE_PATH", _store);
        // This builder runs when "bootstrap" loads and creates the service manager, so services
        // such as ProbeService start.
        PlayerLoop.RegisterScene("bootstrap", () =>
        {
            _bootstrapBuilt++;
            new GameObject("UnityServiceManager", typeof(UnityServiceManager));
        });
    }

    public void Dispose()
    {
        PlayerLoop.Reset();
        Environment.SetEnvironmentVariable("EXPANSION_FILE_PATH", null);
        Environment.SetEnvironmentVariable("EXPANSION_STORE_PATH", null);
    }

    private static Preloader StartPreloader()
    {
        Preloader preloader = new GameObject("Preloader").AddComponent<Preloader>();
        // A 1×1 background that the first test expects to be the single GUI draw.
        preloader.background = new Texture2D(1, 1);
        return preloader;
    }

    [Fact]
    public void WithTheMainFileBootstrapLoadsOnTheFirstFrameAndTheServicesRun()
    {
        File.WriteAllText(Path.Combine(_expansion, "main.1.obb"), "{}");
        Preloader preloader = StartPreloader();

        PlayerLoop.Frame();

        Assert.Equal("bootstrap", Application.loadedLevelName);
        Assert.Single(PlayerLoop.GuiDraws);
        Assert.Same(preloader.background, PlayerLoop.GuiDraws[0].Value);
        // The Preloader object is destroyed after the load, so Unity's bool conversion reports it
        // as false.
        Assert.False(preloader);

        ProbeService probe = UnityService<ProbeService>.Instance;
        // Over three frames, Start runs once and Update runs on each frame; the scene is built
        // only once.
        PlayerLoop.Run(3);
        Assert.Equal(1, probe.Starts);
        Assert.Equal(3, probe.Updates);
        Assert.Equal(1, _bootstrapBuilt);
    }

    [Fact]
    public void WithoutTheMainFileItIsFetchedPolledAndLoaded()
    {
        File.WriteAllText(Path.Combine(_store, "main.1.obb"), "{}");
        StartPreloader();

        // After one 0.1 s frame the file has been copied into the expansion folder, but three more
        // frames still leave no level loaded.
        PlayerLoop.Frame(0.1f);
        Assert.True(File.Exists(Path.Combine(_expansion, "main.1.obb")));
        PlayerLoop.Run(3, 0.1f);
        Assert.Equal("", Application.loadedLevelName);

        PlayerLoop.Run(3, 0.1f);
        Assert.Equal("bootstrap", Application.loadedLevelName);
        // This path draws no GUI.
        Assert.Empty(PlayerLoop.GuiDraws);
    }

    [Fact]
    public void AMainFileThatFailsToLoadIsDeleted()
    {
        // Contents that fail to load, as opposed to the "{}" used above.
        File.WriteAllText(Path.Combine(_store, "main.1.obb"), "not a bundle");
        StartPreloader();

        PlayerLoop.Run(10, 0.1f);

        Assert.False(File.Exists(Path.Combine(_expansion, "main.1.obb")));
        Assert.Equal(0, _bootstrapBuilt);
    }

    [Fact]
    public void WithoutExternalStorageNothingHappens()
    {
        // "none" as the expansion path: nothing is copied into the expansion folder and bootstrap
        // is never built.
        Environment.SetEnvironmentVariable("EXPANSION_FILE_PATH", "none");
        File.WriteAllText(Path.Combine(_store, "main.1.obb"), "{}");
        StartPreloader();

        PlayerLoop.Run(10, 0.1f);

        Assert.Equal(0, _bootstrapBuilt);
        Assert.Empty(Directory.GetFiles(_expansion));
    }

    public class ProbeService : UnityService<ProbeService>
    {
        public int Starts;
        public int Updates;

        public override void Start()
        {
            Starts++;
        }

        public override void Update()
        {
            Updates++;
        }
    }
}
