/*
 * Tests for level replays: what a recorded shot holds, how many shots a hole keeps, playback
 * through the replay state machine, skipping and dropping a replay from another app version, and
 * compression and frame thinning. ReplayScene builds the course and records shots; Dispose puts
 * back the game mode, current replay, emote description and clubs bought, all held by services
 * shared between tests.
 */
using System;
using UnityEngine;
using Xunit;

public class ReplayTests : IDisposable
{
    public ReplayTests()
    {
        PlayerLoop.Reset();
    }

    public void Dispose()
    {
        UnityService<TransientDataManager>.Instance.CurrentGameMode = TransientDataManager.GameMode.SinglePlayer;
        UnityService<TransientDataManager>.Instance.CurrentLevelReplay = null;
        UnityService<TransientDataManager>.Instance.ResetEmoteDescription();
        UnityService<PersistentManager>.Instance.ProfilePlayerScore.ClubsLevelBought = 0;
        PlayerLoop.Reset();
    }

    [Fact]
    public void AShotIsRecordedWithItsCameraClubEmoteBallAndSwipeFramesSpinAndEffects()
    {
        ReplayManager replays = ReplayScene.Build();
        // The customization is kept on the level replay, not on the shot.
        replays.SetGolferCustomization(GolferGender.Female, new Customization.GolferParts { HatId = 229 });
        // The clubs level bought becomes the shot's ClubIndex, asserted as 2 below.
        UnityService<PersistentManager>.Instance.ProfilePlayerScore.ClubsLevelBought = 2;
        // The emote is keyed to the current shot count, so it is attached to the shot about to be
        // recorded.
        UnityService<TransientDataManager>.Instance.EmoteInfoThisLevel.Add(new TransientDataManager.EmoteShotInfo(UnityService<ScoreManager>.Instance.ShotsForLevel, "Yes!"));
        Vector3 start = Ball.Instance.RawPosition;

        replays.PrepareForRecording(Time.fixedDeltaTime, ShotReplay.Type.Drive);
        // A power-up activated after PrepareForRecording is stored as the shot's only FX frame.
        ManagerSingleton<PowerUpManager>.Instance.ActivatePowerUpEffect(PowerUpType.PowerShot);
        // This swipe comes before the hit and is not kept; only the swipe recorded after recording
        // starts remains.
        replays.RecordSwipeFrame(Vector2.right);
        ManagerSingleton<SimulationManager>.Instance.Shot(new Club().GetNoSpinSpeedByHeight(140f, 0f), new Vector3(0f, 0f, 140f), 0f, 0f);
        Assert.Equal((int)ReplayStateMachine.States.StateReplayRecording, ReplayScene.State);
        // The camera position at the hit is what the shot stores as its initial camera.
        Vector3 cameraAtHit = ManagerSingleton<CameraController>.Instance.transform.position;
        replays.RecordSwipeFrame(Vector2.up);
        Assert.True(PlayerLoop.RunUntil(() => ReplayScene.State == (int)ReplayStateMachine.States.StateReplayIdle, 900));

        ShotReplay shot = Assert.Single(replays.CurrentLevelReplay.ShotReplays);
        Assert.Equal(cameraAtHit, shot.InitialCamera.Position);
        Assert.Equal(2, shot.ClubIndex);
        Assert.Equal("Yes!", shot.Emote);
        // The first ball frame is the ball's start and the last is where it came to rest.
        Assert.Equal(start, shot.BallFrames[0].ToUEVector3());
        Assert.Equal(Ball.Instance.RawPosition, shot.BallFrames[shot.BallFrames.Count - 1].ToUEVector3());
        Assert.InRange(shot.BallFrames.Count, 200, 900);
        Assert.Equal(Vector3.up, Assert.Single(shot.SwipeFrames).ToUEVector3());
        Assert.Equal(BallMovementState.Flight, shot.SpinFrames[0].MovementState);
        Assert.Equal(new[] { PowerUpType.PowerShot }, shot.FXFrames);
        Assert.Equal(229, replays.CurrentLevelReplay.GolferCustomization.PlayerParts.HatId);
        Assert.Equal(GolferGender.Female, replays.CurrentLevelReplay.GolferCustomization.PlayerGender);
    }

    [Fact]
    public void OnlyShotsWithACapturedCameraAreKeptAndPastSevenTheFirstThreeAndTheNewestStayForThatHoleOnly()
    {
        ReplayManager replays = ReplayScene.Build();
        // Stopping before any hit keeps no shot.
        replays.PrepareForRecording(Time.fixedDeltaTime, ShotReplay.Type.Drive);
        replays.StopRecording();
        Assert.Empty(replays.CurrentLevelReplay.ShotReplays);

        // Nine shots are added, yet only the first three and the ninth remain.
        ShotReplay[] shots = new ShotReplay[9];
        for (int i = 0; i < shots.Length; i++)
        {
            shots[i] = new ShotReplay(0.02f, ShotReplay.Type.Putt);
            replays.CurrentLevelReplay.AddShotReplay(shots[i]);
        }
        Assert.Equal(new[] { shots[0], shots[1], shots[2], shots[8] }, replays.CurrentLevelReplay.ShotReplays);

        // A new level replay starts again from empty, and five shots stay, so the cut applies to
        // that hole only.
        replays.StartNewLevelReplay();
        for (int i = 0; i < 5; i++)
        {
            replays.CurrentLevelReplay.AddShotReplay(shots[i]);
        }
        Assert.Equal(5, replays.CurrentLevelReplay.ShotReplays.Count);
    }

    [Fact]
    public void AReplayHidesTheHudPlaysTheShotsInOrderThenShowsItAndPlaysTheSink()
    {
        ReplayManager replays = ReplayScene.RecordAndStartReplay();
        HUDController hud = ManagerSingleton<HUDController>.Instance;
        // The pause, power-up and emote buttons are hidden while the replay plays.
        Assert.False(hud.PauseButton.activeSelf || hud.PowerUpButton.activeSelf || hud.EmoteButton.activeSelf);
        Vector3 driveEnd = replays.CurrentLevelReplay.ShotReplays[0].BallFrames[^1].ToUEVector3();
        Vector3 puttEnd = replays.CurrentLevelReplay.ShotReplays[1].BallFrames[^1].ToUEVector3();

        var states = new System.Collections.Generic.List<ReplayStateMachine.States>();
        bool atDriveEnd = false;
        Assert.True(PlayerLoop.RunUntil(() =>
        {
            // Each change of state is recorded once, giving the order of the states the replay
            // passes through.
            if (states.Count == 0 || (int)states[^1] != ReplayScene.State)
                states.Add((ReplayStateMachine.States)ReplayScene.State);
            // Records whether the ball was ever exactly at the drive's last frame, which shows the
            // drive played to its end.
            atDriveEnd |= Ball.Instance.RawPosition == driveEnd;
            return replays.ReplayDone;
        }, 2000));

        Assert.Equal(new[] { ReplayStateMachine.States.StateReplayIdle, ReplayStateMachine.States.StateReplayDrive, ReplayStateMachine.States.StateReplayPutt, ReplayStateMachine.States.StateReplayIdle }, states);
        Assert.True(atDriveEnd);
        Assert.Equal(puttEnd, Ball.Instance.RawPosition);
        // When done, replay mode ends, the HUD comes back and the sink sound plays.
        Assert.False(replays.Replay);
        Assert.True(hud.Root.activeSelf);
        Assert.True(InGameSound.Instance.SinkSource.isPlaying);
    }

    [Fact]
    public void SkipFadesToTheNextShotAndAReplayFromAnotherVersionIsDropped()
    {
        ReplayManager replays = ReplayScene.RecordAndStartReplay();
        PlayerLoop.Run(3);
        Assert.Equal((int)ReplayStateMachine.States.StateReplayDrive, ReplayScene.State);

        // Skipping fades out first: ten frames later the fade is part way and the drive state
        // still holds.
        replays.SkipReplay();
        PlayerLoop.Run(10);
        Assert.InRange(Fader.Alpha, 0.1f, 0.9f);
        Assert.Equal((int)ReplayStateMachine.States.StateReplayDrive, ReplayScene.State);
        // The putt, shot index 1, starts within 30 frames of that.
        Assert.True(PlayerLoop.RunUntil(() => ReplayScene.State == (int)ReplayStateMachine.States.StateReplayPutt, 30));
        Assert.Equal(1, replays.CurrentShotReplayNum);
        Assert.True(PlayerLoop.RunUntil(() => replays.ReplayDone, 900));

        // A shot marked with a different app version makes InitializeReplay drop every shot and
        // mark the replay done after one frame.
        replays.CurrentLevelReplay.ShotReplays[0].appVersion = "0.0.1";
        replays.InitializeReplay();
        PlayerLoop.Frame();
        Assert.Empty(replays.CurrentLevelReplay.ShotReplays);
        Assert.True(replays.ReplayDone);
    }

    [Fact]
    public void AReplaySurvivesDeflateToBase64AndBackAndCrunchesToThreeQuartersOfItsFrames()
    {
        ReplayManager replays = ReplayScene.Build();
        replays.SetGolferCustomization(GolferGender.Male, new Customization.GolferParts { HatId = 1227 });
        ShotReplay shot = ReplayScene.Shoot(ShotReplay.Type.Drive, new Vector3(0f, 0f, 140f));

        // Deflating to Base64 and back must keep the customization, version, camera and every ball
        // and spin frame.
        LevelReplay back = ReplayDataUtils.GetReplayFromDeflatedBase64(ReplayDataUtils.GetDeflatedBase64(replays.CurrentLevelReplay));
        ShotReplay copy = Assert.Single(back.ShotReplays);
        Assert.Equal(1227, back.GolferCustomization.PlayerParts.HatId);
        Assert.Equal(shot.appVersion, copy.appVersion);
        Assert.Equal(shot.InitialCamera.Rotation, copy.InitialCamera.Rotation);
        Assert.Equal(shot.BallFrames.ConvertAll(f => f.ToUEVector3()), copy.BallFrames.ConvertAll(f => f.ToUEVector3()));
        Assert.Equal(shot.SpinFrames.ConvertAll(s => s.Frame + ":" + s.MovementState + s.AngularVelocity), copy.SpinFrames.ConvertAll(s => s.Frame + ":" + s.MovementState + s.AngularVelocity));

        // ThreeQuarters drops one frame in each four: 400 frames become 300, and the time step
        // grows by 4/3, so the shot lasts as long.
        ShotReplay crunched = ReplayDataUtils.CrunchData(replays.CurrentLevelReplay, ReplayDataUtils.CrunchAlgorithm.ThreeQuarters).ShotReplays[0];
        int n = shot.BallFrames.Count;
        Assert.Equal(n - n / 4, crunched.BallFrames.Count);
        Assert.Equal(shot.DeltaTime * 4f / 3f, crunched.DeltaTime, 5);
        for (int i = 0; i < shot.SpinFrames.Count; i++)
        {
            // Spin frames on an index with remainder 3 mod 4 are skipped; every other one,
            // remapped, still points at the same ball position.
            if (shot.SpinFrames[i].Frame % 4 != 3)
                Assert.Equal(shot.BallFrames[shot.SpinFrames[i].Frame].ToUEVector3(), crunched.BallFrames[crunched.SpinFrames[i].Frame].ToUEVector3());
        }
        // Crunching leaves the recorded shot's own frames unchanged.
        Assert.Equal(n, shot.BallFrames.Count);
    }
}
