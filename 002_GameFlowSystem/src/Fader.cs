using System;

/// <summary>
/// Full-screen fade between views.
/// </summary>
public static class Fader
{
    public static void FadeOut(float duration, Action onDone)
    {
        throw new NotImplementedException();
    }
}
