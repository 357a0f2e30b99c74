/*
 * Forwards one sound action to SFXManager.instance for the sound at TargetIndex;
 * PanelObject.PlayOneShot runs every cue on a panel. Type chooses the action. Loop applies to Play
 * and FadeIn, and FadeOutSpeed is passed to both fades.
 */
using UnityEngine;

public class SFXCue : MonoBehaviour 
{
	public enum CueType
	{
		Play,
		Stop,
		FadeOut,
		FadeIn,
		Skip
	}
		
	public CueType Type;
	public int TargetIndex;
	public bool Loop = false;
	public float FadeOutSpeed = 0.3f;
	
	public void Execute()
	{
		if(Type == CueType.Play)
		{
			SFXManager.instance.PlaySound(TargetIndex, Loop);
		}
		else if(Type == CueType.Stop)
		{
			SFXManager.instance.StopSound(TargetIndex);
		}
		else if(Type == CueType.FadeOut)
		{
			SFXManager.instance.FadeOut(TargetIndex, FadeOutSpeed);
		}
		else if(Type == CueType.FadeIn)
		{
			SFXManager.instance.FadeIn(TargetIndex, Loop, FadeOutSpeed);
		}
		else if(Type == CueType.Skip)
		{
			SFXManager.instance.SkipSound(TargetIndex);
		}
	}
}
