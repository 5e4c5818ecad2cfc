/*
 * Native functions behind UIDevice: one gets the current device, and the others read its model and
 * idiom by its id.
 */
using System.Runtime.InteropServices;

namespace U3DXT.iOS.Native.UIKit
{
    public partial class UIDevice
    {
        [DllImport("__Internal")]
        private static extern string UP_UIDevice_currentDevice();

        [DllImport("__Internal")]
        private static extern string UP_UIDevice_get_model(string uuid);

        [DllImport("__Internal")]
        private static extern int UP_UIDevice_get_userInterfaceIdiom(string uuid);
    }
}
