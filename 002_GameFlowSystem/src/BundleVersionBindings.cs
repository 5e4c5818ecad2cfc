/// <summary>
/// The application's version ("x.y.z") from the build settings.
/// </summary>
public static class BundleVersionBindings
{
    public static string GetVersion()
    {
        return typeof(BundleVersionBindings).Assembly.GetName().Version.ToString(3);
    }
}
