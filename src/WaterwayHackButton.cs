/*
 * A button that acts only while its collider is enabled. When pressed it marks itself as pressed,
 * swaps its interactive object for its body and reports to WaterwayHack, and once pressed it can
 * never be re-enabled.
 */
using UnityEngine;

public class WaterwayHackButton : MonoBehaviour {
	[SerializeField]
	private WaterwayHack m_hackManager;
	[SerializeField]
	private GameObject m_interactive;
	[SerializeField]
	private GameObject m_body;
	private bool m_pressed;

	public void KillWater() {
		// The enabled collider guards against counting the same press twice.
		if (GetComponent<BoxCollider>().enabled) {
			m_pressed = true;
			m_body.SetActive(true);
			m_interactive.SetActive(false);
			Deactivate();
			m_hackManager.CloseOneMore();
			DIContainer.AudioManager.PlaySound(AudioID.ep01_hacking_selectwater, "WaterwayHackButton");
		}
		
	}

	public void Deactivate() {
		GetComponent<BoxCollider>().enabled = false;
	}

	public void Activate() {
		if (!m_pressed) {
			GetComponent<BoxCollider>().enabled = true;
		}
	}
}
