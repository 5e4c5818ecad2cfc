// The start: does the engine's part of booting the game. Scenes are not written, so this host creates the
// first scene's Preloader object, registers the builders of the scenes the game loads, and runs frames
// until the program quits or the frame count given on the command line runs out.
using System;
using System.IO;
using UnityEngine;

public static class Program
{
    public static int Main(string[] args)
    {
        int frames = args.Length > 0 && !args[0].StartsWith("--") ? int.Parse(args[0]) : int.MaxValue;

        // The store's copy of the expansion file ships beside this program.
        if (string.IsNullOrEmpty(Environment.GetEnvironmentVariable("EXPANSION_STORE_PATH")))
            Environment.SetEnvironmentVariable("EXPANSION_STORE_PATH", Path.Combine(AppContext.BaseDirectory, "store"));

        PlayerLoop.RegisterScene("bootstrap", () => new GameObject("UnityServiceManager", typeof(UnityServiceManager)));
        // The scenes the game flow loads (Resources/SceneLoaderConfig.json). The menus of these are not
        // in this part of the game: their scenes are empty (each says when it loads, an additional scene
        // too). The map's is built as its scene holds it.
        foreach (string scene in new[] { "Main", "LevelInfo", "Tally", "VersusBettingMain", "IAPShop" })
            PlayerLoop.RegisterScene(scene, () => Console.WriteLine("Built the empty scene " + scene + " at frame " + Time.frameCount));
        PlayerLoop.RegisterScene("Map", () => MapRun.Build());

        if (Array.IndexOf(args, "--course") >= 0)
        {
            TestCourse.RegisterCourseRun();
            CameraRun.Register();
        }
        if (Array.IndexOf(args, "--debug") >= 0)
            DebugRun.Register();
        if (Array.IndexOf(args, "--replay") >= 0)
            ReplayRun.Register();
        if (Array.IndexOf(args, "--tutorial") >= 0)
            TutorialRun.Register();
        if (Array.IndexOf(args, "--versus") >= 0)
            VersusRun.Register(args);
        if (Array.IndexOf(args, "--leaderboard") >= 0)
            LeaderboardRun.Register(args);
        if (Array.IndexOf(args, "--map") >= 0)
            MapRun.Register(args);
        if (Array.IndexOf(args, "--store") >= 0)
            StoreRun.Register(args);

        GameObject preloader = new GameObject("Preloader");
        preloader.AddComponent<Preloader>().background = new Texture2D(1, 1) { name = "background" };

        // Frames keep to real time, as on a device, so that server answers arrive in step with them.
        System.Diagnostics.Stopwatch clock = System.Diagnostics.Stopwatch.StartNew();
        string level = Application.loadedLevelName;
        int frame = 0;
        int resumeAtFrame = -1;
        while (frame < frames && !PlayerLoop.HasQuit)
        {
            PlayerLoop.Frame();
            frame++;
            int ahead = (int)(frame * PlayerLoop.DefaultStep * 1000f - clock.ElapsedMilliseconds);
            if (ahead > 0)
                System.Threading.Thread.Sleep(ahead);
            if (Application.loadedLevelName != level)
            {
                level = Application.loadedLevelName;
                Console.WriteLine("Loaded level " + level + " at frame " + frame);

                // A deep link opens the app from the background: the app resumes once its services run.
                if (level == "bootstrap" && !string.IsNullOrEmpty(Environment.GetEnvironmentVariable("FB_DEEP_LINK")))
                    resumeAtFrame = frame + 2;
            }
            if (frame == resumeAtFrame)
            {
                PlayerLoop.Pause(true);
                PlayerLoop.Pause(false);
            }
        }
        Console.WriteLine("Stopped after " + frame + " frames");
        return 0;
    }
}
