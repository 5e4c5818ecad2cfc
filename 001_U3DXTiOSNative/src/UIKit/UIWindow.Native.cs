/*
 * Native lookup of a window's root view controller by the window's id.
 */
using System.Runtime.InteropServices;

namespace U3DXT.iOS.Native.UIKit
{
    public partial class UIWindow
    {
        [DllImport("__Internal")]
        private static extern string UP_UIWindow_get_rootViewController(string uuid);
    }
}
