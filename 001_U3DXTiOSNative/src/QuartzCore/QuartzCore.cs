// Declares the namespace that UIKit files import; none of its types is used yet.
namespace U3DXT.iOS.Native.QuartzCore
{
}
