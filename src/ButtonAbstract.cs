/*
 * Serves as the base for click buttons. OnClick raises Clicked, whose own handler plays the button
 * sound and can disable further triggering or the press animation. It then runs the subclass's
 * Execute, either at once or after ReactionTime seconds.
 */
using System;
using System.Collections;

using UnityEngine;

public abstract class ButtonAbstract : MonoBehaviour
{
	/// <summary>
	/// Define if the button can be clicked once (true) or multi (false).
	/// </summary>
	public bool TriggerOnlyOnce;
	public bool AnimateOnlyOnce;
	public float ReactionTime;

	private bool _waitForReaction;

	public event Action Clicked;

	public void Awake()
	{
		BaseAwake();
	}

	// Used to find double Executions in child classes
	public void BaseAwake()
	{
		// Remove any OnTriggerClicked registrations, if they still exists
		Clicked -= OnTriggerClicked;
		// Add OnTriggerClicked to the event registration, so it is called only once when OnClick is called
		Clicked += OnTriggerClicked;
	}

	public void OnClick()
	{
		// Clicked is null when no handler is registered, for example after DisableTrigger with no
		// other subscribers, so the click does nothing.
		if (Clicked != null)
		{
			Clicked();
		}
	}

	[HideInInspector]
	private AudioID ButtonsAudioID = AudioID.nw_ui_tapselect;

	private void OnTriggerClicked()
	{
		DIContainer.AudioManager.PlaySound(ButtonsAudioID, "ButtonAbstract");

		if (TriggerOnlyOnce)
		{
			DisableTrigger();
		}

		if (AnimateOnlyOnce)
		{
			DisableAnimation();
		}

		// Clicks during a pending delay still play the sound but do not queue a second Execute.
		if (!_waitForReaction)
		{
			// A ReactionTime of zero or less runs Execute within the same click.
			if (ReactionTime > 0)
			{
				StartCoroutine(ButtonClick());
			}
			else
			{
				Execute();
			}
		}
	}

	public IEnumerator ButtonClick()
	{
		_waitForReaction = true;
		yield return new WaitForSeconds(ReactionTime);
		_waitForReaction = false;
		Execute();
	}
	
	public abstract void Execute();

	public void OnDestroy()
	{
		// Removes the handler so later raises of Clicked no longer call into this object.
		DisableTrigger();
	}

	public void DisableTrigger()
	{
		Clicked -= OnTriggerClicked;
	}

	public void DisableAnimation()
	{
		// Only the first UIButtonPlayAnimationNGUI2 on the object is disabled.
		UIButtonPlayAnimationNGUI2 animation = gameObject.GetComponent<UIButtonPlayAnimationNGUI2>();
		
		if (animation != null)
		{
			animation.enabled = false;
		}
	}

	public void SetAudioID(AudioID audioID)
	{
		ButtonsAudioID = audioID;
	}
}
