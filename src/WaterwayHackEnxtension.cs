/*
 * On every enable, switches its Animation component on and plays the Hack_Waterway_End clip.
 */
using UnityEngine;

public class WaterwayHackEnxtension : MonoBehaviour 
{
	[SerializeField] private Animation m_extensionAnim;

	public void OnEnable()
	{
		m_extensionAnim.enabled = true;
		m_extensionAnim.Play("Hack_Waterway_End");
	}
	
}
