/*
 * Activates a fact pop-up by index and replays its tween from the start. DeactivateMe hides any
 * given object.
 */
using UnityEngine;

public class DokuFactsToast : MonoBehaviour {

	public UITweener[] FactToasts;

	public void ShowToast( int factIndex )
	{
		FactToasts[ factIndex ].gameObject.SetActive( true );
		FactToasts[ factIndex ].ResetToBeginning();
		FactToasts[ factIndex ].PlayForward();
	}

	public void DeactivateMe( GameObject obj )
	{
		obj.SetActive( false );
	}
}
