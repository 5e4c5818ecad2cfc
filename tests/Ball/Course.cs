using UnityEngine;

/// <summary>
/// The test course (Resources/TestCourse.json) as the ball tests play it: fairway, rough, bunker and
/// water at y 0 (water -0.3), the green around the hole at (0, 0, 180), out of bounds below.
/// </summary>
internal static class Course
{
    public static Ball Build()
    {
        Load();
        PlayerLoop.Frame();
        return Ball.Instance;
    }

    /// <summary>
    /// The course's scene with its hole's flow (LevelManager) off: the tests play the shots themselves.
    /// </summary>
    public static void Load()
    {
        GameObject course = (GameObject)Object.Instantiate(Resources.Load("TestCourse"));
        course.GetComponentInChildren<LevelManager>().enabled = false;
    }

    /// <summary>
    /// The next-shot sequence with the ball put down at that ground point.
    /// </summary>
    public static void Place(Vector3 groundPoint)
    {
        Ball.Instance.PrepareForNextShot(groundPoint);
        TerrainManager.Instance.PrepareForNextShot();
        ManagerSingleton<SimulationManager>.Instance.PrepareForNextShot();
    }

    /// <summary>
    /// A drive from the ball that carries to target without spin or wind.
    /// </summary>
    public static void Drive(Vector3 target, float spinY = 0f)
    {
        Vector3 carry = target - Ball.Instance.RawPosition;
        carry.y = 0f;
        ManagerSingleton<SimulationManager>.Instance.Shot(new Club().GetNoSpinSpeedByHeight(carry.magnitude, target.y), target, 0f, spinY);
    }

    public static bool RunToRest()
    {
        return PlayerLoop.RunUntil(() => !Ball.Instance.IsMoving(), 900);
    }

    public static bool Playing(Component fx)
    {
        return fx.GetComponent<ParticleSystem>().isPlaying;
    }
}
