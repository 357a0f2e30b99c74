/*
 * Shows a list of child objects on their own timers and then tells the chapter manager to go on to
 * the next element. Start and end times are in seconds, counted from when the StartAnimation
 * coroutine begins. Each time becomes -1 once it has fired. A working copy is rebuilt from the
 * Awake snapshot on every run, so a replayed element uses its original times. The element finishes
 * when every end time has fired or after AbortAnimation. Fast-forwarding skips the timers
 * entirely.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class AutoTimedElement : MonoBehaviour
{
	[SerializeField]
	private ChapterManager _chapterManager;
	[SerializeField]
	private List<GameObject> _elementParts;
	[SerializeField]
	private List<float> _elementPartStarts;
	[SerializeField]
	private List<float> _elementPartEnds;
	[SerializeField]
	private bool m_deactivatePartsOnFinish = true;

	/// <summary>
	/// Copies of the serialized timings taken in Awake, because StartAnimation overwrites fired
	/// entries with -1.
	/// </summary>
	private List<float> m_elementPartStartsInit;
	private List<float> m_elementPartEndsInit;
	private bool m_abortFlag;
	public bool BlockBackwardSwipe;
	public bool AllowForwardSwipe;

	public void Awake()
	{
		m_elementPartStartsInit = new List<float>(_elementPartStarts);
		m_elementPartEndsInit = new List<float>(_elementPartEnds);
	}

	public void InitializeElement(bool fastForward)
	{
		// MemberCheck fails when the chapter manager is missing, there are no parts, or the start
		// and end lists differ in length from the parts list; in that case nothing is shown.
		if (MemberCheck())
		{
			foreach (GameObject elementPart in _elementParts)
			{
				elementPart.SetActive(false);
			}

			if (fastForward)
			{
				FastForwardElement();
			}
			else
			{
				StartCoroutine(StartAnimation());
			}
		}
	}

	private void FastForwardElement()
	{
		// Fast-forward shows only the final state: parts stay hidden when they are deactivated on
		// finish, otherwise all of them are shown.
		if (!m_deactivatePartsOnFinish)
		{
			foreach (GameObject elementPart in _elementParts)
			{
				elementPart.SetActive(true);
			}
		}
	}

	public void AbortAnimation()
	{
		m_abortFlag = true;
	}

	private bool MemberCheck()
	{
		bool allMembersPresent = true;
		if (_chapterManager == null)
		{
			Debug.Log("Auto timed element: No chapter manager assigned!");
			allMembersPresent = false;
		}
		if (_elementParts.Count == 0)
		{
			Debug.Log("Auto timed element: No panel elements assigned!");
			allMembersPresent = false;
		}
		if (_elementPartStarts.Count != _elementParts.Count || _elementPartEnds.Count != _elementParts.Count)
		{
			Debug.Log("Auto timed element: Assign same number of starts and ends for parts!");
			allMembersPresent = false;
		}
		return allMembersPresent;
	}

	private IEnumerator StartAnimation()
	{
		_elementPartStarts = new List<float>(m_elementPartStartsInit);
		_elementPartEnds = new List<float>(m_elementPartEndsInit);
		m_abortFlag = false;

		float timer = 0.0f;
		bool finished = false;
		while (!finished)
		{
			// Assume finished, then keep looping while any end time is still pending, unless
			// aborted. Example: a part with start 0.5 and end 2 is shown on the first frame at or
			// after 0.5 s and handled at 2 s. A negative end time never counts as pending.
			finished = true;
			timer += Time.deltaTime;
			for (int i = 0; i < _elementParts.Count; ++i)
			{
				if (_elementPartStarts[i] >= 0 && timer >= _elementPartStarts[i])
				{
					// Marking a fired time as -1 keeps it from firing on later frames.
					_elementPartStarts[i] = -1;
					_elementParts[i].SetActive(true);
				}

				if (_elementPartEnds[i] >= 0 && timer >= _elementPartEnds[i])
				{
					_elementPartEnds[i] = -1;
					_elementParts[i].SetActive(!m_deactivatePartsOnFinish);
				}

				if (_elementPartEnds[i] >= 0)
				{
					finished = m_abortFlag;
				}
			}
			yield return null;
		}
		// Control goes back to the chapter, which shows the next element or moves to the next
		// panel.
		_chapterManager.InitializeNextElement(false);
	}
}
