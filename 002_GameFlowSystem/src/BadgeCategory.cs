/// <summary>
/// Badge categories; None is first, so it is the enum's default value.
/// </summary>
public enum BadgeCategory
{
    None,
    OneVSOne,
    Ranked,
}
