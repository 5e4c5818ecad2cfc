/// <summary>
/// Adds no members; its match id and match come from OVOMatchRequest.
/// </summary>
public class OVOSetPendingParticipantRequest : OVOMatchRequest<OVOSetPendingParticipantRequest>
{
}
