/*
 * Stops or replays menu sounds found by name in Sounds, scanning the whole array and acting on
 * every match. An empty array does nothing.
 */
using System;
using UnityEngine;

/// <summary>
/// Plays the named sounds of the menus; Instance is null until one is in the scene.
/// </summary>
public class SoundController : MonoBehaviour
{
    [Serializable]
    public class Sound
    {
        public string Name;
        public string Group;
        public AudioSource Source;
    }

    public static SoundController Instance { get; private set; }

    public Sound[] Sounds = new Sound[0];

    private void Awake()
    {
        // Each Awake overwrites Instance, so the last one woken wins.
        Instance = this;
    }

    public void StopSound(string soundName)
    {
        foreach (Sound sound in Sounds)
        {
            // Matching on name alone stops that name in every group.
            if (sound.Name == soundName)
            {
                sound.Source.Stop();
            }
        }
    }

    public void ResumeSound(string soundName, string groupName)
    {
        foreach (Sound sound in Sounds)
        {
            // Both the name and the group must match.
            if (sound.Name == soundName && sound.Group == groupName)
            {
                sound.Source.Play();
            }
        }
    }
}
