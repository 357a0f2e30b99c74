using UnityEngine;

/// <summary>
/// This class manages the language switching. It has tow parts: the inspector-related one
/// and the part communicating with the engine LocaHelper.
/// </summary>
public class LanguageSelector : MonoBehaviour
{
	//_________________________________________________ serializables

	/// <summary>
	/// NGUI Widget
	/// </summary>
	[SerializeField]
	private UIPopupListNGUI2 m_languageList = null;

	//_________________________________________________ private

	private GameController m_controller = null;

	private bool m_initializing = true;

	//_________________________________________________ methods

	public void Awake()
	{
		m_controller = GameController.Instance;

		// Initialize to local language before languages are changed ...
		if (m_languageList.items.Count > 0)
		{
			m_languageList.selection = m_languageList.items[(int)DIContainer.PlayerPrefs.Language];
		}
	}

	/// <summary>
	/// Callback gets called by NGUI Popuplist
	/// </summary>
	public void OnSelectionChange(string item)
	{
		// Avoid sound at language start
		if (!m_initializing)
		{
			DIContainer.AudioManager.PlaySound(AudioID.nw_ui_tapselect, "LanguageSelector");
		}

		Languages newlang = (Languages)m_languageList.items.IndexOf(m_languageList.selection);
		if (newlang != DIContainer.PlayerPrefs.Language)
		{
			LocaInitializer.InitLoca(newlang);

			if (m_controller != null)
			{
				m_controller.ChangeLanguage(newlang);
			}
		}

		m_initializing = false;
	}
}
