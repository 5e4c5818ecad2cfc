/// <summary>
/// Adds no members; the match id and the match come from OVOMatchRequest.
/// </summary>
public class OVOCancelRequest : OVOMatchRequest<OVOCancelRequest>
{
}
