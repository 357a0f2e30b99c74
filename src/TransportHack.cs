/*
 * Runs a tap minigame in which each TransportHackButton press calls CloseOneMore, which counts the
 * press and disables every button. The fourth press hides the blocking collider and advances the
 * chapter one second later. ActivateEmAll turns back on only the buttons not yet pressed.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class TransportHack : MonoBehaviour 
{
	[SerializeField] private GameObject m_collider;
	[SerializeField]
	List<TransportHackButton> m_hackButtons;
	int m_closedCounter = 0;

	[SerializeField]
	ChapterManager m_chapterManager;

	public void CloseOneMore()
	{
		m_closedCounter++;
		DeactivateEmAll();

		// Equality rather than greater-or-equal means only the fourth press continues the chapter.
		if(m_closedCounter == 4)
		{
			m_collider.SetActive(false);

			StartCoroutine(Continue());
		}
	}

	public IEnumerator Continue()
	{
		yield return new WaitForSeconds(1f);
		m_chapterManager.InitializeNextElement(false);
	}

	public void DeactivateEmAll()
	{
		foreach(TransportHackButton button in m_hackButtons)
		{
			button.Deactivate();
		}
	}

	public void ActivateEmAll()
	{
		foreach(TransportHackButton button in m_hackButtons)
		{
			button.Activate();
		}
	}
	
}
