/*
 * Drives the main menu page. Awake registers the page with the scene manager and applies the saved
 * sound setting, Start opens the tab given by the controller's menu state, and the remaining
 * methods switch sound, return to the game, and run the save-reset popup.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class MenuContent : MonoBehaviour
{
	//_________________________________________________ serializables

	[SerializeField]
	private List<GameObject> m_soundButtons;

	[SerializeField]
	private List<MenuButton> m_menuButtons;

	[SerializeField]
	private GameObject m_resetPopup;

	private GameController m_controller = null;

	//_________________________________________________ methods

	public void Awake()
	{
		m_controller = GameController.Instance;
		if (m_controller != null)
		{
			// Registration happens only when a GameController exists.
			m_controller.SceneMngr.SceneEnqueue(this.gameObject, 0, false);
		}

		if (DIContainer.PlayerPrefs.SoundEnabled)
		{
			// Enabling the sound here also plays the tap sound and starts the menu theme when the
			// menu opens.
			EnableSound();
		}
		else
		{
			DisableSound();
		}
		
	}

	public void Start()
	{
		if (m_controller != null)
		{
			// The menu state's numeric value indexes m_menuButtons, so the list must follow that
			// enum's order.
			m_menuButtons[(int)m_controller.m_menuState].Execute();
		}
	}

	public void ReturnToGamestate()
	{
		DIContainer.AudioManager.PlaySound(AudioID.nw_ui_tapselect, "MenuContent");
		if (m_controller != null)
		{
			m_controller.InitCurrentGamestate();
		}
	}

	public void EnableSound()
	{
		DIContainer.PlayerPrefs.SoundEnabled = true;

		// m_soundButtons needs four entries: 0 and 1 are shown while sound is on, and 2 and 3
		// while it is off.
		for(int i = 0; i < 2; i++)
		{
			m_soundButtons[i].SetActive(true);
		}
		for(int i = 2; i < 4; i++)
		{
			m_soundButtons[i].SetActive(false);
		}

		DIContainer.AudioManager.PlaySound(AudioID.nw_ui_tapselect, "MenuContent");
		DIContainer.AudioManager.PlayTheme(AudioID.Ep01_Menu, 0f, 0f, true, false, false, "MenuContent");
	}

	public void DisableSound()
	{
		DIContainer.AudioManager.StopLoopedSounds();
		DIContainer.AudioManager.StopTheme();
		DIContainer.AudioManager.StopSounds();
		DIContainer.PlayerPrefs.SoundEnabled = false;

		for(int i = 0; i < 2; i++)
		{
			m_soundButtons[i].SetActive(false);
		}
		for(int i = 2; i < 4; i++)
		{
			m_soundButtons[i].SetActive(true);
		}
	}

	public void ShowResetPopup()
	{
		m_resetPopup.SetActive(true);
		m_resetPopup.GetComponent<Animation>().Play("Enter");
	}

	public void CancelReset()
	{
		StartCoroutine(CloseResetPopup());
	}

	public void AcceptReset()
	{
        // Removes only the savegame key and then loads the Root scene.
        PlayerPrefs.DeleteKey("savegame");
		PlayerPrefs.Save();
		Application.LoadLevel("Root");
		StartCoroutine(CloseResetPopup());
	}

	private IEnumerator CloseResetPopup()
	{
		m_resetPopup.GetComponent<Animation>().Play("Leave");
		// The popup is deactivated only after the Leave animation has finished playing.
		while (m_resetPopup.GetComponent<Animation>().isPlaying)
		{
			yield return null;
		}
		m_resetPopup.SetActive(false);
	}
}
