/*
 * Device idiom values: Phone is 0 and Pad, implicitly, 1.
 */
namespace U3DXT.iOS.Native.UIKit
{
    public enum UIUserInterfaceIdiom
    {
        Phone = 0,
        Pad
    }
}
