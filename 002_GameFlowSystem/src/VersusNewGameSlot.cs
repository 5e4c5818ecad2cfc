/*
 * Drives one card showing a versus game. Init fills the front and back faces from a
 * VersusGameData, gives the slot its own copy of the illustration material and shows the loading
 * icon. LoadTexture then asks the bundle manager for the illustration, and the success or failure
 * callback swaps the loading icon for the texture or for the error label. Every frame the card
 * shrinks with its horizontal distance from the parent panel position passed to Init. A tap on the
 * front raises OnEnterSelected with the game type id, while face flips run a two-step scale tween
 * guarded by _isFlippingOver.
 */
using System;
using Holoville.HOTween;
using UnityEngine;

/// <summary>
/// Representation of a Versus game in New Quick Play select window
/// </summary>
public class VersusNewGameSlot : MonoBehaviour
{
    private const float kScaleXFactor = 1f;
    private const float kSizeDecreaseRatio = 0.25f;
    private const float kMinimumSize = 0.8f;

    /// <summary>
    /// Starts as an empty lambda so it can be invoked without a null check.
    /// </summary>
    public Action<int> OnEnterSelected = (a) => { };
    public float TransitionTime;
    public EaseType TransitionType;

    public GameObject FrontInfo;

    public GameObject BackInfo;
    public GameObject FeeLabelGroup;

    public VersusGameData VersusGameData { get; private set; }

    public UILabel NbHolesLabel;
    public UILabel PrizeLabel;
    public UILabel FeeLabel;

    public UILabel InfoLabel;
    public UILabel VIPBiggerPrizeLabel;
    public UILabel BackTitleLabel;

    public UISprite RibbonSprite;
    public UISprite BackgroundSprite;

    public UISprite BackRibbonSprite;
    public UISprite BackIconVersus;

    public UITexture IllustrationTexture;

    public GameObject LoadingIcon;
    public UILabel DownloadErrorLabel;

    /// <summary>
    /// True while a flip tween runs; SlotSelected ignores taps meanwhile.
    /// </summary>
    private bool _isFlippingOver = false;
    private bool _isClickable = false;
    /// <summary>
    /// Null until Init, and Update skips scaling until then.
    /// </summary>
    private Vector3? _cachedParentPanelPosition = null;

    /// <summary>
    /// Material of the illustration, which is a copy of the one defined in VersusScreenSlot's hierarchy in editor.
    /// We don't want to share material between slots.
    /// </summary>
    private Material _specificMaterial;

    private BundleInfo _textureBundleInfo;

    /// <summary>
    /// Checked by the texture methods and by the load callback, which may arrive after destruction.
    /// </summary>
    private bool _isDestroyed = false;

    #region MonoBehaviour

    private void OnDestroy()
    {
        FrontInfo = null;
        BackInfo = null;
        FeeLabelGroup = null;
        NbHolesLabel = null;
        PrizeLabel = null;
        FeeLabel = null;
        InfoLabel = null;
        VIPBiggerPrizeLabel = null;
        RibbonSprite = null;
        BackgroundSprite = null;
        VersusGameData = null;

        // Runs while _isDestroyed is still false, so the material's texture is cleared as well as
        // the bundle released.
        UnloadTexture();
        _specificMaterial = null;
        IllustrationTexture = null;

        _isDestroyed = true;
    }

    public void UnloadTexture()
    {
        if (_textureBundleInfo != null)
        {
            // Released and nulled, so a second call skips this step.
            _textureBundleInfo.UnloadBundle();
            _textureBundleInfo = null;
        }

        if (!_isDestroyed)
        {
            IllustrationTexture.material.mainTexture = null;
        }
    }

    public void Init(VersusGameData versusGame, Vector3 parentPanelPosition)
    {
        VersusGameData = versusGame;
        _cachedParentPanelPosition = parentPanelPosition;

        // One hole uses the singular key and any other count the plural one: 3 becomes "3 "
        // followed by the plural text.
        NbHolesLabel.text = versusGame.NumberOfHoles + " " +
            (versusGame.NumberOfHoles > 1 ? Localization.instance.Get("id_daily_holes") : Localization.instance.Get("id_daily_hole"));

        PrizeLabel.text = versusGame.WinReward.AddCommaBetweenThousand();
        FeeLabel.text = versusGame.EntryFee.AddCommaBetweenThousand();

        if (versusGame.Type == VersusGameType.VIP)
        {
            VIPBiggerPrizeLabel.gameObject.SetActive(true);
            BackRibbonSprite.spriteName
            = RibbonSprite.spriteName
            = "Versus_Ribbon_VIP";

            BackTitleLabel.color = Color.white;
        }

        string colorInfoText = string.Empty;
        // Each localised line is followed by a blank line, so lines A and B give "A\n\nB\n\n".
        foreach (string line in versusGame.HoleSettings.InfoBoxDescriptionLines)
        {
            colorInfoText += Localization.instance.Get(line) + "\n\n";
        }

        InfoLabel.text = colorInfoText;

        // Every Init starts on the front face.
        BackInfo.SetActive(false);
        FrontInfo.SetActive(true);

        // Instantiate specific material when needed (avoid modifying illustration of the other slots).
        if (_specificMaterial == null)
        {
            // Made once per slot and reused on later Init calls, so setting mainTexture never
            // reaches other slots that share the editor material.
            _specificMaterial = new Material(IllustrationTexture.material);
            IllustrationTexture.material = _specificMaterial;
        }

        BackTitleLabel.text = Localization.instance.Get(versusGame.GameNameId);
        BackIconVersus.spriteName = versusGame.CrestIconSprite;
        BackIconVersus.MakePixelPerfect();

        // Will wait to have the texture uploaded to start animation.
        EnableLoadingIcon(true);
        EnableDownloadErrorLabel(false);
    }

    public void SetClickable(bool clickable)
    {
        _isClickable = clickable;
    }

    #endregion

    #region Texture handling

    public void LoadTexture()
    {
        // Skipped after destruction; otherwise the result arrives later through
        // OnLoadTextureSucceeded or OnLoadTextureFailed.
        if (!_isDestroyed)
        {
            LoadTextureFromBundle(VersusGameData.NewGameTextureName);
        }
    }

    protected void Update()
    {
        if (_cachedParentPanelPosition != null)
        {
            float distance = Mathf.Abs(transform.position.x - ((Vector3)_cachedParentPanelPosition).x);
            // Scale is 1 minus a quarter of the horizontal world distance, floored at 0.8:
            // distance 0 gives 1, 0.4 gives 0.9, and 0.8 or more gives 0.8.
            transform.localScale = Vector3.one * Mathf.Max(kScaleXFactor - distance * kSizeDecreaseRatio, kMinimumSize);
        }
    }

    /// <summary>
    /// Selected Front Info to display Back Info
    /// </summary>
    private void OnInfoSelected()
    {
        if (_isClickable)
        {
            _isFlippingOver = true;

            MenuSoundHelper.PlaySelectSFX();

            // The card collapses to zero width, the faces swap at that midpoint, and the width
            // returns to one, so the switch happens while nothing is visible.
            HOTween.To(transform, TransitionTime, new TweenParms()
                .Prop("localScale", new Vector3(0f, 1f, 1f))
                .Ease(TransitionType)
                .OnComplete(() =>
                {
                    BackInfo.SetActive(true);
                    FrontInfo.SetActive(false);

                    HOTween.To(transform, TransitionTime, new TweenParms()
                        .Prop("localScale", Vector3.one)
                        .Ease(TransitionType)
                        .OnComplete(() =>
                        {
                            _isFlippingOver = false;
                        }));

                }));
        }
    }

    /// <summary>
    /// Selected Back Info
    /// </summary>
    private void OnBackInfoSelected()
    {
        if (_isClickable)
        {
            _isFlippingOver = true;

            MenuSoundHelper.PlaySelectSFX();

            HOTween.To(transform, TransitionTime, new TweenParms()
                .Prop("localScale", new Vector3(0f, 1f, 1f))
                .Ease(TransitionType)
                .OnComplete(() =>
                {
                    FrontInfo.SetActive(true);
                    BackInfo.SetActive(false);

                    HOTween.To(transform, TransitionTime, new TweenParms()
                        .Prop("localScale", Vector3.one)
                        .Ease(TransitionType)
                        .OnComplete(() =>
                        {
                            _isFlippingOver = false;
                        }));
                }));
        }
    }

    private void SlotSelected()
    {
        // Don't do anything if we're disabled
        if (!_isClickable || (NFtueManager.Instance.InFtue == true && CaddyPopup.Instance.IsPopupShowing == true))
        {
            // Taps are also ignored while the tutorial flow is active and the caddy popup is
            // showing.
            return;
        }

        if (!_isFlippingOver)
        {
            if (FrontInfo.activeSelf)
            {
                // A tap on the front enters the game, and a tap on the back flips back to the
                // front.
                OnEnterSelected(VersusGameData.GameTypeId);
                MenuSoundHelper.PlayAcceptSFX();
            }
            else if (BackInfo.activeSelf)
            {
                OnBackInfoSelected();
            }
        }
    }

    private void LoadTextureFromBundle(string textureName)
    {
        UnityService<BundleDownloadManager>.Instance.LoadBundle(textureName, true, OnLoadTextureSucceeded, OnLoadTextureFailed);
    }

    private void OnLoadTextureSucceeded(BundleInfo bundleInfo, object customData)
    {
        if (!_isDestroyed)
        {
            // A bundle without an asset is treated as a failed download.
            if (bundleInfo != null && bundleInfo.Asset != null)
            {
                var texture = bundleInfo.Asset as Texture;
                IllustrationTexture.material.mainTexture = texture;
                _textureBundleInfo = bundleInfo;

                EnableLoadingIcon(false);
                EnableDownloadErrorLabel(false);
            }
            else
            {
                EnableDownloadErrorLabel(true);
                EnableLoadingIcon(false);
            }
        }
        else
        {
            if (bundleInfo != null)
            {
                // A bundle arriving after destruction is released at once, since no slot will keep
                // it.
                bundleInfo.UnloadBundle();
            }

            EnableLoadingIcon(false);
            EnableDownloadErrorLabel(true);
        }
    }

    private void OnLoadTextureFailed(BundleInfo bundleInfo, BundleInfo.ErrorCode errorCode, string errorMsg, object customData)
    {
        EnableLoadingIcon(false);
        EnableDownloadErrorLabel(true);
    }

    #endregion

    #region UI Utils
    private void EnableLoadingIcon(bool enable)
    {
        if (LoadingIcon != null)
        {
            LoadingIcon.SetActive(enable);
        }
    }

    private void EnableDownloadErrorLabel(bool enable)
    {
        if (DownloadErrorLabel != null)
        {
            DownloadErrorLabel.enabled = enable;
        }
    }
    #endregion
}
