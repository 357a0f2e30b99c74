/*
 * Calls Reposition on MenuTable 0.02 seconds after UpdateTable is called, rather than at once.
 */
using UnityEngine;

public class UpdateMenuTable : MonoBehaviour {
	public UITable MenuTable;

	
	public void UpdateTable () {

		Invoke("Reposition", 0.02f);
	}
	
	private void Reposition()
	{
		MenuTable.Reposition();
	}
}
