/// <summary>
/// A hole's par; the value is the par itself.
/// </summary>
public enum ParType
{
    Par3 = 3,
    Par4 = 4,
    Par5 = 5
}
