namespace U3DXT.iOS.Native.Internals
{
    /// <summary>
    /// Base of the managed delegate objects that native code calls back.
    /// </summary>
    public class _IosBaseDelegate
        : _IosBaseClass
    {
    }
}
