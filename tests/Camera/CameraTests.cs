/*
 * Tests of CameraController, reached through ManagerSingleton, mostly on the course that
 * Course.Build sets up. The tests move the ball, advance PlayerLoop frames, then check which
 * camera state is active and where the camera sits. The follow tests use Move and Stay to put the
 * ball over or away from the out-of-bounds ground. They report each new ground to TerrainManager,
 * so the drive camera's follow timers see it. The remaining tests cover the screen-margin clamp
 * and the billboard, distance-scale and pivot helpers that run on update batches.
 */
using System;
using UnityEngine;
using Xunit;

/// <summary>
/// The camera object of the test course (Resources/TestCourse.json) and its states.
/// </summary>
public class CameraTests : IDisposable
{
    public CameraTests()
    {
        PlayerLoop.Reset();
    }

    public void Dispose()
    {
        PlayerLoop.Reset();
    }

    private static CameraController Cam
    {
        get { return ManagerSingleton<CameraController>.Instance; }
    }

    /// <summary>
    /// Vector3 is a struct, so a is a copy and the caller's vector is untouched. Matching the
    /// heights leaves only the horizontal distance.
    /// </summary>
    private static float FlatDistance(Vector3 a, Vector3 b)
    {
        a.y = b.y;
        return Vector3.Distance(a, b);
    }

    [Fact]
    public void TheAimingViewFramesTheBallAndTheDriveCameraFollowsTheShot()
    {
        Ball ball = Course.Build();
        Cam.AimingView();
        Assert.True(Cam.IsDriveState);
        // The aiming view is expected 6 m from the ball on the ground plane, facing within 30
        // degrees of +z.
        Assert.Equal(6f, FlatDistance(Cam.GetPosition(), ball.RawPosition), 3);
        Assert.True(Vector3.Angle(Cam.GetForward(), Vector3.forward) < 30f);

        Course.Drive(new Vector3(0f, 0f, 140f));
        Cam.ShottingView();
        // Pan refuses a hole 180 m away: the drive camera stays, easing onto the ball.
        Assert.True(Cam.IsDriveState);
        Assert.Equal(CameraFollowMode.SnapSmoothFollow, Cam.DriveCamera.FollowMode);
        Assert.Same(ball.CachedTransform, Cam.DriveCamera.Target);
        Assert.True(Course.RunToRest());
        // The condition never holds, so this simply runs 90 frames for the camera to settle behind
        // the resting ball.
        PlayerLoop.RunUntil(() => false, 90);
        Assert.True(ball.RawPosition.z > 100f);
        // Precision 0 compares only the rounded whole metres.
        Assert.Equal(6f, FlatDistance(Cam.GetPosition(), ball.RawPosition), 0);
        Assert.True(Cam.IsOnScreenMargin(ball.RawPosition));
    }

    [Fact]
    public void OnTheGreenTheShotViewTriesTheHoleThenPanThenKeepsThePuttingView()
    {
        Course.Build();
        // A ball at z 178 lies close enough to the hole for the putting state, and the shot view
        // is expected to try the hole camera first.
        Course.Place(new Vector3(0f, 0f, 178f));
        PlayerLoop.Frame();
        Cam.AimingView();
        Assert.True(Cam.IsPuttingState);
        Cam.ShottingView();
        Assert.Equal(CameraState.Hole, Cam.CurCamera.State);
        Assert.True(Cam.GetPosition().z > 180f);

        Course.Place(new Vector3(0f, 0f, 172f));
        PlayerLoop.Frame();
        Cam.AimingView();
        // A putting setup of 8 is expected to give Lerp(1.5, 5, 0.4) = 1.5 + 3.5 × 0.4 = 2.9 m
        // from the ball.
        Cam.PuttingCamera.SetupCamera(8f);
        Assert.Equal(Mathf.Lerp(1.5f, 5f, 0.4f), FlatDistance(Cam.GetPosition(), Ball.Instance.RawPosition), 3);
        Cam.ShottingView();
        Assert.Equal(CameraState.Pan, Cam.CurCamera.State);

        // Limiting the pan to 1 m makes it refuse the ball about 8 m from the hole, so the shot
        // view keeps the putting camera in SnapFollow on the ball.
        Cam.PanCamera.MaxDistance = 1f;
        Cam.AimingView();
        Cam.ShottingView();
        Assert.True(Cam.IsPuttingState);
        Assert.Equal(CameraFollowMode.SnapFollow, Cam.PuttingCamera.FollowMode);
        Assert.Same(Ball.Instance.CachedTransform, Cam.PuttingCamera.Target);
    }

    [Fact]
    public void RestartRestoresTheLensAndTheShakeComesAfterTheStateAndDiesOut()
    {
        Course.Build();
        Cam.AimingView();
        PlayerLoop.Frame();
        Vector3 framed = Cam.GetPosition();

        // The shake is applied after the state's framing, so the offset is measured from the
        // position framed one frame earlier. Each axis must stay within the 0.5 amplitude.
        Cam.SetCamShake(0.5f, 0.1f);
        PlayerLoop.Frame();
        Vector3 shaken = Cam.GetPosition() - framed;
        Assert.NotEqual(Vector3.zero, shaken);
        Assert.True(Mathf.Abs(shaken.x) <= 0.5f && Mathf.Abs(shaken.y) <= 0.5f && Mathf.Abs(shaken.z) <= 0.5f);
        PlayerLoop.RunUntil(() => false, 5);
        // Five more frames are enough for the shake to die out fully, to within three decimals.
        Assert.Equal(0f, Vector3.Distance(framed, Cam.GetPosition()), 3);

        Cam.CachedCamera.fieldOfView = 30f;
        Cam.CachedCamera.nearClipPlane = 2f;
        Cam.ShottingView();
        // Restart is expected to put the lens back to 60 degrees field of view and 0.3 near clip,
        // and to return to the drive state.
        Cam.Restart();
        Assert.Equal(60f, Cam.CachedCamera.fieldOfView);
        Assert.Equal(0.3f, Cam.CachedCamera.nearClipPlane);
        Assert.True(Cam.IsDriveState);
    }

    [Fact]
    public void TheFlyThroughAndBallViewsCallBackOnceWhenDoneAndTheGolferViewFramesItsTarget()
    {
        Ball ball = Course.Build();
        int flown = 0, watched = 0;
        Cam.FlyThroughView(() => flown++);
        Assert.True(Cam.IsFlyThroughView);
        PlayerLoop.RunUntil(() => flown > 0, 200);
        // Ten extra frames after the callback make sure it does not fire a second time.
        PlayerLoop.RunUntil(() => false, 10);
        Assert.Equal(1, flown);
        Assert.True(Cam.GetPosition().z < ball.RawPosition.z);
        Assert.True(Vector3.Angle(Cam.GetForward(), Vector3.forward) < 45f);

        Course.Drive(new Vector3(0f, 0f, 60f));
        Cam.BallView(() => watched++);
        PlayerLoop.RunUntil(() => watched > 0, 900);
        Assert.False(ball.IsMoving());
        // The ball view ends only after the ball has stopped, 3 m from it.
        Assert.Equal(3f, Vector3.Distance(Cam.GetPosition(), ball.CachedTransform.position), 2);

        Transform golfer = new GameObject("Golfer").transform;
        golfer.position = new Vector3(1f, 0f, 2f);
        Cam.GolferView(golfer);
        PlayerLoop.Frame();
        Assert.True(Cam.IsGolferView);
        // A golfer at (1, 0, 2) gives a camera at (1, 1.5, 6), which is 1.5 m up and 4 m along +z.
        // The earlier ball callback is still counted once.
        Assert.Equal(new Vector3(1f, 1.5f, 6f), Cam.GetPosition());
        Assert.Equal(1, watched);
    }

    /// <summary>
    /// Time.deltaTime is read after each frame, so the frame count depends on the loop's frame
    /// length. The ground is updated each frame so the terrain's timers advance with it.
    /// </summary>
    private static void Stay(Ball ball, float seconds)
    {
        for (float t = 0f; t < seconds; t += Time.deltaTime)
        {
            PlayerLoop.Frame();
            TerrainManager.Instance.UpdateCurrentGround(ball);
        }
    }

    /// <summary>
    /// Puts the ball height above the out-of-bounds ground (y -1) or back on the fairway, sending
    /// the terrain's enter/exit.
    /// </summary>
    private static void Move(Ball ball, bool outOfBounds, float height = 0f)
    {
        ball.PrepareForNextShot(outOfBounds ? new Vector3(70f, height - 1f, 10f) : new Vector3(0f, 0f, 10f));
        TerrainManager.Instance.UpdateCurrentGround(ball);
    }

    [Fact]
    public void FollowStopsOutOfBoundsNearTheGroundAndComesBackAfterLeaving()
    {
        Ball ball = Course.Build();
        DriveCameraState drive = Cam.DriveCamera;
        Course.Place(new Vector3(0f, 0f, 10f));

        // Ten metres above the out-of-bounds ground, 0.3 s does not stop the follow. Dropping to 1
        // m right after that stops it at once.
        Move(ball, true, 10f);
        Stay(ball, 0.3f);
        Assert.True(drive.FollowEnabled);
        Move(ball, true, 1f);
        Assert.False(drive.FollowEnabled);

        Move(ball, false);
        // Back on the fairway, the follow is still off after 12 frames and expected on again
        // within 6 more.
        PlayerLoop.RunUntil(() => false, 12);
        Assert.False(drive.FollowEnabled);
        PlayerLoop.RunUntil(() => false, 6);
        Assert.True(drive.FollowEnabled);

        Move(ball, true, 1f);
        // A fresh low entry keeps following for at least 0.1 s and stops by 0.3 s.
        Stay(ball, 0.1f);
        Assert.True(drive.FollowEnabled);
        Stay(ball, 0.2f);
        Assert.False(drive.FollowEnabled);
    }

    [Fact]
    public void ADriveAimedOutOfBoundsStopsTheFollowHighAboveTheGround()
    {
        Ball ball = Course.Build();
        Course.Drive(new Vector3(80f, -1f, 100f));
        // The drive lands out of bounds at x 80, and the follow is expected to stop while the ball
        // is still more than 5 m up.
        Assert.True(PlayerLoop.RunUntil(() => !Cam.DriveCamera.FollowEnabled, 300));
        Assert.True(ball.RawPosition.y > 5f);
    }

    [Fact]
    public void BothTimersAreResetBeforeAShotAndTheAimingViewFollowsAgain()
    {
        Ball ball = Course.Build();
        DriveCameraState drive = Cam.DriveCamera;
        Course.Place(new Vector3(0f, 0f, 10f));
        Move(ball, true, 1f);
        Stay(ball, 0.3f);
        Move(ball, false);
        Course.Drive(new Vector3(0f, 0f, 60f));
        PlayerLoop.RunUntil(() => false, 20);
        // The timer left running before the drive has stopped the follow 20 frames after the shot.
        Assert.False(drive.FollowEnabled);

        Cam.AimingView();
        Assert.True(drive.FollowEnabled);
        Move(ball, true, 10f);
        // OnBeforeShot clears both timers, so the 0.3 s spent low out of bounds afterwards does
        // not stop the follow.
        Cam.OnBeforeShot();
        Move(ball, true, 1f);
        Stay(ball, 0.3f);
        Assert.True(drive.FollowEnabled);
    }

    [Fact]
    public void TheOnScreenMarginIsSevenPercentEachSideAndAPointIsClampedIntoItAtItsDepth()
    {
        // A bare Camera with its controller is enough here, without the course, after one frame.
        new GameObject("Camera", typeof(Camera), typeof(CameraController));
        PlayerLoop.Frame();
        Camera camera = Cam.CachedCamera;

        // At depth 20, viewport x 0.071 and 0.929 count as inside, while 0.069 and 0.931 fall
        // outside. This puts the margin at 7% on each side.
        foreach (float x in new[] { 0.071f, 0.5f, 0.929f })
            Assert.True(Cam.IsOnScreenMargin(camera.ViewportToWorldPoint(new Vector3(x, 0.9f, 20f))));
        foreach (float x in new[] { 0.069f, 0.931f })
            Assert.False(Cam.IsOnScreenMargin(camera.ViewportToWorldPoint(new Vector3(x, 0.5f, 20f))));

        Vector3 left = Cam.GetOnScreenWorldPos(camera.ViewportToWorldPoint(new Vector3(0.02f, 0.3f, 20f)));
        // A point at viewport x 0.02 is expected back at x 0.07, with its y and depth kept. The
        // vectors are compared as three-decimal strings to ignore float noise.
        Assert.Equal(new Vector3(0.07f, 0.3f, 20f).ToString("F3"), camera.WorldToViewportPoint(left).ToString("F3"));
        Vector3 right = Cam.GetOnScreenWorldPos(camera.ViewportToWorldPoint(new Vector3(1.5f, 0.3f, 5f)));
        Assert.Equal(new Vector3(0.93f, 0.3f, 5f).ToString("F3"), camera.WorldToViewportPoint(right).ToString("F3"));
        Vector3 inside = new Vector3(1f, 2f, 30f);
        // A point that passes the margin check is returned unchanged.
        Assert.Equal(inside, Cam.GetOnScreenWorldPos(inside));
    }

    [Fact]
    public void BillboardsFaceTheCameraOnTheirBatchScaledObjectsGrowWithDistanceAndThePivotStays()
    {
        Course.Build();
        // The billboard updates only on its batch, so an UpdateBatchController must exist.
        new GameObject("Batches", typeof(UpdateBatchController));
        Transform board = new GameObject("Board", typeof(CameraFacingBillboard)).transform;
        CameraRelativeScale scaled = new GameObject("Scaled", typeof(CameraRelativeScale)).GetComponent<CameraRelativeScale>();
        scaled.ObjectScale = 0.01f;
        scaled.StopScaleAtDistance = 10f;
        DebugRotateAroundPrivot rotating = new GameObject("Rotating", typeof(DebugRotateAroundPrivot)).GetComponent<DebugRotateAroundPrivot>();
        rotating.transform.position = new Vector3(5f, 0f, 5f);
        rotating.Pivot = new Vector3(0f, 0f, 2f);
        Vector3 pivot = new Vector3(5f, 0f, 7f);

        int turns = 0;
        for (int frame = 0; frame < 20; frame++)
        {
            Cam.CachedTransform.rotation = Quaternion.Euler(0f, frame * 7f, 0f);
            Quaternion before = board.rotation;
            PlayerLoop.Frame();
            if (board.rotation != before)
            {
                turns++;
                Assert.True(Vector3.Angle(board.forward, Cam.GetRotation() * Vector3.back) < 0.1f);
            }
        }
        // The camera turns 7 degrees every frame, but with the ten-step batch cycle, 20 frames
        // reach the billboard's batch only twice. On each of those frames it faces back along the
        // camera's view.
        Assert.Equal(2, turns);

        Cam.SetPosition(new Vector3(0f, 0f, -200f));
        PlayerLoop.Frame();
        // The expected 2 matches ObjectScale 0.01 times the 200 m distance. Moving to 5 m, inside
        // StopScaleAtDistance, leaves it at 2.
        Assert.Equal(2f, scaled.transform.localScale.x, 3);
        Cam.SetPosition(new Vector3(0f, 0f, -5f));
        PlayerLoop.Frame();
        Assert.Equal(2f, scaled.transform.localScale.x, 3);

        Assert.True(Quaternion.Angle(Quaternion.identity, rotating.transform.rotation) > 1f);
        // The pivot's world point starts at (5, 0, 5) + (0, 0, 2) = (5, 0, 7) and must stay there
        // while the object turns.
        Assert.Equal(0f, Vector3.Distance(pivot, rotating.transform.position + rotating.transform.rotation * rotating.Pivot), 3);
    }
}
