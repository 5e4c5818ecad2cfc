using System.Runtime.InteropServices;

namespace U3DXT.iOS.Native.Internals
{
    /// <summary>
    /// One-time native set-up, run by the type initializer the first time _initialized is read.
    /// </summary>
    public static class _CoreInit
    {
        public static bool _initialized;

        static _CoreInit()
        {
            UP_CoreInit();
            _initialized = true;
        }

        [DllImport("__Internal")]
        private static extern void UP_CoreInit();
    }
}
