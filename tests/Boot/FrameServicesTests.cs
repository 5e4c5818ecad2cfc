/*
 * Tests of the per-frame services that the boot sets up, driven through the simulated PlayerLoop.
 * The constructor and Dispose both reset the loop so that no frame, time scale or service from one
 * test carries into the next. The constructor also creates the UnityServiceManager object, which
 * lets UnityService<T>.Instance resolve the services used below. Each test advances frames by hand
 * and checks a service's state only between frames.
 */
using System;
using UnityEngine;
using Xunit;

public class FrameServicesTests : IDisposable
{
    public FrameServicesTests()
    {
        PlayerLoop.Reset();
        // The object is kept alive by the scene, so the returned reference is not stored.
        new GameObject("UnityServiceManager", typeof(UnityServiceManager));
    }

    public void Dispose()
    {
        PlayerLoop.Reset();
    }

    [Fact]
    public void RealTimeDeltaIsTheRealSecondsBetweenItsLastTwoUpdates()
    {
        RealTime realTime = UnityService<RealTime>.Instance;
        // The first frame takes 0.25 s and the second 0.5 s with timeScale at 0, so the expected
        // 0.5 comes from real seconds, not from frozen game time.
        PlayerLoop.Frame(0.25f);
        Time.timeScale = 0f;
        PlayerLoop.Frame(0.5f);

        Assert.Equal(0.5f, realTime.DeltaTime, 3);
    }

    [Fact]
    public void ScreenMaySleepOnlyAfterThirtySecondsOfGameTime()
    {
        ScreenSleepManager sleep = UnityService<ScreenSleepManager>.Instance;
        sleep.DisableScreenSleep();
        sleep.EnableScreenSleep();

        // 29 one-second frames stay below the thirty-second limit. Two more frames make 31 s,
        // which crosses it.
        PlayerLoop.Run(29, 1f);
        Assert.Equal(SleepTimeout.NeverSleep, Screen.sleepTimeout);
        PlayerLoop.Run(2, 1f);
        Assert.Equal(SleepTimeout.SystemSetting, Screen.sleepTimeout);

        sleep.DisableScreenSleep();
        // Writing SystemSetting by hand makes the check after resume show that the pause and
        // resume themselves put NeverSleep back.
        Screen.sleepTimeout = SleepTimeout.SystemSetting;
        PlayerLoop.Pause(true);
        PlayerLoop.Pause(false);
        Assert.Equal(SleepTimeout.NeverSleep, Screen.sleepTimeout);
    }

    [Fact]
    public void TimeScalerHoldsTheTimeScaleEveryFrame()
    {
        new GameObject("TimeScaler").AddComponent<TimeScaler>().TimeSpeed = 0.5f;
        PlayerLoop.Frame();
        // The scale is overwritten between frames, so the next frame must write 0.5 again.
        Time.timeScale = 2f;
        PlayerLoop.Frame();

        Assert.Equal(0.5f, Time.timeScale);
    }

    [Fact]
    public void UpdateBatchesCycleOneStepAFrameAndASecondControllerDisablesItself()
    {
        UpdateBatchController first = new GameObject("Batches").AddComponent<UpdateBatchController>();
        UpdateBatchController second = new GameObject("Batches2").AddComponent<UpdateBatchController>();

        Assert.Same(first, UpdateBatchController.Instance);
        Assert.False(second.enabled);
        // The batch doubles every frame, so after 9 frames it is 1 << 9 = 512. The tenth frame
        // wraps it back to 1, which makes a cycle of ten batches.
        Assert.Equal(1, first.CurrentUpdateBatch);
        PlayerLoop.Run(9);
        Assert.Equal(512, first.CurrentUpdateBatch);
        PlayerLoop.Frame();
        Assert.Equal(1, first.CurrentUpdateBatch);
    }

    [Fact]
    public void AContextTransitionCompletesOnALaterFrame()
    {
        GameFlowService flow = UnityService<GameFlowService>.Instance;
        uint from = flow.GetCurrentContextUid();
        GameFlowSystem.TaskHandle handle = flow.RequestTransition(from, (uint)GameFlowContextGroup.ContextID.Map);

        // The context stays unchanged right after the request, which shows the transition only
        // finishes on a later frame. RunUntil gives it at most five frames.
        Assert.Equal(from, flow.GetCurrentContextUid());
        Assert.True(PlayerLoop.RunUntil(() => handle.IsDone, 5));
        Assert.Equal((uint)GameFlowContextGroup.ContextID.Map, flow.GetCurrentContextUid());
        Assert.Equal(from, flow.GetPreviousContextUid());
    }
}
