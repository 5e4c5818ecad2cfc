/// <summary>
/// A "major.minor.patch" version; an empty or unreadable part counts as 0, so an empty version is
/// lower than any other.
/// </summary>
public class VersionControl
{
    public enum VersionIndex
    {
        Major,
        Minor,
        Patch,
    }

    private int[] _parts;

    public VersionControl(string version)
    {
        _parts = Parse(version);
    }

    /// <summary>
    /// True when this version is lower than other, comparing the parts down to index.
    /// </summary>
    public bool IsLower(string other, VersionIndex index)
    {
        int[] otherParts = Parse(other);
        for (int i = 0; i <= (int)index; i++)
        {
            if (_parts[i] != otherParts[i])
                return _parts[i] < otherParts[i];
        }
        return false;
    }

    private static int[] Parse(string version)
    {
        int[] parts = new int[3];
        if (string.IsNullOrEmpty(version))
            return parts;

        string[] items = version.Split('.');
        for (int i = 0; i < parts.Length && i < items.Length; i++)
        {
            int.TryParse(items[i].Trim(), out parts[i]);
        }
        return parts;
    }
}
