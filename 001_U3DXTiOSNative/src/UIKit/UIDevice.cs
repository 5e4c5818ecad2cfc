/*
 * Reads the device model and interface idiom through UP_ calls keyed by this object's Uuid;
 * CurrentDevice fetches the shared device's uuid and turns it into a UIDevice via
 * _ObjectCache._Create.
 */
using U3DXT.iOS.Native.Foundation;
using U3DXT.iOS.Native.Internals;
namespace U3DXT.iOS.Native.UIKit
{
    public partial class UIDevice
        : NSObject
    {
        static UIDevice()
        {
            if (_CoreInit._initialized)
            {
            }
        }

        /// <summary>
        /// Retrieves the device model information.
        /// </summary>
        /// <value>The model.</value>
        public virtual string model
        {
            get
            {
                return UP_UIDevice_get_model(Uuid);
            }
        }

        public virtual UIUserInterfaceIdiom userInterfaceIdiom
        {
            get
            {
                // The raw value is cast directly, so 0 becomes Phone, 1 becomes Pad, and any other
                // number stays an unnamed enum value.
                return (UIUserInterfaceIdiom) UP_UIDevice_get_userInterfaceIdiom(Uuid);
            }
        }

        /// <summary>
        /// Retrieves the current (shared) device.
        /// </summary>
        /// <returns>The current.</returns>
        public static UIDevice CurrentDevice()
        {
            string uuid = UP_UIDevice_currentDevice();
            return _ObjectCache._Create(typeof(UIDevice), uuid) as UIDevice;
        }
    }
}
