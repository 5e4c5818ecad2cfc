using System;
using UnityEngine;

/// <summary>
/// Plays the named sounds of the menus; Instance is null until one is in the scene.
/// </summary>
public class SoundController : MonoBehaviour
{
    public static SoundController Instance { get; private set; }

    private void Awake()
    {
        Instance = this;
    }

    public void StopSound(string soundName)
    {
        throw new NotImplementedException();
    }

    public void ResumeSound(string soundName, string groupName)
    {
        throw new NotImplementedException();
    }
}
