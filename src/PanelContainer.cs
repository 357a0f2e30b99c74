/*
 * Slides a UI container in and out with its UITweener. Hide plays the tween forward and re-enables
 * the 3D panel camera, and Show plays it in reverse.
 */
using UnityEngine;

public class PanelContainer : MonoBehaviour {
	
	private UITweener tweener;
	
	// Use this for initialization
	private void Awake () 
	{
		tweener = gameObject.GetComponent<UITweener>();
	}
	
	public void Hide()
	{
		// The tweener is fetched again here in case Hide runs before Awake.
		if(tweener == null)
		{
			tweener = gameObject.GetComponent<UITweener>();
		}

		tweener.PlayForward();
		
		Panel3D.instance.UnfreezePanel();
	}
	
	public void Show()
	{
		if(tweener == null)
		{
			tweener = gameObject.GetComponent<UITweener>();
		}

		tweener.PlayReverse();
	}
	
}
