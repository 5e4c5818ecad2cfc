using U3DXT.iOS.Native.CoreGraphics;
using U3DXT.iOS.Native.Internals;

namespace U3DXT.iOS.Native.UIKit
{
    /// <summary>
    /// The UIViewController class.
    /// </summary>
    public partial class UIViewController
        : UIResponder
    {
        static UIViewController()
        {
            if (_CoreInit._initialized)
            {
            }
        }

        /// <summary>
        /// Retrieves the view for the view controller.
        /// </summary>
        /// <value>The view.</value>
        public virtual UIView view
        {
            get
            {
                // Each read asks native code for the view's id and wraps it through _ObjectCache.
                string uuid = UP_UIViewController_get_view(Uuid);
                return _ObjectCache._Create(typeof(UIView), uuid) as UIView;
            }
        }
    }
}
