/// <summary>
/// The menus' sound effects: each plays the sound of its name in the "Menu" group of the scene's
/// SoundController, when there is one.
/// </summary>
public static class MenuSoundHelper
{
    private const string kGroup = "Menu";

    public static void PlaySelectSFX()
    {
        Play("Select");
    }

    public static void PlayAcceptSFX()
    {
        Play("Accept");
    }

    public static void PlayMapSelectSFX()
    {
        Play("MapSelect");
    }

    public static void PlayCoinEffectSFX()
    {
        Play("CoinEffect");
    }

    private static void Play(string soundName)
    {
        if (SoundController.Instance != null)
        {
            SoundController.Instance.ResumeSound(soundName, kGroup);
        }
    }
}
