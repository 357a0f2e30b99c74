/*
 * Shows one entry of a drag menu as two overlaid sets of background, head label and subtitle, an
 * active set and an inactive set, which cross-fade into each other. Label texts are looked up
 * through LocaHelper with keys built from SelectorType and Index. Start finds the
 * DragContainerManager on the parent, and for chapter entries starts the entry that matches the
 * game's current chapter as active. A click marks the entry active and passes its Index to the
 * manager's SetToIndex, unless the entry is already active or the manager reports busy.
 * ActivateObject and DeactivateObject run the fade.
 */
using UnityEngine;
using System;
using System.Collections;

public class DragObject : MonoBehaviour
{
	//_________________________________________________ public

	public DragObjectType SelectorType { get; set; }

	public int Index { get; set; }

	//_________________________________________________ serializable

	[SerializeField]
	private float m_fadingDuration = 0.5f;

	[SerializeField]
	private UISpriteNGUI2 m_backgroundInactive;

	[SerializeField]
	private UISpriteNGUI2 m_backgroundActive;

	[SerializeField]
	private UILabelNGUI2 m_headActive;

	[SerializeField]
	private UILabelNGUI2 m_subtitleActive;

	[SerializeField]
	private UILabelNGUI2 m_headInactive;

	[SerializeField]
	private UILabelNGUI2 m_subtitleInactive;

	//_________________________________________________ private

	private DragContainerManager m_dragManager = null;

	private bool m_isActive = false;

	//_________________________________________________ methods

	public void OnEnable()
	{
		// Runs on every enable, so the labels are read again from localisation each time the
		// object is re-enabled.
		RefreshLoca();
	}

	public void Start()
	{
		// m_dragManager is assigned only here, and OnClick reads it, so the object must sit
		// directly under a DragContainerManager.
		m_dragManager = transform.parent.GetComponent<DragContainerManager>();
		RefreshLoca();

		// Only chapter entries take part: the entry whose Index equals the current chapter's
		// numeric value starts active and is registered with the manager as the last centre.
		// Without a GameController no entry starts active.
		if (GameController.Instance != null && SelectorType == DragObjectType.Chapter && Index == (int)GameController.Instance.Model.CurrentChapter)
		{
			this.ActivateObject();
			m_dragManager.SetLastCenter(this.gameObject);
		}
	}

	private void RefreshLoca()
	{
		// Index -1 is the empty placeholder. Both subtitles show the menu_empty text, and alphas
		// are set directly with no fade: the inactive set fully transparent, the active head and
		// subtitle opaque.
		if (Index == -1)
		{
			string locakey = "menu_empty";
			m_headActive.text = String.Empty;
			m_subtitleActive.text = ChBgLib.Text.LocaHelper.Tr(locakey, "." + locakey);
			m_headInactive.text = String.Empty;
			m_subtitleInactive.text = ChBgLib.Text.LocaHelper.Tr(locakey, "." + locakey);
			m_backgroundInactive.alpha = 0f;
			m_headInactive.alpha = 0f;
			m_subtitleInactive.alpha = 0f;
			m_headActive.alpha = 1f;
			m_subtitleActive.alpha = 1f;
			return;
		}
		// For every type except Info, Index 0 keeps whatever text the labels already hold.
		if (SelectorType != DragObjectType.Info && Index == 0)
		{
			return;
		}
		
		// Keys use the lower-cased enum name, e.g. a Chapter entry with Index 3 reads
		// chapter_short_3 and chapter_desc_3.
		string locakeyHead = SelectorType.ToString().ToLower() + "_short_" + Index;
		string locakeySub = SelectorType.ToString().ToLower() + "_desc_" + Index;

		string head = ChBgLib.Text.LocaHelper.Tr(locakeyHead, "." + locakeyHead);
		m_headActive.text = head;
		m_headInactive.text = head;

		if (SelectorType == DragObjectType.Chapter)
		{
			string sub = ChBgLib.Text.LocaHelper.Tr(locakeySub, "." + locakeySub);
			m_subtitleActive.text = sub;
			m_subtitleInactive.text = sub;
		}
		else if (SelectorType == DragObjectType.Info)
		{
			string sub = ChBgLib.Text.LocaHelper.Tr(locakeySub, "." + locakeySub);
			m_subtitleActive.text = sub;
			m_subtitleInactive.text = sub;
			if (Index == 0)
			{
				m_headActive.enabled = false;
				m_headInactive.enabled = false;
			}
		}
		else if (SelectorType == DragObjectType.Netwars)
		{
			// Netwars entries show the short text in the subtitle labels and hide the head labels.
			m_subtitleActive.text = head;
			m_subtitleInactive.text = head;
			m_headActive.enabled = false;
			m_headInactive.enabled = false;
		}
		else
		{
			// Any other type shows only the head text.
			m_subtitleActive.enabled = false;
			m_subtitleInactive.enabled = false;
		}
	}

	public void OnClick()
	{
		if (m_isActive || m_dragManager.m_IsBusy)
		{
			return;
		}
		// Set before the manager call, so further clicks are ignored until DeactivateObject clears
		// the flag.
		m_isActive = true;

		DIContainer.AudioManager.PlaySound(AudioID.nw_ui_tapselect, "DragObject");
		m_dragManager.SetToIndex(Index);
	}

	public void ActivateObject()
	{
		m_isActive = true;
		StartCoroutine(Fading(0f));
	}

	public void DeactivateObject()
	{
		m_isActive = false;
		StartCoroutine(Fading(1f));
	}

	/// <summary>
	/// Cross-fades over m_fadingDuration seconds. newAlpha 0 fades the inactive set out and the
	/// active set in, and any other value does the reverse. With 0.5 s at 60 fps each frame adds
	/// about 0.033, and the clamp to exactly 1 is what ends the != 1 loop.
	/// </summary>
	private IEnumerator Fading(float newAlpha)
	{
		float deltaAlpha = 0f;

		while (deltaAlpha != 1f)
		{
			deltaAlpha += Time.deltaTime / m_fadingDuration;
			if (deltaAlpha > 1.0f)
			{
				deltaAlpha = 1.0f;
			}
			if (newAlpha == 0f)
			{
				m_backgroundInactive.alpha = 1.0f - deltaAlpha;
				m_headInactive.alpha = 1.0f - deltaAlpha;
				m_subtitleInactive.alpha = 1.0f - deltaAlpha;

				m_backgroundActive.alpha = deltaAlpha;
				m_headActive.alpha = deltaAlpha;
				m_subtitleActive.alpha = deltaAlpha;
			}
			else
			{
				m_backgroundInactive.alpha = deltaAlpha;
				m_headInactive.alpha = deltaAlpha;
				m_subtitleInactive.alpha = deltaAlpha;

				m_backgroundActive.alpha = 1.0f - deltaAlpha;
				m_headActive.alpha = 1.0f - deltaAlpha;
				m_subtitleActive.alpha = 1.0f - deltaAlpha;
			}
			yield return null;
		}
	}
}
