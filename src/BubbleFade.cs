/*
 * Replays the attached tween from its start every time the object is enabled.
 */
using UnityEngine;

public class BubbleFade: MonoBehaviour
{
	void OnEnable()
	{
		UITweener uiTweener = GetComponent< UITweener >();
		uiTweener.ResetToBeginning();
		uiTweener.PlayForward();
	}

}
