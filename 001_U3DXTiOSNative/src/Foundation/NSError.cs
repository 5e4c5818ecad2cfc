/*
 * Declares NSError as an NSObject subclass; its static constructor just reads
 * _CoreInit._initialized.
 */
using U3DXT.iOS.Native.Internals;

namespace U3DXT.iOS.Native.Foundation
{
    /// <summary>
    /// The NSError class.
    /// </summary>
    public class NSError
        : NSObject
    {
        static NSError()
        {
            if (_CoreInit._initialized)
            {
            }
        }
    }
}
