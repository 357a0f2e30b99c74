/*
 * Runs the chapter menu. It tracks the current chapter, the shown panel selector and the highest
 * unlocked chapter read from PersistencyAccess. Thumbnails up to the unlocked index are shown and
 * recolored to mark one, and ScrollToThumb centres the scroll view on a thumbnail. SetChapter
 * stores progress, swaps the active chapter object and retargets the main menu tween's finish
 * callback to the new chapter's Unlock. chapters, panelSelectors and chapterThumbs are all indexed
 * by chapter.
 */
using UnityEngine;

public class ChapterSelector : MonoBehaviour 
{
	public GameObject[] chapters;

	public GameObject[] panelSelectors;

	public Color BtnNormal;
	public Color BtnHover;
	public Color BtnPressed;

	public GameObject[] chapterThumbs;

	/// <summary>
	/// Set in Awake, so the last selector to wake is the one other scripts reach.
	/// </summary>
	public static ChapterSelector instance;

	public int CurrentChapterIndex
	{
		get
		{
			return mCurrentChapter;
		}
	}

	private GameObject mInteractionObject;
	private GameObject mMainMenu;

	private GameObject mDragScroll;

	private int mCurrentChapter;
	private int mCurrentSelector;
	/// <summary>
	/// Index of the highest unlocked chapter, inclusive.
	/// </summary>
	private int mChapterUnlocked;

	private UICenterOnChild centerOnChild;

	void Awake()
	{
		instance = this;
		mInteractionObject = GameObject.Find( "InteractionObject" );
		mMainMenu = GameObject.Find("MainMenu");
		
		mDragScroll = transform.FindChild("DragScroll").gameObject;

		if ( mDragScroll != null )
		{
			centerOnChild = mDragScroll.GetComponent< UICenterOnChild >();
		}

		// The first active selector becomes current. If none is active, the index stays 0.
		for ( int i = 0; i < panelSelectors.Length; ++i )
		{
			if ( panelSelectors[i].activeSelf )
			{
				mCurrentSelector = i;
				break;
			}
		}

		mChapterUnlocked = PersistencyAccess.currentInterface.GetChapterProgress();


	}

	void OnEnable()
	{
		transform.FindChild("DragScroll").GetComponent<DragScrollCollisionHack>().Run();
	}

	public void ShowPanelSelector( int chapterIndex )
	{
	
		// Asking for the selector already shown does nothing.
		if ( chapterIndex == mCurrentSelector )
		{
			return;
		}


		GameObject currentPanelSelector = panelSelectors[ mCurrentSelector ];

		// The outgoing selector is handed the next one, then its own tween plays backwards.
		currentPanelSelector.GetComponent< PanelSelector >().ShowNext( panelSelectors[ chapterIndex ] );

		currentPanelSelector.GetComponent< UITweener >().PlayReverse();

		mCurrentSelector = chapterIndex;


	}

	public void UpdateChapters()
	{
		mChapterUnlocked = PersistencyAccess.currentInterface.GetChapterProgress();

		// Example: progress 2 with 5 thumbs shows thumbs 0 to 2 and hides 4 and 3.
		for ( int i = 0; i <= mChapterUnlocked; ++i )
		{
			chapterThumbs[ i ].SetActive( true );
		}

		for ( int i = chapterThumbs.Length - 1; i > mChapterUnlocked; --i )
		{
			chapterThumbs[ i ].SetActive( false );
		}

		mDragScroll.GetComponent< UITable >().Reposition();

		// Keeps the current chapter from pointing at a hidden thumb.
		if ( mCurrentChapter > mChapterUnlocked )
		{
			SetCurrentChapterIndex( mChapterUnlocked );
		}

		// THIS is a hack, centerOnChild would be preferrable
		UIScrollView scrollView = mDragScroll.GetComponent< UIDragScrollView >().scrollView;
		scrollView.ResetPosition();
		// After the reset, the view shifts by the thumb's negative x plus 150. A thumb at x 600
		// moves the view by -450.
		scrollView.MoveRelative( new Vector3( -chapterThumbs[ mCurrentChapter ].transform.localPosition.x + 150, 0 , 0) );
	}

	public void ShowPanelSelectorInstantly( int chapterIndex )
	{
		if ( chapterIndex == mCurrentSelector )
		{
			return;
		}

		UITweener currentTweener = panelSelectors[ mCurrentSelector ].GetComponent< UITweener >();
		UITweener nextTweener = panelSelectors[ chapterIndex ].GetComponent< UITweener >();

		// Sampling at 0 and 1 puts both tweens straight at their ends, with no animation.
		currentTweener.Sample( 0f, false );
		nextTweener.Sample( 1f, false );

		currentTweener.gameObject.SetActive( false );
		nextTweener.gameObject.SetActive( true );

		mCurrentSelector = chapterIndex;

	}

	public void SetCurrentChapterIndex( int chapterIndex )
	{
		mCurrentChapter = chapterIndex;
	}

	public void SetChapter( int chapterIndex )
	{



		PersistencyAccess.currentInterface.SetNovelProgress( chapterIndex, 0 );

		//Load chapters; Take care of unloading
		chapters[ mCurrentChapter ].SetActive( false );
		// mCurrentChapter still holds the old index here. If it equals chapterIndex, the object is
		// deactivated and then reactivated.
		chapters[ chapterIndex ].SetActive( true );

		chapters[ chapterIndex ].GetComponent< PanelManager >().ShowChapter();


		if ( mMainMenu != null )
		{
			UITweener mainMenuTweener = mMainMenu.GetComponent<UITweener>();
		
			// Only the first finish callback is retargeted, so the tween needs at least one.
			mainMenuTweener.onFinished[ 0 ].target = chapters[ chapterIndex ].GetComponent< PanelManager >();
			mainMenuTweener.onFinished[ 0 ].methodName = "Unlock";
		}

		mCurrentChapter = chapterIndex;

	}

	public void ShowCurrentChapter()
	{
		chapters[ mCurrentChapter ].SetActive( true );

		chapters[ mCurrentChapter ].GetComponent< PanelManager >().ShowChapter();

	}

	public void PlayMusicOfCurrentPanel()
	{
		chapters[ mCurrentChapter ].GetComponent< PanelManager >().CurrentPanel.PlayMusic();
	}

	public void HidePanelSelector()
	{
		panelSelectors[ mCurrentSelector ].SetActive( false );
	}


	public void UnHidePanelSelector()
	{
		panelSelectors[ mCurrentSelector ].SetActive( true );
	}

	public void UpdateCurrentPanelSelector()
	{
		// The selector index follows the current chapter.
		mCurrentSelector = mCurrentChapter;

		foreach ( GameObject selector in panelSelectors )
		{
			selector.SetActive( false );
		}

		GameObject currentSelector = panelSelectors[mCurrentSelector];
		currentSelector.SetActive( true );

		UITweener fadeIn = currentSelector.GetComponent<UITweener>();
		float duration = fadeIn.duration;
		// Duration is zeroed only around PlayForward and then restored, so later fades keep their
		// normal length.
		fadeIn.duration = 0f;
		fadeIn.PlayForward();
		fadeIn.duration = duration;

		panelSelectors[ mCurrentSelector ].GetComponent< PanelSelector >().UpadtePanelThumbs();

	}

	public void ScrollToThumb( int index )
	{
		// Fetches the centring component again if Awake didn't get it.
		if ( centerOnChild == null && mDragScroll != null )
		{
			centerOnChild = mDragScroll.GetComponent< UICenterOnChild >();
		}
	
		if ( centerOnChild != null )
		{

			centerOnChild.enabled = true;
			// Centring switches itself off when it finishes, so it runs only for this scroll.
			centerOnChild.onFinished = DisableCenterOnChild;
			centerOnChild.CenterOn( chapterThumbs[ index ].transform );
		}

		HighlightThumb( index );
	}

	void DisableCenterOnChild()
	{
		centerOnChild.enabled = false;
		centerOnChild.onFinished = null;
	}

	public void HighlightThumb( int index )
	{
		// Every thumb is reset first, so only the given index stays highlighted.
		foreach ( GameObject thumb in chapterThumbs )
		{

			SetDefaultThumbColors( thumb );
		}

		SetHighlightThumbColors( chapterThumbs[ index ] );
		

	}

	private void SetDefaultThumbColors( GameObject thumb )
	{
		UIButton[] uiButtonComp = thumb.GetComponents<UIButton>();

		foreach( UIButton uib in uiButtonComp )
			{
				uib.defaultColor = BtnNormal;
				uib.hover = BtnHover;
				uib.pressed = BtnPressed;
			
			}
	}

	private void SetHighlightThumbColors( GameObject thumb )
	{
		//SetHighlightThumbColors
		UIButton[] uiButtonComp = thumb.GetComponents<UIButton>();

		foreach( UIButton uib in uiButtonComp )
		{
			// All three states use the pressed color, so the highlighted thumb looks pressed
			// whether idle, hovered or pressed.
			uib.defaultColor = BtnPressed;
			uib.hover = BtnPressed;
			uib.pressed = BtnPressed;
			
		}
	}
}
