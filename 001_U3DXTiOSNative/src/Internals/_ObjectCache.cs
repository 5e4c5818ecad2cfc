using System;
using System.Collections.Generic;

namespace U3DXT.iOS.Native.Internals
{
    /// <summary>
    /// One managed wrapper per native object id.
    /// </summary>
    public static class _ObjectCache
    {
        private static readonly Dictionary<string, _IosBaseClass> _objects = new Dictionary<string, _IosBaseClass>();

        /// <summary>
        /// Returns the wrapper of the given type for a native id, creating it on first use; null
        /// for a null or empty id, which native code gives for "no object".
        /// </summary>
        public static object _Create(Type type, string uuid)
        {
            if (string.IsNullOrEmpty(uuid))
            {
                return null;
            }
            lock (_objects)
            {
                _IosBaseClass obj;
                // A wrapper first made as a base type (UIView) is replaced when asked as a subclass (UIWindow).
                if (!_objects.TryGetValue(uuid, out obj) || !type.IsInstanceOfType(obj))
                {
                    obj = (_IosBaseClass)Activator.CreateInstance(type, true);
                    obj._uuid = uuid;
                    _objects[uuid] = obj;
                }
                return obj;
            }
        }
    }
}
