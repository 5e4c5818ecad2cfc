using U3DXT.iOS.Native.Foundation;
using U3DXT.iOS.Native.Internals;
using System;

namespace U3DXT.iOS.Native.UIKit
{
    /// <summary>
    /// The UIApplication class.
    /// </summary>
    public partial class UIApplication
        : UIResponder
    {
        static UIApplication()
        {
            if (_CoreInit._initialized)
            {
            }
        }

        /// <summary>
        /// Retrieves the device root view controller.
        /// </summary>
        /// <value>The device root view controller.</value>
        public static UIViewController deviceRootViewController
        {
            // Prefers the key window's root controller, then the first window in windows that has
            // one; returns null when none do.
            get
            {
                // The shared application is fetched once and reused on later reads.
                if (_app == null)
                {
                    _app = SharedApplication();
                }
                // keyWindow can be null, for example before any window has become key.
                UIWindow window = _app.keyWindow;
                UIViewController rootViewController = null;

                if (window != null)
                {
                    rootViewController = window.rootViewController;
                    if (rootViewController != null)
                    {
                        return rootViewController;
                    }
                }
                // Fallback for when there is no key window or it has no root controller.
                foreach (object o in _app.windows)
                {
                    rootViewController = (o as UIWindow).rootViewController;
                    if (rootViewController != null)
                    {
                        return rootViewController;
                    }
                }
                return null;
            }
        }

        /// <summary>
        /// Key window.
        /// </summary>
        /// <value>The key window.</value> 
        public virtual UIWindow keyWindow                                                                                       ///< @hideExtendedRemarks
        {
            get
            {
                string uuid = UP_UIApplication_get_keyWindow(Uuid);
                return _ObjectCache._Create(typeof(UIWindow), uuid) as UIWindow;
            }
        }

        /// <summary>
        /// Retrieves an array of windows associated with the application.
        /// </summary>
        /// <value>An array of windows for the application.</value>
        public virtual object[] windows                                                                                         /// @exception System.FormatException Occurs if the json string is in the incorrect format.
        {
            get
            {
                // Parsed from native JSON on every read; null if the result is not an array.
                return _Serializer._Deserialize(UP_UIApplication_get_windows(Uuid)) as object[];
            }
        }

        /// <summary>
        /// Returns the shared Application singleton.
        /// </summary>
        /// <returns>The Application object.</returns>
        public static UIApplication SharedApplication()
        {
            string uuid = UP_UIApplication_sharedApplication();
            // The native side returns an id string that _ObjectCache turns into a managed wrapper.
            return _ObjectCache._Create(typeof(UIApplication), uuid) as UIApplication;
        }
    }
}
