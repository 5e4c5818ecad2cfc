/*
 * Plays shots on the test course and checks the ball's movement states, landing, effects, sounds,
 * replay spin frames and shot stats. Each test resets the player loop in the constructor and in
 * Dispose and builds the course with Course.Build. It then hits the ball through Course.Drive or
 * Ball.Shot and pumps frames with PlayerLoop.RunUntil until the ball stops moving, up to 900
 * frames. Tests that hit more than once first call Course.Place, which runs the next-shot
 * preparation of the ball, terrain and simulation. Wind, power-ups and a replay are set on shared
 * singletons before the shot they should affect.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class BallFlightTests : IDisposable
{
    public BallFlightTests()
    {
        PlayerLoop.Reset();
    }

    public void Dispose()
    {
        PlayerLoop.Reset();
    }

    [Fact]
    public void ADriveFliesBouncesAndRollsToRestWithItsTrailsSoundsEffectsAndRecordedSpin()
    {
        Ball ball = Course.Build();
        InGameSound sound = InGameSound.Instance;
        // The replay is made current before the shot so this drive's spin frames are recorded into
        // it.
        ShotReplay replay = new ShotReplay(Time.fixedDeltaTime, ShotReplay.Type.Drive);
        ManagerSingleton<ReplayManager>.Instance.CurrentShotReplay = replay;

        Course.Drive(new Vector3(0f, 0f, 140f));
        // The swing grass effect is checked right after the hit, before any frame runs.
        Assert.True(Course.Playing(ball.SwingGrassFX));

        List<BallMovementState> states = new List<BallMovementState>();
        bool flyingTrail = false, rollingTrail = false, rollingSound = false;
        Assert.True(PlayerLoop.RunUntil(() =>
        {
            // Appends a state only when it differs from the last one, so the list is the ordered
            // sequence of distinct states.
            if (states.Count == 0 || states[states.Count - 1] != ball.MovementState)
                states.Add(ball.MovementState);
            // The flags use |= so they stay true once seen in any frame. The rolling trail counts
            // only while the flying trail has stopped.
            flyingTrail |= ball.MovementState == BallMovementState.Flight && Course.Playing(ball.TrailFlyingFX);
            rollingTrail |= ball.MovementState == BallMovementState.Roll && Course.Playing(ball.TrailRollingFX) && !Course.Playing(ball.TrailFlyingFX);
            rollingSound |= ball.MovementState == BallMovementState.Roll && sound.RollingSource.isPlaying;
            return !ball.IsMoving();
        }, 900));

        Assert.Equal(new[] { BallMovementState.Flight, BallMovementState.Bounce, BallMovementState.Roll, BallMovementState.None }, states);
        // The ball carries to about z 140 and then rolls on, but not past 170.
        Assert.InRange(ball.RawPosition.z, 141f, 170f);
        Assert.Equal(TerrainManager.GroundType.Fairway, TerrainManager.Instance.CurrentGround.type);
        Assert.True(flyingTrail && rollingTrail && rollingSound);
        Assert.False(sound.RollingSource.isPlaying);
        Assert.Equal("FairwayLand", sound.LandSource.clip.name);
        // The mesh has turned away from identity, so the spin was applied to what is drawn.
        Assert.NotEqual(Quaternion.identity, ball.BallMesh.rotation);

        Assert.Equal(BallMovementState.Flight, replay.SpinFrames[0].MovementState);
        Assert.True(replay.SpinFrames[0].AngularVelocity > 0f);
        Assert.Contains(replay.SpinFrames, s => s.MovementState == BallMovementState.Bounce && s.AngularVelocity > 0f);
        // The last spin frame is a roll with a zero axis.
        ShotReplay.BallSpinFrameData last = replay.SpinFrames[replay.SpinFrames.Count - 1];
        Assert.Equal(BallMovementState.Roll, last.MovementState);
        Assert.Equal(Vector3.zero, last.Axis.ToUEVector3());

        SimulationStats stats = ManagerSingleton<SimulationStats>.Instance;
        // The end position is the ball's centre lowered by its radius, the point where it touches
        // the ground.
        Assert.Equal(ball.RawPosition - Vector3.up * ball.Radius, stats.EndPositionThisShot);
        // The hole is at z 180 on the line of play, so a ball resting at z 155 would be 25 from
        // it.
        Assert.Equal(180f - ball.RawPosition.z, stats.DistanceToHoleThisShot, 3);
    }

    [Fact]
    public void BackspinLiftsTheFlightAndTakesFromTheRoll()
    {
        Ball ball = Course.Build();
        Course.Drive(new Vector3(0f, 0f, 100f));
        Course.RunToRest();
        // The baseline is where the same drive without spin comes to rest.
        float plain = ball.RawPosition.z;

        Course.Place(new Vector3(0f, 0f, 0f));
        float landing = 0f;
        // A spinY of -1 is the backspin case.
        Course.Drive(new Vector3(0f, 0f, 100f), -1f);
        PlayerLoop.RunUntil(() =>
        {
            // Records z only at the first frame in Bounce, which is where the ball first lands.
            if (landing == 0f && ball.MovementState == BallMovementState.Bounce)
                landing = ball.RawPosition.z;
            return !ball.IsMoving();
        }, 900);

        Assert.True(landing > 101f);
        // Backspin must roll less after landing than the plain drive rolled past 100. If the plain
        // drive ended at 130, the spun ball must roll under 30.
        Assert.True(ball.RawPosition.z - landing < plain - 100f);
    }

    [Fact]
    public void TheHolesWindCarriesTheFlightUnlessNoWindNoLieIsOn()
    {
        Ball ball = Course.Build();
        // A wind of force 2 along +x must push the resting ball more than 3 to the right.
        AmbianceManager.Instance.CurrentWind.Force = 2f;
        AmbianceManager.Instance.CurrentWind.Direction = Vector3.right;
        Course.Drive(new Vector3(0f, 0f, 100f));
        Course.RunToRest();
        Assert.True(ball.RawPosition.x > 3f);

        Course.Place(Vector3.zero);
        // With NoWindNoLie on, the same wind leaves the ball at x 0 to three decimals.
        PowerUpManager.Instance.Activate(PowerUpType.NoWindNoLie);
        Course.Drive(new Vector3(0f, 0f, 100f));
        Course.RunToRest();
        Assert.Equal(0f, ball.RawPosition.x, 3);
    }

    [Fact]
    public void ADriveComesToRestOnTheCourseInTheStrongestWindFromEveryOrientation()
    {
        Ball ball = Course.Build();
        AmbianceManager.Instance.CurrentWind.Force = 15f;
        // Eight directions 45 degrees apart: orientation 0 blows along +z, 2 along +x, 4 along -z
        // and 6 along -x.
        for (int orientation = 0; orientation < 8; orientation++)
        {
            float angle = orientation * Mathf.PI / 4f;
            AmbianceManager.Instance.CurrentWind.Direction = new Vector3(Mathf.Sin(angle), 0f, Mathf.Cos(angle));
            Course.Place(Vector3.zero);
            Course.Drive(new Vector3(0f, 0f, 100f));
            // The message names the failing direction. RunToRest returns false if the ball is
            // still moving after 900 frames.
            Assert.True(Course.RunToRest(), "wind " + orientation);
            // At rest the ball must lie between -1 and 0.1 in height, near the course surface at y
            // 0.
            Assert.InRange(ball.RawPosition.y, -1f, 0.1f);
        }
    }

    [Fact]
    public void InTheWaterTheBallSplashesTheDriveCameraResetsAndTheBallIsHiddenAndStopped()
    {
        Ball ball = Course.Build();
        // The camera controller is created and given a frame before its drive camera is fetched.
        new GameObject("Camera", typeof(Camera), typeof(CameraController), typeof(DriveCameraState));
        PlayerLoop.Frame();
        DriveCameraState drive = ManagerSingleton<CameraController>.Instance.DriveCamera;
        // Starting in SnapSmoothFollow lets the test see the switch to SnapFollow after the
        // splash.
        drive.SetFollowMode(ball.CachedTransform, CameraFollowMode.SnapSmoothFollow);

        Course.Drive(new Vector3(-50f, 0f, 100f));
        Assert.True(Course.RunToRest());

        Assert.True(Course.Playing(ball.WaterFX));
        // The splash sits at water height -0.3 and at the ball's z to one decimal.
        Assert.Equal(-0.3f, ball.WaterFX.transform.position.y, 3);
        Assert.Equal(ball.WaterFX.transform.position.z, ball.RawPosition.z, 1);
        Assert.True(InGameSound.Instance.WaterSource.isPlaying);
        Assert.Equal(CameraFollowMode.SnapFollow, drive.FollowMode);
        Assert.Same(ball.CachedTransform, drive.Target);
        // The ball is hidden and its velocity zeroed.
        Assert.False(ball.CachedRenderer.enabled);
        Assert.Equal(Vector3.zero, ball.Velocity);
    }

    [Fact]
    public void TheLiePenaltyIsTheGroundsAndItsDeepOneWhenTheBallPlugged()
    {
        Ball ball = Course.Build();
        Course.Place(new Vector3(-25f, 0f, 50f));
        // A straight-down velocity of 20, shot from the ball's own position, plugs it in the
        // ground at this point.
        ball.Shot(new Vector3(0f, -20f, 0f), ball.RawPosition, 0f, 0f, false);
        Course.RunToRest();
        Assert.True(ball.IsDeepInGround);
        Assert.Equal(0.3f, ball.GetLiePenalty());
        // A plugged ball's transform sits at 0.3 times its radius above the ground.
        Assert.Equal(0.3f * ball.Radius, ball.transform.position.y, 4);

        // A softer drop of 5 at the same spot does not plug, and the penalty there is 0.1.
        ball.Shot(new Vector3(0f, -5f, 0f), ball.RawPosition, 0f, 0f, false);
        Course.RunToRest();
        Assert.False(ball.IsDeepInGround);
        Assert.Equal(0.1f, ball.GetLiePenalty());

        Course.Place(new Vector3(0f, 0f, 10f));
        Assert.Equal(0f, ball.GetLiePenalty());
        // Forcing the ground check at a point off the course gives Unknown, which has no penalty.
        TerrainManager.Instance.ForceUpdateCurrentGround(ball, new Vector3(500f, 0f, 0f));
        Assert.Equal(TerrainManager.GroundType.Unknown, TerrainManager.Instance.CurrentGround.type);
        Assert.Equal(0f, ball.GetLiePenalty());
    }

    [Fact]
    public void ADeepFirstLandingInTheBunkerSplashesSandAndAShotFromItThrowsSand()
    {
        Ball ball = Course.Build();
        Course.Place(new Vector3(12.5f, 0f, 175f));
        // A drop of 3 lands in the bunker with the bunker sound but no sand splash. The deeper
        // drop of 12 below does splash sand.
        ball.Shot(new Vector3(0f, -3f, 0f), ball.RawPosition, 0f, 0f, false);
        Course.RunToRest();
        Assert.False(Course.Playing(ball.BunkerFX));
        Assert.Equal("BunkerLand", InGameSound.Instance.LandSource.clip.name);

        Course.Place(new Vector3(12.5f, 0f, 175f));
        ball.Shot(new Vector3(0f, -12f, 0f), ball.RawPosition, 0f, 0f, false);
        Course.RunToRest();
        Assert.True(Course.Playing(ball.BunkerFX));

        Course.Place(new Vector3(12.5f, 0f, 175f));
        // A drive from the bunker plays the bunker swing effect and not the grass one.
        Course.Drive(new Vector3(0f, 0f, 180f));
        Assert.True(Course.Playing(ball.SwingBunkerFX));
        Assert.False(Course.Playing(ball.SwingGrassFX));
    }

    [Fact]
    public void OnTheGreenASlowPuttFallsInTheCupAndAFastOneRollsOverIt()
    {
        Ball ball = Course.Build();
        SimulationManager simulation = ManagerSingleton<SimulationManager>.Instance;
        Assert.False(simulation.IsPutting());

        // z 176 is on the green, 4 short of the hole at 180, so putting turns on there.
        Course.Place(new Vector3(0f, 0f, 176f));
        Assert.True(simulation.IsPutting());
        // A putt at 3.6 sinks the ball, and a sunk ball's shadow stays hidden.
        simulation.Putt(Vector3.forward, 3.6f);
        Assert.True(Course.RunToRest());
        Assert.True(ball.HasFallInHole);
        Assert.True(ManagerSingleton<SimulationStats>.Instance.BallIsSunk);
        Assert.False(ball.ShadowProjector.activeSelf);

        Course.Place(new Vector3(0f, 0f, 176f));
        Assert.True(ball.ShadowProjector.activeSelf);
        bool shadowHidden = false;
        // A putt at 4.5 rolls over the cup. The shadow hides while the ball is over the hole and
        // shows again afterwards, and the ball ends past z 181.
        simulation.Putt(Vector3.forward, 4.5f);
        PlayerLoop.RunUntil(() =>
        {
            shadowHidden |= ball.IsEnterHole && !ball.ShadowProjector.activeSelf;
            return !ball.IsMoving();
        }, 900, Time.fixedDeltaTime);
        Assert.True(shadowHidden);
        Assert.False(ball.HasFallInHole);
        Assert.True(ball.ShadowProjector.activeSelf);
        Assert.True(ball.RawPosition.z > 181f);
    }
}
