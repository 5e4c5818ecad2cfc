using UnityEngine;

/// <summary>
/// The test course as the putting tests play it: a UnityServiceManager first (its Update runs the
/// input service before the course's objects), the ball put on the green, the putt waiting for input;
/// the mouse is the player's finger, on screen in pixels.
/// </summary>
internal static class Green
{
    public static PuttingStateMachine Putt(Vector3 groundPoint)
    {
        new GameObject("UnityServiceManager", typeof(UnityServiceManager));
        Course.Build();
        ManagerSingleton<SimulationStats>.Instance.EndPositionThisShot = groundPoint;
        ManagerSingleton<SimulationStats>.Instance.UpdateToHoleInfoThisShot();
        Course.Place(groundPoint);
        ManagerSingleton<CameraController>.Instance.AimingView();
        PuttingStateMachine machine = ManagerSingleton<SimulationManager>.Instance.PuttingStateMachine;
        machine.ChangeState(PuttingStateMachine.States.StatePuttWait);
        PlayerLoop.Frame();
        return machine;
    }

    public static PuttingStateMachine.States State(this PuttingStateMachine machine)
    {
        return (PuttingStateMachine.States)machine.CurrentState.GetId();
    }

    public static Vector3 BallOnScreen()
    {
        return ManagerSingleton<CameraController>.Instance.CachedCamera.WorldToScreenPoint(Ball.Instance.CachedTransform.position);
    }

    /// <summary>
    /// The finger goes down (or moves) there and one frame runs.
    /// </summary>
    public static void Press(Vector3 screen)
    {
        PlayerLoop.SetMousePosition(screen);
        PlayerLoop.SetMouseButton(0, true);
        PlayerLoop.Frame();
    }

    public static void Release()
    {
        PlayerLoop.SetMouseButton(0, false);
        PlayerLoop.Frame();
    }

    /// <summary>
    /// Press on the ball, pull back that far down the screen, let go: the aim ring opens.
    /// </summary>
    public static void Pull(float pixels)
    {
        Vector3 ball = BallOnScreen();
        Press(ball);
        Press(ball - new Vector3(0f, pixels, 0f));
        Release();
    }

    /// <summary>
    /// A tap once the ring has closed on the ball (1 s after it opened): a power of 1.
    /// </summary>
    public static void TapOnTime()
    {
        PlayerLoop.Run(29);
        Press(BallOnScreen());
        Release();
    }
}
