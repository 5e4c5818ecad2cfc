using System;
using UnityEngine;

/// <summary>
/// Push notifications: registration with the platform and the device token it returns.
/// </summary>
public class PNService : UnityService<PNService>
{
    public event Action<byte[]> OnDeviceTokenReceived = delegate { };

    private byte[] _token;
    private bool _registering;

    public bool ShouldRegisterForNotifications { get; set; }

    public bool IsRegistered { get; private set; }

    public byte[] GetToken()
    {
        return _token;
    }

    /// <summary>
    /// Asks the platform for a device token, if the player wants notifications; it arrives in a later Update.
    /// </summary>
    public void Register()
    {
        if (!ShouldRegisterForNotifications)
        {
            return;
        }

        NotificationServices.RegisterForRemoteNotificationTypes(RemoteNotificationType.Alert | RemoteNotificationType.Badge | RemoteNotificationType.Sound);
        _registering = true;
    }

    public override void Update()
    {
        if (!_registering)
        {
            return;
        }

        if (NotificationServices.deviceToken != null)
        {
            _registering = false;
            _token = NotificationServices.deviceToken;
            IsRegistered = true;
            OnDeviceTokenReceived(_token);
        }
        else if (!string.IsNullOrEmpty(NotificationServices.registrationError))
        {
            _registering = false;
            PNLogger.Out.Error(NotificationServices.registrationError);
        }
    }
}
