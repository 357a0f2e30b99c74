using System;

/// <summary>
/// Where the localized strings of episode 1 live: one file per language,
/// Resources/&lt;ResourceFolder&gt;/&lt;Language&gt;.txt, with "key=value" lines and "#" comments.
/// Keys missing in a language come from the fallback language.
/// </summary>
[Serializable]
public class LocaConfig
{
	public string ResourceFolder = "Loca";

	public Languages FallbackLanguage = Languages.English;
}
