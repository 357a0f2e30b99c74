/*
 * Closes its popups on press: clears GameController's PopUpOpen flag, hides each listed popup, and
 * disables its own collider until ActivateCollider re-enables it.
 */
using System.Collections.Generic;
using UnityEngine;

public class PopupCloser : ButtonAbstract
{
	[SerializeField]
	private List<GameObject> m_popUps;
	[SerializeField]
	private BoxCollider m_collider;
	
	public override void Execute ()
	{
		if (GameController.Instance != null)
		{
			GameController.Instance.PopUpOpen = false;
		}

		foreach (GameObject popup in m_popUps)
		{
			popup.SetActive(false);
		}

		m_collider.enabled = false;
	}

	public void ActivateCollider()
	{
		m_collider.enabled = true;
	}

}
