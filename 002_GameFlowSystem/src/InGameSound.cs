using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The hole's sounds: the ball landing and rolling by ground type, water, the cup, and the music at
/// the end of the hole. Each sound has its source; a landing is louder the faster it comes down.
/// </summary>
public class InGameSound : ManagerSingleton<InGameSound>
{
    [Serializable]
    public class GroundSounds
    {
        public TerrainManager.GroundType Type;
        public AudioClip Land;
        public AudioClip Rolling;
    }

    public List<GroundSounds> Grounds = new List<GroundSounds>();

    /// <summary>
    /// A landing this fast (m/s, vertical) or faster plays at full volume.
    /// </summary>
    public float LandVelocityMax = 20f;

    public AudioSource LandSource;
    public AudioSource RollingSource;
    public AudioSource WaterSource;
    public AudioSource SinkSource;
    public AudioSource MusicSource;

    public AudioClip EndingMusic;
    public AudioClip VictoryMusic;
    public AudioClip DefeatMusic;

    private GroundSounds GetGroundSounds(TerrainManager.GroundType groundType)
    {
        return Grounds.Find(sounds => sounds.Type == groundType);
    }

    /// <summary>
    /// Rolls on the ground the ball is on.
    /// </summary>
    public void PlayRollingSFX()
    {
        PlayRollingSFX(TerrainManager.Instance.CurrentGround.type);
    }

    /// <summary>
    /// A ground with no rolling sound leaves the rolling silent.
    /// </summary>
    public void PlayRollingSFX(TerrainManager.GroundType groundType)
    {
        GroundSounds sounds = GetGroundSounds(groundType);
        if (sounds == null || sounds.Rolling == null)
        {
            RollingSource.Stop();
            return;
        }
        RollingSource.clip = sounds.Rolling;
        RollingSource.loop = true;
        RollingSource.Play();
    }

    public void StopRollingSFX()
    {
        RollingSource.Stop();
    }

    public void PlayLandSFX(TerrainManager.GroundType groundType, float velocityY)
    {
        GroundSounds sounds = GetGroundSounds(groundType);
        if (sounds == null || sounds.Land == null)
        {
            return;
        }
        LandSource.clip = sounds.Land;
        LandSource.volume = Mathf.Clamp01(Mathf.Abs(velocityY) / LandVelocityMax);
        LandSource.Play();
    }

    public void PlayWaterSFX()
    {
        WaterSource.Play();
    }

    public void PlaySinkSFX()
    {
        SinkSource.Play();
    }

    public void PlayEndingMusic()
    {
        PlayMusic(EndingMusic);
    }

    public void PlayEndingMusic(bool isVictory)
    {
        PlayMusic(isVictory ? VictoryMusic : DefeatMusic);
    }

    private void PlayMusic(AudioClip music)
    {
        MusicSource.clip = music;
        MusicSource.Play();
    }
}
