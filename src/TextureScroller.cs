/*
 * Scrolls the material's main texture sideways at speedFactor per second, on top of the offset the
 * material started with.
 */
using UnityEngine;

public class TextureScroller : MonoBehaviour {
	private float offset;
	private Vector2 preserveOffset;
	public float speedFactor = 0.1f;
    	
    void Start ()
	{
		preserveOffset = renderer.material.GetTextureOffset("_MainTex");	
	}
    
	void Update ()
	{
		// The offset wraps by subtracting 1 and stays within 0..1. For example, 0.98 plus 0.05
		// becomes 0.03.
		if(offset + Time.deltaTime * speedFactor > 1)
		{
			offset = offset + Time.deltaTime * speedFactor - 1;
		}
		else
		{
			offset += Time.deltaTime * speedFactor;	
		}
		Vector2 temp = preserveOffset;
		temp.x += offset;
	   	renderer.material.SetTextureOffset("_MainTex", temp); 
	}
}
