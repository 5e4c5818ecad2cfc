using U3DXT.iOS.Native.Internals;

namespace U3DXT.iOS.Native.Foundation
{
    /// <summary>
    /// The NSObject class, root of the Foundation and UIKit wrappers.
    /// </summary>
    public class NSObject
        : _IosBaseClass
    {
    }
}
