using U3DXT.iOS.Native.Foundation;

namespace U3DXT.iOS.Native.UIKit
{
    /// <summary>
    /// The UIResponder class.
    /// </summary>
    public class UIResponder
        : NSObject
    {
    }
}
