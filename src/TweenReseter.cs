/*
 * Each time the object is enabled, snaps every UITweener on it back to its start by playing it
 * once in reverse with zero duration. Each tween's duration and style are then restored.
 */
using UnityEngine;

public class TweenReseter : MonoBehaviour {
	
	void OnEnable () {
		UITweener[] tweens = gameObject.GetComponents<UITweener>();
		foreach(UITweener tw in tweens) 
		{
			float savedDuration = tw.duration;
			UITweener.Style savedStyle = tw.style;

			tw.style = UITweener.Style.Once;
			tw.duration = 0.0f;
			tw.PlayReverse();
			
			tw.duration = savedDuration;
			tw.style = savedStyle;
		}
	}
}
