/*
 * Records one shot as it plays: one ball position per AddFrame call, air-spin swipes, spin changes
 * and power-up effects, beside the shot's direction, force, target, club and starting camera. A
 * spin entry points into the ball frames by their count when it is added. DeltaTime is how long
 * each ball frame lasts. ReplayDataUtils.CrunchData removes ball frames and lengthens DeltaTime,
 * and it moves each spin's Frame back to match.
 */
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
        /// <summary>
        /// The ball frame the spin starts at.
        /// </summary>
        public int Frame;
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
    public int ClubIndex;
    public List<WWWSerializable.Vector3> BallFrames = new List<WWWSerializable.Vector3>();
    public List<WWWSerializable.Vector3> SwipeFrames = new List<WWWSerializable.Vector3>();
    public List<BallSpinFrameData> SpinFrames = new List<BallSpinFrameData>();
    /// <summary>
    /// Power-ups in the order AddFX got them, with no frame index.
    /// </summary>
    public List<PowerUpType> FXFrames = new List<PowerUpType>();

    public ShotReplay(float deltaTime, Type replayType)
    {
        DeltaTime = deltaTime;
        ReplayType = replayType;
        appVersion = BundleVersionBindings.GetVersion();
    }

    /// <summary>
    /// Copies the world and the local pose, and sets Saved to mark the data as filled in.
    /// </summary>
    public void SetInitialCamera(Camera camera)
    {
        InitialCamera = new CameraData();
        InitialCamera.Saved = true;
        InitialCamera.Position = camera.transform.position;
        InitialCamera.Rotation = camera.transform.rotation;
        InitialCamera.LocalPosition = camera.transform.localPosition;
        InitialCamera.LocalRotation = camera.transform.localRotation;
        InitialCamera.LocalScale = camera.transform.localScale;
    }

    /// <summary>
    /// The player's clubs are the best level bought.
    /// </summary>
    public void FindClubIndex()
    {
        ClubIndex = UnityService<PersistentManager>.Instance.ProfilePlayerScore.GetClubsLevelBought();
    }

    public void SetEmoteForShot(string emote)
    {
        Emote = emote;
    }

    public void AddFrame(Ball ball)
    {
        BallFrames.Add(new WWWSerializable.Vector3(ball.RawPosition));
    }

    public void AddFX(PowerUpType powerUp)
    {
        FXFrames.Add(powerUp);
    }

    public void ClearFX()
    {
        FXFrames.Clear();
    }

    /// <summary>
    /// Swipes go in their own list and are not tied to a ball frame.
    /// </summary>
    public void AddAirSpinSwipe(Vector2 direction)
    {
        SwipeFrames.Add(new WWWSerializable.Vector3(direction));
    }

    public void AddSpin(BallMovementState state, float angularVelocity, Vector3 axis)
    {
        BallSpinFrameData spin = new BallSpinFrameData();
        spin.MovementState = state;
        spin.AngularVelocity = angularVelocity;
        spin.Axis = new WWWSerializable.Vector3(axis);
        // The count before the next AddFrame: after 10 frames, Frame is 10, the index of the frame
        // recorded next.
        spin.Frame = BallFrames.Count;
        SpinFrames.Add(spin);
    }
}
