using UnityEngine;

/// <summary>
/// The dailies' config asset.
/// </summary>
public class DailySettings : ScriptableObject
{
}
