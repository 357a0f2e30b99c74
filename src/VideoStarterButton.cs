/*
 * Activates the video object for one second and then deactivates it; presses during that second
 * are ignored.
 */
using UnityEngine;
using System.Collections;

public class VideoStarterButton : MonoBehaviour {
	
	[SerializeField]
	private GameObject m_videoObject;
	private bool m_videoStarted;


	public void StartVideo() {
		if (!m_videoStarted) {
			m_videoStarted = true;
			StartCoroutine(RunVideo());
		}
	}

	private IEnumerator RunVideo() {
		m_videoObject.SetActive(true);
		yield return new WaitForSeconds(1.0f);
		m_videoObject.SetActive(false);
		m_videoStarted = false;
	}
}
