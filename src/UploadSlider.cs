/*
 * Animates a progress bar on each enable: it shows 0.06, waits 0.5 seconds, then fills at
 * uploadSpeed per second. On reaching 1 it deactivates the object named File Transfer Up, if one
 * is found.
 */
using UnityEngine;

public class UploadSlider : MonoBehaviour {
	public UISlider slider;
	public float uploadSpeed;
	private bool finished = true;
	
	void OnEnable () {
		// finished starts true, so Update leaves the bar still during the 0.5 second wait.
		finished = true;
		slider.value = 0.06f;
		Invoke("StartUpload",0.5f);
	}
	
	void StartUpload()
	{
		finished = false;
	}
	
	void Update () {
		if(finished) return;
		slider.value += uploadSpeed * Time.deltaTime;
		
		if(slider.value >= 1.0f)
		{
			slider.value = 1.0f;
			OnFinished();
			finished = true;
		}
	}
	
	void OnFinished()
	{
		GameObject go = GameObject.Find("File Transfer Up");
		if(go != null){
			go.SetActive(false);	
		}
	}
}
