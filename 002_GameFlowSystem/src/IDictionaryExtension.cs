using System.Collections;

public static class IDictionaryExtension
{
    /// <summary>
    /// The value under key as a string, or defaultValue when the key is absent or its value is not a string.
    /// </summary>
    public static string GetIDictionaryString(this IDictionary data, string key, string defaultValue)
    {
        if (!data.Contains(key))
            return defaultValue;

        string value = data[key] as string;
        return value ?? defaultValue;
    }
}
