/*
 * Lets PanelManager's static chapter unlock be called on this object.
 */
using UnityEngine;

public class BlackScreen : MonoBehaviour {

	public void UnlockChapter()
	{
		PanelManager.UnlockChapter();
	}
}
