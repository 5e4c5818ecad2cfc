// Stand-in for the Unity 4 engine: NotificationServices (push registration). This device's push service
// answers a registration with the device token held by the PUSH_DEVICE_TOKEN setting (hex); when the
// setting is unset it has none and answers with a registration error.
using System;

namespace UnityEngine
{
    [Flags]
    public enum RemoteNotificationType
    {
        None = 0,
        Badge = 1,
        Sound = 2,
        Alert = 4
    }

    public static class NotificationServices
    {
        public static byte[] deviceToken { get; private set; }
        public static string registrationError { get; private set; }

        public static void RegisterForRemoteNotificationTypes(RemoteNotificationType notificationTypes)
        {
            string token = Environment.GetEnvironmentVariable("PUSH_DEVICE_TOKEN");
            deviceToken = string.IsNullOrEmpty(token) ? null : Convert.FromHexString(token);
            registrationError = deviceToken == null ? "No push service on this device." : null;
        }
    }
}
