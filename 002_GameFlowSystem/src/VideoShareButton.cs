/*
 * Controls the replay-share button on a tally screen and follows the upload through static
 * Everyplay events. The tally screen calls one of the two activation methods, which show or hide
 * the button by game mode and by whether recording is possible. A click disables the collider,
 * shows an in-progress label, builds VideoCustomData for the current mode and asks
 * EveryplayManager to share. The event handlers then restore the button when the share view closes
 * without an upload, keep it disabled while an upload runs, and hide it when the upload completes.
 */
using UnityEngine;

public class VideoShareButton : MonoBehaviour
{
        public UILabel BtnLabel;
        public UILabel DescriptionTextButton;
        /// <summary>
        /// Localisation key for the description; an empty key hides the description label.
        /// </summary>
        public string DescriptionTextId;
        public Collider BtnCollider;

        /// <summary>
        /// Set while an upload runs, so that closing the share view then does not re-enable the
        /// button.
        /// </summary>
        private bool _uploading = false;
        private VideoCustomData _videoCustomData = null;
        
        void Awake()
        {
            if (DescriptionTextButton != null)
            {
                if (DescriptionTextId.Length > 0)
                {
                    DescriptionTextButton.text = Localization.instance.Get(DescriptionTextId);
                    DescriptionTextButton.enabled = true;
                }
                else
                {
                    DescriptionTextButton.enabled = false;
                }
            }
            ResetVideoCustomData();
            // These events are static, so the handlers are removed again in OnDestroy; otherwise
            // the static events would keep referencing a destroyed button.
            Everyplay.WasClosed += WasClosed;
            Everyplay.UploadDidStart += UploadDidStart;
            Everyplay.UploadDidProgress += UploadDidProgress;
            Everyplay.UploadDidComplete += UploadDidComplete;
        }
        
        void OnDestroy()
        {
            Everyplay.WasClosed -= WasClosed;
            Everyplay.UploadDidStart -= UploadDidStart;
            Everyplay.UploadDidProgress -= UploadDidProgress;
            Everyplay.UploadDidComplete -= UploadDidComplete;
        }
        
        void ResetVideoCustomData()
        {
            _uploading = false;
            _videoCustomData = null;
        }
        
        public void EnableVideoSharedButton()
        {
            gameObject.SetActive(true);
            BtnCollider.enabled = true;
        }
        
        public void ActivateVideoSharedButtonOnTallyForCareerOrDaily()
        {
            // Career and daily modes show the button only when recording is available; every other
            // mode hides it.
            switch (UnityService<TransientDataManager>.Instance.CurrentGameMode)
            {
            case TransientDataManager.GameMode.SinglePlayer:
            case TransientDataManager.GameMode.Daily:
            {
                if (UnityService<EveryplayManager>.Instance.CanRecord)
                {
                    EnableVideoSharedButton();
                }
                else
                {
                    gameObject.SetActive(false);
                }
                break;
                }
            default:
            {
                gameObject.SetActive(false);
                break;
                }
            }
        }

        public void ActivateVideoSharedButtonOnTallyForVersus()
        {
            TransientDataManager.GameMode gameMode = UnityService<TransientDataManager>.Instance.CurrentGameMode;
            // Versus accepts any mode except Replay, as long as recording is available.
            if (gameMode != TransientDataManager.GameMode.Replay && UnityService<EveryplayManager>.Instance.CanRecord)
            {
                EnableVideoSharedButton();
            }
            else
            {
                gameObject.SetActive(false);
            }
        }
        
        public void OnVideoShareClicked()
        {
            // The collider goes off first so that repeated taps cannot start a second share.
            BtnCollider.enabled = false;
            BtnLabel.text = Localization.instance.Get("id_fb_share_inprogress");
            // Must run before the share call, which reads all four fields of _videoCustomData.
            SetVideoCustomData();
            UnityService<EveryplayManager>.Instance.ShareVideo(_videoCustomData.GameName, _videoCustomData.GameMode, _videoCustomData.PlayerName, _videoCustomData.ScoreDescription);
        }
        
        private void GetVideoShareResponse(int buttonIndex, string buttonText)
        {
            // Button index 1 shares again with the stored data; any other index opens the video
            // editor instead.
            if (buttonIndex == 1)
            {
                UnityService<EveryplayManager>.Instance.ShareVideo(_videoCustomData.GameName, _videoCustomData.GameMode, _videoCustomData.PlayerName, _videoCustomData.ScoreDescription);
            }
            else
            {
                UnityService<EveryplayManager>.Instance.EditVideo();
            }
        }
        
        private void SetVideoCustomData()
        {
            // Only SinglePlayer, Daily and Versus build new data; for any other mode the field
            // keeps its earlier value.
            switch (UnityService<TransientDataManager>.Instance.CurrentGameMode)
            {
            case TransientDataManager.GameMode.SinglePlayer:
            {
                // The player name is cut at its first space, so only its first word is shared; a
                // name without spaces is used whole.
                _videoCustomData 
                    = new VideoCustomData(
                    Localization.instance.Get("id_game_name"), 
                    GetGameModeName(TransientDataManager.GameMode.SinglePlayer), 
                    UnityService<PersistentManager>.Instance.Players.ActivePlayer.Name.Split(' ')[0], 
                    GetScoreDescription());
                break;
                }
            case TransientDataManager.GameMode.Daily:
            {
                _videoCustomData
                    = new VideoCustomData(
                    Localization.instance.Get("id_game_name"), 
                    GetGameModeName(TransientDataManager.GameMode.Daily), 
                    UnityService<PersistentManager>.Instance.Players.ActivePlayer.Name.Split(' ')[0], 
                    GetScoreDescription());
                break;
                }
            case TransientDataManager.GameMode.Versus:
            {
                _videoCustomData
                    = new VideoCustomData(
                    Localization.instance.Get("id_game_name"), 
                    GetGameModeName(TransientDataManager.GameMode.Versus), 
                    UnityService<PersistentManager>.Instance.Players.ActivePlayer.Name.Split(' ')[0], 
                    GetScoreDescription());
                break;
                }
            }
        }
        
        private string GetGameModeName(TransientDataManager.GameMode gameMode)
        {
            switch (gameMode)
            {
            case TransientDataManager.GameMode.SinglePlayer:
            {
                return Localization.instance.Get("id_replay_share_mode_career_title");
                }
            case TransientDataManager.GameMode.Daily:
            {
                return Localization.instance.Get("id_replay_share_mode_daily_title");
                }
            case TransientDataManager.GameMode.Versus:
            {
                return Localization.instance.Get("id_replay_share_mode_versus_title");
                }
            }
            // Modes without a title fall back to this fixed text, which is not localised.
            return "Unknown Mode";
        }
        
        private string GetScoreDescription()
        {
            ScoreManager.Score score = UnityService<ScoreManager>.Instance.FinalScoreForLevel;
            switch (score)
            {
            case ScoreManager.Score.HoleInOne:
            {
                return Localization.instance.Get("id_replay_share_hole_in_1");
                }
            case ScoreManager.Score.Albatross:
            {
                return Localization.instance.Get("id_replay_share_albatross");
                }
            case ScoreManager.Score.Eagle:
            {
                return Localization.instance.Get("id_replay_share_eagle");
                }
            case ScoreManager.Score.Birdie:
            {
                return Localization.instance.Get("id_replay_share_birdie");
                }
            case ScoreManager.Score.Par:
            {
                return Localization.instance.Get("id_replay_share_par");
                }
            case ScoreManager.Score.Bogey:
            {
                return Localization.instance.Get("id_replay_share_bogey");
                }
            case ScoreManager.Score.DoubleBogey:
            {
                return Localization.instance.Get("id_replay_share_doubleBogey");
                }
            case ScoreManager.Score.TripleBogey:
            {
                return Localization.instance.Get("id_replay_share_tripleBogey");
                }
            case ScoreManager.Score.Plus:
            {
                // A result exactly 8 over par shares the snowman text; any other Plus result shows
                // its count, so 5 over gives "+ 5".
                if (UnityService<ScoreManager>.Instance.FromParForLevel == 8)
                {
                    return Localization.instance.Get("id_replay_share_snowman");
                }
                else
                {
                    return "+ " + UnityService<ScoreManager>.Instance.FromParForLevel;
                }
                }
            }
            // Scores with no matching case fall back to this fixed, unlocalised text.
            return "Unknown result";
        }
        
        void WasClosed()
        {
            // Closing the share view during an upload leaves the button disabled, and the upload
            // events manage it from then on.
            if (!_uploading)
            {
                BtnCollider.enabled = true;
                BtnLabel.text = Localization.instance.Get("id_share_replay");
            }
        }
        
        void UploadDidStart(int videoId)
        {
            _uploading = true;
            BtnCollider.enabled = false;
            BtnLabel.text = Localization.instance.Get("id_fb_share_inprogress");
        }
        
        void UploadDidProgress(int videoId, float progress)
        {
        }
        
        void UploadDidComplete(int videoId)
        {
            _uploading = false;
            // The whole button is hidden after an upload, and the label is reset so that a later
            // activation shows the normal text.
            gameObject.SetActive(false);
            BtnLabel.text = Localization.instance.Get("id_share_replay");
        }
        
        /// <summary>
        /// Holds the four strings passed, in this order, to EveryplayManager.ShareVideo.
        /// </summary>
        class VideoCustomData
        {
            public string GameName;
            public string GameMode;
            public string PlayerName;
            public string ScoreDescription;
            
            public VideoCustomData(string gameName, string gameMode, string playerName, string scoreDescription)
            {
                GameName = gameName;
                GameMode = gameMode;
                PlayerName = playerName;
                ScoreDescription = scoreDescription;
            }
        }
}
