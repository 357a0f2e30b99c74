/*
 * Plays one comic chapter. Panels are the children of the object's first child. Elements are the
 * children of each panel's first child. Both are sorted by name. Taps and swipes from the gesture
 * service move forward through elements and panels, and swipes also move back. When a
 * GameController exists, its Model holds the panel and element counters and its TransitionMngr
 * does the fades. Without a controller, local editor counters are used and changes happen at once.
 * A stack of bubble lists and a stack of button lists, one entry per shown element, let a backward
 * step restore the previous element. Prebuild mode fast-forwards through every element and records
 * menu preview data.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ChapterManager : MonoBehaviour
{
	/// <summary>
	/// Counters used only when GameController.Instance is null. The panel counter starts at -1 so
	/// the first FadePanels moves it to 0.
	/// </summary>
	private int m_editorCurrentPanel = -1;
	private int m_editorCurrentElement;
	private Shader m_greyscale = null;
	private Shader m_colored = null;
	private ChapterManagerState m_state;
	private List<GameObject> m_panels;
	private List<GameObject> m_panelElements;
	private List<GameObject> m_elementButtons = new List<GameObject>();
	/// <summary>
	/// The top list holds the bubbles of the current element. Forward steps push a list, and
	/// backward steps pop one.
	/// </summary>
	private List<List<GameObject>> m_bubbleBuffer = new List<List<GameObject>>();
	private List<List<GameObject>> m_buttonBuffer = new List<List<GameObject>>();
	/// <summary>
	/// Greyscale and recolored atlas copies made by CopyAtlas. They are faded out when the next
	/// panel starts and are handed over when the chapter ends.
	/// </summary>
	private List<UIAtlasNGUI2> m_tempAtlasses = new List<UIAtlasNGUI2>();
	private GameObject m_elementOverlay;
	private GameController m_controller;
	/// <summary>
	/// Elements whose name contains this tag are recorded in DontShowIndices during prebuild.
	/// </summary>
	private string m_previewTag = "_false";
	private ThemeManager m_themeManager = new ThemeManager();
	private bool m_isDragging;
	private bool m_bubbling;
	private bool m_skipCurrentBubble;
	private bool m_blockBackward;
	private bool m_allowForward;
	private AutoTimedElement m_currentAutoTimed;

	public void Awake()
	{
		m_controller = GameController.Instance;

		if (m_controller != null)
        {
			m_controller.SceneMngr.SceneEnqueue(gameObject, 0, false);
			m_controller.CurrentChapter = gameObject;
        }

		// If either shader fails to load, ActivateOverlayAndGreyscale returns early in the
		// matching direction.
		m_greyscale = Resources.Load("Shader/Greyscale") as Shader;
		m_colored = Resources.Load("Shader/Colored") as Shader;

		// OnDestroy removes the same four handlers.
		DIContainer.MultitouchGestureService.OnTapBegin += DragInit;
		DIContainer.MultitouchGestureService.OnTap += Tap;
		DIContainer.MultitouchGestureService.OnStopDrag += DragStop;
		DIContainer.MultitouchGestureService.OnStartDrag += DragStart;

		m_panels = new List<GameObject>();
		foreach (Transform panel in transform.GetChild(0))
		{
			m_panels.Add(panel.gameObject);
			panel.gameObject.SetActive(false);
		}
		SortList(m_panels);

		// Must run after m_panels is filled, because it indexes panels by the saved counter.
		InitializeCurrentGamestate();

		if (m_controller != null && m_controller.State == ControllerStates.Prebuild)
		{
			StartCoroutine(InitializePrebuild());
		}
	}

	public void Start()
	{
		if(m_controller != null)
        {
			m_controller.CurrentChapter = gameObject;
		}
	}

	public void Update()
	{
		// Without a controller, the service container is updated here so that gesture events still
		// arrive.
		if (m_controller == null)
        {
			DIContainer.Update();
		}
	}

	void DragInit()
	{
		// Each tap clears the drag flag, so a plain tap is not blocked by the m_isDragging check
		// in TapToContinue.
		m_isDragging = false;
	}

	void Tap(Vector2 position)
	{
		if (m_controller != null && m_controller.PopUpOpen)
		{
			return;
		}
		TapToContinue();
	}

	void DragStart(Vector2 position)
	{
		m_isDragging = true;
	}

	/// <summary>
	/// The larger axis of the swipe decides the action. Example: from (100,100) to (40,90) gives
	/// dir (-60,-10), which is horizontal and leftward, so it moves forward. A downward vertical
	/// swipe opens the chapter menu, and a rightward swipe goes back only when a controller exists.
	/// </summary>
	private void DragStop(Vector2 startPos, Vector2 endPos, float duration)
	{
		if (m_controller != null)
		{
			if (m_controller.TransitionMngr.IsFadingChapters || m_controller.TransitionMngr.IsFading || m_controller.PopUpOpen)
			{
				return;
			}
		}

		if (m_isDragging)
		{
			Vector2 dir = endPos - startPos;
			if (Mathf.Abs(dir.y) > Mathf.Abs(dir.x))
			{
				if(dir.y < 0 && m_controller != null)
                {
					m_controller.OpenMenu(DragObjectType.Chapter, 0);
				}
			}
			else if (dir.x < 0)
			{
				Debug.Log("~~ Moving FORWARD in comic.");
				// Cleared first because TapToContinue returns early while dragging.
				m_isDragging = false;
				TapToContinue();
			}
			else if (dir.x > 0)
			{
				Debug.Log("~~ Moving BACK in comic.");
				if (m_controller != null)
				{
					InitializePreviousElement();
				}
			}
		}
	}

	public void Execute()
    {
		if (m_controller == null)
        {
			TapToContinue();
        }
    }

	private void TapToContinue()
	{
		// && binds before ||, so an active drag blocks continuing even without a controller.
		if (m_controller != null && (m_controller.TransitionMngr.IsFadingChapters || m_controller.TransitionMngr.IsFading) || m_isDragging)
		{
			return;
		}

		// While bubbles are playing, a tap only asks PlayBubbles to finish the current bubble.
		// Timed elements skip this branch.
		if (m_bubbling && m_state != ChapterManagerState.Timed)
		{
			m_skipCurrentBubble = true;
			return;
		}

		// Advances only when no active interaction buttons remain. Unfinished bubbles of the
		// current element are revealed first, so the next tap is the one that advances.
		if (GetButtonCount() == 0 && m_state != ChapterManagerState.Timed)
		{
			bool bubblesLeft = false;
			if(m_bubbleBuffer.Count > 0)
            {
				foreach (var bubble in m_bubbleBuffer[m_bubbleBuffer.Count - 1])
                {
					if(!bubble.GetComponent<Bubble>().FinishedBubbling())
                    {
						bubble.GetComponent<Bubble>().ShowBubbl();
						bubblesLeft = true;
                    }
                }
			}

			if (!bubblesLeft)
			{
				InitializeNextElement(false);
			}
		}

		// A timed element that allows forward swipes jumps straight to the next panel.
		if (m_allowForward)
        {
			InitializeNextPanel(true);
		}
	}

	private void InitializeCurrentGamestate()
	{
		if (m_controller != null)
		{
			// Stepping one panel back lets the increment inside FadePanels land on the saved
			// panel. Example: saved 3 becomes 2, and the fade callback raises it to 3; saved 0
			// becomes -1 and takes the no-fade branch back to 0.
			m_controller.Model.CurrentPanel--;
		}
		InitializeNextPanel(false);
	}

	private void InitializeNextPanel(bool resetElementCounter)
	{
		if (m_controller != null)
		{
			// Past the last panel, the chapter ends and the temporary atlases are passed to the
			// controller. With resetElementCounter false, the saved element index is kept.
			if (m_controller.Model.CurrentPanel < m_panels.Count - 1)
			{
				if(resetElementCounter)
                {
					m_controller.Model.SetCurrentElement(0);
				}
				FadePanels();
			}
			else
			{
				m_controller.InitNextChapter(m_tempAtlasses);
			}
		}
		else
		{
			m_editorCurrentElement = 0;
			if (m_editorCurrentPanel < m_panels.Count-1)
			{
				FadePanels();
			}
		}
	}

	private void FadePanels()
	{
		// In prebuild, or without a controller, panels switch at once with no fade.
		if (m_controller != null && !m_controller.Prebuild)
		{
			m_bubbleBuffer.Clear();
			if (m_controller.Model.CurrentPanel >= 0)
            {
				// The coroutine gets a copy so that clearing m_tempAtlasses does not empty its
				// list.
				StartCoroutine(FadeAtlasses(new List<UIAtlasNGUI2>(m_tempAtlasses)));
				m_tempAtlasses.Clear();
				// ThingsBetweenPanelFade runs between fading the old panel and showing the new
				// one.
				m_controller.TransitionMngr.FadeTwoObjects(m_panels[m_controller.Model.CurrentPanel], m_panels[m_controller.Model.CurrentPanel + 1], ThingsBetweenPanelFade);
			}
			else
            {
				m_controller.Model.CurrentPanel++;
				m_panels[m_controller.Model.CurrentPanel].SetActive(true);
				InitializePanelElements();
				m_controller.TransitionMngr.FadeIn(m_panels[m_controller.Model.CurrentPanel]);
			}
		}
		else
		{
			if (m_editorCurrentPanel >= 0)
            {
				m_panels[m_editorCurrentPanel].SetActive(false);
			}
			m_editorCurrentPanel++;
			if (m_controller != null)
            {
				m_controller.Model.CurrentPanel++;
			}
			if(m_editorCurrentPanel < m_panels.Count)
            {
				m_panels[m_editorCurrentPanel].SetActive(true);
				InitializePanelElements();
			}
		}
	}

	private IEnumerator FadeAtlasses(List<UIAtlasNGUI2> tempAtlasses)
    {
		float duration = 0.5f;
		float timer = duration;
		// The timer is clamped to exactly 0 so the loop ends. Alpha falls from 1 to 0 over 0.5 s.
		while (timer != 0)
		{
			timer -= Time.deltaTime;
			if(timer < 0.0f)
            {
				timer = 0;
            }
			foreach (var atlas in tempAtlasses)
			{
				atlas.spriteMaterial.SetFloat("_Alpha", timer / duration);
			}
			yield return null;
		}
	}

	private void ThingsBetweenPanelFade()
	{
		// During a cross-fade, the old panel is left active.
		if (m_controller.Model.CurrentPanel >= 0 && !m_controller.TransitionMngr.XFading)
		{
			m_panels[m_controller.Model.CurrentPanel].SetActive(false);
		}
		m_controller.Model.CurrentPanel++;
		m_panels[m_controller.Model.CurrentPanel].SetActive(true);
		InitializePanelElements();
	}

	public void InitializePanelElements()
	{
		int panelIndex, elementIndex;
		if (m_controller != null)
		{
			panelIndex = m_controller.Model.CurrentPanel;
			elementIndex = m_controller.Model.CurrentElement;
		}
		else
		{
			panelIndex = m_editorCurrentPanel;
			elementIndex = m_editorCurrentElement;
		}

		m_panelElements = new List<GameObject>();

		int childIndex = 0;
		foreach (Transform child in m_panels[panelIndex].transform.GetChild(0))
		{
			m_panelElements.Add(child.gameObject);
			child.gameObject.SetActive(false);
			++childIndex;
		}

		SortList(m_panelElements);

		childIndex = 0;
		foreach (var element in m_panelElements)
		{
			// Each later element is offset 30 units further along negative z; for example, element
			// 2 gets -60.
			element.transform.localPosition += new Vector3(0, 0, childIndex * -30);
			++childIndex;
		}

		if (m_panelElements.Count > 0)
		{
			// A saved index above 0 is replayed by fast-forward. Otherwise the counter is lowered
			// by one, for example 0 to -1, so InitializeNextElement raises it back to the saved
			// index.
			if (elementIndex > 0)
			{
				FastForwardElements();
			}
			else
			{
				if (m_controller != null)
				{
					if(m_controller.State != ControllerStates.Prebuild)
                    {
						m_controller.State = ControllerStates.Idle;
					}
					m_controller.Model.SetCurrentElement(m_controller.Model.CurrentElement - 1);
				}
				else
				{
					m_editorCurrentElement--;
				}
				InitializeNextElement(false);
			}
		}
	}

	public void InteractionButtonPressed(GameObject button)
    {
		button.SetActive(false);
		// Only active interaction buttons count. When the last one is pressed, every button of the
		// element is hidden and the comic advances.
		if (GetButtonCount() == 0)
        {
			foreach(var btn in m_elementButtons)
			{
				btn.SetActive(false);
			}
			InitializeNextElement(false);
		}
	}

	/// <summary>
	/// Replays elements up to the saved index without sound or bubble animation. Example: saved 3
	/// resets to -1, three fast calls show elements 0 to 2, and a final normal call shows element 3
	/// with sound and bubbles.
	/// </summary>
	private void FastForwardElements()
	{
		int oldCounter = m_controller.Model.CurrentElement;
		m_controller.Model.SetCurrentElement(-1);
		for(int i = 0; i < oldCounter;++i)
		{
			InitializeNextElement(true);
			foreach (var button in m_elementButtons)
			{
				button.SetActive(false);
			}
		}
		m_bubbling = false;
		m_controller.State = ControllerStates.Idle;
		InitializeNextElement(false);
	}

	/// <summary>
	/// Also called by AutoTimedElement when its timers finish.
	/// </summary>
	public void InitializeNextElement(bool fastForward)
	{
		StartInitializingNextElement(fastForward);
	}

	private void StartInitializingNextElement(bool fastForward)
	{
		int elementCounter = 0;
		if (m_controller != null)
		{
			elementCounter = m_controller.Model.CurrentElement;
		}
		else
		{
			elementCounter = m_editorCurrentElement;
		}

		// Example: with 5 elements, counter 4 is not less than 4, so the next panel is started and
		// the element counter is reset.
		if (elementCounter < m_panelElements.Count - 1)
		{
			if (elementCounter >= 0)
			{
				// Calls OnDisable on the outgoing element's SoundIndicator before moving on.
				SoundIndicator indi = m_panelElements[elementCounter].GetComponent<SoundIndicator>();
				if (indi != null)
				{
					indi.OnDisable();
				}
			}

			if (m_controller != null)
			{
				m_controller.Model.SetCurrentElement(m_controller.Model.CurrentElement + 1);
			}
			else
			{
				m_editorCurrentElement++;
			}

			elementCounter++;

			if (m_controller != null && m_controller.Prebuild)
			{
				SavePreviewInfo(elementCounter);

			}

			// Runs before InitializeElement, so m_elementOverlay still holds the overlay found on
			// the previous element.
			ActivateOverlayAndGreyscale(elementCounter, true, fastForward);
			InitializeElement(elementCounter, true, fastForward);
		}
		else
		{
			InitializeNextPanel(true);
		}
	}

	private void InitializePreviousElement()
	{
		if (m_blockBackward)
		{
			return;
		}

		if (m_controller.Model.CurrentElement > 0)
		{
			// Going back is only reached with a controller. It hides the current element and then
			// steps to the previous element, the last element of the previous panel, or the last
			// panel of the previous chapter.
			m_panelElements[m_controller.Model.CurrentElement].SetActive(false);

			m_controller.Model.SetCurrentElement(m_controller.Model.CurrentElement - 1);
			// Landing on an element recorded as not shown triggers a full reload of the game state
			// instead.
			if (m_controller.PrebuildData[m_controller.Model.CurrentChapter][m_controller.Model.CurrentPanel].DontShowIndices.Contains(m_controller.Model.CurrentElement))
			{
				m_controller.InitCurrentGamestate();
			}
			else
			{
				// Here the element is initialized first, so the recoloring uses the overlay of the
				// element being returned to.
				InitializeElement(m_controller.Model.CurrentElement, false, false);
				ActivateOverlayAndGreyscale(m_controller.Model.CurrentElement, false, false);
			}
		}
		else if (m_controller.Model.CurrentPanel > 0)
		{
			m_controller.Model.CurrentPanel--;
			int currentMax = m_controller.PrebuildData[m_controller.Model.CurrentChapter][m_controller.Model.CurrentPanel].MaxElementCount;
			// MaxElementCount comes from prebuild data, so minus one selects that panel's last
			// element.
			m_controller.Model.SetCurrentElement(currentMax - 1);
			m_controller.SceneMngr.SceneDequeue();
			m_controller.InitCurrentGamestate();
		}
		else if (m_controller.Model.CurrentChapter != ChapterID.Chapter_01)
		{
			m_controller.Model.CurrentChapter--;
			m_controller.Model.CurrentPanel = m_controller.PrebuildData[m_controller.Model.CurrentChapter].Count - 1;
			int currentMax = m_controller.PrebuildData[m_controller.Model.CurrentChapter][m_controller.Model.CurrentPanel].MaxElementCount;
			m_controller.Model.SetCurrentElement(currentMax - 1);
			m_controller.InitCurrentGamestate();
		}
	}

	private void InitializeElement(int elementIndex, bool forward, bool fastForward)
	{
		if (m_controller != null && !fastForward)
        {
			m_themeManager.PlayTheme(m_controller.Model.CurrentChapter, m_controller.Model.CurrentPanel, elementIndex);
		}

		m_elementOverlay = null;
		// The overlay is looked up by name among the children of the element's first child.
		foreach (Transform child in m_panelElements[elementIndex].transform.GetChild(0).transform)
		{
			if (child.gameObject.name == "Overlay")
			{
				m_elementOverlay = child.gameObject;
				break;
			}
		}

		m_panelElements[elementIndex].SetActive(true);

		// Play sound if the element has one attached
		if (!fastForward)
		{
			SoundIndicator si = m_panelElements[elementIndex].GetComponent<SoundIndicator>();
			if (si != null)
			{
				// A looped sound that is already playing keeps running across elements; any other
				// sound stops everything and starts.
				if (!si.Looped || !DIContainer.AudioManager.IsSoundLooped(si.SoundID))
				{
					DIContainer.AudioManager.StopSounds();
					si.StartSound(true);
				}
			}
		}

		if (m_controller != null)
		{
			m_controller.TransitionMngr.FadeIn(m_panelElements[elementIndex]);
		}

		// An AutoTimedElement makes the element Timed, and its flags set swipe permissions.
		// Otherwise both flags reset.
		m_currentAutoTimed = m_panelElements[elementIndex].GetComponent<AutoTimedElement>();
		if (m_currentAutoTimed == null)
		{
			m_state = ChapterManagerState.Comic;
			m_blockBackward = false;
			m_allowForward = false;
		}
		else
		{
			m_state = ChapterManagerState.Timed;
			m_blockBackward = m_currentAutoTimed.BlockBackwardSwipe;
			m_allowForward = m_currentAutoTimed.AllowForwardSwipe;
		}

		CamDeActivator deact = m_panelElements[elementIndex].GetComponent<CamDeActivator>();
		if (deact != null)
		{
			deact.RunDeActivator();
		}

		// Saves progress only outside initialization and prebuild.
		if (m_controller != null && m_controller.State != ControllerStates.Initialization && m_controller.State != ControllerStates.Prebuild)
		{
			m_controller.SaveGamestate();
		}

		InitializeElementBubbles(elementIndex, forward, fastForward);
		InitializeElementButtons(elementIndex, forward);

		// Bubbles and buttons are set up before the timers start.
		if (m_state == ChapterManagerState.Timed)
		{
			m_panelElements[elementIndex].GetComponent<AutoTimedElement>().InitializeElement(fastForward);
		}
	}

	private void SavePreviewInfo(int elementIndex)
	{
		List<PrebuildPanelData> panels = m_controller.PrebuildData[m_controller.Model.CurrentChapter];
		// Pads the panel list so the current panel index exists.
		while (panels.Count <= m_controller.Model.CurrentPanel)
		{
			panels.Add(new PrebuildPanelData());
		}
		PrebuildPanelData data = panels[m_controller.Model.CurrentPanel];
		data.MaxElementCount = m_panelElements.Count;
		if (m_panelElements[elementIndex].name.Contains(m_previewTag) && !data.DontShowIndices.Contains(elementIndex))
		{
			data.DontShowIndices.Add(elementIndex);
		}
		// Pads the preview lists with placeholders up to this index.
		while (data.MenuPreviews.Count <= elementIndex)
		{
			data.MenuPreviews.Add("noPreview");
			data.PreviewRotationsZ.Add(0f);
		}
		// The menu shows the element's first sprite; greyscale copies of atlasses carry "(Clone)"
		UISpriteNGUI2 sprite = Array.Find(m_panelElements[elementIndex].GetComponentsInChildren<UISpriteNGUI2>(true), s => s.atlas != null);
		data.MenuPreviews[elementIndex] = sprite != null ? "Atlases/" + sprite.atlas.name.Replace("(Clone)", "") + "," + sprite.spriteName : "noPreview";
		data.PreviewRotationsZ[elementIndex] = sprite != null ? sprite.transform.localEulerAngles.z : 0f;
	}

	private void ActivateOverlayAndGreyscale(int elementIndex, bool forward, bool fastForward)
	{
		// Forward needs an overlay, and backward runs even without one. Each direction also needs
		// its shader.
		if (m_elementOverlay != null || forward == false)
		{
			if (forward && m_greyscale == null)
			{
				return;
			}
			else if (forward == false && m_colored == null )
            {
				return;
            }

			if (forward)
			{
				m_elementOverlay.GetComponent<OverlayManager>().HideGameObjects();
				if (m_elementOverlay.GetComponent<OverlayManager>().m_ApplyGreyscale == false)
				{
					return;
				}
				// First copy atlasses
				foreach (var element in m_panelElements)
				{
					Transform content = element.transform.Find("Animation/Content");
					if (content != null)
					{
						foreach (Transform child in content)
						{
							UISpriteNGUI2 sprite = child.gameObject.GetComponentInChildren<UISpriteNGUI2>();
							if (sprite != null)
							{
								if (sprite.atlas != null)
								{
									if (sprite.atlas.name.Contains("(Clone)") == false)
									{
										sprite.atlas = CopyAtlas(sprite.atlas, m_greyscale);			
										float value = m_elementOverlay.GetComponent<OverlayManager>().m_ColorValue;
										if (fastForward)
										{
											// This equals value/255, for example 51 gives 0.2, the
											// same value FadeOverlay ends on.
											sprite.material.SetFloat("_Value", 1.0f - (1.0f - value / 255.0f));
										}
										else
										{
											StartCoroutine(FadeOverlay(sprite.material, value));
										}
									}
								}
							}
						}
					}
				}
			}
			else
			{
				if (m_elementOverlay != null)
				{
					m_elementOverlay.GetComponent<OverlayManager>().ShowGameObjects();
				}
				Transform content = m_panelElements[elementIndex].transform.Find("Animation/Content");
				if (content != null)
				{
					foreach (Transform child in content)
					{
						UISpriteNGUI2 sprite = child.gameObject.GetComponentInChildren<UISpriteNGUI2>();
						if (sprite != null)
						{
							if (sprite.atlas != null)
							{
								// Only copied atlases are recolored. Renaming them to "Recolored"
								// lets a later forward step greyscale them again.
								if (sprite.atlas.name.Contains("(Clone)"))
								{
									sprite.atlas = CopyAtlas(sprite.atlas, m_colored);
									sprite.atlas.name = "Recolored";
								}
							}
						}
					}
				}
			}
		}
	}
	private IEnumerator FadeOverlay(Material material, float value)
    {
		float timer = 0.0f;
		// Reaches 1 after 0.5 s, moving _Value from 1 to value/255.
		while (timer != 1.0f)
		{
			timer += Time.deltaTime * 2.0f;
			if (timer > 1.0f)
            {
				timer = 1.0f;
            }

			material.SetFloat("_Value", 1.0f - (1.0f - value / 255.0f) * timer);
			yield return null;
		}
    }

	private void InitializeElementButtons(int element, bool forward)
	{
		if (forward)
		{
			// Forward collects the element's interaction buttons as they are and activates its
			// info buttons. Backward pops the stack and reactivates the previous element's
			// buttons.
			m_elementButtons = new List<GameObject>();
			InteractionButton[] interactionButtons = m_panelElements[element].GetComponentsInChildren<InteractionButton>();
			foreach (InteractionButton button in interactionButtons)
			{
				button.SetManager(this);
				m_elementButtons.Add(button.gameObject);
			}

			InfoButton[] infoButtons = m_panelElements[element].GetComponentsInChildren<InfoButton>();
			foreach (InfoButton button in infoButtons)
			{
				m_elementButtons.Add(button.gameObject);
				button.SetManager(this);
				button.gameObject.SetActive(true);
			}

			m_buttonBuffer.Add(new List<GameObject>());
			m_buttonBuffer[m_buttonBuffer.Count - 1].AddRange(m_elementButtons);
		}
		else
		{
			m_buttonBuffer.RemoveAt(m_buttonBuffer.Count - 1);
			if (m_buttonBuffer.Count > 0)
			{
				m_elementButtons = m_buttonBuffer[m_buttonBuffer.Count - 1];
				foreach (var btn in m_elementButtons)
				{
					btn.SetActive(true);
				}
			}
		}
	}

	private void InitializeElementBubbles(int element, bool forward, bool fastForward)
	{
		if (forward)
		{
			// A KillBubbles flag on any current bubble hides every bubble shown so far; otherwise
			// the current bubbles are only dimmed.
			bool killBubbles = false;
			if (m_bubbleBuffer.Count > 0)
			{
				foreach (GameObject go in m_bubbleBuffer[m_bubbleBuffer.Count - 1])
				{
					if (go.GetComponent<Bubble>().KillBubbles)
					{
						killBubbles = true;
						break;
					}
				}
			}

			if (killBubbles == false && m_bubbleBuffer.Count > 0 && m_bubbleBuffer[m_bubbleBuffer.Count - 1].Count > 0)
			{
				List<GameObject> tempBubbles = new List<GameObject>();
				tempBubbles.AddRange(m_bubbleBuffer[m_bubbleBuffer.Count - 1]);
				FadeBubbles(tempBubbles);
			}
			else if (killBubbles)
			{
				foreach (var playedBubbles in m_bubbleBuffer)
				{
					foreach (var bubble in playedBubbles)
					{
						bubble.SetActive(false);
					}
				}
			}
			m_bubbleBuffer.Add(new List<GameObject>());

			Bubble[] bubbles = m_panelElements[element].GetComponentsInChildren<Bubble>();

			foreach (Bubble bubb in bubbles)
			{
				m_bubbleBuffer[m_bubbleBuffer.Count - 1].Add(bubb.gameObject);
			}

			if (m_bubbleBuffer.Count > 0)
			{
				if (m_bubbleBuffer[m_bubbleBuffer.Count - 1].Count > 1)
				{
					SortList(m_bubbleBuffer[m_bubbleBuffer.Count - 1]);
				}
			}
		}
		else
		{
			// Backward discards the current list and shows the previous element's bubbles again.
			if (m_bubbleBuffer.Count > 0)
            {
				m_bubbleBuffer.RemoveAt(m_bubbleBuffer.Count - 1);
				foreach (GameObject bubble in m_bubbleBuffer[m_bubbleBuffer.Count - 1])
				{
					bubble.SetActive(true);
				}
			}
		}

		if (m_bubbleBuffer.Count > 0)
		{
			if (m_bubbleBuffer[m_bubbleBuffer.Count - 1].Count > 0)
			{
				if (fastForward)
				{
					JustShowBubbles(m_bubbleBuffer[m_bubbleBuffer.Count - 1]);
				}
				else
				{
					// A copy is passed so that pushes and pops on the buffer do not change the
					// list while it plays.
					StartCoroutine(PlayBubbles(new List<GameObject>(m_bubbleBuffer[m_bubbleBuffer.Count - 1])));
				}
			}
		}
	}

	private void JustShowBubbles(List<GameObject> tempBubbles)
	{
		foreach (GameObject bubbl in tempBubbles)
		{
			bubbl.SetActive(true);
			bubbl.GetComponent<Bubble>().JustShowBubbl();
		}
	}

	private IEnumerator PlayBubbles(List<GameObject> tempBubbles)
	{
		// While this flag is set, taps set m_skipCurrentBubble instead of advancing.
		m_bubbling = true;
		foreach (GameObject bubbl in tempBubbles)
		{
			bubbl.SetActive(false);
		}

		foreach (GameObject bubbl in tempBubbles)
		{
			bubbl.SetActive(true);
			yield return null; // Make sure the new bubble becomes current
			Bubble bubble = bubbl.GetComponent<Bubble>();
			bubble.ShowBubbl();
			// A skip request ends only the current bubble's animation; the loop then continues
			// with the next bubble.
			while (bubble.FinishedBubbling() == false)
			{
				if (m_skipCurrentBubble)
				{
					m_skipCurrentBubble = false;
					bubble.SkipAnimation();
					break;
				}
				yield return null;
			}
		}
		m_bubbling = false;
	}

	private void FadeBubbles(List<GameObject> tempBubbleList)
	{
		foreach (GameObject bubble in tempBubbleList)
		{
			bubble.GetComponent<Bubble>().FadeBubbleToDark();
		}
	}

	public void InfoButtonPressed(GameObject button)
	{
		if (m_controller != null)
        {
			m_controller.Model.AddInfo(button.GetComponent<InfoButton>().GetInfoID());
		}

		// Removing an info button does not change GetButtonCount, which counts only active
		// interaction buttons.
		m_elementButtons.Remove(button);
	}

	private int GetButtonCount()
    {
		int buttonCount = 0;
		foreach (var btn in m_elementButtons)
		{
			if(btn.GetComponent<InteractionButton>() != null && btn.activeSelf)
            {
				++buttonCount;
            }
		}
		return buttonCount;
    }

	private UIAtlasNGUI2 CopyAtlas(UIAtlasNGUI2 atlas, Shader shader)
	{
		// The copy gets a new material with the given shader, is parented to this object, and is
		// tracked for fading and hand-over.
		UIAtlasNGUI2 newOne = Instantiate(atlas) as UIAtlasNGUI2;
		Material material = new Material(atlas.spriteMaterial);
		material.shader = shader;
		newOne.spriteMaterial = material;
		newOne.transform.parent = gameObject.transform;
		m_tempAtlasses.Add(newOne);
		return newOne;
	}

	/// <summary>
	/// A bubble sort by name. An element is moved one slot right by inserting a duplicate two slots
	/// on and removing the first occurrence. Example: [b,a,c] becomes [b,a,b,c] and then [a,b,c].
	/// The sort stops after a pass with no moves.
	/// </summary>
	private void SortList(List<GameObject> listToSort)
    {
		for (int i = 0; i < listToSort.Count - 1; ++i)
		{
			bool sorted = true;
			for (int j = 0; j < listToSort.Count - 1; ++j)
			{
				if (listToSort[j].name.CompareTo(listToSort[j + 1].name) == 1)
				{
					if (j == listToSort.Count - 2)
					{
						listToSort.Add(listToSort[j]);
					}
					else
					{
						listToSort.Insert(j + 2, listToSort[j]);
					}
					listToSort.Remove(listToSort[j]);
					sorted = false;
				}
			}
			if (sorted)
			{
				break;
			}
		}
	}

	private IEnumerator InitializePrebuild()
	{
		// Each frame fast-forwards one element until the controller reports PrebuildFinish, then
		// writes the collected data.
		while (m_controller.State != ControllerStates.PrebuildFinish)
		{
			foreach (var button in m_elementButtons)
			{
				button.SetActive(false);
			}
			InitializeNextElement(true);
			yield return null;
		}
		m_controller.SavePrebuildDataIntoFile();
		Debug.Log("Prebuild finished!");
	}

	public void OnDestroy()
	{
		// Unsubscribing keeps the gesture service from calling a destroyed manager.
		DIContainer.MultitouchGestureService.OnTapBegin -= DragInit;
		DIContainer.MultitouchGestureService.OnTap -= Tap;
		DIContainer.MultitouchGestureService.OnStopDrag -= DragStop;
		DIContainer.MultitouchGestureService.OnStartDrag -= DragStart;
	}
}
