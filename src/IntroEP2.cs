/*
 * Starts loading the Netwars scene asynchronously, then plays the intro movie full screen. The
 * loader waits for VideoFinished, which is set once the movie call returns, before yielding on the
 * load operation.
 */
using UnityEngine;
using System.Collections;

public class IntroEP2 : MonoBehaviour 
{
	bool VideoFinished;

	void Start() 
	{
		VideoFinished = false;
		StartCoroutine(CoroutineLoadNetwars());
		StartCoroutine(CoroutinePlayMovie());
	}
	
	protected IEnumerator CoroutinePlayMovie()
	{
		Handheld.PlayFullScreenMovie("Netwars_Intro.mp4", Color.black, FullScreenMovieControlMode.Hidden, FullScreenMovieScalingMode.AspectFit);
		VideoFinished = true;

		yield return null;
	}
	
	protected IEnumerator CoroutineLoadNetwars()
	{
		AsyncOperation loadingOperation = Application.LoadLevelAsync("Netwars");

		while(!VideoFinished)
		{
			yield return null;
		}

		yield return loadingOperation;
	}

}
