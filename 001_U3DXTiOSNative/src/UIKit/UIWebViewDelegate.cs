/*
 * Declares UIWebViewDelegate on top of _IosBaseDelegate; its only member, a static constructor,
 * reads _CoreInit._initialized, which makes _CoreInit initialize first.
 */
using U3DXT.iOS.Native.CoreFoundation;
using U3DXT.iOS.Native.CoreGraphics;
using U3DXT.iOS.Native.Internals;
using U3DXT.iOS.Native.QuartzCore;

namespace U3DXT.iOS.Native.UIKit
{
    /// <summary>
    /// The UIWebViewDelegate class. 
    /// </summary>
    public class UIWebViewDelegate
        : _IosBaseDelegate
    {
        static UIWebViewDelegate()
        {
            if (_CoreInit._initialized)
            {
            }
        }
    }
}
