/*
 * Sets the label's font size to SpanishSize when the language is exactly Spanish, else
 * DefaultSize.
 */
using UnityEngine;

public class LocalizationSize : MonoBehaviour {
	
	public int DefaultSize;
	public int SpanishSize;
	
	public void UpdateSize(string Language)
	{
		UILabel Label = GetComponent<UILabel>();
		if(Language == "Spanish"){
			Label.fontSize = SpanishSize;
		}else{
			Label.fontSize = DefaultSize;
		}
	}
}
