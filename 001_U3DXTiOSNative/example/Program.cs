using System;
using U3DXT.iOS.Native.CoreFoundation;
using U3DXT.iOS.Native.Internals;
using U3DXT.iOS.Native.UIKit;

// Reads the app's root view controller, the device and a CoreFoundation value from the native side
// (on Linux, the stand-in in stubs/iOS; set IOS_DEVICE_MODEL and IOS_DEVICE_IDIOM to change the device).
public static class Program
{
    public static void Main()
    {
        UIViewController root = UIApplication.deviceRootViewController;
        Console.WriteLine("root view controller: " + root.Uuid + " (view " + root.view.Uuid + ")");

        UIDevice device = UIDevice.CurrentDevice();
        Console.WriteLine("device: " + device.model + ", idiom " + device.userInterfaceIdiom);

        // A CoreFoundation value the native side holds under the id "cfString-1".
        CFType value = _ObjectCache._Create(typeof(CFType), "cfString-1") as CFType;
        Console.WriteLine("CoreFoundation value: " + value);
    }
}
