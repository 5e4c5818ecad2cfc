/// <summary>
/// Adds no members; the match id and match are inherited from OVOMatchRequest.
/// </summary>
public class OVOFinishRequest : OVOMatchRequest<OVOFinishRequest>
{
}
