/*
 * Defines one target of the transport hack. A tap while its collider is on plays a sound, marks
 * the target pressed, disables it and reports to the manager. A pressed target stays off even when
 * the manager reactivates them all.
 */
using UnityEngine;

public class TransportHackButton : MonoBehaviour {
	[SerializeField] TransportHack m_hackManager;

	bool m_pressed = false;

	public void KillTransport()
	{
		// The collider doubles as the enabled flag, so taps after Deactivate are ignored.
		if(GetComponent<MeshCollider>().enabled)
		{
			DIContainer.AudioManager.PlaySound(AudioID.ep01_hacking_selectoslo, "TransportButtonHack");
			m_pressed = true;
			Deactivate();
			m_hackManager.CloseOneMore();
		}
	}

	public void Deactivate()
	{
		GetComponent<MeshCollider>().enabled = false;

		foreach (UIButtonPlayAnimationNGUI2 buttonComp in transform.GetComponents<UIButtonPlayAnimationNGUI2>())
		{
			buttonComp.enabled = false;
		}
	}


	public void Activate()
	{
		if(!m_pressed)
		{
			GetComponent<MeshCollider>().enabled = true;

			foreach (UIButtonPlayAnimationNGUI2 buttonComp in transform.GetComponents<UIButtonPlayAnimationNGUI2>())
			{
				buttonComp.enabled = true;
			}
		}

	}

}
