/*
 * Handles a one-shot turbine button. The first press of any button starts the looping audio,
 * because ShutDownBegan is read before ShutDownOneMore sets it. Each press then swaps the override
 * object for the shutdown object, reports to the manager and destroys the button.
 */
using UnityEngine;

public class TurbineHackButton : MonoBehaviour 
{
	[SerializeField] GameObject m_overrideObject;
	[SerializeField] GameObject m_shutdownObject;
	[SerializeField] TurbineHackManager m_hackManager;
	bool m_isPressed = false;

	public void ShutDown()
	{
		if(!m_isPressed)
		{
			if(!m_hackManager.ShutDownBegan)
			{
				DIContainer.AudioManager.LoopSound(AudioID.Ep01_P152_4, AudioID.Ep01_P152_1, 0f);
			}

			m_isPressed = true;
			m_overrideObject.SetActive(false);
			m_shutdownObject.SetActive(true);
			m_hackManager.ShutDownOneMore();
			GameObject.Destroy(gameObject);
		}
	}
}
