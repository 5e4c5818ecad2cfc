/*
 * Formats integers with comma thousands separators.
 */
using System.Globalization;

public static class IntExtension
{
    /// <summary>
    /// 12345 gives "12,345".
    /// </summary>
    public static string AddCommaBetweenThousand(this int value)
    {
        // Invariant culture keeps the commas whatever the device locale.
        return value.ToString("#,0", CultureInfo.InvariantCulture);
    }
}
