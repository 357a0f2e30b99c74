/*
 * One-shot start-menu button. Its first Execute with a controller present either starts the
 * current game state (Comic) or opens the chapter menu at index 0 (Menu). Any other target does
 * nothing but still uses up the click.
 */
using UnityEngine;

public class StartMenuButton : MonoBehaviour
{
	//_________________________________________________ serializables

	[SerializeField]
	private MainMenuPoints m_target;

	//_________________________________________________ private

	private bool m_executed = false;

	private GameController m_controller = null;

	//_________________________________________________ methods

	public void Awake()
	{
		m_controller = GameController.Instance;
	}

	public void Execute()
	{
		if (m_controller != null && !m_executed)
		{
			m_executed = true;
			switch (m_target)
			{
			case MainMenuPoints.Comic:
				m_controller.InitCurrentGamestate();
				break;
			case MainMenuPoints.Menu:
				m_controller.OpenMenu(DragObjectType.Chapter, 0);
				break;
			default:
				break;
			}
		}
	}

}
