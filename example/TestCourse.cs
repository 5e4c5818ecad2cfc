// The test course of the start: with "--course" on the command line, once the "bootstrap" scene is up
// the host loads the "TestCourse" scene, built from the view Resources/TestCourse.json (the ground
// colliders, tee, hole and its positions, the hole's managers, the putting managers and targets, the
// golfer, the camera and the ball) as a scene file would hold it. The cup is placed, one drive is hit
// toward it, and, once the ball rests on the green, a player's hand (the engine stand-in's mouse)
// pulls back from the ball, taps the aim ring and putts; the program logs each step and the sink.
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
        new GameObject("Play", typeof(Play));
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
    /// Plays the hole: a drive that carries 146 m toward the cup, then the putts, each through the
    /// putting states with the mouse as the player's finger.
    /// </summary>
    private class Play : MonoBehaviour
    {
        private int _shots;
        private bool _moving;
        private float _aimTime;
        private PuttingStateMachine _putting;

        private void Start()
        {
            _putting = ManagerSingleton<SimulationManager>.Instance.PuttingStateMachine;
            ManagerSingleton<BallAimCtrl>.Instance.OnBallHitEvent += (power, direction) => Debug.Log("The aim ring was tapped: power " + power.ToString("F2"));
        }

        private void Update()
        {
            Ball ball = Ball.Instance;
            if (_shots == 0)
            {
                HolePositionManager.Instance.SetHolePlacement();
                Vector3 hole = ManagerSingleton<Hole>.Instance.CachedTransform.position;
                Debug.Log("The cup is at " + hole + " (" + HolePositionManager.Instance.GetChosenHoleName() + ")");
                Vector3 target = ball.RawPosition + (hole - ball.RawPosition).normalized * 146f;
                target.y = 0f;
                ManagerSingleton<CameraController>.Instance.AimingView();
                ManagerSingleton<SimulationManager>.Instance.Shot(new Club().GetNoSpinSpeedByHeight((target - ball.RawPosition).magnitude, 0f), target, 0f, 0f);
                Debug.Log("Drive hit from " + ManagerSingleton<SimulationStats>.Instance.StartPositionThisShot + " toward " + target);
                _shots = 1;
                _moving = true;
            }
            else if (_moving)
            {
                if (!ball.IsMoving())
                {
                    _moving = false;
                    Rest(ball);
                }
            }
            else if (_putting.CurrentState != null)
            {
                Putt(ball);
            }
        }

        /// <summary>
        /// The end of a shot, then the next-shot sequence; on the green the putt waits for the player.
        /// </summary>
        private void Rest(Ball ball)
        {
            SimulationStats stats = ManagerSingleton<SimulationStats>.Instance;
            if (ball.HasFallInHole)
            {
                ManagerSingleton<Hole>.Instance.PlaySinkVFX();
                InGameSound.Instance.PlaySinkSFX();
                Debug.Log("The ball sank in the cup: hole done in " + _shots + " shots");
                _putting.enabled = false;
                enabled = false;
                return;
            }
            Debug.Log("The ball came to rest at " + stats.EndPositionThisShot + " on " + TerrainManager.Instance.CurrentGround.type
                + ", " + stats.DistanceToHoleThisShot.ToString("F1") + " m from the hole");

            ManagerSingleton<SimulationManager>.Instance.ResetForNextShot();
            ball.PrepareForNextShot(stats.EndPositionThisShot);
            TerrainManager.Instance.PrepareForNextShot();
            ManagerSingleton<SimulationManager>.Instance.PrepareForNextShot();
            ManagerSingleton<Hole>.Instance.PrepareForNextShot();
            ManagerSingleton<HUDController>.Instance.PrepareForNextShot();
            if (!ManagerSingleton<SimulationManager>.Instance.IsPutting())
            {
                Debug.Log("The ball is off the green: the hole ends here");
                enabled = false;
                return;
            }
            ManagerSingleton<CameraController>.Instance.AimingView();
            _putting.ChangeState(PuttingStateMachine.States.StatePuttWait);
        }

        /// <summary>
        /// The player's finger: presses on the ball, pulls back for the force that rolls the ball just
        /// past the cup, lets go, and taps when the aim ring closes on the ball.
        /// </summary>
        private void Putt(Ball ball)
        {
            Camera cam = ManagerSingleton<CameraController>.Instance.CachedCamera;
            Vector3 onScreen = cam.WorldToScreenPoint(ball.CachedTransform.position);
            switch ((PuttingStateMachine.States)_putting.CurrentState.GetId())
            {
                case PuttingStateMachine.States.StatePuttWaitForInput:
                    PlayerLoop.SetMousePosition(onScreen);
                    PlayerLoop.SetMouseButton(0, true);
                    break;
                case PuttingStateMachine.States.StatePuttPull:
                    if (Input.mousePosition == onScreen)
                    {
                        PlayerLoop.SetMousePosition(onScreen - (Vector3)PullFor(ball));
                    }
                    else
                    {
                        PlayerLoop.SetMouseButton(0, false);
                        PuttingManager putt = _putting.ControlledObject;
                        Debug.Log("Putt pulled back to " + putt.DesiredForce.ToString("F2") + " m/s toward " + putt.DesiredForward
                            + ", " + ManagerSingleton<SimulationStats>.Instance.DistanceToHoleThisShot.ToString("F2") + " m from the hole");
                        _aimTime = 0f;
                    }
                    break;
                case PuttingStateMachine.States.StatePuttAim:
                    _aimTime += Time.deltaTime;
                    PlayerLoop.SetMouseButton(0, _aimTime >= ManagerSingleton<BallAimCtrl>.Instance.RingTime - 0.001f);
                    break;
                case PuttingStateMachine.States.StatePuttShooting:
                    PlayerLoop.SetMouseButton(0, false);
                    break;
                case PuttingStateMachine.States.StatePuttDone:
                    if (ball.IsMoving())
                    {
                        _shots++;
                        _moving = true;
                        Debug.Log("Putt " + (_shots - 1) + " rolling at " + ball.VelocityMagnitude.ToString("F2") + " m/s");
                    }
                    break;
            }
        }

        /// <summary>
        /// The drag on screen that makes the putt roll 0.4 m past the cup on flat ground.
        /// </summary>
        private Vector2 PullFor(Ball ball)
        {
            PuttingManager putt = _putting.ControlledObject;
            Vector3 toHole = ManagerSingleton<Hole>.Instance.CachedTransform.position - ball.RawPosition;
            toHole.y = 0f;
            float deceleration = TerrainManager.Instance.CurrentGround.setting.GetActualFriction() * GameConst.kGravity;
            float force = Mathf.Sqrt(2f * deceleration * (toHole.magnitude + 0.4f));
            CameraController camera = ManagerSingleton<CameraController>.Instance;
            Vector3 forward = camera.GetForward();
            forward.y = 0f;
            Vector3 right = camera.GetRight();
            right.y = 0f;
            Vector2 direction = new Vector2(Vector3.Dot(toHole, right.normalized), Vector3.Dot(toHole, forward.normalized)).normalized;
            return direction * (force / putt.MaxForce * putt.MaxPullDistance);
        }
    }
}
