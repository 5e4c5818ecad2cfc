namespace U3DXT.iOS.Native.Internals
{
    /// <summary>
    /// Holds the native-callback trampoline type of a _CallbackEntry.
    /// </summary>
    public static class _CallbackCache
    {
        public delegate void HelperDelegate(string uuid, string json);
    }
}
