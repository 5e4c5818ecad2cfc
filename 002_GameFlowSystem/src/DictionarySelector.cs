using System.Collections;

/// <summary>
/// Follows a path of keys through nested dictionaries, e.g. ("data", "alert").
/// </summary>
public class DictionarySelector
{
    private string[] _path;

    public DictionarySelector(params string[] path)
    {
        _path = path;
    }

    /// <summary>
    /// The value at the end of the path, or null when a key is absent or a step is not a dictionary.
    /// </summary>
    public object Get(IDictionary data)
    {
        object current = data;
        foreach (string key in _path)
        {
            IDictionary dictionary = current as IDictionary;
            if (dictionary == null || !dictionary.Contains(key))
                return null;

            current = dictionary[key];
        }
        return current;
    }
}
