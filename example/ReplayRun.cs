// The replay of the start: with "--replay" (and "--course") on the command line, the game records each
// shot of the test course's hole; the program logs each recorded shot. Once the ball is sunk and the game
// is at the tally, the player asks to watch the hole again: the game goes back to the golf course in
// Replay mode and plays the recorded level back, the shots in order, then the sink. The replay is then
// shared as the tally's share button does it (a career hole). The program logs each step.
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
        private readonly TransientDataManager _transient = UnityService<TransientDataManager>.Instance;
        private int _stored;
        private int _playing = -1;

        private void Update()
        {
            ReplayManager replays = ManagerSingleton<ReplayManager>.Instance;
            GameFlowService flow = UnityService<GameFlowService>.Instance;
            int state = replays.GetComponent<ReplayStateMachine>().CurrentState.GetId();
            if (!_transient.IsReplay())
            {
                if (replays.CurrentLevelReplay != null && replays.CurrentLevelReplay.ShotReplays.Count > _stored)
                {
                    ShotReplay shot = replays.CurrentLevelReplay.ShotReplays[_stored++];
                    Debug.Log("Replay: recorded shot " + _stored + " (" + shot.ReplayType + ", " + shot.BallFrames.Count + " ball frames, " + shot.SpinFrames.Count + " spins)");
                }
                if (flow.GetCurrentContextUid() == (uint)GameFlowContextGroup.ContextID.Tally && state == (int)ReplayStateMachine.States.StateReplayIdle)
                {
                    enabled = false;
                    _transient.CurrentGameMode = TransientDataManager.GameMode.Replay;
                    flow.RequestTransition(flow.GetCurrentContextUid(), FlowState.GolfCourse);
                    Debug.Log("Replay: replaying the hole's " + _transient.CurrentLevelReplay.ShotReplays.Count + " shots");
                }
            }
            else if (replays.ReplayDone)
            {
                Debug.Log("Replay: done, the ball is back at " + Ball.Instance.RawPosition + ", sink sound playing: " + InGameSound.Instance.SinkSource.isPlaying);
                _transient.CurrentGameMode = TransientDataManager.GameMode.SinglePlayer;
                Share();
                enabled = false;
            }
            else if (state != (int)ReplayStateMachine.States.StateReplayIdle && _playing != replays.CurrentShotReplayNum)
            {
                _playing = replays.CurrentShotReplayNum;
                Debug.Log("Replay: playing shot " + (_playing + 1) + " (" + (ReplayStateMachine.States)state + ") from " + replays.CurrentShotReplay.BallFrames[0].ToUEVector3());
            }
        }

        private void Share()
        {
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
