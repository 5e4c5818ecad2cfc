/*
 * Moves the game's flow between its contexts and plays a hole of a loaded course. The tests check
 * which scenes each context leaves loaded, how shots are counted and recorded, the putting phase
 * and the sink. They also check that returning to the course in replay mode plays back the
 * recorded level. GoTo requests a transition and waits for it; Play hits one shot and waits until
 * the ball rests.
 */
using System.Linq;
using UnityEngine;
using Xunit;
using ContextID = GameFlowContextGroup.ContextID;

/// <summary>
/// The game's flow loads each context's scenes; the golf course loads the level's (the test course),
/// whose LevelManager runs the hole from its start to the sink.
/// </summary>
public class HoleTests : TutorialScene
{
    private static GameFlowService Flow
    {
        get { return UnityService<GameFlowService>.Instance; }
    }

    private static void GoTo(uint context)
    {
        // The transition is requested from the current context's id, so GoTo works from any
        // context.
        Flow.RequestTransition(Flow.GetCurrentContextUid(), context);
        // Fails the test unless the current context becomes the target within the limit given to
        // RunUntil.
        Assert.True(PlayerLoop.RunUntil(() => Flow.GetCurrentContextUid() == context, 10));
        PlayerLoop.Run(2);
    }

    private static void Play(Vector3 target)
    {
        Course.Drive(target);
        // RunToRest must report that the ball came to rest.
        Assert.True(Course.RunToRest());
        PlayerLoop.Frame();
    }

    [Fact]
    public void AContextChangeLoadsTheScenesTheConfigNamesAndTheTallyLoadsOverTheLevelsScene()
    {
        // Each scene name builds one object named after it, so the checks can tell which scenes
        // are loaded.
        foreach (string scene in new[] { "Map", "id_course_1", "Tally" })
            PlayerLoop.RegisterScene(scene, () => new GameObject(scene + " scene"));
        GoTo((uint)ContextID.Map);
        Assert.Equal("Map", Application.loadedLevelName);
        Assert.NotNull(GameObject.Find("Map scene"));

        UnityService<TransientDataManager>.Instance.SetupLevel(GameProgressionMapSettings.Instance.GetLevelInfoByLevelNumber(2), TransientDataManager.GameMode.SinglePlayer);
        GoTo(FlowState.GolfCourse);
        GoTo((uint)ContextID.Tally);
        // The tally loads over the course: the loaded level name stays the course's, and the
        // course's and tally's objects both exist while the map's is gone.
        Assert.Equal("id_course_1", Application.loadedLevelName);
        Assert.Null(GameObject.Find("Map scene"));
        Assert.NotNull(GameObject.Find("id_course_1 scene"));
        Assert.NotNull(GameObject.Find("Tally scene"));
    }

    [Fact]
    public void TheHoleCountsAndRecordsEachShotWaitsForThePuttAndAtTheSinkGoesToTheTallyWhoseReplayPlaysBack()
    {
        PlayerLoop.RegisterScene("id_course_1", () => Object.Instantiate(Resources.Load("TestCourse")));
        TransientDataManager transient = UnityService<TransientDataManager>.Instance;
        ScoreManager score = UnityService<ScoreManager>.Instance;
        Persistent.ProfilePlayerStats.HasCompletedFtue = true;
        // A leftover count of 5 shows that entering the course resets it to 0.
        score.ShotsForLevel = 5;
        transient.SetupLevel(GameProgressionMapSettings.Instance.GetLevelInfoByLevelNumber(1), TransientDataManager.GameMode.SinglePlayer);
        GoTo(FlowState.GolfCourse);
        ReplayManager replays = ManagerSingleton<ReplayManager>.Instance;
        // The hole is placed on one of the easy positions.
        Assert.Contains(Hole.Instance.CachedTransform.position, HolePositionManager.Instance.EasyHolePositions.Select(t => t.position));
        Assert.Equal(0, score.ShotsForLevel);
        Assert.Equal(1, replays.CurrentLevelReplay.LevelNum);

        Play(new Vector3(0f, 0f, 140f));
        Play(new Vector3(0f, 0f, 170f));
        PuttingStateMachine putting = ManagerSingleton<SimulationManager>.Instance.PuttingStateMachine;
        // After the two drives, the putting state machine waits for input.
        Assert.Equal((int)PuttingStateMachine.States.StatePuttWaitForInput, putting.CurrentState.GetId());
        // The direction to the hole is taken in the horizontal plane; the putt's strength grows
        // with the square root of the distance.
        Vector3 toHole = Hole.Instance.CachedTransform.position - Ball.Instance.RawPosition;
        toHole.y = 0f;
        ManagerSingleton<SimulationManager>.Instance.Putt(toHole.normalized, Mathf.Sqrt(3.2f * toHole.magnitude));
        Assert.True(Course.RunToRest());
        PlayerLoop.Run(2);

        Assert.True(InGameSound.Instance.SinkSource.isPlaying);
        // Two drives and one putt make 3 shots, recorded in that order in the level's replay.
        Assert.Equal(3, score.ShotsForLevel);
        Assert.Equal(ScoreManager.Score.Birdie, score.FinalScoreForLevel);
        Assert.Equal(new[] { ShotReplay.Type.Drive, ShotReplay.Type.Drive, ShotReplay.Type.Putt }, transient.CurrentLevelReplay.ShotReplays.Select(s => s.ReplayType));
        Assert.Equal((uint)ContextID.Tally, Flow.GetCurrentContextUid());
        // The ball object survives the move to the tally.
        Assert.NotNull(Ball.Instance);

        transient.CurrentGameMode = TransientDataManager.GameMode.Replay;
        GoTo(FlowState.GolfCourse);
        // Entering the course in replay mode makes a new replay manager, which plays back the
        // stored level replay; the shot count is not reset.
        Assert.NotSame(replays, ManagerSingleton<ReplayManager>.Instance);
        Assert.Same(transient.CurrentLevelReplay, ManagerSingleton<ReplayManager>.Instance.CurrentLevelReplay);
        Assert.True(ManagerSingleton<ReplayManager>.Instance.Replay);
        Assert.Equal(3, score.ShotsForLevel);
    }
}
