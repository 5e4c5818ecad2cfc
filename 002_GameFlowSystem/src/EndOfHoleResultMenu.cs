/*
 * Drives the versus end-of-hole results popup: Awake picks a layout, then ProcessVersusTally
 * decides what happens after this hole (send or create the match turn, leave the match, or present
 * rewards) and InitResultsCard fills the two-player results card plus, in multi-hole matches, a
 * per-hole score card. Arrays read through _currentBackgroundDisplayIndex hold the single-hole
 * layout at index 0 and the multi-hole layout at index 1. The continue button walks a state
 * machine kept in _continueMode: the results fade out, an optional betting reward panel fades in,
 * then a ranked medal panel, and finally the flow returns to the versus menu or loads the next
 * hole. Rank and ball changes computed at match end are exposed through properties and
 * RankMedalMaterials, and leaderboard posts that fail are queued in the saved profile.
 */
using Holoville.HOTween;
using Holoville.HOTween.Core;
using System.Collections.Generic;
using UnityEngine;
using WWWPlayer;

public class EndOfHoleResultMenu : MonoBehaviour
{
    /// <summary>
    /// Cast to int, this indexes TapToContinueY, so Small (0) and Large (1) must stay in the same
    /// order as that array's entries.
    /// </summary>
    private enum BackgroundDisplay
    {
        Small,
        Large
    }

    /// <summary>
    /// Chooses what OnContinueSelected does on the next tap; it is set by ProcessVersusTally and
    /// then advanced by the animation-complete callbacks.
    /// </summary>
    private enum ContinueMode
    {
        ReturnToMenu,
        ProceedToPlayTurn,
        ProceedToPresentReward,
        ProceedToResolveRank
    }

    /// <summary>
    /// OldRank (0) and NewRank (1) match the slots of _rankMedalMaterials, and COUNT equals that
    /// array's length of 2.
    /// </summary>
    public enum RankedMedalState
    {
        OldRank,
        NewRank,
        COUNT
    }

    /// <summary>
    /// Tint for the labels of whoever leads, both per hole and on the match totals.
    /// </summary>
    public Color LeadingColor;

    /// <summary>
    /// Index 0 is shown for single-hole matches and index 1 for multi-hole matches; Awake turns on
    /// exactly one of them.
    /// </summary>
    public GameObject[] HoleResultObject;

    public UILabel[] VSLabel;

    public UIPanel GameResultsPanel;

    public UIPanel GameBettingRewardPanel;

    public UIPanel GameMedalPanel;

    public UILabel[] P1NameLabel;

    public UILabel[] P1PointsLabel;

    public UILabel[] P1ScoreLabel;

    public UILabel[] P1TotalPointsLabel;

    public UILabel[] P1TotalScoreLabel;

    public UILabel[] P1RankLabel;

    public UILabel[] P2NameLabel;

    public UILabel[] P2PointsLabel;

    public UILabel[] P2ScoreLabel;

    public UILabel[] P2TotalPointsLabel;

    public UILabel[] P2TotalScoreLabel;

    public UILabel[] P2RankLabel;

    public UILabel[] HoleNumberLabel;

    public UISprite[] P1MedalSprite;

    public UISprite[] P1WinHightlight;

    public UISprite[] P2MedalSprite;

    public UISprite[] P2WinHighlight;

    public WebImageDisplay[] P1Avatar;

    public WebImageDisplay[] P2Avatar;

    public ParticleSystem[] P1AvatarGlowFX;

    public ParticleSystem[] P2AvatarGlowFX;

    public GameObject[] P1LeadingObject;

    public GameObject[] P2LeadingObject;

    public GameObject[] GameWinWidget;

    public GameObject[] GameLoseWidget;

    public GameObject[] GameTiedWidget;

    public UIButtonMessage ContinueButtonMessage;

    public UILabel RankedProgressionMessage;

    public UILabel BettingMessageLabel;

    public UILabel BettingRewardLabel;

    public GameObject BettingRewardFX;

    public GameObject SmallWindowsBackground;

    public GameObject LargeWindowsBackground;

    public GameObject TapToContinue;

    public GameObject[] ScoreCard;

    /// <summary>
    /// Y positions for TapToContinue, picked by BackgroundDisplay: Small uses -185 and Large uses
    /// -325, while the x and z positions are left untouched.
    /// </summary>
    public int[] TapToContinueY = new int[]
    {
        -185,
        -325
    };

    /// <summary>
    /// Passed to each avatar's BindNameLabel as the width limit for the bound player name label.
    /// </summary>
    public float MaxNamePixelWidth = 230f;

    /// <summary>
    /// Prefab copied once per hole by DisplayScoreCard to build the score card rows.
    /// </summary>
    public VersusStrokesLevelResultLine ResultSlot;

    public UIGrid[] HolesResultGrid;

    public FacebookShareButton FbButton;

    public Vector3 FbBtnOffset;

    public Vector3 SharedBtnOffset;

    public FacebookShareButton[] FbSharedButtons;

    public VideoShareButton VideoSharedButton;

    /// <summary>
    /// Set only in Awake: 0 when the match has a single level to play, otherwise 1.
    /// ChangeBackgroundDisplay swaps backgrounds later but never changes this index.
    /// </summary>
    private int _currentBackgroundDisplayIndex;

    /// <summary>
    /// Rank and ball values are only written by ProcessEndOfRankedMatch through UpdateRankAndBalls;
    /// until then they keep their default of 0.
    /// </summary>
    private int _oldRankLevel;

    private int _newRankLevel;

    private int _oldBallCount;

    private int _newBallCount;

    /// <summary>
    /// True when the turn time left on the match had run out by tally time; it stops the live hole
    /// score from being used and prefixes the ranked message with a timeout line.
    /// </summary>
    private bool _timedOutDuringTurn;

    /// <summary>
    /// One-shot guard for OnReturnToMenu, so repeated taps start the bonus-jobs popup check only
    /// once.
    /// </summary>
    private bool _enableInput = true;

    /// <summary>
    /// Coins granted by GiveVersusReward when the match has ended; it stays 0 otherwise, and 0
    /// makes OnHideResultsComplete skip the reward panel.
    /// </summary>
    private int _bettingReward;

    private EndOfHoleResultMenu.ContinueMode _continueMode;

    /// <summary>
    /// Score card rows made by DisplayScoreCard, in the match's level order.
    /// </summary>
    private List<VersusStrokesLevelResultLine> _holesResult = new List<VersusStrokesLevelResultLine>();

    /// <summary>
    /// Slot 0 holds the old rank's big medal and slot 1 the new rank's; a slot stays null when its
    /// material name is empty.
    /// </summary>
    private Material[] _rankMedalMaterials = new Material[2];

    /// <summary>
    /// Starts with an empty handler, so StartTurnOrLoadNextLevel can raise it without a null check
    /// even when nothing has subscribed.
    /// </summary>
    public event System.Action OnRestartHole = delegate
    {
    };

    public int OldRankLevel
    {
        get
        {
            return this._oldRankLevel;
        }
    }

    public int NewRankLevel
    {
        get
        {
            return this._newRankLevel;
        }
    }

    public int OldBallCount
    {
        get
        {
            return this._oldBallCount;
        }
    }

    public int NewBallCount
    {
        get
        {
            return this._newBallCount;
        }
    }

    /// <summary>
    /// Looked up from the ranked settings for the stored rank level; SetRankedProgressionMessage
    /// compares NewBallCollectionSize with the new ball count to spot a full collection.
    /// </summary>
    public int OldBallCollectionSize
    {
        get
        {
            return ConfigPattern<RankedPlayDataSettings, RankedPlaySettings>.Instance.GetBallCollectionSizeForRank(this._oldRankLevel);
        }
    }

    public int NewBallCollectionSize
    {
        get
        {
            return ConfigPattern<RankedPlayDataSettings, RankedPlaySettings>.Instance.GetBallCollectionSizeForRank(this._newRankLevel);
        }
    }

    public Material[] RankMedalMaterials
    {
        get
        {
            return this._rankMedalMaterials;
        }
    }

    private void Awake()
    {
        this._enableInput = true;
        // The menu change after a return to menu happens in OnPopupSequenceCompleted, so this
        // subscription must exist before any continue tap; OnDestroy removes it again.
        UnityService<BonusJobsManager>.Instance.OnPopupSequenceCompleted += new System.Action(this.OnPopupSequenceCompleted);
        this.GameResultsPanel.gameObject.SetActive(true);
        WWWPlayer.TurnBasedMatch currentTurnBasedMatch = UnityService<TurnBasedMatchManager>.Instance.CurrentTurnBasedMatch;
        // A single level to play selects the single-hole layout (index 0); any other count selects
        // the multi-hole layout (index 1).
        if (currentTurnBasedMatch.CustomData.LevelsToPlay.Count == 1)
        {
            this._currentBackgroundDisplayIndex = 0;
            this.HoleResultObject[0].SetActive(true);
            this.HoleResultObject[1].SetActive(false);
        }
        else
        {
            this._currentBackgroundDisplayIndex = 1;
            this.HoleResultObject[0].SetActive(false);
            this.HoleResultObject[1].SetActive(true);
        }
        // The reward and medal panels start hidden and are only faded in later by the continue
        // chain.
        this.GameBettingRewardPanel.gameObject.SetActive(false);
        this.GameMedalPanel.gameObject.SetActive(false);
        // Runs last, because the tally fills widgets chosen through the layout index set above.
        this.ProcessVersusTally();
    }

    private void OnDestroy()
    {
        Debug.LogError("Destroy popup end of hole");
        // BonusJobsManager is a service that outlives this menu, so the handler is removed here to
        // stop a destroyed menu from reacting to later popup sequences.
        UnityService<BonusJobsManager>.Instance.OnPopupSequenceCompleted -= new System.Action(this.OnPopupSequenceCompleted);
    }

    private void OnDisable()
    {
        Debug.LogError("On Disable poup....");
    }

    /// <summary>
    /// Sets _continueMode in one of three cases, then builds the results card. For a replay, the
    /// mode depends on whether the local player already has a result for this level. For a match
    /// with no Id yet, a sunk ball packs the first turn into a creation request. For an existing
    /// match, the turn is sent, or the match is left when the ball was not sunk or the turn timer
    /// ran out.
    /// </summary>
    public void ProcessVersusTally()
    {
        // Both values are reset first so that calling this method again does not reuse a previous
        // tally's mode or timeout.
        this._timedOutDuringTurn = false;
        this._continueMode = EndOfHoleResultMenu.ContinueMode.ReturnToMenu;
        int levelNumber = UnityService<TransientDataManager>.Instance.CurrentLevelInfo.LevelNumber;
        if (UnityService<TransientDataManager>.Instance.IsReplay())
        {
            // A replay whose level already has a stored result for the local player moves on to
            // rewards when GetNextLevelToPlay returns -1 (the case treated as no hole left) and to
            // the next turn otherwise.
            if (UnityService<TurnBasedMatchManager>.Instance.CurrentTurnBasedMatchFullGameData.ContainsTurnResult(WWWCache.Instance.LoginUserId, levelNumber))
            {
                if (UnityService<TurnBasedMatchManager>.Instance.GetNextLevelToPlay(WWWCache.Instance.LoginUserId) == -1)
                {
                    this._continueMode = EndOfHoleResultMenu.ContinueMode.ProceedToPresentReward;
                }
                else
                {
                    this._continueMode = EndOfHoleResultMenu.ContinueMode.ProceedToPlayTurn;
                }
            }
            else
            {
                this._continueMode = EndOfHoleResultMenu.ContinueMode.ProceedToPlayTurn;
            }
        }
        else if (string.IsNullOrEmpty(UnityService<TurnBasedMatchManager>.Instance.CurrentTurnBasedMatch.Id))
        {
            if (ManagerSingleton<SimulationStats>.Instance.BallIsSunk)
            {
                // The rank level, build version, compressed replay and turn result are appended to
                // the match data before it is queued, so the created match carries this first
                // hole.
                WWWPlayer.TurnBasedMatchFullGameData data = UnityService<TurnBasedMatchManager>.Instance.CurrentTurnBasedMatch.Data.Data;
                data.PlayerRankLevels.Add(UnityService<PersistentManager>.Instance.ProfilePlayerStats.GetRankLevel());
                data.PlayerBuildVersions.Add(BundleVersionBindings.GetVersion());
                data.LastLevelReplayDeflatedInBase64 = ReplayDataUtils.GetDeflatedBase64(UnityService<TransientDataManager>.Instance.CurrentLevelReplay);
                data.AddTurnResult(WWWCache.Instance.LoginUserId, UnityService<TransientDataManager>.Instance.CurrentLevelInfo.LevelNumber, UnityService<ScoreManager>.Instance.ShotsForLevel, UnityService<ScoreManager>.Instance.PointsForLevel, UnityService<ScoreManager>.Instance.CurrentPointActions);
                WWWPlayer.TurnBasedMatchCreationData customData = UnityService<TurnBasedMatchManager>.Instance.CurrentTurnBasedMatch.CustomData;
                customData.CreationTimeStamp = System.DateTime.Now;
                // Queued in the persisted pending requests before sending, so the creation request
                // is recorded even if this send does not complete.
                UnityService<PersistentManager>.Instance.ProfilePendingNetworkRequests.AddPendingCreateRankedRequest(WWWCache.Instance.LoginUserId, customData, data);
                UnityService<PersistentManager>.Instance.ProfilePendingNetworkRequests.SendCreateRankedRequest();
                this._continueMode = EndOfHoleResultMenu.ContinueMode.ReturnToMenu;
            }
            else
            {
                // Without a sunk ball no match is created, and the flow goes on to the reward step
                // instead.
                this._continueMode = EndOfHoleResultMenu.ContinueMode.ProceedToPresentReward;
            }
        }
        else
        {
            // Zero or negative remaining ticks count as a timeout, even when the ball was sunk.
            this._timedOutDuringTurn = (UnityService<TurnBasedMatchManager>.Instance.GetTurnTimeRemaining(UnityService<TurnBasedMatchManager>.Instance.CurrentTurnBasedMatch.Id).Ticks <= 0L);
            if (ManagerSingleton<SimulationStats>.Instance.BallIsSunk && !this._timedOutDuringTurn)
            {
                UnityService<TurnBasedMatchManager>.Instance.AddAndSendTurnData(UnityService<TurnBasedMatchManager>.Instance.CurrentTurnBasedMatch.Id, UnityService<TransientDataManager>.Instance.CurrentLevelInfo.LevelNumber, UnityService<ScoreManager>.Instance.ShotsForLevel, UnityService<ScoreManager>.Instance.PointsForLevel, UnityService<ScoreManager>.Instance.CurrentPointActions, true, UnityService<TransientDataManager>.Instance.CurrentLevelReplay, false, false);
                // Rewards come next only when both the local player and the opponent have no level
                // left to play (-1); otherwise the match goes on and this player goes back to the
                // menu.
                if (UnityService<TurnBasedMatchManager>.Instance.GetNextLevelToPlay(WWWCache.Instance.LoginUserId) == -1 && UnityService<TurnBasedMatchManager>.Instance.GetNextLevelToPlay(UnityService<TurnBasedMatchManager>.Instance.CurrentTurnBasedMatch.GetOpponentPlayerId()) == -1)
                {
                    this._continueMode = EndOfHoleResultMenu.ContinueMode.ProceedToPresentReward;
                }
                else
                {
                    this._continueMode = EndOfHoleResultMenu.ContinueMode.ReturnToMenu;
                }
            }
            else
            {
                // A hole not finished, or finished after the timer ran out, leaves the match and
                // skips ahead to the reward step.
                UnityService<TurnBasedMatchManager>.Instance.LeaveMatch(UnityService<TurnBasedMatchManager>.Instance.CurrentTurnBasedMatch.Id);
                this._continueMode = EndOfHoleResultMenu.ContinueMode.ProceedToPresentReward;
            }
        }
        // Must run after _continueMode and _timedOutDuringTurn are set, since InitResultsCard
        // reads both to choose its labels and its end-of-match handling.
        this.InitResultsCard();
        UnityService<BonusJobsManager>.Instance.CheckEndOfGameResult();
        // The two share buttons receive opposite flags, and the video share button is set up for
        // the tally as well.
        this.FbSharedButtons[0].ActivateSharedButtonOnTallyForVersus(false);
        this.FbSharedButtons[1].ActivateSharedButtonOnTallyForVersus(true);
        this.VideoSharedButton.ActivateVideoSharedButtonOnTallyForVersus();
    }

    /// <summary>
    /// Fills the local player's and the opponent's widgets for this hole, colours whoever leads,
    /// shows the overall match standing, and, when both sides have no level left, shows the final
    /// result, grants the betting reward, posts the leaderboard and settles ranked progress. It
    /// ends by choosing the background and, for multi-hole matches, building the score card.
    /// </summary>
    public void InitResultsCard()
    {
        WWWPlayer.TurnBasedMatch currentTurnBasedMatch = UnityService<TurnBasedMatchManager>.Instance.CurrentTurnBasedMatch;
        string player1Id = currentTurnBasedMatch.GetPlayer1Id();
        string player2Id = currentTurnBasedMatch.GetPlayer2Id();
        string opponentPlayerId = currentTurnBasedMatch.GetOpponentPlayerId();
        // The layout keeps fixed player 1 and player 2 columns, so this flag maps "my" and
        // "opponent" widgets onto the P1 or P2 arrays below.
        bool isLocalPlayer1 = player1Id == WWWCache.Instance.LoginUserId;
        bool showMatchStanding = true;
        if (NFtueManager.Instance.InFtue)
        {
            NFtueManager.Instance.IsVsPlayer1 = isLocalPlayer1;
        }
        // Both leading markers start hidden; at most one is turned on again by the match standing
        // check further down.
        this.P1LeadingObject[this._currentBackgroundDisplayIndex].SetActive(false);
        this.P2LeadingObject[this._currentBackgroundDisplayIndex].SetActive(false);
        UILabel myPointsLabel = (isLocalPlayer1) ? this.P1PointsLabel[this._currentBackgroundDisplayIndex] : this.P2PointsLabel[this._currentBackgroundDisplayIndex];
        UILabel myScoreLabel = (isLocalPlayer1) ? this.P1ScoreLabel[this._currentBackgroundDisplayIndex] : this.P2ScoreLabel[this._currentBackgroundDisplayIndex];
        UILabel myTotalScoreLabel = (isLocalPlayer1) ? this.P1TotalScoreLabel[this._currentBackgroundDisplayIndex] : this.P2TotalScoreLabel[this._currentBackgroundDisplayIndex];
        UILabel myTotalPointsLabel = (isLocalPlayer1) ? this.P1TotalPointsLabel[this._currentBackgroundDisplayIndex] : this.P2TotalPointsLabel[this._currentBackgroundDisplayIndex];
        GameObject myLeadingObject = (isLocalPlayer1) ? this.P1LeadingObject[this._currentBackgroundDisplayIndex] : this.P2LeadingObject[this._currentBackgroundDisplayIndex];
        ParticleSystem myAvatarGlowFX = (isLocalPlayer1) ? this.P1AvatarGlowFX[this._currentBackgroundDisplayIndex] : this.P2AvatarGlowFX[this._currentBackgroundDisplayIndex];
        UILabel opponentPointsLabel = (!isLocalPlayer1) ? this.P1PointsLabel[this._currentBackgroundDisplayIndex] : this.P2PointsLabel[this._currentBackgroundDisplayIndex];
        UILabel opponentScoreLabel = (!isLocalPlayer1) ? this.P1ScoreLabel[this._currentBackgroundDisplayIndex] : this.P2ScoreLabel[this._currentBackgroundDisplayIndex];
        UILabel opponentTotalScoreLabel = (!isLocalPlayer1) ? this.P1TotalScoreLabel[this._currentBackgroundDisplayIndex] : this.P2TotalScoreLabel[this._currentBackgroundDisplayIndex];
        UILabel opponentTotalPointsLabel = (!isLocalPlayer1) ? this.P1TotalPointsLabel[this._currentBackgroundDisplayIndex] : this.P2TotalPointsLabel[this._currentBackgroundDisplayIndex];
        GameObject opponentLeadingObject = (!isLocalPlayer1) ? this.P1LeadingObject[this._currentBackgroundDisplayIndex] : this.P2LeadingObject[this._currentBackgroundDisplayIndex];
        ParticleSystem opponentAvatarGlowFX = (!isLocalPlayer1) ? this.P1AvatarGlowFX[this._currentBackgroundDisplayIndex] : this.P2AvatarGlowFX[this._currentBackgroundDisplayIndex];
        this.P1Avatar[this._currentBackgroundDisplayIndex].BindNameLabel(this.P1NameLabel[this._currentBackgroundDisplayIndex], this.MaxNamePixelWidth);
        this.P1Avatar[this._currentBackgroundDisplayIndex].LoadFriendPicture(player1Id);
        this.P2Avatar[this._currentBackgroundDisplayIndex].BindNameLabel(this.P2NameLabel[this._currentBackgroundDisplayIndex], this.MaxNamePixelWidth);
        this.P2Avatar[this._currentBackgroundDisplayIndex].LoadFriendPicture(player2Id);
        Utilities.DisplayCharacterRank(currentTurnBasedMatch.GetPlayer1Rank(), this.P1RankLabel[this._currentBackgroundDisplayIndex], this.P1MedalSprite[this._currentBackgroundDisplayIndex]);
        Utilities.DisplayCharacterRank(currentTurnBasedMatch.GetPlayer2Rank(), this.P2RankLabel[this._currentBackgroundDisplayIndex], this.P2MedalSprite[this._currentBackgroundDisplayIndex]);
        TurnBasedMatchFullGameData data = currentTurnBasedMatch.Data.Data;
        int myPoints;
        int myStrokes;
        int? myGolfScore = null;
        // The stored result for this level comes first; if there is none, the live ScoreManager
        // values are used, but only for a sunk ball with no timeout.
        TurnBasedMatchTurnResultData myTurnResult = UnityService<TurnBasedMatchManager>.Instance.CurrentTurnBasedMatchFullGameData.TurnData.Find((TurnBasedMatchTurnResultData x) => x.PlayerId == WWWCache.Instance.LoginUserId && x.LevelNumber == UnityService<TransientDataManager>.Instance.CurrentLevelInfo.LevelNumber);
        if (myTurnResult != null)
        {
            myPoints = myTurnResult.Points;
            myStrokes = myTurnResult.Strokes;
        }
        else if (ManagerSingleton<SimulationStats>.Instance.BallIsSunk && !this._timedOutDuringTurn)
        {
            myPoints = UnityService<ScoreManager>.Instance.PointsForLevel;
            myStrokes = UnityService<ScoreManager>.Instance.ShotsForLevel;
        }
        else
        {
            myPoints = 0;
            myStrokes = 0;
            // With no result at all for the local player in the whole match, there is no standing
            // to show, so the leading markers stay hidden.
            if (UnityService<TurnBasedMatchManager>.Instance.CurrentTurnBasedMatchFullGameData.TurnData.Find((TurnBasedMatchTurnResultData x) => x.PlayerId == WWWCache.Instance.LoginUserId) == null)
            {
                showMatchStanding = false;
            }
        }
        // Any strokes mean a finished hole. Zero strokes with a pending turn show dashes but keep
        // the match totals, and any other case shows the did-not-finish text in all four labels.
        if (myStrokes > 0)
        {
            myGolfScore = UnityService<ScoreManager>.Instance.GetGolfScore(UnityService<TransientDataManager>.Instance.CurrentLevelInfo.LevelNumber, myStrokes);
            myPointsLabel.text = myPoints.ToString();
            myScoreLabel.text = UnityService<ScoreManager>.Instance.GetGolfScoreStr(UnityService<TransientDataManager>.Instance.CurrentLevelInfo.LevelNumber, myStrokes);
            myTotalScoreLabel.text = data.GetGolfScoreStringForPlayerId(WWWCache.Instance.LoginUserId, false);
            myTotalPointsLabel.text = data.GetGolfPointsStringForPlayerId(WWWCache.Instance.LoginUserId, false);
        }
        else if (this._continueMode == EndOfHoleResultMenu.ContinueMode.ProceedToPlayTurn)
        {
            myPointsLabel.text = "-";
            myScoreLabel.text = "-";
            myTotalScoreLabel.text = data.GetGolfScoreStringForPlayerId(WWWCache.Instance.LoginUserId, false);
            myTotalPointsLabel.text = data.GetGolfPointsStringForPlayerId(WWWCache.Instance.LoginUserId, false);
        }
        else
        {
            myPointsLabel.text = Localization.instance.Get("id_versus_did_not_finish");
            myScoreLabel.text = Localization.instance.Get("id_versus_did_not_finish");
            myTotalScoreLabel.text = Localization.instance.Get("id_versus_did_not_finish");
            myTotalPointsLabel.text = Localization.instance.Get("id_versus_did_not_finish");
        }
        if (!string.IsNullOrEmpty(opponentPlayerId))
        {
            // Matches the opponent's entry for this level, and also an entry with an empty player
            // Id, which is how the opponent side is read while that Id is unknown.
            TurnBasedMatchTurnResultData opponentTurnResult = UnityService<TurnBasedMatchManager>.Instance.CurrentTurnBasedMatchFullGameData.TurnData.Find((TurnBasedMatchTurnResultData x) => (x.PlayerId == opponentPlayerId || x.PlayerId == string.Empty) && x.LevelNumber == UnityService<TransientDataManager>.Instance.CurrentLevelInfo.LevelNumber);
            if (opponentTurnResult != null)
            {
                if (opponentTurnResult.Strokes > 0)
                {
                    int opponentGolfScore = UnityService<ScoreManager>.Instance.GetGolfScore(opponentTurnResult.LevelNumber, opponentTurnResult.Strokes);
                    opponentScoreLabel.text = UnityService<ScoreManager>.Instance.GetGolfScoreStr(opponentTurnResult.LevelNumber, opponentTurnResult.Strokes);
                    opponentPointsLabel.text = opponentTurnResult.Points.ToString();
                    opponentTotalScoreLabel.text = data.GetGolfScoreStringForPlayerId(opponentTurnResult.PlayerId, false);
                    opponentTotalPointsLabel.text = data.GetGolfPointsStringForPlayerId(opponentTurnResult.PlayerId, false);
                    // Lower golf score leads, and points break a tie: scores of -1 against 0
                    // colour the local labels, while equal scores with 120 against 100 points also
                    // colour the local side. Equal scores with equal points colour nobody.
                    if (myGolfScore.HasValue)
                    {
                        if (myGolfScore.Value == opponentGolfScore)
                        {
                            if (myPoints != opponentTurnResult.Points)
                            {
                                if (myPoints > opponentTurnResult.Points)
                                {
                                    myScoreLabel.color = this.LeadingColor;
                                    myPointsLabel.color = this.LeadingColor;
                                }
                                else if (myPoints < opponentTurnResult.Points)
                                {
                                    opponentScoreLabel.color = this.LeadingColor;
                                    opponentPointsLabel.color = this.LeadingColor;
                                }
                            }
                        }
                        else if (myGolfScore.Value < opponentGolfScore)
                        {
                            myScoreLabel.color = this.LeadingColor;
                            myPointsLabel.color = this.LeadingColor;
                        }
                        else
                        {
                            opponentScoreLabel.color = this.LeadingColor;
                            opponentPointsLabel.color = this.LeadingColor;
                        }
                    }
                }
                else
                {
                    opponentScoreLabel.text = Localization.instance.Get("id_versus_did_not_finish");
                    opponentPointsLabel.text = Localization.instance.Get("id_versus_did_not_finish");
                }
            }
            else
            {
                opponentPointsLabel.text = "-";
                opponentScoreLabel.text = "-";
                opponentTotalPointsLabel.text = "-";
                opponentTotalScoreLabel.text = "-";
                // With no opponent result yet the hole has no comparison, so only the ending music
                // plays.
                InGameSound.Instance.PlayEndingMusic();
            }
        }
        else
        {
            opponentPointsLabel.text = "-";
            opponentScoreLabel.text = "-";
            opponentTotalPointsLabel.text = "-";
            opponentTotalScoreLabel.text = "-";
            // Without an opponent Id there is no standing to compare, so it is hidden as well.
            showMatchStanding = false;
            // A ranked hole the local player did not finish, heading to the reward step, counts as
            // a ranked loss; ProcessEndOfRankedMatch plays the ending music itself.
            if (myStrokes <= 0 && this._continueMode == EndOfHoleResultMenu.ContinueMode.ProceedToPresentReward && UnityService<TransientDataManager>.Instance.IsRankedGame())
            {
                this.ProcessEndOfRankedMatch(false);
            }
            else
            {
                InGameSound.Instance.PlayEndingMusic();
            }
        }
        // Every mode except going on to play another turn clears the stored in-progress match Id,
        // since this player has no turn to resume.
        if (this._continueMode != EndOfHoleResultMenu.ContinueMode.ProceedToPlayTurn)
        {
            UnityService<PersistentManager>.Instance.ProfilePlayerStats.SetVersusMatchInProgressId(string.Empty);
        }
        // Shows the hole's position within the match order, not its level number.
        this.HoleNumberLabel[this._currentBackgroundDisplayIndex].text = Localization.instance.Get("id_daily_hole") + " " + UnityService<TurnBasedMatchManager>.Instance.CurrentTurnBasedMatch.GetLevelOrderInMatch(UnityService<TransientDataManager>.Instance.CurrentLevelInfo.LevelNumber);
        if (showMatchStanding)
        {
            // Winning marks the local side as leading and Losing marks the opponent; Tied, or any
            // other value, leaves both markers hidden.
            TurnBasedMatchManager.TurnBasedMatchWinning winningOrLosing = UnityService<TurnBasedMatchManager>.Instance.GetWinningOrLosing(currentTurnBasedMatch.Id);
            if (winningOrLosing == TurnBasedMatchManager.TurnBasedMatchWinning.Winning)
            {
                myLeadingObject.SetActive(true);
                myTotalScoreLabel.color = this.LeadingColor;
                myTotalPointsLabel.color = this.LeadingColor;
            }
            else if (winningOrLosing == TurnBasedMatchManager.TurnBasedMatchWinning.Losing)
            {
                opponentLeadingObject.SetActive(true);
                opponentTotalScoreLabel.color = this.LeadingColor;
                opponentTotalPointsLabel.color = this.LeadingColor;
            }
        }
        // The match is over when it has an Id, the local player has no level left (-1), and either
        // the opponent or the empty-Id slot also has none.
        if (!string.IsNullOrEmpty(currentTurnBasedMatch.Id) && UnityService<TurnBasedMatchManager>.Instance.GetNextLevelToPlay(currentTurnBasedMatch.Id, WWWCache.Instance.LoginUserId) == -1 && (UnityService<TurnBasedMatchManager>.Instance.GetNextLevelToPlay(currentTurnBasedMatch.Id, currentTurnBasedMatch.GetOpponentPlayerId()) == -1 || UnityService<TurnBasedMatchManager>.Instance.GetNextLevelToPlay(currentTurnBasedMatch.Id, string.Empty) == -1))
        {
            TurnBasedMatchManager.TurnBasedMatchWinning turnBasedMatchWinning = UnityService<TurnBasedMatchManager>.Instance.GetWinningOrLosing(currentTurnBasedMatch.Id);
            this.VSLabel[this._currentBackgroundDisplayIndex].gameObject.SetActive(false);
            switch (turnBasedMatchWinning)
            {
                case TurnBasedMatchManager.TurnBasedMatchWinning.Winning:
                    this.GameWinWidget[this._currentBackgroundDisplayIndex].SetActive(true);
                    myAvatarGlowFX.Play();
                    break;
                case TurnBasedMatchManager.TurnBasedMatchWinning.Losing:
                    this.GameLoseWidget[this._currentBackgroundDisplayIndex].SetActive(true);
                    opponentAvatarGlowFX.Play();
                    break;
                case TurnBasedMatchManager.TurnBasedMatchWinning.Tied:
                    this.GameTiedWidget[this._currentBackgroundDisplayIndex].SetActive(true);
                    myAvatarGlowFX.Play();
                    opponentAvatarGlowFX.Play();
                    break;
            }
            // The reward is stored here and also copied to TransientDataManager;
            // OnHideResultsComplete reads the field to decide whether the reward panel appears.
            this._bettingReward = UnityService<PersistentManager>.Instance.ProfilePlayerStats.GiveVersusReward(currentTurnBasedMatch.Id, turnBasedMatchWinning, true);
            UnityService<TransientDataManager>.Instance.CurrentBettingReward = this._bettingReward;
            this.PostVersusLeaderboard();
            if (this._continueMode == EndOfHoleResultMenu.ContinueMode.ProceedToPresentReward && UnityService<TransientDataManager>.Instance.IsRankedGame())
            {
                // A tie counts as a victory for ranked progress, just like a win.
                this.ProcessEndOfRankedMatch(turnBasedMatchWinning == TurnBasedMatchManager.TurnBasedMatchWinning.Winning || turnBasedMatchWinning == TurnBasedMatchManager.TurnBasedMatchWinning.Tied);
            }
            // The final win, lose or tie widget replaces the leading markers, so both are hidden
            // again.
            myLeadingObject.SetActive(false);
            opponentLeadingObject.SetActive(false);
            FacebookShareButton.EndOfHole = true;
        }
        else if (!string.IsNullOrEmpty(opponentPlayerId) && this._continueMode == EndOfHoleResultMenu.ContinueMode.ProceedToPresentReward && myStrokes == 0 && UnityService<TransientDataManager>.Instance.IsRankedGame())
        {
            this.ProcessEndOfRankedMatch(false);
            myLeadingObject.SetActive(false);
            opponentLeadingObject.SetActive(false);
        }
        // The same level-count test as in Awake, so the background always agrees with the layout
        // index chosen there.
        if (currentTurnBasedMatch.CustomData.LevelsToPlay.Count == 1)
        {
            this.ChangeBackgroundDisplay(EndOfHoleResultMenu.BackgroundDisplay.Small);
        }
        else
        {
            this.ChangeBackgroundDisplay(EndOfHoleResultMenu.BackgroundDisplay.Large);
            this.DisplayScoreCard();
        }
    }

    /// <summary>
    /// Builds one row per level in LevelsToPlay order. Each row is numbered from 1 and shows each
    /// side's golf score and points when that side has a result, with the same leader rule as the
    /// main card: lower score first, then higher points.
    /// </summary>
    private void DisplayScoreCard()
    {
        WWWPlayer.TurnBasedMatch currentTurnBasedMatch = UnityService<TurnBasedMatchManager>.Instance.CurrentTurnBasedMatch;
        TurnBasedMatchFullGameTurnDataSorted sortedTurnData = currentTurnBasedMatch.Data.Data.GetSortedTurnData();
        string player1Id = currentTurnBasedMatch.GetPlayer1Id();
        this.ScoreCard[this._currentBackgroundDisplayIndex].SetActive(true);
        int rowNumber = 1;
        int p1GolfScore = 0;
        int p1Points = 0;
        int p2GolfScore = 0;
        int p2Points = 0;
        bool hasP1Result = false;
        bool hasP2Result = false;
        // The loop is written with an explicit enumerator; hole is declared inside the loop body,
        // so each Find predicate below reads the current row's level.
        using (List<int>.Enumerator enumerator = currentTurnBasedMatch.CustomData.LevelsToPlay.GetEnumerator())
        {
            while (enumerator.MoveNext())
            {
                int hole = enumerator.Current;
                VersusStrokesLevelResultLine versusStrokesLevelResultLine = UnityEngine.Object.Instantiate(this.ResultSlot) as VersusStrokesLevelResultLine;
                Transform lineTransform = versusStrokesLevelResultLine.transform;
                // The per-row totals and flags are cleared at the start of each row, so a side
                // with no result on this level is not compared using a previous row's values.
                p1GolfScore = 0;
                p1Points = 0;
                p2GolfScore = 0;
                p2Points = 0;
                hasP1Result = false;
                hasP2Result = false;
                // Once reparented under the layout's grid, the row is reset to unit scale and zero
                // local offset so it is sized and placed relative to that grid.
                lineTransform.parent = this.HolesResultGrid[this._currentBackgroundDisplayIndex].transform;
                lineTransform.localScale = Vector3.one;
                lineTransform.localPosition = Vector3.zero;
                foreach (string playerId in sortedTurnData.FullGameTurnDataDict.Keys)
                {
                    TurnBasedMatchTurnResultData turnBasedMatchTurnResultData = sortedTurnData.FullGameTurnDataDict[playerId].Find((TurnBasedMatchTurnResultData item) => item.LevelNumber == hole);
                    if (turnBasedMatchTurnResultData != null)
                    {
                        // Only player 1's Id fills the P1 columns; a result under any other key,
                        // including an empty Id, goes to the P2 columns.
                        if (playerId == player1Id)
                        {
                            p1GolfScore = UnityService<ScoreManager>.Instance.GetGolfScore(turnBasedMatchTurnResultData.LevelNumber, turnBasedMatchTurnResultData.Strokes);
                            p1Points = turnBasedMatchTurnResultData.Points;
                            hasP1Result = true;
                            versusStrokesLevelResultLine.P1ScoreLabel.text = UnityService<ScoreManager>.Instance.GetGolfScoreStr(turnBasedMatchTurnResultData.LevelNumber, turnBasedMatchTurnResultData.Strokes);
                            versusStrokesLevelResultLine.P1PointsLabel.text = turnBasedMatchTurnResultData.Points.ToString();
                        }
                        else
                        {
                            p2GolfScore = UnityService<ScoreManager>.Instance.GetGolfScore(turnBasedMatchTurnResultData.LevelNumber, turnBasedMatchTurnResultData.Strokes);
                            p2Points = turnBasedMatchTurnResultData.Points;
                            hasP2Result = true;
                            versusStrokesLevelResultLine.P2ScoreLabel.text = UnityService<ScoreManager>.Instance.GetGolfScoreStr(turnBasedMatchTurnResultData.LevelNumber, turnBasedMatchTurnResultData.Strokes);
                            versusStrokesLevelResultLine.P2PointsLabel.text = turnBasedMatchTurnResultData.Points.ToString();
                        }
                    }
                }
                // The label shows the row count (1, 2, 3...), not the level number of the hole.
                versusStrokesLevelResultLine.LevelNumLabel.text = rowNumber.ToString();
                rowNumber++;
                // Rows are only compared when both sides have a result. Scores of -2 against 0
                // give a difference of -2, so player 1 leads; equal scores with 90 against 110
                // points give -20, so player 2 leads; equal scores and points leave isP1Leading
                // null and nothing is highlighted.
                if (hasP1Result && hasP2Result)
                {
                    bool? isP1Leading = null;
                    int golfScoreDifference = p1GolfScore - p2GolfScore;
                    if (golfScoreDifference == 0)
                    {
                        int pointsDifference = p1Points - p2Points;
                        if (pointsDifference != 0)
                        {
                            isP1Leading = pointsDifference > 0;
                        }
                    }
                    else
                    {
                        isP1Leading = golfScoreDifference < 0;
                    }
                    if (isP1Leading.HasValue)
                    {
                        versusStrokesLevelResultLine.UpdateLeadingInformations(isP1Leading.Value);
                    }
                }
                this._holesResult.Add(versusStrokesLevelResultLine);
            }
        }
    }

    /// <summary>
    /// Loads the local player's next level in versus mode and fades over 1 second into the golf
    /// course scene.
    /// </summary>
    public void StartTurnOrLoadNextLevel()
    {
        Debug.LogError("Start turn or load next level");
        int nextLevelToPlay = UnityService<TurnBasedMatchManager>.Instance.GetNextLevelToPlay(WWWCache.Instance.LoginUserId);
        UnityService<TransientDataManager>.Instance.CurrentGameMode = TransientDataManager.GameMode.Versus;
        UnityService<TransientDataManager>.Instance.CurrentLevelInfo = new LevelInfo(ConfigPattern<GameProgressionMapSettings, GameProgressionCourseSettings>.Instance.GetLevelInfoByLevelNumber(nextLevelToPlay));
        UnityService<TurnBasedMatchManager>.Instance.ConfigureLevelWithCurrentSlotSettings(UnityService<TransientDataManager>.Instance.CurrentLevelInfo);
        // When the next level is the one recorded as being replayed, the restart mode is switched
        // to Replay and OnRestartHole is raised before the fade starts.
        if (UnityService<TransientDataManager>.Instance.ReplayedLevelNumber == UnityService<TurnBasedMatchManager>.Instance.GetNextLevelToPlay(WWWCache.Instance.LoginUserId))
        {
            Debug.LogError("Start turn or load next level1");
            UnityService<TransientDataManager>.Instance.CurrentRestartMode = TransientDataManager.RestartMode.Replay;
            this.OnRestartHole();
        }
        Fader.FadeOut(1f, delegate
        {
            UnityService<GameFlowService>.Instance.RequestTransition(FlowState.TitleScreen, FlowState.GolfCourse, COMMON_RES.WHITE, true);
        });
    }

    /// <summary>
    /// Runs once BonusJobsManager reports its popup sequence finished. The navigation stack is
    /// cleared down to TitleScreen, and the fade then moves to the versus main menu.
    /// </summary>
    private void OnPopupSequenceCompleted()
    {
        UnityService<TransientDataManager>.Instance.CurrentGameMode = TransientDataManager.GameMode.Versus;
        UnityService<GameFlowService>.Instance.ClearNavigationStack(FlowState.TitleScreen);
        Fader.FadeOut(1f, delegate
        {
            UnityService<GameFlowService>.Instance.RequestTransition(FlowState.TitleScreen, FlowState.VersusMainMenu, COMMON_RES.WHITE, true);
        });
    }

    private void OnReturnToMenu()
    {
        if (this._enableInput)
        {
            this._enableInput = false;
            // This flag is set before the bonus-jobs check, so it is already in place when
            // OnPopupSequenceCompleted moves to the versus menu.
            UnityService<TransientDataManager>.Instance.ReturnToVersusActiveGames = true;
            UnityService<BonusJobsManager>.Instance.CheckForBonusJobsPopupGameResult();
        }
    }

    /// <summary>
    /// Dispatches the current mode; when that mode was ProceedToPlayTurn, the tally itself is also
    /// removed through SkipReplayVersusGame.
    /// </summary>
    public void SkipResult()
    {
        Debug.LogError("Skip Result1...." + this._continueMode);
        this.OnContinueSelected();
        if (this._continueMode == EndOfHoleResultMenu.ContinueMode.ProceedToPlayTurn)
        {
            SkipReplayVersusGame.Instance.DestroyTally();
        }
    }

    /// <summary>
    /// Central handler for the continue action: it hides the skip-all button when a HUDController
    /// is present and then runs the step chosen by _continueMode.
    /// </summary>
    private void OnContinueSelected()
    {
        Debug.LogError("OnContinueSelected End" + this._continueMode);
        // The Unity object test makes the hide call only run when a HUDController instance
        // currently exists.
        if (ManagerSingleton<HUDController>.Instance)
        {
            ManagerSingleton<HUDController>.Instance.ShowSkipAllButton(false);
        }
        switch (this._continueMode)
        {
            case EndOfHoleResultMenu.ContinueMode.ReturnToMenu:
                this.OnReturnToMenu();
                break;
            case EndOfHoleResultMenu.ContinueMode.ProceedToPlayTurn:
                this.StartTurnOrLoadNextLevel();
                break;
            case EndOfHoleResultMenu.ContinueMode.ProceedToPresentReward:
                this.OnContinueToRewardSelected();
                break;
            case EndOfHoleResultMenu.ContinueMode.ProceedToResolveRank:
                this.OnContinueToMedalSelected();
                break;
        }
    }

    /// <summary>
    /// Plays the ending music for the result, updates rank and balls through the ranked settings,
    /// loads the old and new big medal materials from Resources, and sets the progression message.
    /// </summary>
    private void ProcessEndOfRankedMatch(bool isVictory)
    {
        InGameSound.Instance.PlayEndingMusic(isVictory);
        // The four out parameters land directly in the fields behind OldRankLevel, NewRankLevel,
        // OldBallCount and NewBallCount.
        ConfigPattern<RankedPlayDataSettings, RankedPlaySettings>.Instance.UpdateRankAndBalls(isVictory, out this._oldRankLevel, out this._oldBallCount, out this._newRankLevel, out this._newBallCount);
        string oldRankMedalMaterialName = ConfigPattern<RankedPlayDataSettings, RankedPlaySettings>.Instance.GetBigMedalMaterialNameForRank(this._oldRankLevel);
        string newRankMedalMaterialName = ConfigPattern<RankedPlayDataSettings, RankedPlaySettings>.Instance.GetBigMedalMaterialNameForRank(this._newRankLevel);
        if (!string.IsNullOrEmpty(oldRankMedalMaterialName))
        {
            this._rankMedalMaterials[0] = (Resources.Load(oldRankMedalMaterialName, typeof(Material)) as Material);
        }
        if (!string.IsNullOrEmpty(newRankMedalMaterialName))
        {
            this._rankMedalMaterials[1] = (Resources.Load(newRankMedalMaterialName, typeof(Material)) as Material);
        }
        this.SetRankedProgressionMessage(isVictory);
    }

    /// <summary>
    /// The code treats a lower rank level as a promotion. Same rank with more balls picks a
    /// won-ball text, or the full variant when the count equals the new rank's collection size (2
    /// to 3 with a size of 3). Fewer balls picks lost-ball; no ball change picks no-ball-lost on a
    /// loss, or an empty text on a victory.
    /// </summary>
    private void SetRankedProgressionMessage(bool isVictory)
    {
        if (this._newRankLevel == this._oldRankLevel)
        {
            if (this._newBallCount > this._oldBallCount)
            {
                if (this.NewBallCollectionSize == this._newBallCount)
                {
                    this.RankedProgressionMessage.text = Localization.instance.Get("id_versus_ranked_won_ball_full");
                }
                else
                {
                    this.RankedProgressionMessage.text = Localization.instance.Get("id_versus_ranked_won_ball");
                }
            }
            else if (this._newBallCount < this._oldBallCount)
            {
                this.RankedProgressionMessage.text = Localization.instance.Get("id_versus_ranked_lost_ball");
            }
            else if (!isVictory)
            {
                this.RankedProgressionMessage.text = Localization.instance.Get("id_versus_ranked_no_ball_lost");
            }
            else
            {
                this.RankedProgressionMessage.text = string.Empty;
            }
        }
        else if (this._newRankLevel < this._oldRankLevel)
        {
            // A promotion to a level above 1 (5 to 4) uses the rank-up text; reaching level 1 or
            // below (2 to 1) uses the top-rank variant.
            if (this._newRankLevel > 1)
            {
                this.RankedProgressionMessage.text = Localization.instance.Get("id_versus_ranked_rank_up");
            }
            else
            {
                this.RankedProgressionMessage.text = Localization.instance.Get("id_versus_ranked_rank_up_top");
            }
        }
        else
        {
            this.RankedProgressionMessage.text = Localization.instance.Get("id_versus_ranked_rank_down");
        }
        // A timed-out turn puts the timeout line above whatever progression text was chosen.
        if (this._timedOutDuringTurn)
        {
            this.RankedProgressionMessage.text = Localization.instance.Get("id_versus_timeoutInGame") + "\n" + this.RankedProgressionMessage.text;
        }
    }

    private void OnContinueToRewardSelected()
    {
        // The button stays off during the fade so a second tap cannot start another transition;
        // OnBettingRewardAnimationComplete turns it back on.
        this.ContinueButtonMessage.enabled = false;
        HOTween.To(this.GameResultsPanel, 0.5f, new TweenParms().Prop("alpha", 0f).OnComplete(new TweenDelegate.TweenCallback(this.OnHideResultsComplete)));
    }

    /// <summary>
    /// Fades the reward panel and continues into the medal panel via OnHideRewardComplete.
    /// </summary>
    private void OnContinueToMedalSelected()
    {
        this.ContinueButtonMessage.enabled = false;
        HOTween.To(this.GameBettingRewardPanel, 0.5f, new TweenParms().Prop("alpha", 0f).OnComplete(new TweenDelegate.TweenCallback(this.OnHideRewardComplete)));
    }

    private void OnScoreInformationSelected()
    {
        MessagePopup.Instance.ShowScoreInformationPopup();
    }

    /// <summary>
    /// The reward panel uses the small background. A positive reward fills the labels, plays the
    /// coin effect and fades the panel in over 0.2 seconds, after which the button is re-enabled.
    /// </summary>
    private void OnHideResultsComplete()
    {
        this.ChangeBackgroundDisplay(EndOfHoleResultMenu.BackgroundDisplay.Small);
        this.GameResultsPanel.gameObject.SetActive(false);
        if (this._bettingReward > 0)
        {
            this.BettingMessageLabel.text = Localization.instance.Get("id_versus_you_won");
            this.BettingRewardLabel.text = this._bettingReward.AddCommaBetweenThousand();
            this.BettingRewardFX.SetActive(true);
            MenuSoundHelper.PlayCoinEffectSFX();
            this.GameBettingRewardPanel.gameObject.SetActive(true);
            this.GameBettingRewardPanel.alpha = 0f;
            HOTween.To(this.GameBettingRewardPanel, 0.2f, new TweenParms().Prop("alpha", 1f).OnComplete(new TweenDelegate.TweenCallback(this.OnBettingRewardAnimationComplete)));
        }
        else
        {
            // With no reward the panel is skipped: the mode is advanced and dispatched at once, so
            // a ranked game goes on to the medal step and any other game returns to the menu.
            Debug.LogError("OnContinueSelected1" + this._continueMode);
            this.OnBettingRewardAnimationComplete();
            this.OnContinueSelected();
        }
    }

    /// <summary>
    /// Shows the medal panel faded from alpha 0 to 1; this method sets no mode and does not
    /// re-enable the button, which happens in OnRankedMedalAnimationComplete.
    /// </summary>
    private void OnHideRewardComplete()
    {
        this.GameBettingRewardPanel.gameObject.SetActive(false);
        this.GameMedalPanel.gameObject.SetActive(true);
        this.GameMedalPanel.alpha = 0f;
        HOTween.To(this.GameMedalPanel, 0.2f, new TweenParms().Prop("alpha", 1f));
    }

    /// <summary>
    /// Ranked games move to ProceedToResolveRank next and other games to ReturnToMenu; the continue
    /// button is re-enabled either way.
    /// </summary>
    public void OnBettingRewardAnimationComplete()
    {
        if (UnityService<TransientDataManager>.Instance.IsRankedGame())
        {
            this._continueMode = EndOfHoleResultMenu.ContinueMode.ProceedToResolveRank;
        }
        else
        {
            this._continueMode = EndOfHoleResultMenu.ContinueMode.ReturnToMenu;
        }
        this.ContinueButtonMessage.enabled = true;
    }

    /// <summary>
    /// The last step of the chain: the next tap returns to the menu.
    /// </summary>
    public void OnRankedMedalAnimationComplete()
    {
        this._continueMode = EndOfHoleResultMenu.ContinueMode.ReturnToMenu;
        this.ContinueButtonMessage.enabled = true;
    }

    private void ChangeBackgroundDisplay(EndOfHoleResultMenu.BackgroundDisplay backgroundDisplay)
    {
        // The enum value picks the TapToContinueY entry, so Small moves the prompt to y -185 and
        // Large moves it to y -325.
        this.TapToContinue.transform.localPosition = new Vector3(this.TapToContinue.transform.localPosition.x, this.TapToContinueY[(int)backgroundDisplay], this.TapToContinue.transform.localPosition.z);
        switch (backgroundDisplay)
        {
            case EndOfHoleResultMenu.BackgroundDisplay.Small:
                this.SmallWindowsBackground.SetActive(true);
                this.LargeWindowsBackground.SetActive(false);
                break;
            case EndOfHoleResultMenu.BackgroundDisplay.Large:
                this.SmallWindowsBackground.SetActive(false);
                this.LargeWindowsBackground.SetActive(true);
                break;
        }
    }

    /// <summary>
    /// Posts CurrentWeeklyVersusReward to two versus leaderboards, with Ids made by
    /// GenerateCurrentVersusLeaderboardId using false and true. When the server connection is
    /// already known to have failed, both entries are queued in the profile and a save is flagged.
    /// </summary>
    public void PostVersusLeaderboard()
    {
        PlayerScore.LeaderboardScoreToPost leaderboardScoreToPost = new PlayerScore.LeaderboardScoreToPost
        {
            Value1 = UnityService<PersistentManager>.Instance.ProfilePlayerStats.CurrentWeeklyVersusReward,
            LeaderboardId = LeaderboardConvertor.GenerateCurrentVersusLeaderboardId(false)
        };
        PlayerScore.LeaderboardScoreToPost leaderboardScoreToPost2 = new PlayerScore.LeaderboardScoreToPost
        {
            Value1 = UnityService<PersistentManager>.Instance.ProfilePlayerStats.CurrentWeeklyVersusReward,
            LeaderboardId = LeaderboardConvertor.GenerateCurrentVersusLeaderboardId(true)
        };
        if (WWWStashboard.HasFailedToConnectServer)
        {
            // The popup says offline or server down depending on whether the internet is reported
            // unreachable.
            this.ShowCanNotPostScorePopup(UnityService<InternetChecker>.Instance.IsInternetNotReachable);
            UnityService<PersistentManager>.Instance.ProfilePlayerScore.AddToPendingVersusLeaderboardScore(leaderboardScoreToPost);
            UnityService<PersistentManager>.Instance.ProfilePlayerScore.AddToPendingVersusLeaderboardScore(leaderboardScoreToPost2);
            UnityService<PersistentManager>.Instance.Profile.FlagForSave(ProfileName.PlayerScore);
        }
        else
        {
            PostScoreRequest postScoreRequest = new PostScoreRequest();
            postScoreRequest.SetupRequest(LeaderboardName.COUNT, leaderboardScoreToPost.Value1, leaderboardScoreToPost.LeaderboardId);
            // Keeping the score entry on the request lets the completion handler queue that exact
            // entry again if the post fails.
            postScoreRequest.SaveScoreInfo(leaderboardScoreToPost);
            postScoreRequest.OnCompleted += new BaseRequest<PostScoreRequest>.OnCompletedHandler(this.OnPostScoreToLeaderboardRequestComplete);
            UnityService<WWWManager>.Instance.Commit(postScoreRequest);
            postScoreRequest = new PostScoreRequest();
            postScoreRequest.SetupRequest(LeaderboardName.COUNT, leaderboardScoreToPost2.Value1, leaderboardScoreToPost2.LeaderboardId);
            postScoreRequest.SaveScoreInfo(leaderboardScoreToPost2);
            postScoreRequest.OnCompleted += new BaseRequest<PostScoreRequest>.OnCompletedHandler(this.OnPostScoreToLeaderboardRequestComplete);
            UnityService<WWWManager>.Instance.Commit(postScoreRequest);
        }
    }

    /// <summary>
    /// Runs once for each of the two posts; every post that does not succeed shows the server-down
    /// popup and adds its own entry to the pending queue.
    /// </summary>
    private void OnPostScoreToLeaderboardRequestComplete(RequestResult result, PostScoreRequest request)
    {
        if (result != RequestResult.Success)
        {
            this.ShowCanNotPostScorePopup(false);
            UnityService<PersistentManager>.Instance.ProfilePlayerScore.AddToPendingVersusLeaderboardScore(request.ScoreToPost);
            UnityService<PersistentManager>.Instance.Profile.FlagForSave(ProfileName.PlayerScore);
        }
    }

    /// <summary>
    /// Picks the offline or the server-down description and shows it in a popup with a single OK
    /// button under the warning title.
    /// </summary>
    public void ShowCanNotPostScorePopup(bool offline)
    {
        string message = string.Empty;
        if (offline)
        {
            message = Localization.instance.Get("id_offline_posting_score_description");
        }
        else
        {
            message = Localization.instance.Get("id_serverdown_posting_score_description");
        }
        MessagePopup.OnButtonClickHandler onButtonClick = new MessagePopup.OnButtonClickHandler(this.CanNotPostScorePopupCallback);
        MessagePopup.Instance.Show(message, Localization.instance.Get("id_common_ok"), onButtonClick, Localization.instance.Get("id_warning_title"), false);
    }

    /// <summary>
    /// Takes no action, so the OK button only closes the popup.
    /// </summary>
    private void CanNotPostScorePopupCallback(int buttonIndex, string buttonText)
    {
    }
}
