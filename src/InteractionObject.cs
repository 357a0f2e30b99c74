/*
 * Moves this object back to the world origin when ResetPosition is called.
 */
using UnityEngine;

public class InteractionObject : MonoBehaviour {

	public void ResetPosition()
	{
		transform.position = Vector3.zero;
	}
}
