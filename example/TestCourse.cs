// The test course of the start: with "--course" on the command line, once the "bootstrap" scene is up
// the host loads the "TestCourse" scene, built from the view Resources/TestCourse.json (the ground
// colliders, tee, hole, the hole's managers and the ball) as a scene file would hold it. One drive is
// hit toward the fairway and the program logs where the ball came to rest.
using UnityEngine;

public static class TestCourse
{
    public const string SceneName = "TestCourse";

    public static void Register()
    {
        PlayerLoop.RegisterScene(SceneName, Build);
        Object.DontDestroyOnLoad(new GameObject("TestCourseLoader", typeof(Loader)));
    }

    private static void Build()
    {
        Object.Instantiate(Resources.Load(SceneName));
        new GameObject("Drive", typeof(Drive));
    }

    private class Loader : MonoBehaviour
    {
        private void OnLevelWasLoaded(int level)
        {
            if (Application.loadedLevelName == "bootstrap")
            {
                Application.LoadLevel(SceneName);
            }
        }
    }

    /// <summary>
    /// Hits a 140 m drive at the fairway on the scene's first frame, then logs where the ball rests.
    /// </summary>
    private class Drive : MonoBehaviour
    {
        private bool _hit;

        private void Update()
        {
            Ball ball = Ball.Instance;
            if (!_hit)
            {
                _hit = true;
                Vector3 target = new Vector3(0f, 0f, 140f);
                ManagerSingleton<SimulationManager>.Instance.Shot(new Club().GetNoSpinSpeedByHeight(140f, 0f), target, 0f, 0f);
                Debug.Log("Drive hit from " + ManagerSingleton<SimulationStats>.Instance.StartPositionThisShot + " toward " + target);
            }
            else if (!ball.IsMoving())
            {
                SimulationStats stats = ManagerSingleton<SimulationStats>.Instance;
                Debug.Log("The ball came to rest at " + stats.EndPositionThisShot + " on " + TerrainManager.Instance.CurrentGround.type
                    + ", " + stats.DistanceToHoleThisShot.ToString("F1") + " m from the hole");
                enabled = false;
            }
        }
    }
}
