using UnityEngine;

public class SocialMediaButton2 : MonoBehaviour {
	public string AppURL;
	public string WebURL;

	private void OnClick()
	{
		if (AppURL != null && AppURL.Length > 0)
		{
			Application.OpenURL(AppURL);
			float timeBefore = Time.timeSinceLevelLoad;
			Application.OpenURL(AppURL);
			if (Time.timeSinceLevelLoad - timeBefore <= 1 && WebURL != null && WebURL.Length > 0) // if less than 1 sec since app opened
			{
				Application.OpenURL(WebURL);
			}
		}
		else if (WebURL != null && WebURL.Length > 0){
				Application.OpenURL(WebURL);
		}
	}
}
