using System;

/// <summary>
/// The application's version ("x.y.z") from the build settings.
/// </summary>
public static class BundleVersionBindings
{
    public static string GetVersion()
    {
        throw new NotImplementedException();
    }
}
