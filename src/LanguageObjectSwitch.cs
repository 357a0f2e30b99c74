using UnityEngine;

/// <summary>
/// This class activates the object corresponding to the currently chosen language.
/// If the language is changed during runtime, the objects are NOT updated.
/// </summary>
public class LanguageObjectSwitch : MonoBehaviour
{
	//_________________________________________________ serializables

	[SerializeField]
	private GameObject m_germanVersion = null;

	[SerializeField]
	private GameObject m_englishVersion = null;

	//_________________________________________________ private

	private GameController m_controller = null;

	//_________________________________________________ methods

	private void Awake()
	{
		m_controller = GameController.Instance;
	}

	private void OnEnable()
	{
		if (m_controller == null)
		{
			return;
		}
		if (DIContainer.PlayerPrefs.Language == Languages.German)
		{
			m_germanVersion.SetActive(true);
			m_englishVersion.SetActive(false);
		}
		else
		{
			m_germanVersion.SetActive(false);
			m_englishVersion.SetActive(true);
		}
	}
}
