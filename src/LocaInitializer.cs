using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Loads the strings of a language for LocaHelper: the fallback language's file first, then the
/// language's own file over it when there is one.
/// </summary>
public static class LocaInitializer
{
	/// <summary>
	/// Loads the saved language (English by default)
	/// </summary>
	public static void InitDefaultLoca()
	{
		InitLoca(DIContainer.PlayerPrefs.Language);
	}

	public static void InitLoca(Languages language)
	{
		LocaConfig config = GameController.Instance != null ? GameController.Instance.LocaCnfg : new LocaConfig();
		Dictionary<string, string> table = new Dictionary<string, string>();
		ReadFile(config, config.FallbackLanguage, table);
		if (language != config.FallbackLanguage)
		{
			ReadFile(config, language, table);
		}
		ChBgLib.Text.LocaHelper.SetStrings(table);
	}

	private static void ReadFile(LocaConfig config, Languages language, Dictionary<string, string> table)
	{
		TextAsset file = Resources.Load(config.ResourceFolder + "/" + language) as TextAsset;
		if (file == null)
		{
			Debug.Log("Loca file " + config.ResourceFolder + "/" + language + " not found.");
			return;
		}
		foreach (string rawLine in file.text.Split('\n'))
		{
			string line = rawLine.Trim();
			int separator = line.IndexOf('=');
			if (line.StartsWith("#") || separator <= 0)
			{
				continue;
			}
			table[line.Substring(0, separator).Trim()] = line.Substring(separator + 1).Trim().Replace("\\n", "\n");
		}
	}
}
