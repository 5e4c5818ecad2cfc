/// <summary>
/// A hole's par; the value is the par itself.
/// </summary>
public enum ParType
{
}
