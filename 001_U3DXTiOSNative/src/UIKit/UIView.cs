namespace U3DXT.iOS.Native.UIKit
{
    /// <summary>
    /// The UIView class.
    /// </summary>
    public class UIView
        : UIResponder
    {
    }
}
