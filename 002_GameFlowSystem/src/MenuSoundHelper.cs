using System;

/// <summary>
/// The menus' sound effects.
/// </summary>
public static class MenuSoundHelper
{
    public static void PlaySelectSFX()
    {
        throw new NotImplementedException();
    }

    public static void PlayAcceptSFX()
    {
        throw new NotImplementedException();
    }

    public static void PlayMapSelectSFX()
    {
        throw new NotImplementedException();
    }

    public static void PlayCoinEffectSFX()
    {
        throw new NotImplementedException();
    }
}
