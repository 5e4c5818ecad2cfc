/*
 * Parses a member name into enum T, ignoring case; unknown names throw.
 */
using System;

public static class StringExtension
{
    public static T ToEnum<T>(this string value)
    {
        return (T)Enum.Parse(typeof(T), value, true);
    }
}
