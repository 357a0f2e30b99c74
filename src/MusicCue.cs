/*
 * Sends one configured command to the MusicManager singleton on Execute: play track TargetIndex,
 * fade it out, or fade out every other track and then play it. FadeSpeed and MaxVolume pass
 * through unchanged.
 */
using UnityEngine;

public class MusicCue : MonoBehaviour 
{
	public enum CueType
	{
		Play,
		Stop,
		StopAllAndPlay,
	}
	
	public CueType Type = CueType.Play;	
	public int TargetIndex = 0;
	public bool Loop = false;
	public float FadeSpeed = 0.3f;
	public float MaxVolume = 1f;
	
	public void Execute()
	{	
		if(Type == CueType.Play)
		{
			MusicManager.instance.PlayMusic(TargetIndex, Loop, FadeSpeed, MaxVolume);
		}
		else if(Type == CueType.Stop)
		{
			MusicManager.instance.StopMusic(TargetIndex, FadeSpeed);
		}
		else if(Type == CueType.StopAllAndPlay)
		{
			MusicManager.instance.StopAll(FadeSpeed, TargetIndex);
			MusicManager.instance.PlayMusic(TargetIndex, Loop, FadeSpeed, MaxVolume);
		}
	}
}
