/*
 * Switches a group of menu tabs: Execute shows this button's active look and its content object,
 * hides the listed objects, and tells every other button to show its inactive look.
 */
using UnityEngine;
using System.Collections.Generic;

public class MenuButton : ButtonAbstract
{
	//_________________________________________________ serializables

	[SerializeField]
	private GameObject _buttonActive = null;

	[SerializeField]
	private GameObject _buttonInactive = null;

	[SerializeField]
	private GameObject _objectToActivate = null;

	[SerializeField]
	private List<GameObject> _objectsToDeactivate = null;

	[SerializeField]
	private List<GameObject> _otherButtons = null;
	
	//_________________________________________________ methods

	public override void Execute()
	{
		if (_buttonInactive != null)
		{
			_buttonInactive.SetActive(false);
		}
		
		// The content object and the active look are shown only when both are assigned.
		if (_objectToActivate != null && _buttonActive != null)
		{
			_objectToActivate.SetActive(true);
			_buttonActive.SetActive(true);
		}
		
		foreach (GameObject obj in _objectsToDeactivate)
		{
			obj.SetActive(false);
		}
		
		foreach (GameObject button in _otherButtons)
		{
			// Every entry in _otherButtons must carry a MenuButton component.
			button.GetComponent<MenuButton>().SetInactive();
		}
	}
	

	public void SetInactive()
	{
		_buttonInactive.SetActive(true);
		_buttonActive.SetActive(false);
	}
	
}
