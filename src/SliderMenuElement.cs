/*
 * One clickable slider entry, naming a chapter, panel and element. On enable it hides its sprite,
 * waits a frame, scales the sprite to a 200-unit side and fits the box collider to it, fades in,
 * and places and shows its preview icons. SetPreviewIcons must run before that frame ends.
 * FadeElementOut hides the icons and fades out over 0.25 s. Execute opens the named element in the
 * game once, unless the entry was dragged.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class SliderMenuElement : ButtonAbstract
{
	//_________________________________________________ private

	private ChapterID m_chapterID;
    public ChapterID ChapterID
    {
        get { return m_chapterID; }
        set { m_chapterID = value; }
    }
    private int m_panelID;
    public int PanelID
    {
        get { return m_panelID; }
        set { m_panelID = value; }
    }
    private int m_elementID;
    public int ElementID
    {
        get { return m_elementID; }
        set { m_elementID = value; }
    }

	/// <summary>
	/// Set by ElementSlider while the row is dragged. Execute then skips opening the element and
	/// clears the flag.
	/// </summary>
	public bool IsDragged = false;

	//_________________________________________________ serializables

	[SerializeField]
	private List<GameObject> m_icons;
    
	[SerializeField]
	private Transform m_bodyTransform;

	public void OnEnable()
	{
		// for if not initialized
		SetAudioID(AudioID.None);
		ReactionTime = 0f;

		// __________ init icons
		for (int i = 0; i < 3; i++)
		{
			// Three flags for the 3D, info and interactive icons, in that order. They are appended
			// on every enable, and SetPreviewIcons writes indices 0 to 2.
			m_iconsActive.Add(false);
		}

		StartCoroutine(Initialize());
	}

	private bool m_isExecuted = false;

	private List<bool> m_iconsActive = new List<bool>();

	// Init is necessary because scaling only becomes effective when assets are loaded.
	private IEnumerator Initialize()
	{
		UISpriteNGUI2 sprite = this.GetComponentInChildren<UISpriteNGUI2>();
		sprite.alpha = 0f;
		yield return null;

		// An unrotated sprite gets width 200 with its aspect kept. For example, a scale of 400 by
		// 300 gives ratio 0.75, so 200 by 150, and the collider matches.
		if (sprite.transform.rotation.z == 0f)
		{
			float ratio = sprite.transform.localScale.y / sprite.transform.localScale.x;
			sprite.transform.localScale = new Vector3(200f, 200f * ratio, 1f);
			this.GetComponent<BoxCollider>().size = sprite.transform.localScale;
		}
		else
		{
			// A rotated sprite gets height 200 instead, and the collider swaps x and y to fit the
			// turned picture.
			float ratio = sprite.transform.localScale.x / sprite.transform.localScale.y;
			sprite.transform.localScale = new Vector3(200f * ratio, 200f, 1f);
			this.GetComponent<BoxCollider>().size = new Vector3(sprite.transform.localScale.y, sprite.transform.localScale.x, 1f);
		}
		
		float timer = 0f;

		// Fade In
		while (timer != 1f)
		{
			// Fades in at 4 per second, i.e. over 0.25 s.
			timer += Time.deltaTime * 4f;
			if (timer > 1f)
			{
				timer = 1f;
			}
			sprite.alpha = timer;
			yield return null;
		}


		// Icons are laid out right to left from the body's top-right corner. With a body width of
		// 300, icon 2 sits at x 145, and each active icon to its right pushes the next one 45
		// further left.
		float posX = m_bodyTransform.localScale.x / 2.0f;
		float posY = m_bodyTransform.localScale.y / 2.0f - 5.0f;
		float xOffset = 5.0f;

		m_icons[2].transform.localPosition = new Vector3(posX - xOffset, posY, m_icons[0].transform.localPosition.z);
		if (m_iconsActive[2])
		{
			xOffset = xOffset + 45f;
		}
		
		m_icons[1].transform.localPosition = new Vector3(posX - xOffset, posY, m_icons[0].transform.localPosition.z);
		if (m_iconsActive[1])
		{
			xOffset = xOffset + 45f;
		}
		
		m_icons[0].transform.localPosition = new Vector3(posX - xOffset, posY, m_icons[0].transform.localPosition.z);

		
		for (int i = 0; i < 3; i++)
		{
			m_icons[i].SetActive(m_iconsActive[i]);
		}

	}

	public void FadeElementOut()
	{
		for (int i = 0; i < 3; i++)
		{
			m_icons[i].SetActive(false);
		}
		StartCoroutine(FadeOut());
	}

	private IEnumerator FadeOut()
	{
		UISpriteNGUI2 sprite = this.GetComponentInChildren<UISpriteNGUI2>();
		float timer = 1f;

		// Fade Out
		while (timer != 0f)
		{
			// Mirrors the fade-in: alpha falls to 0 over 0.25 s.
			timer -= Time.deltaTime * 4f;
			if (timer < 0f)
			{
				timer = 0f;
			}
			sprite.alpha = timer;
			yield return null;
		}
	}

	public void SetPreviewIcons(bool threeDee, bool info, bool interactive)
	{
		m_iconsActive[0] = threeDee;
		m_iconsActive[1] = info;
		m_iconsActive[2] = interactive;
	}

	/// <summary>
	/// One-shot: m_isExecuted is never cleared here, so the first accepted click locks the entry.
	/// </summary>
	public override void Execute()
	{
		// Nur ein Click pro Menüeintrag erlaubt.
		if (m_isExecuted)
		{
			return;
		}

		GameController ctrl = GameController.Instance;
		// Falls nicht aus Root gestartet
		if (ctrl == null)
		{
			Debug.Log("Game not startetd from root.");
			return;
		}
		
		// Falls gerade ein Panel aufgebaut wird ...
		if (!IsDragged && ctrl.State != ControllerStates.InitializingChapter)
		{
			// Writes chapter, panel and element into the model before InitCurrentGamestate reads
			// them. Clicks during chapter initialisation are dropped without locking the entry.
			m_isExecuted = true;
			DIContainer.AudioManager.PlaySound(AudioID.nw_ui_tapselect, "SliderMenuElement");
			ctrl.Model.CurrentChapter = this.m_chapterID;
			ctrl.Model.CurrentPanel   = this.PanelID;
			ctrl.Model.SetCurrentElement(this.ElementID);
			ctrl.InitCurrentGamestate();
		}

		IsDragged = false;
	}
}
