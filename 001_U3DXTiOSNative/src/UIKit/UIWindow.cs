using U3DXT.iOS.Native.Internals;
namespace U3DXT.iOS.Native.UIKit
{
    /// <summary>
    /// The UIWindow class.
    /// </summary>
    public partial class UIWindow
        : UIView
    {
        static UIWindow()
        {
            if (_CoreInit._initialized)
            {
            }
        }

        /// <summary>
        /// Returns the root view controller for the window.
        /// </summary>
        /// <value>The root view controller.</value>
        public virtual UIViewController rootViewController
        {
            get
            {
                // deviceRootViewController treats a null result here as no root controller and
                // keeps searching.
                string uuid = UP_UIWindow_get_rootViewController(Uuid);
                return _ObjectCache._Create(typeof(UIViewController), uuid) as UIViewController;
            }
        }
    }
}
