using System;
using UnityEngine;

/// <summary>
/// The tap-timing aim widget of a putt.
/// </summary>
public class BallAimCtrl : ManagerSingleton<BallAimCtrl>
{
    public delegate void OnBallHitHandler(float power, Vector3 direction);

    public delegate void OnBallMissedHandler();

    public event OnBallHitHandler OnBallHitEvent;

    public event OnBallMissedHandler OnBallMissedEvent;

    public void Open()
    {
        throw new NotImplementedException();
    }

    public void Close()
    {
        throw new NotImplementedException();
    }

    public void SetRotateBall(bool rotate)
    {
        throw new NotImplementedException();
    }

    public void SetDisplayTapFeedback(bool display)
    {
        throw new NotImplementedException();
    }

    public void PauseForFtue()
    {
        throw new NotImplementedException();
    }
}
