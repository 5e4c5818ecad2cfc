using System;
using UnityEngine;

/// <summary>
/// Simulates one flight or bounce of the ball from its launch position and speed.
/// </summary>
public class GolfProjectile
{
    private bool _allSpinsEnabled = true;
    private Club _club;

    public Vector3 InitialPosition { get; private set; }

    public Vector3 Position { get; private set; }

    public bool ApexReached { get; private set; }

    public void EnableAllSpins(bool enable)
    {
        _allSpinsEnabled = enable;
    }

    public void SetGolfClub(Club club)
    {
        _club = club;
    }

    public void RetrieveGameInfo(Ball ball)
    {
        throw new NotImplementedException();
    }

    public void InitGolf(Vector3 initialPos, Vector3 targetPos, Vector3 launchSpeed, float startTime, Vector3 wind, float spinX, float spinY)
    {
        throw new NotImplementedException();
    }

    public void UpdateLocationAndVelocity(float deltaTime)
    {
        throw new NotImplementedException();
    }

    public float GetRotateAngularVelocity()
    {
        throw new NotImplementedException();
    }

    public Vector3 GetRotateAxis()
    {
        throw new NotImplementedException();
    }
}
