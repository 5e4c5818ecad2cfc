using System.Text;

/// <summary>
/// Turns a push device token into its hex string, two lowercase digits a byte.
/// </summary>
public class DeviceTokenConverter
{
    public string Convert(byte[] token)
    {
        StringBuilder builder = new StringBuilder(token.Length * 2);
        foreach (byte b in token)
        {
            builder.Append(b.ToString("x2"));
        }
        return builder.ToString();
    }
}
