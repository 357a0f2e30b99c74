/*
 * Builds a draggable strip of selector elements on a grid: chapters, collected infos, or one
 * element per _infoObjects entry. It scrolls the strip to an index through the SpringPanelNGUI2
 * and reacts when the base class reports a new centered child. Awake picks the model, sizes the
 * clip range and creates the elements, and Start or SetToIndex then launch SetToGivenIndex.
 * RefreshCenter switches the active selector and either changes _sliderMenu's chapter or
 * cross-fades the matching info panel. m_IsBusy stays set until that work ends.
 */
using System.Collections;
using System.Collections.Generic;
using System;
using UnityEngine;

public class DragContainerManager : UICenterOnChildNGUI2 
{
	[SerializeField]
	private GameObject _selectorPrefab;
	[SerializeField]
	private DragObjectType _objectType;
	[SerializeField]
	private ElementSlider _sliderMenu;
	[SerializeField]
	private List<GameObject> _infoObjects;

	private UIGridNGUI2 _selectorGrid;

	private GameObject _lastCenter;
	[HideInInspector]
	public bool m_IsBusy = false;

	private GameModel m_model;
	public bool InfoHack = false;

	private GameModel _editorModel = new GameModel();
	
	/// <summary>
	/// While true, RefreshCenter ignores centering, so the initial scroll triggers no activation,
	/// sound or fade.
	/// </summary>
	private bool _initializing = true;
	
	
	private void Awake()
	{
		if (GameController.Instance != null)
		{
			m_model = GameController.Instance.Model;
		}
		else
		{
			m_model = _editorModel;
		}

		// Matches the clip width to the visible width of the orthographic main camera, e.g. size
		// 384 at 1280x768 gives 384 * 2 * 1.667 = 1280.
		var clipR = gameObject.GetComponent<UIPanelNGUI2>().clipRange;
		float aspectRatio = (float)Screen.width / (float)Screen.height;
		clipR.z = Camera.main.orthographicSize * 2f * aspectRatio;	
		gameObject.GetComponent<UIPanelNGUI2>().clipRange = clipR;

		if (GameController.Instance == null)
		{
			// Without a running GameController, the local model is given each ChapterID in enum
			// order with panel 0 and element 3.
			foreach (ChapterID id in Enum.GetValues(typeof(ChapterID)))
			{
				_editorModel.CurrentChapter = id;
				_editorModel.CurrentPanel = 0;
				_editorModel.SetCurrentElement(3);
			}
		}

		_selectorGrid = gameObject.GetComponent<UIGridNGUI2>();
		
		if (_selectorGrid != null && _selectorPrefab != null)
		{
			InitializeSelectorElements();
		}

		// RefreshCenter runs as the base class's onFinished callback.
		onFinished = RefreshCenter;

		if (_objectType == DragObjectType.Info && GameController.Instance != null)
		{
			SetToIndex(GameController.Instance.OpenInfoIndex);
		}
	}
	
	private void Start()
	{
		if (_objectType == DragObjectType.Chapter)
        {
            // Chapter strips scroll first, and -1 asks SetToGivenIndex to reuse the last centered
            // element's index. Other strips need no initial scroll and leave initialization at
            // once.
            StartCoroutine(SetToGivenIndex(-1));
		}
		else
		{
			_initializing = false;
		}
	}
    
    private void Update()
	{
		// Whenever the spring panel is running the strip counts as busy; RefreshCenter or
		// WaitForSliderToFinish clear the flag.
		if (!m_IsBusy && gameObject.GetComponent<SpringPanelNGUI2>().enabled)
		{
			m_IsBusy = true;
		}
	}
	
	public void SetToIndex(int index)
	{
		// Dragging is off during the programmatic scroll until WaitForSliderToFinish or FadeInfos
		// restore it. InfoHack shifts the requested index down by one.
		GetComponent<UIDraggablePanelNGUI2>().enabled = false;
		m_IsBusy = true;
        StartCoroutine(SetToGivenIndex(InfoHack ? index - 1 : index) );
	}
	
	private IEnumerator SetToGivenIndex(int index)
	{
		yield return null;
		if (index == -1 && _lastCenter != null)
		{
			index = _lastCenter.GetComponent<DragObject>().Index;
		}
		
		var target = gameObject.GetComponent<SpringPanelNGUI2>().target;

		if (_objectType == DragObjectType.Info)
		{			
			// Each element is 312 units wide. For infos the offset counts collected ids from 1 to
			// index, e.g. InfoIds {1,3,4} with index 4 gives count 3 and x = -936. Other types use
			// (index - 1) * -312, so index 3 gives -624.
			List<int> infoIDs = m_model.InfoIds;
			int count = 0;

			for (int i = 0; i < index; i++)
			{
				if (infoIDs.Contains(i + 1))
				{
					count++;
				}
			}

			count = count * -312;
			target.x = count;

		}
		else
		{
			target.x = (index - 1) * -312;
		}
	
		gameObject.GetComponent<SpringPanelNGUI2>().target = target;
		gameObject.GetComponent<SpringPanelNGUI2>().enabled = true;

		// Waits until the spring panel is disabled, then calls Recenter before clearing
		// _initializing.
		while (gameObject.GetComponent<SpringPanelNGUI2>().enabled)
		{
			yield return null;
		}
		Recenter();
		
		_initializing = false;
	}
	
	private void InitializeSelectorElements()
	{
		int count = 0;
		if (_objectType == DragObjectType.Chapter)
		{
			// Chapters are taken in enum order, skipping None, and the first id past
			// ProgressMaxChapter ends the loop. Each selector's Index is the chapter's integer
			// value.
			foreach (ChapterID id in Enum.GetValues(typeof(ChapterID)))
			{
				if (id != ChapterID.None && id <= m_model.ProgressMaxChapter)
				{
					GameObject element = Instantiate(_selectorPrefab) as GameObject;
					element.transform.parent = _selectorGrid.transform;
					element.GetComponent<DragObject>().Index = (int)id;
					count++;
				}
				else if (id > m_model.ProgressMaxChapter)
				{
					break;
				}
			}
		}
		else if (_objectType == DragObjectType.Info)
		{
			// With no collected infos a single placeholder with Index -1 is made. Because count
			// stays 0, dragging is disabled below, and FadeInfos skips the negative index.
			if (m_model.InfoIds.Count == 0)
			{
				GameObject element = Instantiate(_selectorPrefab) as GameObject;
				element.transform.parent = _selectorGrid.transform;
				element.GetComponent<DragObject>().Index = -1;
				element.GetComponent<DragObject>().SelectorType = DragObjectType.Info;
				GetComponent<UIDraggablePanelNGUI2>().disableDragIfFits = true;
			}
			else
			{
				Debug.Log(m_model.InfoIds.Count);
				
				foreach (int id in m_model.InfoIds)
				{
					GameObject element = Instantiate(_selectorPrefab) as GameObject;
					element.transform.parent = _selectorGrid.transform;
					element.GetComponent<DragObject>().Index = id;
					element.GetComponent<DragObject>().SelectorType = DragObjectType.Info;
					count++;
				}
			}
		}
		else
		{
            // These selectors get 1-based indices, which FadeInfos turns back into list positions
            // by subtracting one.
            for(int i = 0; i < _infoObjects.Count; i++)
			{
				GameObject element = Instantiate(_selectorPrefab) as GameObject;
				element.transform.parent = _selectorGrid.transform;
				element.GetComponent<DragObject>().Index = count + 1;
				element.GetComponent<DragObject>().SelectorType = _objectType;
				count++;
			}
		}

		if (count <= 1)
		{
			GetComponent<UIDraggablePanelNGUI2>().enabled = false;
		}
		
		_selectorGrid.Reposition();
	}
	
	private void RefreshCenter()
	{
		// Acts only after initialization and when the centered child really changed; otherwise it
		// just clears the busy flag.
		if (!_initializing && _lastCenter != centeredObject)
		{
			if (_lastCenter != null)
			{
				_lastCenter.GetComponent<DragObject>().DeactivateObject();
			}

			centeredObject.GetComponent<DragObject>().ActivateObject();
            DIContainer.AudioManager.PlaySound(AudioID.nw_ui_slidechapter, "DragContainerManager");

			if (_sliderMenu != null)
			{
				// The centered Index is read as a ChapterID, and the strip stays busy until the
				// slider is idle.
				_sliderMenu.ChangeMenuChapter((ChapterID)centeredObject.GetComponent<DragObject>().Index);
				_lastCenter = centeredObject;
				StartCoroutine(WaitForSliderToFinish());
			}
			else if(_infoObjects.Count > 0)
			{
				StartCoroutine(FadeInfos());
				m_IsBusy = false;
			}
		}
		else
		{
			m_IsBusy = false;
		}
	}
	
	private IEnumerator WaitForSliderToFinish()
	{
		while (_sliderMenu.m_IsBusy)
		{
			yield return null;
		}
		
		m_IsBusy = false;

		// Dragging returns unless this is an info strip with at most one collected info.
		if (_objectType != DragObjectType.Info || m_model.InfoIds.Count > 1)
		{
			GetComponent<UIDraggablePanelNGUI2>().enabled = true;
		}
	}

	public void SetLastCenter(GameObject dragObject)
	{
		_lastCenter = dragObject;
	}

	private IEnumerator FadeInfos()
	{
		// Info selectors index _infoObjects directly and the others are 1-based, hence the
		// subtraction. _lastCenter moves to the new element before the fade starts.
		var isInfo = centeredObject.GetComponent<DragObject>().SelectorType == DragObjectType.Info;
		int centerInfoIndex = centeredObject.GetComponent<DragObject>().Index;

		GameObject tempCenter = _lastCenter;
		_lastCenter = centeredObject;

		if (centerInfoIndex >= 0)
		{
			UIPanelNGUI2 lastPanel = null;
			if (tempCenter != null)
			{
				lastPanel = _infoObjects[tempCenter.GetComponent<DragObject>().Index - (isInfo ? 0 : 1)].GetComponent<UIPanelNGUI2>();
			}

			UIPanelNGUI2 newPanel = _infoObjects[centerInfoIndex - (isInfo ? 0 : 1)].GetComponent<UIPanelNGUI2>();
            _infoObjects[centerInfoIndex - (isInfo ? 0 : 1)].SetActive(true);

			var timer = 0f;
			// timer grows at twice frame time, so the cross-fade takes about half a second.
			// Clamping to exactly 1 ends the loop with the new panel fully opaque.
			while (timer != 1)
			{
				timer += Time.deltaTime * 2;
				
				if (timer > 1)
				{
					timer = 1;
				}
				if (lastPanel != null)
				{
					lastPanel.alpha = 1 - timer;
				}
				newPanel.alpha = timer;
				
				yield return null;
			}
			
			// The previous panel is hidden only after it has faded out.
			if (tempCenter != null)
			{
				_infoObjects[tempCenter.GetComponent<DragObject>().Index - (isInfo ? 0 : 1)].SetActive(false);
			}
		}

		if (_objectType != DragObjectType.Info || m_model.InfoIds.Count > 1)
		{
			GetComponent<UIDraggablePanelNGUI2>().enabled = true;
		}
	}
}
