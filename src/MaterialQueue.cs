/*
 * On Awake, sets each material's render queue from the order entry at the same index.
 */
using UnityEngine;

public class MaterialQueue : MonoBehaviour {

	public Material[] materials;
	public int[] order;
	
	void Awake() {
		for(int i = 0; i < materials.Length; ++i) {
			materials[i].renderQueue = order[i];
		}
	}
}
