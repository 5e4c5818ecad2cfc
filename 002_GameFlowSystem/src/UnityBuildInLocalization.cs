using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Asset listing the built-in texts, one text per language for each id.
/// </summary>
public class UnityBuildInLocalization : ScriptableObject
{
    [System.Serializable]
    public class LocalizedText
    {
        public string Id;
        public List<string> Languages = new List<string>();
        public List<string> Texts = new List<string>();

        public string this[string language]
        {
            get
            {
                int index = Languages.IndexOf(language);
                return index >= 0 ? Texts[index] : Id;
            }
        }
    }

    public List<LocalizedText> BuildInLocalizedTexts = new List<LocalizedText>();
}
