/*
 * A click tries AppURL, then falls back to WebURL after one second unless the application lost
 * focus meanwhile. An empty AppURL sends the click straight to WebURL.
 */
using System.Collections;
using UnityEngine;

public class SocialMediaButtonEP2 : MonoBehaviour {
	public string AppURL;
	public string WebURL;

	private bool m_appOpened;

	private void OnClick()
	{
		if (AppURL != null && AppURL.Length > 0)
		{
			m_appOpened = false;
			Application.OpenURL(AppURL);
			StartCoroutine(OpenWebURL());
		}
		else if (WebURL != null && WebURL.Length > 0){
				Application.OpenURL(WebURL);
		}
	}

	private void OnApplicationFocus(bool focus)
	{
		if (!focus)
		{
			// Losing focus sets this flag, which the delayed check reads to skip opening WebURL.
			m_appOpened = true;
		}
	}

	private IEnumerator OpenWebURL()
	{
		yield return new WaitForSeconds(1f);
		if (!m_appOpened && WebURL != null && WebURL.Length > 0) // if the app did not open within 1 sec
		{
			Application.OpenURL(WebURL);
		}
	}


}
