/*
 * Lets other code halt the legacy Animation playing on this camera object.
 */
using UnityEngine;

public class EuropaCamera : MonoBehaviour
{
	public EuropaSequence_ep3 EuroSequence;
	
	public void StopCamAnimation()
	{
		gameObject.animation.Stop(); 
	}
}
