// The camera in the started program's test course (with "--course"): the course's camera object
// (Resources/TestCourse.json) takes its views from the hole's flow (TestCourse.cs); once a drive is
// hit this puts it in the shot view, and every second while the ball moves the program logs where
// the camera stands and how far it is from the ball, so the log shows it following the shot.
using UnityEngine;

public static class CameraRun
{
    public static void Register()
    {
        Object.DontDestroyOnLoad(new GameObject("CameraRunLoader", typeof(Loader)));
    }

    private class Loader : MonoBehaviour
    {
        private void OnLevelWasLoaded(int level)
        {
            if (Application.loadedLevelName == TestCourse.SceneName)
            {
                new GameObject("CameraRun", typeof(Follow));
            }
        }
    }

    private class Follow : MonoBehaviour
    {
        private float _nextLog;

        private void Start()
        {
            ManagerSingleton<SimulationManager>.Instance.OnShotStarted += OnShotStarted;
        }

        private void OnShotStarted()
        {
            // A putt's shot view comes from StatePuttShooting.
            if (!ManagerSingleton<SimulationManager>.Instance.IsPutting())
            {
                ManagerSingleton<CameraController>.Instance.ShottingView();
            }
        }

        private void LateUpdate()
        {
            if (!Ball.Instance.IsMoving() || Time.time < _nextLog)
            {
                return;
            }
            _nextLog = Time.time + 1f;
            CameraController cam = ManagerSingleton<CameraController>.Instance;
            Vector3 ball = Ball.Instance.CachedTransform.position;
            Debug.Log("The camera (" + cam.CurCamera.State + ") stands at " + cam.GetPosition() + ", "
                + Vector3.Distance(cam.GetPosition(), ball).ToString("F1") + " m from the ball at " + ball + (cam.DriveCamera.FollowEnabled ? "" : ", not following"));
        }
    }
}
