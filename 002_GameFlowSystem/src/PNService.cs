using System;

/// <summary>
/// Push notifications: registration with the platform and the device token it returns.
/// </summary>
public class PNService : UnityService<PNService>
{
    public event Action<byte[]> OnDeviceTokenReceived = delegate { };

    private byte[] _token;

    public bool ShouldRegisterForNotifications { get; set; }

    public bool IsRegistered { get; private set; }

    public byte[] GetToken()
    {
        return _token;
    }

    public void Register()
    {
        throw new NotImplementedException();
    }
}
