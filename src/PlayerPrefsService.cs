using UnityEngine;

/// <summary>
/// The player's settings of episode 1, kept in the PlayerPrefs across runs.
/// </summary>
public class PlayerPrefsService
{
	private const string KEY_LANGUAGE = "EP1_Language";
	private const string KEY_SOUND_ENABLED = "EP1_SoundEnabled";

	/// <summary>
	/// The chosen language, English by default
	/// </summary>
	public Languages Language
	{
		get { return (Languages)PlayerPrefs.GetInt(KEY_LANGUAGE, (int)Languages.English); }
		set
		{
			PlayerPrefs.SetInt(KEY_LANGUAGE, (int)value);
			PlayerPrefs.Save();
		}
	}

	/// <summary>
	/// Sound on or off, on by default
	/// </summary>
	public bool SoundEnabled
	{
		get { return PlayerPrefs.GetInt(KEY_SOUND_ENABLED, 1) != 0; }
		set
		{
			PlayerPrefs.SetInt(KEY_SOUND_ENABLED, value ? 1 : 0);
			PlayerPrefs.Save();
		}
	}
}
