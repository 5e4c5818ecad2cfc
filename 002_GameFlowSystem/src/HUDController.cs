using System;
using UnityEngine;

/// <summary>
/// The in-game HUD: its buttons, indicators, shot feedback and camera fade.
/// </summary>
public class HUDController : ManagerSingleton<HUDController>
{
    public CameraFade CameraFade;

    /// <summary>
    /// One indicator per power-up, at the index of its value.
    /// </summary>
    public GameObject[] PowerUpIndicators = new GameObject[0];

    public void Show()
    {
        throw new NotImplementedException();
    }

    public void Hide()
    {
        throw new NotImplementedException();
    }

    public void PrepareForNextShot()
    {
        throw new NotImplementedException();
    }

    public void ShowTraveledDistance(bool show)
    {
        throw new NotImplementedException();
    }

    public void ShowCancelShotFeedback(bool show)
    {
        throw new NotImplementedException();
    }

    public void UpdateShotMarkerCursorAppearing()
    {
        throw new NotImplementedException();
    }

    public void ShowPowerUpButton(bool show)
    {
        throw new NotImplementedException();
    }

    public void ShowChipPuttButton(bool show)
    {
        throw new NotImplementedException();
    }

    public void ShowEmoteButton(bool show)
    {
        throw new NotImplementedException();
    }

    public void HideEmote()
    {
        throw new NotImplementedException();
    }

    public void ShowPauseButton(bool show)
    {
        throw new NotImplementedException();
    }

    public void ActivateSkipButton(bool activate)
    {
        throw new NotImplementedException();
    }

    public void ShowSkipButton(bool show)
    {
        throw new NotImplementedException();
    }

    public void ShowSkipAllButton(bool show)
    {
        throw new NotImplementedException();
    }

    /// <summary>
    /// Shows that power-up's indicator alone.
    /// </summary>
    public void ActivatePowerUpIndicator(PowerUpType powerUpType)
    {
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
        throw new NotImplementedException();
    }

    public void ShowPullBackIndicator(bool show)
    {
        throw new NotImplementedException();
    }

    public void ShowTapIndicator(bool show)
    {
        throw new NotImplementedException();
    }
}
