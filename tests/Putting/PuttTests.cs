using System;
using UnityEngine;
using Xunit;
using States = PuttingStateMachine.States;

public class PuttTests : IDisposable
{
    public PuttTests()
    {
        PlayerLoop.Reset();
    }

    public void Dispose()
    {
        PlayerLoop.Reset();
    }

    [Fact]
    public void APuttIsPressedOnTheBallPulledAimedTappedShotAndSunkWithTheCameraCutAfterTheDelay()
    {
        PuttingStateMachine machine = Green.Putt(new Vector3(0f, 0f, 176f));
        HUDController hud = ManagerSingleton<HUDController>.Instance;
        Assert.Equal(States.StatePuttWaitForInput, machine.State());
        Assert.True(ManagerSingleton<FlagFeedback>.Instance.Root.activeSelf);
        Assert.False(ManagerSingleton<Hole>.Instance.Beam.activeSelf);
        Assert.True(hud.PowerUpButton.activeSelf && hud.EmoteButton.activeSelf);

        // A press more than 100 px from the ball does not start the pull.
        Green.Press(Green.BallOnScreen() + new Vector3(120f, 0f, 0f));
        Assert.Equal(States.StatePuttWaitForInput, machine.State());
        Green.Release();

        // 135 px of a 300 px full pull at 8 m/s: 3.6 m/s straight at the cup.
        Green.Pull(135f);
        PuttingManager putt = machine.ControlledObject;
        Assert.Equal(States.StatePuttAim, machine.State());
        Assert.Equal(3.6f, putt.DesiredForce, 3);
        Assert.Equal(0.45f, putt.DesiredForceRatio, 3);
        Assert.Equal(1f, putt.DesiredForward.z, 3);
        Assert.False(hud.PowerUpButton.activeSelf);
        Assert.True(ManagerSingleton<BallAimCtrl>.Instance.Root.activeSelf);

        Green.TapOnTime();
        Assert.Equal(States.StatePuttShooting, machine.State());
        Assert.False(ManagerSingleton<BallAimCtrl>.Instance.Root.activeSelf);
        Assert.False(hud.Root.activeSelf);
        Assert.True(hud.TraveledDistance.activeSelf);
        Assert.False(Ball.Instance.IsMoving());

        // The golfer's swing meets the ball 0.4 s in; the camera cuts to follow it 0.5 s later.
        Assert.True(PlayerLoop.RunUntil(() => Ball.Instance.IsMoving(), 15));
        Assert.Equal(States.StatePuttDone, machine.State());
        Assert.Equal(3.6f, Ball.Instance.VelocityMagnitude, 1);
        CameraController camera = ManagerSingleton<CameraController>.Instance;
        Assert.True(camera.IsPuttingState);
        PlayerLoop.Run(16);
        Assert.IsType<HoleCameraState>(camera.CurCamera);

        // Heading into the cup, a double click does not fast-forward.
        DoubleClick();
        Assert.False(Ball.Instance.IsSuperFastForward);
        Assert.True(Course.RunToRest());
        Assert.True(Ball.Instance.HasFallInHole);
    }

    [Fact]
    public void APullPastThePressCancelsUntilDraggedBackAndALetGoThereOrAMissedRingWaitsForInputAgain()
    {
        PuttingStateMachine machine = Green.Putt(new Vector3(0f, 0f, 176f));
        HUDController hud = ManagerSingleton<HUDController>.Instance;
        GameObject grid = ManagerSingleton<GridTarget>.Instance.gameObject;
        Vector3 ball = Green.BallOnScreen();

        Green.Press(ball);
        Assert.Equal(States.StatePuttPull, machine.State());
        Green.Press(ball + new Vector3(0f, 20f, 0f));
        Assert.Equal(States.StatePuttWaitForCancel, machine.State());
        Assert.True(hud.CancelShotFeedback.activeSelf);
        Assert.False(grid.activeSelf || ManagerSingleton<HoleTarget>.Instance.gameObject.activeSelf);

        Green.Press(ball - new Vector3(0f, 30f, 0f));
        Assert.Equal(States.StatePuttPull, machine.State());
        Assert.False(hud.CancelShotFeedback.activeSelf);
        Assert.True(grid.activeSelf && ManagerSingleton<HoleTarget>.Instance.gameObject.activeSelf);

        Green.Press(ball + new Vector3(0f, 20f, 0f));
        Green.Release();
        Assert.Equal(States.StatePuttWaitForInput, machine.State());
        Assert.Equal(Golfer.AnimState.PuttSetup, ManagerSingleton<Golfer>.Instance.CurrentAnimState);

        // Letting go without a pull does not aim.
        Green.Press(ball);
        Green.Release();
        Assert.Equal(States.StatePuttWaitForInput, machine.State());

        // The ring passes (1.25 s) without a tap: a miss; the next aim shows the tap feedback.
        Green.Pull(100f);
        Assert.False(ManagerSingleton<BallAimCtrl>.Instance.TapFeedback.activeSelf);
        PlayerLoop.Run(38);
        Assert.Equal(States.StatePuttWaitForInput, machine.State());
        Green.Pull(100f);
        Assert.Equal(States.StatePuttAim, machine.State());
        Assert.True(ManagerSingleton<BallAimCtrl>.Instance.TapFeedback.activeSelf);

        // A tap well before the ring closes misses too.
        Green.Press(ball);
        Green.Release();
        Assert.Equal(States.StatePuttWaitForInput, machine.State());
    }

    [Fact]
    public void ALateTapScalesTheForceAndWithinAMetreOfTheCupAPuttHasAtLeastHalfAMetreASecond()
    {
        PuttingStateMachine machine = Green.Putt(new Vector3(0f, 0f, 176f));
        Green.Pull(150f);
        PlayerLoop.Run(29 + 3);
        Green.Press(Green.BallOnScreen());
        // 0.1 s late of a 0.25 s window: power 1 - 0.4 * 0.5 = 0.8.
        Assert.Equal(4f * 0.8f, machine.ControlledObject.DesiredForce, 2);
        PlayerLoop.Reset();

        machine = Green.Putt(new Vector3(0f, 0f, 179.3f));
        Green.Pull(3f);
        Green.TapOnTime();
        Assert.True(PlayerLoop.RunUntil(() => Ball.Instance.IsMoving(), 15));
        Assert.Equal(0.5f, machine.ControlledObject.DesiredForce);
        Assert.Equal(0.5f, Ball.Instance.VelocityMagnitude, 1);

        // The putting target is a few millimetres ahead, short of the cup: a double click fast-forwards.
        DoubleClick();
        Assert.True(Ball.Instance.IsSuperFastForward);
    }

    private static void DoubleClick()
    {
        Vector3 ball = Green.BallOnScreen();
        Green.Press(ball);
        Green.Release();
        Green.Press(ball);
        Green.Release();
    }
}
