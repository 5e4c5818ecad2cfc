using UnityEngine;

/// <summary>
/// Resources shared by the menus: the fade colours of the context transitions.
/// </summary>
public static class COMMON_RES
{
    public static readonly Color WHITE = Color.white;
}
