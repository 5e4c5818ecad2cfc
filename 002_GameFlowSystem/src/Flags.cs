/// <summary>
/// A set of up to 32 flags, one bit each.
/// </summary>
public class Flags
{
    private int _flagValue;

    public int FlagValue
    {
        get { return _flagValue; }
    }

    public void SetFlag(int index)
    {
        _flagValue |= 1 << index;
    }

    public void ClearFlag(int index)
    {
        _flagValue &= ~(1 << index);
    }

    public void ClearAllFlags()
    {
        _flagValue = 0;
    }

    public bool GetFlag(int index)
    {
        return (_flagValue & (1 << index)) != 0;
    }
}
