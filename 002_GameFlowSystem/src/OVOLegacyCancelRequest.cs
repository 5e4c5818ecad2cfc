/// <summary>
/// Cancels a match made with the old match API.
/// </summary>
public class OVOLegacyCancelRequest : OVOCancelRequest
{
}
