// The debug menu in the start: with "--debug" on the command line (with the test course), once the test
// course's hole is played the host opens the debug menu (the view Resources/DebugMenu.json) and
// works each page through its buttons and sliders, as NGUI would, logging what the pages show and do.
using System.Collections;
using UnityEngine;

public static class DebugRun
{
    /// <summary>
    /// The loader lives across scene loads so it can see each load of the test course's scene.
    /// </summary>
    public static void Register()
    {
        Object.DontDestroyOnLoad(new GameObject("DebugRunLoader", typeof(Loader)));
    }

    private class Loader : MonoBehaviour
    {
        /// <summary>
        /// The run ends by clicking the menu's reload button, which loads the scene again. Without
        /// this flag, that load would start a second Runner.
        /// </summary>
        private bool _done;

        private void OnLevelWasLoaded(int level)
        {
            if (Application.loadedLevelName == TestCourse.SceneName && !_done)
            {
                _done = true;
                new GameObject("DebugRun", typeof(Runner));
            }
        }
    }

    private class Runner : MonoBehaviour
    {
        private DebugMenu _menu;

        /// <summary>
        /// Every later step goes through _menu and _page, so the menu must exist before the first
        /// Open.
        /// </summary>
        private IEnumerator Start()
        {
            // The course's play ends (its component disabled) once the hole is done.
            Behaviour play = GameObject.Find("Play").GetComponents<MonoBehaviour>()[0];
            // Waits until the first component on the course's "Play" object is disabled and the
            // ball has stopped, so the menu never acts on a hole in play.
            while (play.enabled || Ball.Instance.IsMoving())
                yield return null;
            _menu = ((GameObject)Object.Instantiate(Resources.Load("DebugMenu"))).GetComponent<DebugMenu>();
            // A drive far to the side before any menu change, logged where it comes to rest.
            yield return Drive(new Vector3(80f, -1f, 100f), "out of bounds");

            // Page index 0 appears in the log under its object's name, not its index. The same
            // holds for every page.
            Open(0, "ToHoleDistanceValue", "ReloadModeValue", "HolePositionValue", "WindSpeedValue", "WindOrientationValue");
            Click("OnDecreaseWindSpeedClick");
            Click("OnDecreaseWindOrientationClick");
            // The wind is read back from AmbianceManager to set the shown labels beside the wind
            // the game actually uses.
            AmbianceManager.Wind wind = AmbianceManager.Instance.CurrentWind;
            Debug.Log("Debug page 3: wind " + Show("WindSpeedValue") + " " + Show("WindOrientationValue") + ", force " + wind.Force.ToString("F1") + " toward " + wind.Direction);
            // A straight drive after the wind change shows the wind's effect on where the ball
            // rests.
            yield return Drive(new Vector3(0f, 0f, 100f), "100 m north, in the wind");
            // The slider is set to its top before the increase button, and the log shows both the
            // override flag and the label.
            Slide("ClubRangeSlider", 1f);
            Click("OnIncreaseClubRangeClick");
            Debug.Log("Debug page 3: club range override " + Cheats.OverwriteClubRange + " x" + Show("ClubRangeValue"));
            Click("SpawnToHoleButton");
            // Logs whether the menu is still open after the spawn.
            Debug.Log("Debug page 3: the ball put " + Show("ToHoleDistanceValue") + " m past the hole, at " + Ball.Instance.RawPosition + " on " + TerrainManager.Instance.CurrentGround.type + "; menu open: " + MenuOpen());
            yield return null;
            // Open is called again before the next click so that _page points at the page holding
            // the next button.
            Open(0);
            Click("OnSpawnToBunkerClick");
            Debug.Log("Debug page 3: the ball put in the bunker at " + Ball.Instance.RawPosition + " on " + TerrainManager.Instance.CurrentGround.type);
            // Only courses that have a HolePositionManager get the hole position step.
            if (HolePositionManager.Instance != null)
            {
                Open(0);
                Click("OnNextHolePositionClick");
                Debug.Log("Debug page 3: hole position " + Show("HolePositionValue"));
            }

            Open(1, "PhysicsInfoLabel");
            Click("OnPowerShotClick");
            Debug.Log("Debug page 5: power shot armed " + ManagerSingleton<PowerUpManager>.Instance.IsPowerUpActivated(PowerUpType.PowerShot));
            Open(1);
            Click("OnDeactivateAllPowerUpsClick");

            Open(2, "TokenValueLabel");
            Click("OnShowTurnClicked");
            Click("OnDoRegister");
            Debug.Log("Debug page 6: turn push mocked, push registered " + UnityService<PNService>.Instance.IsRegistered);

            Open(3, "ServerTimeLabel");
            Click("OnIncreaseServerTime");
            Debug.Log("Debug page 7: server time moved to " + Show("ServerTimeLabel"));
            Click("ResetServerTimeOverride");
            Click("OnCompleteCurrentDaily");
            Click("OnCompleteAllDaily");
            Debug.Log("Debug page 7: dailies completed " + UnityService<DailyManager>.Instance.Dailies.FindAll(x => x.IsCompleted()).Count + " of " + UnityService<DailyManager>.Instance.Dailies.Count
                + ", soft currency " + UnityService<PersistentManager>.Instance.ProfileWallet.GetValue(WalletName.SoftCurrency));
            Click("OnClearAllDaily");
            Debug.Log("Debug page 7: dailies reset, completed " + UnityService<DailyManager>.Instance.Dailies.FindAll(x => x.IsCompleted()).Count);
            Click("FakeOfflineConnection");
            Click("FakeServerDownConnection");
            // Once the fake server-down switch is used, WWWStashboard.ServerCurrentStatus reports
            // Up or Down from that switch, not from the status page.
            Debug.Log("Debug page 7: " + Show("FakeOfflineConnection") + " internet unreachable " + UnityService<InternetChecker>.Instance.IsInternetNotReachable
                + "; " + Show("FakeServerDownConnection") + " server " + WWWStashboard.ServerCurrentStatus);
            // Both fakes are reset right after the log line.
            Click("ResetFakeOfflineConnection");
            Click("ResetFakeServerDownConnection");

            Open(4, "BonusJobDescriptionLabel");
            Click("OnNextJob");
            Click("OnAddJob");
            Click("OnAddRandomJob");
            Debug.Log("Debug page 8: jobs held " + UnityService<PersistentManager>.Instance.ProfilePlayerStats.BonusJobItemsList.Count);
            Click("OnCompleteAllJobs");
            Click("OnSkipFtueJobs");
            Debug.Log("Debug page 8: jobs completed and FTUE jobs skipped, jobs held " + UnityService<PersistentManager>.Instance.ProfilePlayerStats.BonusJobItemsList.Count);

            Open(5, "CheckpointDescriptionLabel");
            Click("OnNextCheckpoint");
            Debug.Log("Debug page 9: checkpoint " + Show("CheckpointDescriptionLabel"));
            Click("ActiveMainMenuNotifications");

            Open(0);
            Click("OnNextReloadModeClick");
            Debug.Log("Debug page 3: reloading the level in mode " + Show("ReloadModeValue"));
            // The reload comes last because it loads the scene again, and the _done flag keeps it
            // from starting another run.
            Click("ReloadLevelButton");
        }

        /// <summary>
        /// The player's drive from the tee, logged where it rests.
        /// </summary>
        private IEnumerator Drive(Vector3 target, string aim)
        {
            // Puts the ball at the origin and readies terrain, simulation and the aiming camera
            // before the two-second wait.
            Ball.Instance.PrepareForNextShot(Vector3.zero);
            TerrainManager.Instance.PrepareForNextShot();
            ManagerSingleton<SimulationManager>.Instance.PrepareForNextShot();
            ManagerSingleton<CameraController>.Instance.AimingView();
            yield return new WaitForSeconds(2f);
            // The speed comes from the horizontal distance and the height. For (0,0,100) that is
            // 100 m at height 0. For (80,-1,100) it is √16400 ≈ 128.1 m at height −1.
            ManagerSingleton<SimulationManager>.Instance.Shot(new Club().GetNoSpinSpeedByHeight(new Vector2(target.x, target.z).magnitude, target.y), target, 0f, 0f);
            Debug.Log("A drive aimed " + aim + " at " + target + ", over " + ManagerSingleton<GolfTarget>.Instance.TargetGroundType);
            while (Ball.Instance.IsMoving())
                yield return null;
            Debug.Log("The drive came to rest at " + Ball.Instance.RawPosition + " on " + TerrainManager.Instance.CurrentGround.type);
        }

        /// <summary>
        /// Set by Open and read by Click, Slide and Show, so a page must be opened before any of
        /// them.
        /// </summary>
        private Transform _page;

        private void Open(int index, params string[] shown)
        {
            _menu.OpenPage(index);
            _page = _menu.Pages[index].transform;
            // Each named label is logged with its newlines turned into " | " so it stays on one
            // log line. The page number is the page object's name after its first four characters.
            foreach (string name in shown)
                Debug.Log("Debug page " + _page.name.Substring(4) + " opened: " + name + " = " + Show(name).Replace("\n", " | "));
        }

        private void Click(string name)
        {
            // Sends "OnClick" the way a press would. A name not found under the page throws.
            _page.Find(name).gameObject.SendMessage("OnClick");
        }

        private void Slide(string name, float value)
        {
            // Sets the slider's value directly, as a drag would leave it.
            _page.Find(name).GetComponent<UIInitSlider>().sliderValue = value;
        }

        private string Show(string name)
        {
            return _page.Find(name).GetComponent<UILabel>().text;
        }

        private bool MenuOpen()
        {
            // Reports whether the menu's own object is active, not whether its parents are.
            return _menu.gameObject.activeSelf;
        }
    }
}
