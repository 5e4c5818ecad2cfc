using System;

/// <summary>
/// The app's settings kept by the native side.
/// </summary>
public static class AppSettingsBinding
{
    public static string GetSupportId()
    {
        throw new NotImplementedException();
    }
}
