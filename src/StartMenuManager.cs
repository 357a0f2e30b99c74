/*
 * Start screen. Awake hides the logo and the menu, and with a controller present Start registers
 * the screen with the scene manager, shows the logo, and after one second starts the current game
 * state. Without a controller nothing is shown, and m_menu stays hidden here.
 */
using UnityEngine;
using System.Collections;

public class StartMenuManager : MonoBehaviour
{
	//_________________________________________________ serializables

	[SerializeField]
	private GameObject m_logo = null;

	[SerializeField]
	private GameObject m_menu = null;

	//_________________________________________________ private

	private GameController m_controller = null;

	//_________________________________________________ methods


	private void Awake()
	{
		m_menu.SetActive(false);
		m_logo.SetActive(false);
	}

	private void Start()
	{
		m_controller = GameController.Instance;
		if (m_controller != null)
		{
			m_controller.SceneMngr.SceneEnqueue(this.gameObject, 0, false);
			StartCoroutine(Initialize());
		}
	}

	private IEnumerator Initialize()
	{
		m_logo.SetActive(true);
		yield return new WaitForSeconds(1f);
		m_controller.InitCurrentGamestate();
	}
}
