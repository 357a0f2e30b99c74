/*
 * Stores the panel index a thumbnail stands for; it has no behaviour.
 */
using UnityEngine;

public class PanelThumb : MonoBehaviour {
	
	public int TargetPanel;
	
}
