using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The recording of one shot: ball, swipe, spin and power-up frames, with the shot's settings and
/// the app version that recorded it.
/// </summary>
[Serializable]
public class ShotReplay
{
    public enum Type
    {
        Drive,
        Putt
    }

    [Serializable]
    public class BallSpinFrameData
    {
        public float AngularVelocity;
        public WWWSerializable.Vector3 Axis;
        public BallMovementState MovementState;
    }

    public float DeltaTime;
    public Type ReplayType;
    public string appVersion;

    public float ShotForceRatio;
    public WWWSerializable.Vector3 ShotDirection;
    public WWWSerializable.Vector3 ShotTarget;
    public Golfer.AnimState animState;
    public CameraData InitialCamera;
    public string Emote;
    public List<BallSpinFrameData> SpinFrames = new List<BallSpinFrameData>();
    public List<PowerUpType> FXFrames = new List<PowerUpType>();

    public ShotReplay(float deltaTime, Type replayType)
    {
        DeltaTime = deltaTime;
        ReplayType = replayType;
        appVersion = BundleVersionBindings.GetVersion();
    }

    public void SetInitialCamera(Camera camera)
    {
        throw new NotImplementedException();
    }

    public void FindClubIndex()
    {
        throw new NotImplementedException();
    }

    public void SetEmoteForShot(string emote)
    {
        Emote = emote;
    }

    public void AddFrame(Ball ball)
    {
        throw new NotImplementedException();
    }

    public void AddFX(PowerUpType powerUp)
    {
        FXFrames.Add(powerUp);
    }

    public void ClearFX()
    {
        FXFrames.Clear();
    }

    public void AddAirSpinSwipe(Vector2 direction)
    {
        throw new NotImplementedException();
    }

    public void AddSpin(BallMovementState state, float angularVelocity, Vector3 axis)
    {
        BallSpinFrameData spin = new BallSpinFrameData();
        spin.MovementState = state;
        spin.AngularVelocity = angularVelocity;
        spin.Axis = new WWWSerializable.Vector3(axis);
        SpinFrames.Add(spin);
    }
}
