/*
 * Counts closed water buttons, and each close disables every button's collider. On the sixth close
 * it hides the collider, removes the blocker's InteractionButton and advances the chapter.
 */
using UnityEngine;
using System.Collections.Generic;

public class WaterwayHack : MonoBehaviour {
	[SerializeField]
	private GameObject m_collider;
	[SerializeField]
	private List<WaterwayHackButton> m_hackButtons;
	[SerializeField]
	private GameObject m_blocker;
	[SerializeField]
	private ChapterManager m_chapterManager;

	private int m_closedCounter;

	public void CloseOneMore() {
		m_closedCounter ++;
		DeactivateEmAll();
		// The equality fires once, on the sixth close only.
		if (m_closedCounter == 6) {
			m_collider.SetActive(false);
			Destroy (m_blocker.GetComponent<InteractionButton>());
			m_chapterManager.InitializeNextElement(false);
		}
	}

	public void DeactivateEmAll() {
		foreach (WaterwayHackButton button in m_hackButtons) {
			button.Deactivate();
		}
	}

	/// <summary>
	/// Buttons already pressed stay disabled, because Activate skips them.
	/// </summary>
	public void ActivateEmAll() {
		foreach (WaterwayHackButton button in m_hackButtons) {
			button.Activate();
		}
	}
}
