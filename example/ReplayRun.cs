// The replay of the start: with "--replay" (and "--course") on the command line, each shot of the test
// course's hole is recorded as it is hit (ReplayManager.PrepareForRecording just before the shot, as
// the game's shot states would), and once the ball is sunk the hole is replayed in Replay mode: the
// shots in order, then the sink. The replay is then shared as the tally's share button does it (a
// career hole, scored as level 1). The program logs each step.
using UnityEngine;

public static class ReplayRun
{
    public static void Register()
    {
        Object.DontDestroyOnLoad(new GameObject("ReplayLoader", typeof(Loader)));
    }

    private class Loader : MonoBehaviour
    {
        private void OnLevelWasLoaded(int level)
        {
            if (Application.loadedLevelName == TestCourse.SceneName)
            {
                new GameObject("ReplayRun", typeof(Run));
            }
        }
    }

    private class Run : MonoBehaviour
    {
        private ReplayManager _replays;
        private int _strokes;
        private int _stored;
        private int _playing = -1;
        private bool _started;

        private void Awake()
        {
            _replays = ManagerSingleton<ReplayManager>.Instance;
            _replays.StartNewLevelReplay();
            PlayerCustomization golfer = UnityService<PersistentManager>.Instance.ProfileCustomization;
            _replays.SetGolferCustomization(golfer.Gender, golfer.GetGolferParts());
            ManagerSingleton<SimulationManager>.Instance.OnBeforeShot += Prepare;
        }

        private void OnDestroy()
        {
            if (ManagerSingleton<SimulationManager>.Instance != null)
            {
                ManagerSingleton<SimulationManager>.Instance.OnBeforeShot -= Prepare;
            }
        }

        private void Prepare()
        {
            _strokes++;
            _replays.PrepareForRecording(Time.fixedDeltaTime, ManagerSingleton<SimulationManager>.Instance.IsPutting() ? ShotReplay.Type.Putt : ShotReplay.Type.Drive);
        }

        private void Update()
        {
            int state = _replays.GetComponent<ReplayStateMachine>().CurrentState.GetId();
            if (!_started)
            {
                if (_replays.CurrentLevelReplay.ShotReplays.Count > _stored)
                {
                    ShotReplay shot = _replays.CurrentLevelReplay.ShotReplays[_stored++];
                    Debug.Log("Replay: recorded shot " + _stored + " (" + shot.ReplayType + ", " + shot.BallFrames.Count + " ball frames, " + shot.SpinFrames.Count + " spins)");
                }
                if (Ball.Instance.HasFallInHole && state == (int)ReplayStateMachine.States.StateReplayIdle)
                {
                    _started = true;
                    UnityService<TransientDataManager>.Instance.CurrentLevelReplay = _replays.CurrentLevelReplay;
                    UnityService<TransientDataManager>.Instance.CurrentGameMode = TransientDataManager.GameMode.Replay;
                    _replays.OnGameStarted();
                    _replays.InitializeReplay();
                    Debug.Log("Replay: replaying the hole's " + _replays.CurrentLevelReplay.ShotReplays.Count + " shots");
                }
            }
            else if (_replays.ReplayDone)
            {
                Debug.Log("Replay: done, the ball is back at " + Ball.Instance.RawPosition + ", sink sound playing: " + InGameSound.Instance.SinkSource.isPlaying);
                UnityService<TransientDataManager>.Instance.CurrentGameMode = TransientDataManager.GameMode.SinglePlayer;
                Share();
                enabled = false;
            }
            else if (state != (int)ReplayStateMachine.States.StateReplayIdle && _playing != _replays.CurrentShotReplayNum)
            {
                _playing = _replays.CurrentShotReplayNum;
                Debug.Log("Replay: playing shot " + (_playing + 1) + " (" + (ReplayStateMachine.States)state + ") from " + _replays.CurrentShotReplay.BallFrames[0].ToUEVector3());
            }
        }

        private void Share()
        {
            ScoreManager score = UnityService<ScoreManager>.Instance;
            score.ShotsForLevel = _strokes;
            score.ComputeFinalScore(1);
            GameObject root = new GameObject("VideoShareButton");
            root.SetActive(false);
            VideoShareButton button = root.AddComponent<VideoShareButton>();
            button.BtnCollider = root.AddComponent<BoxCollider>();
            button.BtnLabel = root.AddComponent<UILabel>();
            root.SetActive(true);
            button.ActivateVideoSharedButtonOnTallyForCareerOrDaily();
            button.SendMessage("OnVideoShareClicked");
            System.Collections.Generic.Dictionary<string, object> shared = Everyplay.Shared[Everyplay.Shared.Count - 1];
            Debug.Log("Replay: shared the video: " + string.Join(", ", shared.Values) + "; the share button is " + (root.activeSelf ? "shown" : "hidden") + ", labelled \"" + button.BtnLabel.text + "\"");
        }
    }
}
