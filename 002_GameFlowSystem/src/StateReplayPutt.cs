/// <summary>
/// A putt is played back as a drive is: from its recorded frames.
/// </summary>
public class StateReplayPutt : StateReplayDrive
{
}
