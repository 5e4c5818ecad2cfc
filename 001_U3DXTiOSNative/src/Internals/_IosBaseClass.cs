namespace U3DXT.iOS.Native.Internals
{
    /// <summary>
    /// Base of every managed wrapper of a native object.
    /// </summary>
    public class _IosBaseClass
    {
        // The native object id, set by _ObjectCache when it creates the wrapper.
        internal string _uuid;

        /// <summary>
        /// The native object id: the same value as _uuid, under the name the wrappers read.
        /// </summary>
        public string Uuid
        {
            get { return _uuid; }
        }
    }
}
