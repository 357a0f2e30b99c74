/*
 * Opens the attached UILabel's text as a URL; without a label nothing happens.
 */
using UnityEngine;

public class LabelLink : MonoBehaviour {

	private string url;
	
	public void FollowLink()
	{
		UILabel mLabel = gameObject.GetComponent<UILabel>();	
		if (mLabel != null)
		{
			url = mLabel.text;
			Application.OpenURL(url);
		}
	}
}
