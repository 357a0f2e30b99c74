/*
 * Builds a horizontal row of SliderMenuElement objects for one chapter, one object per reachable
 * panel element, and lets the user drag the whole row with the mouse and snap it back into place.
 * InitializeParts creates the elements one per frame from the prebuilt chapter data, then slides
 * the row so the current element lands on the first element's position, _targetPosition. Update
 * turns mouse input into ManageDragging, RefreshDragObject and ManageDropping, which share
 * _dragObject and the recorded origins. ChangeMenuChapter sets m_IsBusy, fades out and destroys
 * the old row, and then rebuilds it. Update ignores all input until the rebuild clears m_IsBusy.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class ElementSlider : MonoBehaviour
{
    //_________________________________________________ public
    [HideInInspector]
    public bool m_IsBusy;

    //_________________________________________________ serializables

    [SerializeField]
    private GameObject _sliderElementPrefab;

    /// <summary>
    /// Horizontal spacing, in local units, between neighbouring elements.
    /// </summary>
    [SerializeField]
    private float ElementDistance = 600f;

    [SerializeField]
    private float SlideDuration = 0.3f;


    //_________________________________________________ private
    private string SliderElementTag = "SliderElement";

    private GameObject _dragObject;
    private Vector3 _dragMouseOrigin;
    private Vector3 _dragObjectOrigin;
    private Vector3 _dropPosition;

    
    /// <summary>
    /// Holds the elements in slider order, and each element's list index equals the running
    /// position it was built with.
    /// </summary>
    private List<GameObject> _sliderElements;
    private bool _isMoving;
    private Vector3 _lastClickMousePosition;
    /// <summary>
    /// The snap point: the world position of the first element at the time the row was built.
    /// </summary>
    private Vector3 _targetPosition;

    /// <summary>
    /// Stands in for GameController.Instance.Model when no controller exists.
    /// </summary>
    private GameModel _editorModel = new GameModel();

   // Save-Icon positions
    private Dictionary<int, Dictionary<int, string>> m_previewIconData = new Dictionary<int, Dictionary<int, string>>();



    /// <summary>
    /// Starts at ChapterID's default value, so ChangeMenuChapter rebuilds only when the requested
    /// chapter differs from it.
    /// </summary>
    private ChapterID m_sliderChapter;

	


	//_________________________________________________________ methods

    private void Awake()
    {
        _sliderElements = new List<GameObject>();

        if (GameController.Instance == null)
        {
            // Without a controller, every chapter is set to panel 0, element 3, in turn, which
            // leaves the model on the last ChapterID value. That chapter is then built directly,
            // with no fade-out step.
            foreach (ChapterID id in Enum.GetValues(typeof(ChapterID)))
            {
                _editorModel.CurrentChapter = id;
                _editorModel.CurrentPanel = 0;
                _editorModel.SetCurrentElement(3);
            }
            m_sliderChapter = _editorModel.CurrentChapter;
            StartCoroutine(InitializeParts());
        }
        else
        {
            this.ChangeMenuChapter(GameController.Instance.Model.CurrentChapter);
        }
    }

    void Update()
    {
        //________________________________________________ Quit busy operations
        if (m_IsBusy)
        {
            // While the row is being rebuilt, all mouse input is ignored.
            return;
        }

        //________________________________________________ Manage operations
        if (Input.GetMouseButtonDown(0))
        {
            ManageDragging();
            // Recorded after ManageDragging and compared on drag and on release, so an unmoved
            // press neither drags the row nor reaches ManageDropping.
            _lastClickMousePosition = Input.mousePosition;
        }

        // Dragging moves the row only while a tagged element was hit on press and the pointer has
        // left its press position. The element is flagged IsDragged so its Execute skips the
        // selection.
        if (Input.GetMouseButton(0) && _dragObject != null && _lastClickMousePosition != Input.mousePosition && _dragObject.tag == SliderElementTag)
        {
            RefreshDragObject();
            _dragObject.GetComponent<SliderMenuElement>().IsDragged = true;
        }
        if (Input.GetMouseButtonUp(0) && _lastClickMousePosition != Input.mousePosition)
        {
            ManageDropping();
        }
    }

    private void InitializePreviewIconData()
    {
        // Loads the text asset preview_icon, keeps what follows BEGIN, drops the last three
        // characters, and splits on "-". The first piece, the text before the first dash, is
        // discarded.
        string preIconData = (Resources.Load("preview_icon") as TextAsset).text;
        preIconData = preIconData.Substring(preIconData.IndexOf("BEGIN") + 5);
        preIconData = preIconData.Substring(0, preIconData.Length - 3);
        List<string> preIcons = new List<string>(preIconData.Split(new string[] { "-" }, StringSplitOptions.None));
        preIcons.RemoveAt(0);

        foreach (string preIcon in preIcons)
        {
            // Each entry reads chapter,position,flags. For example, "2,5,ab" marks chapter 2,
            // slider position 5 with flags a and b. int.Parse throws on a malformed number.
            string[] dataIDs = preIcon.Split(new string[] { "," }, StringSplitOptions.None);
            int chapterIndex = int.Parse(dataIDs[0]);
            int elementIndex = int.Parse(dataIDs[1]);		

            if (!m_previewIconData.ContainsKey(chapterIndex))
            {
                m_previewIconData.Add(chapterIndex, new Dictionary<int, string>());

            }
            // The first entry for a key wins. Because later duplicates are skipped, rebuilding,
            // which parses the file again into the same dictionary, does not throw.
            if (!m_previewIconData[chapterIndex].ContainsKey(elementIndex))
            {
                m_previewIconData[chapterIndex].Add(elementIndex, dataIDs[2]);
            }

        }

    }
    public void ChangeMenuChapter(ChapterID chapterID)
    {
        if (m_sliderChapter != chapterID) 
        {
            // Busy is set before the coroutine starts, so Update stops reacting this frame.
            m_IsBusy = true;
            m_sliderChapter = chapterID;
            StartCoroutine(ReinitializeParts());
        }
    }


    private IEnumerator ReinitializeParts()
    {
        foreach (GameObject element in _sliderElements)
        {
            // FadeOut lowers alpha by 4 per second, i.e. over 0.25 s, which is the wait below, so
            // the elements are invisible before they are destroyed.
            element.GetComponent<SliderMenuElement>().FadeElementOut();
        }
        yield return new WaitForSeconds(0.25f);
        if (_sliderElements.Count > 0)
        {
            foreach (GameObject element in _sliderElements)
            {
                Destroy(element);
            }
            _sliderElements.Clear();
        }
        StartCoroutine(InitializeParts());
    }

    private IEnumerator InitializeParts()
    {
        InitializePreviewIconData();
        // Without a controller this stays a fresh PrebuildDataModel, so editor builds read panel
        // data from an empty-constructed model.
        PrebuildDataModel preData = new PrebuildDataModel();
        GameModel model;
        if (GameController.Instance != null)
        {
            model = GameController.Instance.Model;
            preData = GameController.Instance.PrebuildData;
        }
        else
        {
            model = _editorModel;
        }
        int indexAltogether = 0;
        int hiddenElementCount = 0;
        int panelCount;

        // Chapters before ProgressMaxChapter show all their prebuilt panels; otherwise only panels
        // up to ProgressMaxPanel are shown.
        if (m_sliderChapter < model.ProgressMaxChapter)
        {
            panelCount = preData.GetPanelCountForChapter(m_sliderChapter);
        }
        else
        {
            panelCount = model.ProgressMaxPanel + 1;
        }
        int lastShowableIndex = 0;
        int showIndex = 0;
        for (int panelIndex = 0; panelIndex < panelCount; panelIndex++)
        {
            int sliderElementCount;
            if (m_sliderChapter < model.ProgressMaxChapter)
            {
                sliderElementCount = preData[m_sliderChapter][panelIndex].MaxElementCount;
            }
            else
            {
                // On the last reachable panel, only elements up to ProgressMaxElement are shown.
                // For example, with ProgressMaxPanel 2 and ProgressMaxElement 4, panels 0 and 1
                // are full and panel 2 shows elements 0 to 4.
                if (panelIndex < model.ProgressMaxPanel)
                {
                    sliderElementCount = preData[m_sliderChapter][panelIndex].MaxElementCount;
                }
                else
                {
                    sliderElementCount = model.ProgressMaxElement + 1;
                }
            }
            for (int elementIndex = 0; elementIndex < sliderElementCount; elementIndex++)
            {
                bool current = false;
                // showIndex records the running position of the model's current element, and that
                // element is slid into place at the end.
                if (m_sliderChapter == model.CurrentChapter && panelIndex == model.CurrentPanel && elementIndex == model.CurrentElement)
                {
                    showIndex = indexAltogether;
                    current = true;
                }
                // Hidden indices get no object. If the current element is hidden, the row centres
                // on the most recent shown element instead, or on position 0 if none came before.
                if (preData[m_sliderChapter][panelIndex].DontShowIndices.Contains(elementIndex))
                {
                    if (current)
                    {
                        showIndex = lastShowableIndex;
                    }
                    continue;
                }
                lastShowableIndex = indexAltogether;
                // indexAltogether equals the list count before this Add, so
                // _sliderElements[indexAltogether] below is the object just created.
                _sliderElements.Add(Instantiate(_sliderElementPrefab) as GameObject);
                string info = "noPreview";
                // An out-of-range preview index is logged and leaves info at noPreview, so the
                // element is still built, without a picture.
                try
                {
                    info = preData[m_sliderChapter][panelIndex].MenuPreviews[elementIndex];
                }
                catch (ArgumentOutOfRangeException ex)
                {
                    Debug.LogError(string.Format("Chapter -> {0}, Panel -> {1}, Element -> {2}\n{3}", m_sliderChapter, panelIndex, elementIndex, ex));
                }
                if (info != "noPreview")
                {
                    _sliderElements[indexAltogether].GetComponent<SliderMenuElement>().ChapterID = m_sliderChapter;
                    UISpriteNGUI2 previewSprite = _sliderElements[indexAltogether].GetComponentInChildren<UISpriteNGUI2>();
                    // The preview string reads atlasPrefabPath,spriteName. The path is loaded from
                    // Resources and must carry a UIAtlasNGUI2 component.
                    string path = (string)info.Split(',').GetValue(0);

                    string[] patharray = path.Split('/');

                    GameObject tempAtlasPrefab = Resources.Load(path) as GameObject;
                    if (tempAtlasPrefab != null)
                    {
                        UIAtlasNGUI2 tempAtlas = tempAtlasPrefab.GetComponent<UIAtlasNGUI2>();
                        Debug.Log(tempAtlas.name);
                        previewSprite.atlas = tempAtlas;
                        previewSprite.spriteName = (string)info.Split(',').GetValue(1);
                        // The sprite is turned by the prebuilt Z angle. SliderMenuElement later
                        // checks this rotation to choose how it scales the sprite.
                        float zRotation = preData[m_sliderChapter][panelIndex].PreviewRotationsZ[elementIndex];
                        previewSprite.gameObject.transform.Rotate(Vector3.forward, zRotation);
                        previewSprite.MakePixelPerfect();
                    }
                    else
                    {
                        Debug.Log("Atlas " + path + " not found.");
                    }
                }
    			
                _sliderElements[indexAltogether].GetComponent<SliderMenuElement>().PanelID = panelIndex;
                _sliderElements[indexAltogether].GetComponent<SliderMenuElement>().ElementID = elementIndex;
                _sliderElements[indexAltogether].transform.parent = this.gameObject.transform;
                // x = (indexAltogether - hiddenElementCount) * ElementDistance. With 600 and one
                // noElement entry earlier, position 3 sits at 1200, so later elements close the
                // gap. A noElement entry keeps its own slot, since the count rises after its
                // position is set, and shares that x with the next element.
                _sliderElements[indexAltogether].transform.localPosition = new Vector3 (indexAltogether * ElementDistance - ElementDistance * hiddenElementCount, -120f, -10f);
                //if element has no preview-pic -> do not spawn it!
                if (info == "noElement")
                {
                    _sliderElements[indexAltogether].transform.localScale = new Vector3(0f, 0f, 0f);
                    hiddenElementCount++;
                }
                //Set Icons
                if (m_previewIconData.ContainsKey((int)m_sliderChapter) && m_previewIconData[(int)m_sliderChapter].ContainsKey(indexAltogether))
                {
                    // Icon flags are keyed by running slider position within the chapter, not by
                    // element index. a, b and c switch the 3D, info and interactive icons.
                    bool threeDeeElement = m_previewIconData[(int)m_sliderChapter][indexAltogether].Contains("a");
                    bool infoButton = m_previewIconData[(int)m_sliderChapter][indexAltogether].Contains("b");
                    bool interactiveButton = m_previewIconData[(int)m_sliderChapter][indexAltogether].Contains("c");
                    _sliderElements[indexAltogether].GetComponent<SliderMenuElement>().SetPreviewIcons(threeDeeElement, infoButton, interactiveButton);
                }
                else
                {
                    _sliderElements[indexAltogether].GetComponent<SliderMenuElement>().SetPreviewIcons(false, false, false);
                }
            	
                indexAltogether++;
                // One element per frame. Each new element's Initialize coroutine has already
                // yielded, so the icon flags set above are in place before it positions its icons.
                yield return null;
            }
        }

        if (_sliderElements.Count > 0)
        {
            // Moving the current element onto the first element's position shifts the whole row,
            // because SmoothMove moves every element by the same offset.
            _targetPosition = _sliderElements[0].transform.position;
            Move(_sliderElements[showIndex].transform, _targetPosition);
        }

        // Cleared as soon as the slide starts, not when it finishes.
        m_IsBusy = false;
    }

    private void ManageDragging()
    {
        // Evaluate the click position
        RaycastHit hitInfo;
        Ray clickRay = Camera.main.ScreenPointToRay(Input.mousePosition);

        // Only a hit on an object tagged SliderElement starts a drag. StopMoving ends any slide in
        // progress, because SmoothMove's loop checks _isMoving.
        if (Physics.Raycast(clickRay, out hitInfo))
        {
            // Click-check: Is the clicked element part of elementSlider-array?
            if (hitInfo.collider.gameObject.tag == SliderElementTag)
            {
                // Store clickedpart and its position
                _dragObject = hitInfo.collider.gameObject;

                // Stop Moving | Cancle old moving Process
                StopMoving();

                _dragObjectOrigin = _dragObject.transform.position;
                // The world-space ray origin at press time. RefreshDragObject uses its offset from
                // the element's position to keep the grab point under the pointer.
                _dragMouseOrigin = clickRay.origin;
            }
        }
    }
    private void ManageDropping()
    {
        if (_dragObject != null)
        {
            float mouseMoved = Vector3.Distance(_lastClickMousePosition, Input.mousePosition);

            // A release that moved less than 15 pixels counts as a tap and runs the element's
            // Execute. The row still snaps afterwards.
            if (mouseMoved < 15)
            {
                _dragObject.GetComponent<SliderMenuElement>().Execute();
            }

            GameObject nearestElement = null;
            // Starts from the dragged element's distance. Each element whose distance equals the
            // running minimum replaces the pick, so on a tie the later element wins.
            float minimum = Mathf.Abs(_dragObject.transform.position.x - _targetPosition.x);

            foreach (GameObject element in _sliderElements)
            {
                float distance = Mathf.Abs(element.transform.position.x - _targetPosition.x);

                minimum = Mathf.Min(minimum, distance);
                if (distance == minimum)
                {
                    nearestElement = element;
                }


            }

            Move(nearestElement.transform, _targetPosition);
        }
    }


    private void RefreshDragObject()
    {
		if (_dragObject != null)
        {
            Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);

            // Example: an element at x 100 grabbed at ray x 110 has offset 10. At ray x 150, newX
            // is 140 and distance is -40, so every element moves +40 and the spacing is kept.
            float newX = ray.origin.x - (_dragMouseOrigin.x - _dragObjectOrigin.x);
		
            Vector3 newDragObjectPosition = new Vector3 (newX, _dragObjectOrigin.y, _dragObjectOrigin.z);
            Vector3 distance = _dragObject.transform.position - newDragObjectPosition;

            foreach (GameObject element in _sliderElements)
            {
                element.transform.position -= distance;
            }
        }
	}

    public void Move(Transform origin, Vector3 to)
    {
        StartCoroutine(SmoothMove(origin, to));
        // Clearing _dragObject ends the drag. Update stops moving the row until the next press
        // hits an element.
        _dragObject = null;
    }
    private IEnumerator SmoothMove( Transform origin, Vector3 target )
    {
        _isMoving = true;
        // Only the x offset is applied. Start and end positions of all elements are taken now, so
        // each one slides in parallel.
        float dist = target.x - origin.position.x;
        Vector3 distance = new Vector3(dist, 0f, 0f);

        List<Vector3> elementOrigins = new List<Vector3>();
        for(int i=0; i<_sliderElements.Count; i++){
            elementOrigins.Add (_sliderElements[i].transform.position);
        }

        List<Vector3> targets = new List<Vector3>();
        for(int i=0; i<_sliderElements.Count; i++){
            targets.Add (_sliderElements[i].transform.position + distance);
        }

		
        float factor = 0.0f;
        // Runs SlideDuration seconds, 0.3 by default, unless StopMoving clears _isMoving first,
        // which leaves the row where it stopped.
        while ( factor < 1.0f && _isMoving )
        {
            // Consider the generated time-coefficient
            factor += (Time.deltaTime * (1.0f/SlideDuration));
            if ( factor > 1.0f ) factor = 1.0f;
			
            // Interpolate the new vector
            for(int i=0; i < targets.Count; i++){
                _sliderElements[i].transform.position = Vector3.Lerp( elementOrigins[i], targets[i], factor );
            }
            yield return null;
        }
        this.StopMoving();   
    }

    public void StopMoving()
    {
        _isMoving = false;
    }
}
