/*
 * Checks how U3DXT's managed wrappers read native iOS state. It covers which root view controller
 * the application reports as windows change, the device model and idiom, how Core Foundation
 * values become managed ones, and Size equality, hashing and text. The __Internal entry points
 * below change the native windows between assertions and count shared-application lookups.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using U3DXT.iOS.Native.CoreFoundation;
using U3DXT.iOS.Native.Internals;
using U3DXT.iOS.Native.UIKit;
using U3DXT.Utils;
using Xunit;

namespace U3DXTTests
{
    // Runs against the native stand-in (stubs/iOS): windows "window-1" (key) and "window-2", whose root
    // view controllers are "viewController-1" and "viewController-2".
    public class U3DXTTests
    {
        /// <summary>
        /// Passing null clears the key window, which forces the lookup to scan the windows instead.
        /// </summary>
        [DllImport("__Internal")] private static extern void stub_set_key_window(string window);
        [DllImport("__Internal")] private static extern void stub_set_root_view_controller(string window, string controller);
        [DllImport("__Internal")] private static extern int stub_shared_application_calls();

        [Fact]
        public void RootViewControllerIsTheKeyWindowsElseTheFirstWindowWithOneElseNull()
        {
            Assert.Equal("viewController-1", UIApplication.deviceRootViewController.Uuid);

            stub_set_key_window(null);
            stub_set_root_view_controller("window-1", null);
            // With no key window and window-1 stripped of its controller, the first window that
            // still has one, window-2, is reported.
            Assert.Equal("viewController-2", UIApplication.deviceRootViewController.Uuid);

            stub_set_root_view_controller("window-2", null);
            Assert.Null(UIApplication.deviceRootViewController);
            // Three reads of deviceRootViewController are expected to reach the shared application
            // just once.
            Assert.Equal(1, stub_shared_application_calls());
        }

        [Fact]
        public void DeviceModelAndIdiomComeFromTheDevice()
        {
            UIDevice device = UIDevice.CurrentDevice();
            // The expected values fall back to "iPhone" and idiom 0 when the environment variables
            // are unset.
            Assert.Equal(Environment.GetEnvironmentVariable("IOS_DEVICE_MODEL") ?? "iPhone", device.model);
            Assert.Equal((UIUserInterfaceIdiom)int.Parse(Environment.GetEnvironmentVariable("IOS_DEVICE_IDIOM") ?? "0"), device.userInterfaceIdiom);
        }

        [Fact]
        public void CoreFoundationValueBecomesAManagedValue()
        {
            CFType dictionary = _ObjectCache._Create(typeof(CFType), "cfDictionary-1") as CFType;
            Dictionary<string, object> value = (Dictionary<string, object>)dictionary.ToObject();
            Assert.Equal("Links \"North\"", value["course"]);
            Assert.Equal(-3.5, value["wind"]);
            // Numbers come back as doubles and arrays as object arrays, so the expected array
            // holds 1.0, not 1.
            Assert.Equal(new object[] { 1.0, 2.0, 3.0 }, value["holes"]);
            Assert.Equal(false, value["night"]);
            Assert.Null(value["sponsor"]);
            // A dictionary's ToString gives null, while the string value on the next line yields
            // its text.
            Assert.Null(dictionary.ToString());
            Assert.Equal("Hole in one", (_ObjectCache._Create(typeof(CFType), "cfString-1") as CFType).ToString());
            // The JSON lacks its closing brace, so deserializing it throws FormatException.
            Assert.Throws<FormatException>(() => _Serializer._Deserialize("{\"par\":72"));
        }

        [Fact]
        public void SizeEqualityHashAndText()
        {
            // Two NaN widths compare equal, so Equals cannot rest on == between floats, where NaN
            // never equals NaN.
            Assert.True(new Size(float.NaN, 2).Equals(new Size(float.NaN, 2)));
            Assert.False(new Size(1, 2).Equals(new Size(2, 1)));
            Assert.Equal(new Size(float.NaN, 2).GetHashCode(), new Size(float.NaN, 2).GetHashCode());
            // Swapping width and height changes the hash, so the hash depends on which field holds
            // which value.
            Assert.NotEqual(new Size(1, 2).GetHashCode(), new Size(2, 1).GetHashCode());
            Assert.Equal("(width:1, height:2)", new Size(1, 2).ToString());
        }
    }
}
