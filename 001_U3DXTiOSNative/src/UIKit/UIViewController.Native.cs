/*
 * Native lookup of a view controller's view by the controller's id.
 */
using System.Runtime.InteropServices;

namespace U3DXT.iOS.Native.UIKit
{
    public partial class UIViewController
    {
        [DllImport("__Internal")]
        private static extern string UP_UIViewController_get_view(string uuid);
    }
}
