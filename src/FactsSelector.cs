/*
 * Drives a facts gallery. On enable it shows or hides each thumbnail from the current
 * persistency's unlocked-facts bitfield, then reopens the last chosen fact panel or none. Only one
 * fact panel is active at a time, and its index is remembered. ScrollToThumb centers on a
 * thumbnail through a temporarily enabled UICenterOnChild and recolors the buttons so only that
 * thumbnail looks pressed.
 */
using UnityEngine;
using System;

public class FactsSelector : MonoBehaviour {

    public GameObject[] FactPanels;
    public GameObject[] FactThumbs;
    public UITable Table;
    public bool NoPersistency;
    public Color BtnNormal, BtnHover, BtnPressed;

    private GameObject mDragScroll;
    private UICenterOnChild centerOnChild;

    /// <summary>
    /// -1 means no fact panel is selected. The index survives disable, so re-enabling restores the
    /// last panel.
    /// </summary>
    private int currentIndex = -1;

	void Awake () {
        mDragScroll = transform.FindChild("DragScroll").gameObject;
        if(mDragScroll != null) {
            centerOnChild = mDragScroll.GetComponent<UICenterOnChild>();
        }
	}
	
    void OnEnable() {
        if(!NoPersistency) UpdateFactThumbs();

        if(currentIndex < 0) {
            ShowDefaultPanel();
        }else {
            ShowFactsPanel(currentIndex);
        }
    }

    public void ShowFactsPanel(int index) {
        currentIndex = index;
        HideAll();
        FactPanels[index].SetActive(true);
        // Scrolls the newly shown panel back to its start.
        FactPanels[index].GetComponent<UIScrollView>().ResetPosition();
    }

    public void ShowDefaultPanel() {
        HideAll();
        currentIndex = -1;
    }

    public void HideAll() {
        foreach(GameObject g in FactPanels) {
            g.SetActive(false);
        }
    }

    void OnDisable() {
        HideAll();
    }

    // read facts from persistency library and update thumb gallery
    public void UpdateFactThumbs() {
        int mask = PersistencyAccess.currentInterface.GetFactsProgress();
        Debug.Log(Convert.ToString(mask, 2));

        // Bit i of the mask decides thumbnail i; for example, mask 0b101 shows thumbs 0 and 2 and
        // hides thumb 1.
        for(int i = 0; i < FactThumbs.Length; i++) {

            // unlock facts
            if((mask & (1 << i)) != 0) {
                FactThumbs[i].SetActive(true);
            } else {
                FactThumbs[i].SetActive(false);
            }
        }

        // Re-lays out the table after the thumbs' active states change. The collider hack that
        // follows disables the table's collider for half a second.
        Table.Reposition();

        // hack to fix collider problems when table moves
        Table.gameObject.GetComponent<DragScrollCollisionHack>().Run();

        // reset scroll position
        GetComponent<UIScrollView>().ResetPosition();
    }

    // called by thumb buttons to scroll to respective thumb
    public void ScrollToThumb(int index) {

        // Fetched lazily in case it was not found in Awake.
        if(centerOnChild == null && mDragScroll != null) {
            centerOnChild = mDragScroll.GetComponent<UICenterOnChild>();
        }

        if(centerOnChild != null) {
            centerOnChild.enabled = true;
            // When centering finishes, DisableCenterOnChild switches the component off and clears
            // the callback, so it acts for this one scroll only.
            centerOnChild.onFinished = DisableCenterOnChild;
            centerOnChild.CenterOn(FactThumbs[index].transform);
        }

        HighlightThumb(index);
    }

    // callback to disable centeronchild component after animation
    void DisableCenterOnChild() {
        centerOnChild.enabled = false;
        centerOnChild.onFinished = null;
    }

    // change btn color scheme
    public void HighlightThumb(int index) {
        // reset other buttons to default
        foreach(GameObject g in FactThumbs) {
            // All thumbs are reset first, so exactly one ends up highlighted.
            SetDefaultThumbColors(g);
        }

        // highlight current one
        SetHighlightThumbColors(FactThumbs[index]);
    }

    void SetDefaultThumbColors(GameObject thumb) {
        UIButton[] btns = thumb.GetComponents<UIButton>();
        foreach(UIButton b in btns) {
            b.defaultColor = BtnNormal;
            b.hover = BtnHover;
            b.pressed = BtnPressed;
        }
    }

    void SetHighlightThumbColors(GameObject thumb) {
        UIButton[] btns = thumb.GetComponents<UIButton>();
        foreach(UIButton b in btns) {
            // All three states use the pressed color, so the thumb looks pressed even without
            // hover or click.
            b.defaultColor = BtnPressed;
            b.hover = BtnPressed;
            b.pressed = BtnPressed;
        }
    }
}
