/*
 * Holds one panel's state, where CurrentPanel decides whether PanelForward and PanelBack enter or
 * leave. On each tweening object the first UITweener is the entry tween and an optional second one
 * is the exit tween. Entering forward plays the first forward, leaving forward plays the second
 * forward, entering from behind reverses the second, and leaving backward reverses the first.
 * SetCurrentPanel, SetPastPanel and SetFuturePanel reach those same end states instantly. Bubbles
 * appear one at a time through bubbleIndex, which the manager steps through before changing panel.
 */
using UnityEngine;

public class PanelObject : MonoBehaviour 
{	
	public bool CurrentPanel = false;
	
	public GameObject[] Bubbles;
	public bool ShowAllBubllesAtOnce = false;
	public bool ForwardByTap = false;
	
	public GameObject OnCurrentTarget;
	public string OnCurrentFunction;
	
	public GameObject OnLeaveForwardTarget;
	public string OnLeaveForwardFunction;
	
	public GameObject[] TweeningObjects;
	
	/// <summary>
	/// Set to 0 on forward entry and to the last bubble on backward entry.
	/// </summary>
	private int bubbleIndex = 0;
	
	public bool AllowBack = true;
	public bool AllowForward = true;
	
	/// <summary>
	/// A negative value means the panel has no 3D panel, so activating it hides the current one.
	/// </summary>
	public int Panel3DIndex = -1;
	
	public void PanelForward()
	{
		if(!CurrentPanel)//entering for the first time
		{
			bubbleIndex = 0;
			
			CurrentPanel = true;
			
			foreach(GameObject tweeningObject in TweeningObjects)
			{
				tweeningObject.SetActive(true);
				
				UITweener[] tweener = tweeningObject.GetComponents<UITweener>();
				// Each tweening object needs at least one UITweener; the first one is the entry
				// tween.
				tweener[0].PlayForward();
			}
			
			SetBubbleVisibility(true);
			
			PlayOneShot();
			PlayMusic();
			
			Activate3DPanel();
			
			if(OnCurrentFunction != null && OnCurrentTarget != null)
			{
				OnCurrentTarget.SendMessage(OnCurrentFunction);
			}
		}
		else//leaving in forward direction
		{
			CurrentPanel = false;
			
			foreach(GameObject tweeningObject in TweeningObjects)
			{
				tweeningObject.SetActive(true);
				
				UITweener[] tweener = tweeningObject.GetComponents<UITweener>();
				if(tweener.Length > 1)
				{
					tweener[1].PlayForward();
				}
			}
			
			SetBubbleVisibility(false);
			
			OnLeaveForward();
		}
	}
	
	public void OnLeaveForward()
	{
		if(OnLeaveForwardTarget != null && OnLeaveForwardFunction != null)
		{
			OnLeaveForwardTarget.SendMessage(OnLeaveForwardFunction);
		}
	}
	
	public void PanelBack()
	{	
		if(!CurrentPanel)//entering from back
		{
			// Entering from behind starts on the last bubble, so stepping back replays the bubbles
			// in reverse. With no bubbles this is -1, which is never used because
			// SetBubbleVisibility then takes its no-bubble branch.
			bubbleIndex = Bubbles.Length - 1;
			CurrentPanel = true;
			
			foreach(GameObject tweeningObject in TweeningObjects)
			{
				tweeningObject.SetActive(true);
				
				UITweener[] tweener = tweeningObject.GetComponents<UITweener>();
				
				if(tweener.Length > 1)
				{
					tweener[1].PlayReverse();
				}
			}
			
			PlayOneShot();
			PlayMusic();
			
			Activate3DPanel();
			
			if(OnCurrentFunction != null && OnCurrentTarget != null)
			{
				OnCurrentTarget.SendMessage(OnCurrentFunction);
			}
			
			SetBubbleVisibility(true);
		}
		else //leaving in backward direction
		{
			CurrentPanel = false;
			
			foreach(GameObject tweeningObject in TweeningObjects)
			{
				tweeningObject.SetActive(true);
				
				UITweener[] tweener = tweeningObject.GetComponents<UITweener>();
				tweener[0].PlayReverse();
			}
			
			SetBubbleVisibility(false);
		}
	}
		
	public void SetCurrentPanel()
	{
		bubbleIndex = 0;

		CurrentPanel = true;
		
		foreach(GameObject tweeningObject in TweeningObjects)
		{
			tweeningObject.SetActive(true);
				
			UITweener[] tweener = tweeningObject.GetComponents<UITweener>();

			// The tween plays with zero duration so it jumps to its end state. The old duration is
			// then restored for later animated plays.
			float previousDuration = tweener[0].duration;
			tweener[0].duration = 0f;
			tweener[0].PlayForward();
			tweener[0].duration = previousDuration;
			
			if(tweener.Length > 1)
			{
				previousDuration = tweener[1].duration;
				tweener[1].duration = 0f;
				tweener[1].PlayReverse();
				tweener[1].duration = previousDuration;
			}
		}
		
		PlayOneShot();
		PlayMusic();
		
		Activate3DPanel();
		
		if(OnCurrentFunction != null && OnCurrentTarget != null)
		{
			// Unlike the step-by-step entries, this path also activates the target before sending
			// the message.
			OnCurrentTarget.SetActive(true);
			OnCurrentTarget.SendMessage(OnCurrentFunction);
		}
		
		SetBubbleVisibility(true);
	}
	
	public void SetPastPanel()
	{
		CurrentPanel = false;
		
		foreach(GameObject tweeningObject in TweeningObjects)
		{
			tweeningObject.SetActive(true);
				
			UITweener[] tweener = tweeningObject.GetComponents<UITweener>();

			if(tweener.Length > 1)
			{
				float previousDuration = tweener[1].duration;
				tweener[1].duration = 0f;
				tweener[1].PlayForward();
				tweener[1].duration = previousDuration;
			}
		}
	}

	public void SetFuturePanel()
	{	
		CurrentPanel = false;
		
		foreach(GameObject tweeningObject in TweeningObjects)
		{
			tweeningObject.SetActive(true);
				
			UITweener[] tweener = tweeningObject.GetComponents<UITweener>();
			
			float previousDuration = tweener[0].duration;
			tweener[0].duration = 0f;
			tweener[0].PlayReverse();
			tweener[0].duration = previousDuration;
		}
		
	}

	/// <summary>
	/// Every child under the first bubble's parent is hidden first. In all-at-once mode every
	/// listed bubble is then shown regardless of the argument; otherwise only Bubbles[bubbleIndex]
	/// takes the given visibility.
	/// </summary>
	public void SetBubbleVisibility(bool visibility)
	{
		if(Bubbles.Length > 0)
		{
			if(ShowAllBubllesAtOnce)
			{
				foreach(Transform child in Bubbles[0].transform.parent)
				{
					child.gameObject.SetActive(false);
				}
			
				foreach(GameObject bubble in Bubbles)
				{
					bubble.SetActive(true);
				}
			}
			else
			{
				foreach(Transform child in Bubbles[0].transform.parent)
				{
					child.gameObject.SetActive(false);
				}
				
				Bubbles[bubbleIndex].SetActive(visibility);
			}
		}
		else//special exception for panels that don't have bubbles
		{
			// Passing true includes inactive objects, so every BubbleFade under the parent is
			// switched off.
			BubbleFade[] bubbles = transform.parent.GetComponentsInChildren<BubbleFade>(true);
			
			foreach(BubbleFade bub in bubbles)
			{
				bub.gameObject.SetActive(false);
			}
		}
	}
	
	public void Activate3DPanel()
	{
		if(Panel3DIndex >= 0)
		{
			Panel3D.instance.SetCurrent3DPanel(Panel3DIndex);
			Panel3D.instance.Show3DPanel(0.2f);
		}
		else
		{
			Panel3D.instance.HideMe();
		}
	}
	
	public void PlayMusic()
	{
		// Runs every MusicCue on this object, in component order.
		MusicCue[] cues = GetComponents<MusicCue>();
		
		foreach(MusicCue mc in cues)
		{
			mc.Execute();
		}
	}
	
	public void PlayOneShot()
	{
		SFXCue[] cues = GetComponents<SFXCue>();
		
		foreach(SFXCue cue in cues)
		{
			cue.Execute();
		}
	}
	
	public bool BubbleForward()
	{
		if(!CurrentPanel)
		{
			return(false);
		}
		
		if(ShowAllBubllesAtOnce)
		{
			return(false);
		}
		
		// Example with 3 bubbles: the index goes 0→1→2 and returns true each time. The next call
		// returns false, and the manager changes panel.
		if(bubbleIndex < (Bubbles.Length - 1))
		{
			bubbleIndex ++;
			SetBubbleVisibility(true);
			return(true);
		}
		
		return(false);
	}
	
	public bool BubbleBack()
	{
		if(!CurrentPanel)
		{
			return(false);
		}
		
		if(ShowAllBubllesAtOnce)
		{
			return(false);
		}
		
		// Returns false at index 0, so the manager moves to the previous panel.
		if(bubbleIndex > 0 && Bubbles.Length > 1)
		{
			bubbleIndex --;
			SetBubbleVisibility(true);
			return(true);
		}
		
		return(false);
	}
}
