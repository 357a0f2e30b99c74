/*
 * Opens the inspector-set URL in the platform browser on click.
 */
using UnityEngine;

public class SocialMediaButton : MonoBehaviour {

	public string URL;

	void OnClick (){
		Application.OpenURL(URL);
	}
}
