/*
 * Tests of TransientDataManager's per-session state. The first test sets up a level from course
 * settings and English strings read from a temporary Resources folder. The second checks the mode
 * queries, per-shot emote texts and the loading text on a fresh instance. The first test always
 * restores the default resources in a finally block, so later tests are not affected.
 */
using System;
using System.IO;
using UnityEngine;
using Xunit;

public class TransientDataManagerTests
{
    // The course settings and the language are read from a Resources folder of the test's own.
    private static void ReadResourcesFrom(string path)
    {
        // The path is set before the reset and reload, so the settings are read from it. Passing
        // null removes the variable before reloading.
        Environment.SetEnvironmentVariable("RESOURCES_PATH", path);
        PlayerLoop.Reset();
        GameProgressionMapSettings.Instance.LoadConfig();
        Localization.instance.currentLanguage = "English";
    }

    [Fact]
    public void SetupLevelTakesTheLevelsCourseModeAndLocalizedNameAndResetsItsWind()
    {
        string resources = Path.Combine(Path.GetTempPath(), "profiles-res-" + Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(Path.Combine(resources, "Localization"));
        // Two courses: the first holds level 1 and the second holds level 10.
        File.WriteAllText(Path.Combine(resources, "GameProgressionCourseSettings.json"),
            "{ \"Courses\": [ { \"Levels\": [ { \"LevelNumber\": 1 } ] }, { \"Levels\": [ { \"LevelNumber\": 10 } ] } ] }");
        File.WriteAllText(Path.Combine(resources, "Localization", "English.txt"), "id_course_2 = Lakeside\n");
        try
        {
            ReadResourcesFrom(resources);
            TransientDataManager transient = UnityService<TransientDataManager>.Instance;
            LevelInfo level = new LevelInfo { LevelNumber = 10, CourseName = "id_course_2", WindForce = 3f, WindDirection = Vector3.one };
            transient.NumberOfObjectivesUnlockedThisTime = 2;

            // Level 10 is found in the second course, so the course index is 1, and the course id
            // "1_10" joins that index and the level number. The name key "id_course_2" becomes
            // "Lakeside". The wind and the objective count are reset to zero.
            transient.SetupLevel(level, TransientDataManager.GameMode.Daily);

            Assert.Equal(1, transient.CurrentCourseIndex);
            Assert.Same(GameProgressionMapSettings.Instance.Courses[1], transient.CurrentCourseInfo);
            Assert.Equal("Lakeside", transient.SelectedCourseName);
            Assert.True(transient.IsDailyGame());
            Assert.Same(level, transient.CurrentLevelInfo);
            Assert.Equal(0, transient.NumberOfObjectivesUnlockedThisTime);
            Assert.Equal(0f, level.WindForce);
            Assert.Equal(Vector3.zero, level.WindDirection);
            Assert.Equal("1_10", transient.CurrentCourseId());
        }
        finally
        {
            ReadResourcesFrom(null);
            Directory.Delete(resources, true);
        }
    }

    [Fact]
    public void ModesCourseIdEmotesAndLoadingTextFollowTheSessionState()
    {
        TransientDataManager transient = new TransientDataManager();
        // A fresh instance with no level gives an empty course id.
        Assert.Equal(string.Empty, transient.CurrentCourseId());

        // Replay with a Ranked versus mode counts as versus, ranked and replay all at once.
        transient.CurrentGameMode = TransientDataManager.GameMode.Replay;
        transient.CurrentVersusMode = TransientDataManager.VersusMode.Ranked;
        Assert.True(transient.IsVersusGame() && transient.IsRankedGame() && transient.IsReplay());
        Assert.False(transient.IsFriendlyGame() || transient.IsSinglePlayerGame());
        transient.CurrentGameMode = TransientDataManager.GameMode.Versus;
        transient.CurrentVersusMode = TransientDataManager.VersusMode.Friendly;
        Assert.True(transient.IsVersusGame() && transient.IsFriendlyGame());
        Assert.False(transient.IsRankedGame() || transient.IsReplay());
        // The versus mode is still Friendly here, yet IsFriendlyGame is false, so it depends on
        // the game mode being versus or replay.
        transient.CurrentGameMode = TransientDataManager.GameMode.SinglePlayer;
        Assert.False(transient.IsVersusGame() || transient.IsFriendlyGame());

        transient.SetEmoteDescriptionOnShotIndex(2, "Nice!");
        // A second text for the same shot is ignored: the first one, "Nice!", stays. A shot with
        // no text reads as empty.
        transient.SetEmoteDescriptionOnShotIndex(2, "Oops");
        Assert.Equal("Nice!", transient.GetEmoteDescriptionOnShotIndex(2));
        Assert.Equal(string.Empty, transient.GetEmoteDescriptionOnShotIndex(3));
        transient.Restart();
        Assert.False(transient.HasEmoteDescriptionOnShotIndex(2));

        // The suffix is added when the text is set: turning the cheat off afterwards leaves it in
        // place.
        Cheats.EmulateProviderDown = true;
        transient.LoadingText = "Loading";
        Cheats.EmulateProviderDown = false;
        Assert.Equal("Loading(Emulating provider down)", transient.LoadingText);
        Assert.True(transient.LoadingTextDirty);
    }
}
