/*
 * Plays the default clip of the attached Animation component when PlayAnim is called.
 */
using UnityEngine;

public class PlayAnimation : MonoBehaviour {
	
	public void PlayAnim () {
		animation.Play();
	}
	
}
