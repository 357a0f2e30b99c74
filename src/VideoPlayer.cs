/*
 * Each time it is enabled, waits one frame and then either opens the configured name as a URL or
 * plays it as a full-screen handheld movie. Two seconds later it tells the chapter manager to
 * advance.
 */
using UnityEngine;
using System.Collections;

using Application = UnityEngine.Application;

public class VideoPlayer : MonoBehaviour {
	[SerializeField]
	private bool m_isYoutubeVideo;
	[SerializeField]
	private string m_videoName = "example.mp4";
	[SerializeField]
	private ChapterManager m_chapterManager;
		
	public void OnEnable() {
		StartCoroutine(StartVideo());
	}

	private IEnumerator StartVideo() {
		// Defers playback one frame after enabling.
		yield return null;

		if (m_isYoutubeVideo) {
			Application.OpenURL(m_videoName);
		} else {
			Handheld.PlayFullScreenMovie (m_videoName, Color.black, FullScreenMovieControlMode.CancelOnInput, FullScreenMovieScalingMode.AspectFit);
		}
						
		yield return new WaitForSeconds(2f);
		
		if (m_chapterManager != null) {
			m_chapterManager.InitializeNextElement(false);
		}
	}
}
