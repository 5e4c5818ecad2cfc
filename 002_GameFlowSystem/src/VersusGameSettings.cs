using UnityEngine;

/// <summary>
/// The versus game types' config asset.
/// </summary>
public class VersusGameSettings : ScriptableObject
{
    public VersusGameData[] VersusGames;
}
