/*
 * Declares the native functions behind UIApplication, linked into the process ("__Internal"),
 * which pass native objects as strings.
 */
using System.Runtime.InteropServices;

namespace U3DXT.iOS.Native.UIKit
{
    public partial class UIApplication
    {
        // The shared application, fetched on the first read of deviceRootViewController.
        private static UIApplication _app;

        [DllImport("__Internal")]
        private static extern string UP_UIApplication_sharedApplication();

        /// <summary>
        /// Takes the application's native id, as do the windows call below.
        /// </summary>
        [DllImport("__Internal")]
        private static extern string UP_UIApplication_get_keyWindow(string uuid);

        [DllImport("__Internal")]
        private static extern string UP_UIApplication_get_windows(string uuid);
    }
}
