namespace U3DXT.iOS.Native.Internals
{
    /// <summary>
    /// Constructor-selector type, listed in a wrapper's constructor signatures.
    /// </summary>
    public sealed class _NewHelper
    {
    }
}
