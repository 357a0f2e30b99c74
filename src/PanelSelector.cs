/*
 * Shows one chapter's panel thumbnails in the menu according to saved progress. OnFinishedTweening
 * hands over to another selector: once this one's reverse tween ends, the content stored by
 * ShowNext is activated, refreshed and tweened in, and this selector deactivates.
 */
using UnityEngine;

public class PanelSelector : MonoBehaviour 
{
	public int ChapterIndex;
	public GameObject[] PanelThumbs;
	
	private UIScrollView mScrollView;
	private GameObject mNextContent;
	
	public void ShowNext(GameObject nextContent)
	{
		mNextContent = nextContent;
	}
	
	public void OnFinishedTweening(UITweener tweener)
	{
		if(tweener.direction == AnimationOrTween.Direction.Reverse)
		{
			if(mNextContent != null)
			{
				mNextContent.SetActive(true);
				mNextContent.GetComponent<PanelSelector>().UpadtePanelThumbs();
				mNextContent.GetComponent<UITweener>().PlayForward();
			}
			
			gameObject.SetActive(false);
		}
	}
	
	public void UpadtePanelThumbs()
	{
		int chapterProgress = PersistencyAccess.currentInterface.GetChapterProgress();
		int panelProgress = PersistencyAccess.currentInterface.GetPanelProgress();
		
		// Example: with saved progress at chapter 2, panel 4 and ChapterIndex 2, thumbs 1 to 4 are
		// activated. Thumb 0 is left as it is because the loop starts at 1. Earlier chapters show
		// every thumb and later chapters hide them all.
		if(chapterProgress < ChapterIndex)
		{
			LockAllPanels();
		}
		else if(chapterProgress > ChapterIndex)
		{
			UnlockAllPanels();
		}
		else
		{
			for (int i = 1; i <= panelProgress && i < PanelThumbs.Length; i++) 
			{
				PanelThumbs[i].SetActive(true);	
			}
		}
		
		// Needs a child named "DragScroll" with a UITable; Reposition lays the table out again
		// after thumbs change visibility.
		transform.FindChild("DragScroll").GetComponent<UITable>().Reposition();
		
	}

	private void UnlockAllPanels()
	{
		if(mScrollView == null)
		{
			mScrollView = GetComponent<UIScrollView>();
		}
		
		foreach(GameObject panel in PanelThumbs)
		{
			panel.SetActive(true);
		}
		
		transform.FindChild("DragScroll").GetComponent<UITable>().Reposition();
		
		mScrollView.ResetPosition();
	}
	
	private void LockAllPanels()
	{
		if(mScrollView == null)
		{
			mScrollView = GetComponent<UIScrollView>();
		}
		
		for (int i = 0; i < PanelThumbs.Length; i++) 
		{
			PanelThumbs[i].SetActive(false);
		}
		
		transform.FindChild("DragScroll").GetComponent<UITable>().Reposition();
	}
}
