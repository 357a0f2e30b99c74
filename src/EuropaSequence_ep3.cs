/*
 * Drives one map sequence: each public GoTo method puts the camera clip EuroCam_animation and four
 * groups of UITweeners into the state for one step, so a step can also be entered directly. The
 * camera pose is set either by seeking the clip and playing it at AnimationSpeed, or by
 * SetAnimationTime, which seeks and freezes it. Tween groups are reset to their start, played
 * forward, or snapped to their end through a zero-duration play. Some steps restart the
 * Schwarzblende tween and delay the camera seek by 0.3 seconds by invoking a private or public
 * _delayed method.
 */
using UnityEngine;

public class EuropaSequence_ep3 : MonoBehaviour {

	public GameObject EuroCamera;
	public GameObject EuroMap;
	
	public UITweener Schwarzblende;
	public UITweener[] Circles;
	public UITweener[] Connections;
	public UITweener[] Cities;
	public UITweener[] RecConnections;
	
	public float AnimationSpeed = 0.7f;

	// Use this for initialization
	void Start () {
		// Sets the playback rate before any step runs. Steps that play the clip moving set it
		// again, because SetAnimationTime leaves the speed at 0.
		EuroCamera.animation["EuroCam_animation"].speed = AnimationSpeed;
	}
	
	void OnEnable()
	{
		EuroMap.layer =  11;
	}
	
	/// <summary>
	/// First step: the cities replay from their start, the other groups return to their start, and
	/// the camera runs from time 0.
	/// </summary>
	public void GoTo_16_01()
	{
		foreach(UITweener tw in Cities)
		{
			tw.ResetToBeginning();
			tw.PlayForward();
		}
		
		ResetTweens(Circles);
		ResetTweens(Connections);
		ResetTweens(RecConnections);
		
		EuroMap.SetActive(true);
		EuroCamera.animation["EuroCam_animation"].time = 0;
		EuroCamera.animation["EuroCam_animation"].speed = AnimationSpeed;
		EuroCamera.animation.Play();
	}
	
	public void GoTo_16_01b()
	{
		EuroMap.SetActive(true);
		// Holds the camera at 2 s while the circles animate. The cities are snapped to their end,
		// so entering here directly shows what GoTo_16_01 would have left.
		SetAnimationTime(2);
		
		foreach(UITweener tw in Circles)
		{
			tw.PlayForward();
		}
		ResetTweens(Connections);
		ResetTweens(RecConnections);
		SetTweensToEnd(Cities);	
	}


	public void GoTo_16_02()
	{
		EuroMap.SetActive(true);
		// Plays on from 2.01 s, just past the pose held by GoTo_16_01b. Only connections 5 and 2
		// animate in this step.
		EuroCamera.animation["EuroCam_animation"].time = 2.01f;
		EuroCamera.animation["EuroCam_animation"].speed = AnimationSpeed;
		EuroCamera.animation.Play();
		
		ResetTweens(Connections);
		ResetTweens(RecConnections);
		Connections[5].PlayForward();
		Connections[2].PlayForward();
		SetTweensToEnd(Circles);
		SetTweensToEnd(Cities);
	}
	
	public void GoTo_16_03()
	{
		EuroMap.SetActive(true);
		EuroCamera.animation["EuroCam_animation"].time = 3.51f;
		EuroCamera.animation["EuroCam_animation"].speed = AnimationSpeed;
		EuroCamera.animation.Play();

		// Connections 0, 1, 3 and 4 animate here. Connections 2 and 5 keep their current state,
		// because this step neither resets nor plays them.
		Connections[0].PlayForward();
		Connections[1].PlayForward();
		Connections[3].PlayForward();
		Connections[4].PlayForward();

		ResetTweens(RecConnections);
		SetTweensToEnd(Circles);
		SetTweensToEnd(Cities);
	}
	
	public void GoTo_16_03b()
	{
		EuroMap.SetActive(true);
		
		// Seeks to 5 s only when the clip has stopped, so a camera move started by GoTo_16_03 can
		// finish instead of jumping.
		if(!EuroCamera.animation.isPlaying)
			SetAnimationTime(5);

		SetTweenToEnd(Connections[0]);
		SetTweenToEnd(Connections[1]);
		SetTweenToEnd(Connections[3]);
		SetTweenToEnd(Connections[4]);

		ResetTweens(RecConnections);
		SetTweensToEnd(Circles);
		SetTweensToEnd(Cities);
	}
	
	public void GoTo_16_04()
	{
		EuroMap.SetActive(true);
		EuroCamera.animation["EuroCam_animation"].time = 5.01f;
		EuroCamera.animation["EuroCam_animation"].speed = AnimationSpeed;
		EuroCamera.animation.Play();
		ResetTweens(RecConnections);
		SetTweensToEnd(Circles);
		SetTweensToEnd(Cities);
	}
	
	public void GoTo_16_05()
	{
		EuroMap.SetActive(true);
		// Invoke delays the seek to 6.3 s by 0.3 s after Schwarzblende restarts from its
		// beginning. The delayed method repeats the group snaps.
		Invoke("GoTo_16_05_delayed",0.3f); 
		Schwarzblende.ResetToBeginning();
		Schwarzblende.PlayForward();

		

		ResetTweens(RecConnections);
		SetTweensToEnd(Circles);
		SetTweensToEnd(Cities);
	}

	private void GoTo_16_05_delayed()
	{
		EuroMap.SetActive(true);
		EuroCamera.animation["EuroCam_animation"].time = 6.3f;
		EuroCamera.animation["EuroCam_animation"].speed = AnimationSpeed;
		EuroCamera.animation.Play();

		ResetTweens(RecConnections);
		SetTweensToEnd(Circles);
		SetTweensToEnd(Cities);
	}
	
	public void GoTo_16_07()
	{
		EuroMap.SetActive(true);
		Invoke("GoTo_16_07_delayed", 0.3f); 
		Schwarzblende.ResetToBeginning();
		Schwarzblende.PlayForward();
	
		SetTweensToEnd(Circles);
		SetTweensToEnd(Cities);
		ResetTweens(RecConnections);
		foreach(UITweener tw in RecConnections)
		{
			tw.PlayForward();
		}
	}
	
	public void GoTo_16_07_delayed()
	{
		EuroMap.SetActive(true);
		EuroCamera.animation["EuroCam_animation"].time = 6.51f;
		EuroCamera.animation["EuroCam_animation"].speed = AnimationSpeed;
		EuroCamera.animation.Play("EuroCam_animation");
	}
	
	public void GoTo_16_08()
	{
		// Holds the camera at 7 s while the RecConnections tweens play forward from whatever state
		// they are in.
		SetAnimationTime(7);
		
		// GoTo_16_08 through GoTo_16_10 activate this object's parent instead of EuroMap.
		transform.parent.gameObject.SetActive(true);	
		SetTweensToEnd(Circles);
		SetTweensToEnd(Cities);
		foreach(UITweener tw in RecConnections)
		{
			tw.PlayForward();
		}
	}
	
	public void GoTo_16_09()
	{
		// Plays on from 7.01 s, and all RecConnections are snapped to their end.
		EuroCamera.animation["EuroCam_animation"].time = 7.01f;
		EuroCamera.animation["EuroCam_animation"].speed = AnimationSpeed;
		EuroCamera.animation.Play("EuroCam_animation");
		
		transform.parent.gameObject.SetActive(true);
		SetTweensToEnd(Circles);
		SetTweensToEnd(Cities);
		SetTweensToEnd(RecConnections);
	}
	
	public void GoTo_16_10()
	{
		// Holds the pose at 8.25 s with every group snapped to its end.
		SetAnimationTime(8.25f);
		
		transform.parent.gameObject.SetActive(true);
		SetTweensToEnd(Circles);
		SetTweensToEnd(Cities);
		SetTweensToEnd(RecConnections);
	}
	
	public void GoTo_16_11()
	{
		EuroMap.SetActive(true);
		// The 0.3 s delayed seek to 8.51 s plays the camera on from there at AnimationSpeed.
		Invoke("GoTo_16_11_delayed", 0.3f); 
		Schwarzblende.ResetToBeginning();
		Schwarzblende.PlayForward();
		SetTweensToEnd(Circles);
		SetTweensToEnd(Cities);
		SetTweensToEnd(RecConnections);
	}
	
	private void GoTo_16_11_delayed()
	{
		EuroMap.SetActive(true);
		EuroCamera.animation["EuroCam_animation"].time = 8.51f;
		EuroCamera.animation["EuroCam_animation"].speed = AnimationSpeed;
		EuroCamera.animation.Play();
	}
	
	public void GoTo_16_12()
	{
		EuroMap.SetActive(true);
		// GoTo_16_12 to GoTo_16_15 seek to the 11.5 s pose only when the clip is idle, so the move
		// begun at 8.51 s can run on. GoTo_16_16 to GoTo_16_21 force the seek every time.
		if(!EuroCamera.animation.isPlaying)
			SetAnimationTime(11.5f);
		
		SetTweensToEnd(Circles);
		SetTweensToEnd(Cities);
		SetTweensToEnd(RecConnections);
	}
	
	public void GoTo_16_13()
	{
		EuroMap.SetActive(true);
		if(!EuroCamera.animation.isPlaying)
			SetAnimationTime(11.5f);
		
		SetTweensToEnd(Circles);
		SetTweensToEnd(Cities);
		SetTweensToEnd(RecConnections);
	}
	
	public void GoTo_16_14()
	{
		EuroMap.SetActive(true);
		if (!EuroCamera.animation.isPlaying)
			SetAnimationTime(11.5f);
		
		SetTweensToEnd(Circles);
		SetTweensToEnd(Cities);
		SetTweensToEnd(RecConnections);
	}
	
	public void GoTo_16_15()
	{
		EuroMap.SetActive(true);
		if (!EuroCamera.animation.isPlaying)
			SetAnimationTime(11.5f);
		
		SetTweensToEnd(Circles);
		SetTweensToEnd(Cities);
		SetTweensToEnd(RecConnections);	
	}
	
	public void GoTo_16_16()
	{
		EuroMap.SetActive(true);
		SetAnimationTime(11.5f);
		
		SetTweensToEnd(Circles);
		SetTweensToEnd(Cities);
		SetTweensToEnd(RecConnections);
	}
	
	public void GoTo_16_17()
	{
		EuroMap.SetActive(true);
		SetAnimationTime(11.5f);
		
		SetTweensToEnd(Circles);
		SetTweensToEnd(Cities);
		SetTweensToEnd(RecConnections);
	}
	
	public void GoTo_16_18()
	{
		EuroMap.SetActive(true);
		SetAnimationTime(11.5f);
		
		SetTweensToEnd(Circles);
		SetTweensToEnd(Cities);
		SetTweensToEnd(RecConnections);
	}
	
	public void GoTo_16_19()
	{
		EuroMap.SetActive(true);
		SetAnimationTime(11.5f);
		
		SetTweensToEnd(Circles);
		SetTweensToEnd(Cities);
		SetTweensToEnd(RecConnections);
	}
	
	public void GoTo_16_20()
	{
		EuroMap.SetActive(true);
		SetAnimationTime(11.5f);
		
		SetTweensToEnd(Circles);
		SetTweensToEnd(Cities);
		SetTweensToEnd(RecConnections);
	}
	
	public void GoTo_16_21()
	{
		EuroMap.SetActive(true);
		SetAnimationTime(11.5f);
		
		SetTweensToEnd(Circles);
		SetTweensToEnd(Cities);
		SetTweensToEnd(RecConnections);
	}
	
	public void GoTo_16_22()
	{
		// Hides the map and restarts Schwarzblende, whereas After_16_22 only hides the map, with
		// no fade.
		EuroMap.SetActive(false);
		Schwarzblende.ResetToBeginning();
		Schwarzblende.PlayForward();
	}
	
	public void After_16_22()
	{
		EuroMap.SetActive(false);
	}
	
	/// <summary>
	/// Seeks to the given time and sets speed 0 before Play, so the pose at that time is sampled
	/// and held. For example, SetAnimationTime(2) shows the 2 s frame until a later step restores
	/// AnimationSpeed.
	/// </summary>
	private void SetAnimationTime(float time)
	{
		EuroCamera.animation["EuroCam_animation"].time = time;
		EuroCamera.animation["EuroCam_animation"].speed = 0;
		EuroCamera.animation.Play();
	}
	
	private void SetTweensToEnd(UITweener[] tweeners)
	{
		foreach(UITweener t in tweeners)
		{
			SetTweenToEnd(t);
		}
	}
	
	/// <summary>
	/// Plays forward with zero duration to reach the end state without animating, then restores the
	/// duration so later plays animate normally.
	/// </summary>
	private void SetTweenToEnd(UITweener t)
	{
		float savedDuration = t.duration;
		t.duration = 0;
		t.PlayForward();
		t.duration = savedDuration;
	}
	
	private void ResetTweens(UITweener[] tweeners)
	{
		foreach(UITweener t in tweeners)
		{
			t.ResetToBeginning();
		}
	}
}
