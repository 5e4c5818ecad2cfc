/*
 * Drives the in-game HUD by switching its referenced GameObjects on and off. Show and Hide toggle
 * the Root that holds the buttons and indicators, and the other methods toggle single pieces.
 * PrepareForNextShot resets the shot view: it shows the HUD and hides the distance readout, the
 * cancel feedback and every power-up indicator. The shot marker cursor follows the
 * SimulationManager's putting state. The skip button can be greyed out through its UIImageButton
 * rather than hidden.
 */
using UnityEngine;

/// <summary>
/// The in-game HUD: its buttons, indicators, shot feedback and camera fade.
/// </summary>
public class HUDController : ManagerSingleton<HUDController>
{
    public CameraFade CameraFade;

    /// <summary>
    /// The HUD's buttons and indicators, shown and hidden whole.
    /// </summary>
    public GameObject Root;

    public GameObject PowerUpButton;
    public GameObject ChipPuttButton;
    public GameObject EmoteButton;
    public GameObject PauseButton;
    public GameObject SkipButton;
    public GameObject SkipAllButton;
    public GameObject TraveledDistance;
    public GameObject CancelShotFeedback;
    public GameObject ShotMarkerCursor;
    public GameObject PullBackIndicator;
    public GameObject TapIndicator;
    public GameObject FtueInputBlocker;

    /// <summary>
    /// One indicator per power-up, at the index of its value.
    /// </summary>
    public GameObject[] PowerUpIndicators = new GameObject[0];

    public void Show()
    {
        Root.SetActive(true);
    }

    public void Hide()
    {
        Root.SetActive(false);
    }

    public void PrepareForNextShot()
    {
        Show();
        ShowTraveledDistance(false);
        ShowCancelShotFeedback(false);
        DeactivateAllPowerUpsIndicators();
    }

    public void ShowTraveledDistance(bool show)
    {
        TraveledDistance.SetActive(show);
    }

    public void ShowCancelShotFeedback(bool show)
    {
        CancelShotFeedback.SetActive(show);
    }

    public void UpdateShotMarkerCursorAppearing()
    {
        // The cursor is hidden while putting and shown for every other shot, so call this again
        // whenever the putting state changes.
        ShotMarkerCursor.SetActive(!ManagerSingleton<SimulationManager>.Instance.IsPutting());
    }

    public void ShowPowerUpButton(bool show)
    {
        PowerUpButton.SetActive(show);
    }

    public void ShowChipPuttButton(bool show)
    {
        ChipPuttButton.SetActive(show);
    }

    public void ShowEmoteButton(bool show)
    {
        EmoteButton.SetActive(show);
    }

    public void HideEmote()
    {
        // The emotes menu may be absent from the scene; hiding is then skipped.
        if (ManagerSingleton<EmotesMenu>.Instance != null)
        {
            ManagerSingleton<EmotesMenu>.Instance.HideCurrentEmote();
        }
    }

    public void ShowPauseButton(bool show)
    {
        PauseButton.SetActive(show);
    }

    public void ActivateSkipButton(bool activate)
    {
        // Turns off the button's input and look while it stays visible, unlike ShowSkipButton,
        // which hides it.
        SkipButton.GetComponent<UIImageButton>().isEnabled = activate;
    }

    public void ShowSkipButton(bool show)
    {
        SkipButton.SetActive(show);
    }

    public void ShowSkipAllButton(bool show)
    {
        SkipAllButton.SetActive(show);
    }

    /// <summary>
    /// Shows that power-up's indicator alone.
    /// </summary>
    public void ActivatePowerUpIndicator(PowerUpType powerUpType)
    {
        // Indicators are matched to the power-up's integer value by index; a value with no slot
        // turns every indicator off.
        for (int i = 0; i < PowerUpIndicators.Length; i++)
        {
            PowerUpIndicators[i].SetActive(i == (int)powerUpType);
        }
    }

    public void DeactivateAllPowerUpsIndicators()
    {
        foreach (GameObject indicator in PowerUpIndicators)
        {
            indicator.SetActive(false);
        }
    }

    public void SetFtueInputBlocker(bool block)
    {
        FtueInputBlocker.SetActive(block);
    }

    public void ShowPullBackIndicator(bool show)
    {
        PullBackIndicator.SetActive(show);
    }

    public void ShowTapIndicator(bool show)
    {
        TapIndicator.SetActive(show);
    }
}
