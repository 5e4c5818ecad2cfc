using U3DXT.iOS.Native.Internals;
using System;
namespace U3DXT.iOS.Native.CoreFoundation
{
    /// <summary>
    /// The CFType class. 
    /// </summary>
    public partial class CFType
        : _IosBaseClass
    {
        static CFType()
        {
            // Set once, before CFType is first used, from its type initializer.
            s_constructorTypes = new Type[] { typeof(_NewHelper) };
        }

        /// <summary>
        /// Returns a <see cref="System.String"/> that represents the current <see cref="U3DXT.iOS.Native.CoreFoundation.CFType"/>.
        /// </summary>
        /// <returns>A <see cref="System.String"/> that represents the current
        /// <see cref="U3DXT.iOS.Native.CoreFoundation.CFType"/>.</returns>
        public override string ToString()
        {
            // Yields null when the deserialized value is not a string, such as a number or
            // dictionary.
            return ToObject() as string;
        }

        /// <summary>
        /// Converts the current <see cref="U3DXT.iOS.Native.CoreFoundation.CFType"/> to an object.
        /// </summary>
        /// <returns>The object.</returns>
        public object ToObject()                                                                                                    /// @exception System.FormatException Occurs if the json string is in the incorrect format.
        {
            // Every call crosses to native code and parses fresh JSON; keep the result if it is
            // needed repeatedly.
            string json = UP_CFType_jsonSerialize(_uuid);
            return _Serializer._Deserialize(json);
        }
    }
}
