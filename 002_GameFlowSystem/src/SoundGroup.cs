/// <summary>
/// A named group of sound clips in the sound bank.
/// </summary>
[System.Serializable]
public class SoundGroup
{
}
