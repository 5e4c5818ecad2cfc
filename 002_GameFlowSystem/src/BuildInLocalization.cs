/*
 * Returns built-in text for an id in the current language, or the id itself when the config isn't
 * loaded or has no matching entry.
 */
using UnityEngine;

public class BuildInLocalization : ConfigPattern<BuildInLocalization, UnityBuildInLocalization>
{
	public BuildInLocalization ()
	{
	}
	public string Get(string id)
	{
		if (!IsLoaded()) return id;
		
		var text = Config.BuildInLocalizedTexts.Find(x => x.Id.Equals(id));
		if (text == null) return id;
		
		return text[Localization.instance.currentLanguage];
	}
}
