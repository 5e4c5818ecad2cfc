// The tutorial hole of the start: with "--tutorial" on the command line, once the "bootstrap" scene is up
// and the player's profile is loaded, the first-hole tutorial starts as the game starts it
// (FtueManager.LoadTutorialLevel: the FTUE level set up as single player, then the game flow's change
// to the golf course context), and the "Tutorial" scene is loaded: the test course's view. A player
// plays it through, reporting to FtueManager as the hole's shot states do: a drive into the water,
// which the tutorial takes back, a drive onto the fairway, an approach onto the green, then putts
// until the ball is sunk. It taps each caddy message away; the program logs what the caddy says.
using System.Collections;
using UnityEngine;

public static class TutorialRun
{
    public const string SceneName = "Tutorial";

    public static void Register()
    {
        PlayerLoop.RegisterScene(SceneName, Build);
        Object.DontDestroyOnLoad(new GameObject("TutorialLoader", typeof(Loader)));
    }

    private static void Build()
    {
        Object.Instantiate(Resources.Load(TestCourse.SceneName));
        new GameObject("TutorialPlayer", typeof(Player));
    }

    private class Loader : MonoBehaviour
    {
        private bool _requested;

        private void Update()
        {
            if (Application.loadedLevelName != "bootstrap" || UnityService<PersistentManager>.Instance.ProfileFtue == null)
                return;
            if (!_requested)
            {
                _requested = true;
                FtueManager.Instance.LoadTutorialLevel();
            }
            else if (UnityService<GameFlowService>.Instance.GetCurrentContextUid() == FlowState.GolfCourse)
            {
                Application.LoadLevel(SceneName);
            }
        }
    }

    private class Player : MonoBehaviour
    {
        private readonly FtueManager _ftue = FtueManager.Instance;
        private string _said;

        private IEnumerator Start()
        {
            ScoreManager score = UnityService<ScoreManager>.Instance;
            score.ResetForLevel();
            _ftue.OnEnterPlay();
            yield return Drive(new Vector3(-50f, 0f, 100f));
            yield return Drive(new Vector3(0f, 0f, 140f));
            yield return Drive(new Vector3(0f, 0f, 170f));
            while (!ManagerSingleton<SimulationStats>.Instance.BallIsSunk)
                yield return Putt();
            score.ComputeFinalScore(UnityService<TransientDataManager>.Instance.CurrentLevelInfo.LevelNumber);
            _ftue.OnHoleComplete();
            yield return Caddy();
            Debug.Log("Tutorial hole sunk in " + score.ShotsForLevel + " strokes: " + score.FinalScoreForLevel
                + "; soft currency " + UnityService<PersistentManager>.Instance.ProfileWallet.GetValue(WalletName.SoftCurrency));
            yield return Tap();
        }

        private IEnumerator Drive(Vector3 target)
        {
            _ftue.OnDriveReady();
            _ftue.OnDriveWait();
            yield return Caddy();
            yield return Tap();
            _ftue.OnDrivePull();
            _ftue.OnBallAim();
            yield return new WaitForSeconds(0.5f);
            _ftue.OnBallAimGood();
            yield return Caddy();
            yield return Tap();
            _ftue.OnBallAimPress();
            UnityService<ScoreManager>.Instance.AddShot();
            Vector3 carry = target - Ball.Instance.RawPosition;
            carry.y = 0f;
            ManagerSingleton<SimulationManager>.Instance.Shot(new Club().GetNoSpinSpeedByHeight(carry.magnitude, 0f), target, 0f, 0f);
            yield return Rest();
        }

        private IEnumerator Putt()
        {
            _ftue.OnPuttReady();
            _ftue.OnPuttWait();
            yield return Caddy();
            yield return Tap();
            _ftue.OnPuttPull();
            _ftue.OnPuttShooting();
            UnityService<ScoreManager>.Instance.AddShot();
            Vector3 toHole = ManagerSingleton<Hole>.Instance.CachedTransform.position - Ball.Instance.RawPosition;
            toHole.y = 0f;
            ManagerSingleton<SimulationManager>.Instance.Putt(toHole.normalized, Mathf.Sqrt(3.2f * toHole.magnitude));
            yield return Rest();
        }

        // The ball rests: the ground under it is reported, and the next shot starts where the shot ended.
        private IEnumerator Rest()
        {
            yield return null;
            while (Ball.Instance.IsMoving())
                yield return null;
            yield return null;
            SimulationStats stats = ManagerSingleton<SimulationStats>.Instance;
            TerrainManager.GroundType ground = TerrainManager.Instance.CurrentGround.type;
            Debug.Log("The ball rests on " + ground + ", " + stats.DistanceToHoleThisShot.ToString("F1") + " m from the hole");
            _ftue.OnBallStopped(ground);
            if (stats.BallIsSunk)
                yield break;
            Ball.Instance.PrepareForNextShot(stats.EndPositionThisShot);
            TerrainManager.Instance.PrepareForNextShot();
            ManagerSingleton<SimulationManager>.Instance.PrepareForNextShot();
        }

        // Waits for the caddy's message to open and logs it once.
        private IEnumerator Caddy()
        {
            yield return new WaitForSeconds(1f);
            CaddyPopup caddy = CaddyPopup.Instance;
            if (caddy.IsDisplay && caddy.MessageLabel.text != _said)
            {
                _said = caddy.MessageLabel.text;
                Debug.Log("Caddy: " + _said);
            }
        }

        private IEnumerator Tap()
        {
            PlayerLoop.SetMouseButton(0, true);
            yield return null;
            PlayerLoop.SetMouseButton(0, false);
            yield return new WaitForSeconds(0.5f);
        }
    }
}
