// The test course of the start: the scene of course 1's holes ("id_course_1"), which the game loads when
// it goes to the golf course, built from the view Resources/TestCourse.json (the ground colliders, tee,
// hole and its positions, the hole's managers, the putting managers and targets, the golfer, the camera
// and the ball) as a scene file would hold it, with a player in it. The game runs the hole; the player
// does the player's part: with "--course" on the command line it picks hole 1 once the "bootstrap" scene
// is up, as the level info menu's Play would. It taps each caddy message away, aims and launches each
// drive (this part of the game has no drive input: it reports to the tutorial as the drive states do),
// and puts its finger on each putt: it presses on the ball, pulls back and taps the aim ring.
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public static class TestCourse
{
    public const string SceneName = "id_course_1";

    /// <summary>
    /// Where the player aims its drives, in turn (onto the fairway, then onto the green); past them it aims
    /// halfway to the cup.
    /// </summary>
    public static readonly List<Vector3> Drives = new List<Vector3> { new Vector3(0f, 0f, 140f), new Vector3(0f, 0f, 170f) };

    public static void Register()
    {
        PlayerLoop.RegisterScene(SceneName, Build);
    }

    public static void RegisterCourseRun()
    {
        Register();
        Object.DontDestroyOnLoad(new GameObject("TestCourseLoader", typeof(Loader)));
    }

    private static void Build()
    {
        Object.Instantiate(Resources.Load("TestCourse"));
        new GameObject("Play", typeof(Play));
    }

    private class Loader : MonoBehaviour
    {
        private void OnLevelWasLoaded(int level)
        {
            if (Application.loadedLevelName == "bootstrap")
            {
                UnityService<TransientDataManager>.Instance.SetupLevel(GameProgressionMapSettings.Instance.GetLevelInfoByLevelNumber(1), TransientDataManager.GameMode.SinglePlayer);
                GameFlowService flow = UnityService<GameFlowService>.Instance;
                flow.RequestTransition(flow.GetCurrentContextUid(), FlowState.GolfCourse);
            }
        }
    }

    /// <summary>
    /// Plays the hole through: each drive toward its target, each putt with the mouse as the finger,
    /// until the ball sinks; a replay is the game's own to play.
    /// </summary>
    private class Play : MonoBehaviour
    {
        private readonly FtueManager _ftue = FtueManager.Instance;
        private int _drives;
        private bool _putting;
        private bool _pulled;
        private float _aimTime;
        private string _said;

        private IEnumerator Start()
        {
            if (UnityService<TransientDataManager>.Instance.IsReplay())
            {
                enabled = false;
                yield break;
            }
            yield return null;
            Debug.Log("The cup is at " + ManagerSingleton<Hole>.Instance.CachedTransform.position + " (" + HolePositionManager.Instance.GetChosenHoleName() + ")");
            ManagerSingleton<BallAimCtrl>.Instance.OnBallHitEvent += (power, direction) => Debug.Log("The aim ring was tapped: power " + power.ToString("F2"));
            SimulationStats stats = ManagerSingleton<SimulationStats>.Instance;
            while (!stats.BallIsSunk)
            {
                if (ManagerSingleton<SimulationManager>.Instance.IsPutting())
                {
                    yield return Caddy();
                    _putting = true;
                    while (_putting)
                        yield return null;
                }
                else
                {
                    yield return Drive();
                }
                yield return null;
                while (Ball.Instance.IsMoving())
                    yield return null;
                if (!stats.BallIsSunk)
                    Debug.Log("The ball came to rest at " + Ball.Instance.RawPosition + " on " + TerrainManager.Instance.CurrentGround.type
                        + ", " + stats.DistanceToHoleThisShot.ToString("F1") + " m from the hole");
            }
            ScoreManager score = UnityService<ScoreManager>.Instance;
            Debug.Log("The ball sank in the cup: hole done in " + score.ShotsForLevel + " strokes (" + score.FinalScoreForLevel
                + "); soft currency " + UnityService<PersistentManager>.Instance.ProfileWallet.GetValue(WalletName.SoftCurrency));
            yield return Caddy();
            enabled = false;
        }

        private IEnumerator Drive()
        {
            _ftue.OnDriveReady();
            _ftue.OnDriveWait();
            yield return Caddy();
            _ftue.OnDrivePull();
            _ftue.OnBallAim();
            yield return new WaitForSeconds(0.5f);
            _ftue.OnBallAimGood();
            yield return Caddy();
            _ftue.OnBallAimPress();

            Ball ball = Ball.Instance;
            Vector3 target = ManagerSingleton<Hole>.Instance.CachedTransform.position;
            target = _drives < Drives.Count ? Drives[_drives++] : Vector3.Lerp(ball.RawPosition, target, 0.5f);
            target.y = 0f;
            Vector3 carry = target - ball.RawPosition;
            carry.y = 0f;
            ManagerSingleton<SimulationManager>.Instance.Shot(new Club().GetNoSpinSpeedByHeight(carry.magnitude, 0f), target, 0f, 0f);
            Debug.Log("Drive hit from " + ManagerSingleton<SimulationStats>.Instance.StartPositionThisShot + " toward " + target);
        }

        // Waits for the caddy's message to open, logs it once and taps it away, away from the ball.
        private IEnumerator Caddy()
        {
            yield return new WaitForSeconds(1f);
            CaddyPopup caddy = CaddyPopup.Instance;
            if (!caddy.IsDisplay)
                yield break;
            if (caddy.MessageLabel.text != _said)
            {
                _said = caddy.MessageLabel.text;
                Debug.Log("Caddy: " + _said);
            }
            PlayerLoop.SetMousePosition(Vector3.zero);
            PlayerLoop.SetMouseButton(0, true);
            yield return null;
            PlayerLoop.SetMouseButton(0, false);
            yield return new WaitForSeconds(0.5f);
        }

        /// <summary>
        /// The player's finger on a putt: presses on the ball, pulls back for the force that rolls the
        /// ball just past the cup, lets go, and taps when the aim ring closes on the ball.
        /// </summary>
        private void Update()
        {
            if (!_putting)
                return;
            PuttingStateMachine putting = ManagerSingleton<SimulationManager>.Instance.PuttingStateMachine;
            Ball ball = Ball.Instance;
            Camera cam = ManagerSingleton<CameraController>.Instance.CachedCamera;
            Vector3 onScreen = cam.WorldToScreenPoint(ball.CachedTransform.position);
            switch ((PuttingStateMachine.States)putting.CurrentState.GetId())
            {
                case PuttingStateMachine.States.StatePuttWaitForInput:
                    PlayerLoop.SetMousePosition(onScreen);
                    PlayerLoop.SetMouseButton(0, true);
                    _pulled = false;
                    break;
                case PuttingStateMachine.States.StatePuttPull:
                    if (!_pulled)
                    {
                        PlayerLoop.SetMousePosition(Input.mousePosition - (Vector3)PullFor(putting.ControlledObject));
                        _pulled = true;
                    }
                    else
                    {
                        PlayerLoop.SetMouseButton(0, false);
                        Debug.Log("Putt pulled back to " + putting.ControlledObject.DesiredForce.ToString("F2") + " m/s toward " + putting.ControlledObject.DesiredForward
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
                        _putting = false;
                        Debug.Log("Putt rolling at " + ball.VelocityMagnitude.ToString("F2") + " m/s");
                    }
                    break;
            }
        }

        /// <summary>
        /// The drag on screen that makes the putt roll 0.4 m past the cup on flat ground.
        /// </summary>
        private Vector2 PullFor(PuttingManager putt)
        {
            Vector3 toHole = ManagerSingleton<Hole>.Instance.CachedTransform.position - Ball.Instance.RawPosition;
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
