/// <summary>
/// Adds no members; the match id and match come from OVOMatchRequest.
/// </summary>
public class OVOJoinRequest : OVOMatchRequest<OVOJoinRequest>
{
}
