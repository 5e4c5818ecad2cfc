// Stand-in for the NGUI 2.x plug-in: Localization (instance API), reading "key = value" lines from
// Resources/Localization/<language>.
using System;
using System.Collections.Generic;
using UnityEngine;

public class Localization
{
    private static Localization s_instance;
    private readonly Dictionary<string, string> _values = new Dictionary<string, string>();
    private string _language;

    public static Localization instance
    {
        get { return s_instance ?? (s_instance = new Localization()); }
    }

    public string currentLanguage
    {
        get
        {
            if (_language == null)
                currentLanguage = "English";
            return _language;
        }
        // The language is not saved to PlayerPrefs here, unlike NGUI, which keeps it between runs.
        set
        {
            _language = value;
            _values.Clear();
            TextAsset asset = Resources.Load("Localization/" + value, typeof(TextAsset)) as TextAsset;
            if (asset == null)
                return;
            foreach (string raw in asset.text.Split('\n'))
            {
                string line = raw.Trim();
                int eq = line.IndexOf('=');
                if (eq <= 0 || line.StartsWith("//", StringComparison.Ordinal))
                    continue;
                _values[line.Substring(0, eq).Trim()] = line.Substring(eq + 1).Trim().Replace("\\n", "\n");
            }
        }
    }

    public string Get(string key)
    {
        if (_language == null)
            currentLanguage = "English";
        string value;
        return _values.TryGetValue(key, out value) ? value : key;
    }
}
