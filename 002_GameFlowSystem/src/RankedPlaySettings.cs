using UnityEngine;

/// <summary>
/// The ranked mode's config asset.
/// </summary>
public class RankedPlaySettings : ScriptableObject
{
}
