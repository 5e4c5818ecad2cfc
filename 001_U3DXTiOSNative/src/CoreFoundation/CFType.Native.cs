using System;
using System.Runtime.InteropServices;

namespace U3DXT.iOS.Native.CoreFoundation
{
    public partial class CFType
    {
        // The constructor signatures of CFType, set by its type initializer.
        internal static Type[] s_constructorTypes;

        [DllImport("__Internal")]
        private static extern string UP_CFType_jsonSerialize(string uuid);
    }
}
