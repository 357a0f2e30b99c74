/*
 * Drives one chapter: Panels is its ordered list and mIndex points at the current panel. A swipe
 * is measured as InteractionObject's movement between TouchDown and TouchUp. PanelForward and
 * PanelBack first run a pending relay callback, then step through the current panel's bubbles,
 * then move between panels and save progress. At either end of the list the neighbouring chapter's
 * manager is activated while this one tweens out and disables itself. The static locks are shared
 * by every chapter, and each move sets sInputLock until something calls Unlock.
 */
using UnityEngine;
using System;


public class PanelManager : MonoBehaviour
{	
	/// <summary>
	/// Selects which navigation action a relay callback replaces; both covers forward and back,
	/// while tap is stored separately.
	/// </summary>
	public enum RelayDir
	{
		forward,
		back,
		both,
		tap
	}
	
	public delegate void VoidFunction();
	
	public GameObject InteractionObject;
	
	/// <summary>
	/// Minimum world-space distance InteractionObject must move between press and release to count
	/// as a swipe.
	/// </summary>
	public float SwipeThreshold = 0.2f;
	/// <summary>
	/// Both angles are in degrees; EvaluateInput shows how they split swipes into menu and page
	/// turns.
	/// </summary>
	public float DownAngle = 30f;
	public float UpAngle = 30f;
	
	public GameObject Menu;
	
	public PanelObject[] Panels;
	public PanelObject[] SidePanels;
	
	public GameObject NextChapterObj;
	public GameObject PreviousChapterObj;
	public int ChapterIndex;
	
	public bool StartFromBeginning;
	
	public static GameObject UICamera = null;
	
	private Vector3 mStartPos;
	private Vector3 mEndPos;
	/// <summary>
	/// Index into Panels of the current panel, kept at 0 or above by the clamp in PanelBack.
	/// </summary>
	private int mIndex = 0;
	
	/// <summary>
	/// Static, so a lock set by one chapter's manager blocks swipes in every chapter.
	/// </summary>
	public static bool sInputLock = false;
	public static bool sChapterLock = false;
	
	public string[] AtlasNames;
	/// <summary>
	/// Must hold at least as many slots as AtlasNames, because OnEnable fills it by index.
	/// </summary>
	public UIAtlas[] mAtlas;
	
	/// <summary>
	/// While set, the next swipe or tap in that direction calls this instead of navigating, and
	/// then every relay is cleared.
	/// </summary>
	private VoidFunction relayFunctionForward = null;
	private VoidFunction relayFunctionBack = null;
	private VoidFunction relayFunctionTap = null;
	
	public GameObject OnLeaveToMenuTarget;
	public string OnLeaveToMenuFunction;
	
	void Update()
	{
		if(Input.GetKeyDown(KeyCode.Escape) && !Menu.activeSelf)
		{
			OpenMenu();
		}
	}	
	
	public PanelObject CurrentPanel
	{
		get{ return Panels[mIndex];}
	}
	
	private void OnEnable()
	{	
		for (int i = 0; i < AtlasNames.Length; i++) {
			// Each atlas is loaded from "Atlases/" plus its name.
			mAtlas[i] = ResourceLoader.LoadResource("Atlases/" + AtlasNames[i],AtlasNames[i],typeof(UIAtlas)) as UIAtlas;	
		}
		
		Invoke ("EnablePanels", 0.5f);
	}
	
	private void EnablePanels()
	{
		foreach (Transform panel in transform) {
			panel.gameObject.SetActive(true);	
		}
	}
	
	private void OnDisable()
	{	
		// References are dropped and children deactivated before the delayed unload, so these
		// atlases are no longer held from here.
		for (int i = 0; i < mAtlas.Length; i++) {
			mAtlas[i] = null;
		}
		
		foreach (Transform panel in transform) {
			panel.gameObject.SetActive(false);	
		}
		
		Invoke ("CleanUpAtlas", 1f);
	}
	
	private void CleanUpAtlas()
	{
		Debug.Log("clean up");
		Resources.UnloadUnusedAssets();
		GC.Collect();
	}
	
	
	public void TouchDown()
	{
		mStartPos = InteractionObject.transform.position;
	}
	
	public void TouchUp()
	{		
		mEndPos = InteractionObject.transform.position;
		
		EvaluateInput();
	}
	
	public void Tap()
	{		
		// A tap relay runs once. Without one, a tap closes the first shown side panel marked
		// ForwardByTap.
		if(relayFunctionTap != null)
		{           
			relayFunctionTap();
            ClearRelay();
		}
		else
		{
			foreach (PanelObject panel in SidePanels)
			{
				if(panel.CurrentPanel && panel.ForwardByTap)
				{
					LeaveSidePanel();
					break;
				}
			}
		}
	}
	
	private void EvaluateInput()
	{
		if(sInputLock || sChapterLock)
		{
			Debug.Log("Input Locked");
			return;
		}
		
		Vector3 vec = mEndPos - mStartPos;
		
		// Example: a leftward swipe (-0.5,0,0) has magnitude 0.5 > 0.2 and is 90° from both down
		// and up, so x < 0 gives PanelForward. A straight-down swipe is 0° from down and opens the
		// menu. A straight-up swipe is 0° from up, not above UpAngle, so nothing happens.
		float angleToDown = Vector3.Angle(Vector3.down, vec);
		float angleToUp = Vector3.Angle(Vector3.up, vec);
		
		if(vec.magnitude > SwipeThreshold)
		{
			if(angleToDown < DownAngle)
			{
				OpenMenu();			
			}
			else if(angleToUp > UpAngle)
			{
				if(vec.x > 0)
				{
					PanelBack();
				}
				else if(vec.x < 0)
				{
					PanelForward();
				}
			}
		}
	}
	
	public void PanelForward()
	{
		// AllowForward is checked before the relay, so a panel that blocks forward also blocks its
		// forward relay.
		if(!Panels[mIndex].AllowForward)
		{
			return;
		}
		
		if(relayFunctionForward != null)
		{
			relayFunctionForward();
			ClearRelay();
			return;
		}
		
		// Bubbles are consumed first; the panel only changes once the last bubble is showing.
		if(Panels[mIndex].BubbleForward())
		{	
			return;
		}
			
		if(mIndex < Panels.Length - 1)
		{	
			// Called on the current panel (CurrentPanel true) this plays its leave animation; on
			// the next panel (false) it plays the entry.
			Panels[mIndex].PanelForward();
			
			mIndex++;
			
			if(mIndex < Panels.Length)
			{
				Panels[mIndex].PanelForward();
				
				// The counter is 1-based, so index 2 shows panel 3.
				PanelCounter.UpdatePanelCounter(0,mIndex + 1);
				
				if(PersistencyAccess.currentInterface != null)
				{
					PersistencyAccess.currentInterface.SetNovelProgress(ChapterIndex,mIndex);
					PersistencyAccess.currentInterface.SetBookmark(ChapterIndex,mIndex);
				}
			}
			
			Lock();
		}
		else
		{
			// At the last panel, the leave hook fires and control passes to the next chapter.
			Panels[mIndex].OnLeaveForward();
			NextChapter();
		}
	}
	
	public void PanelForwardForced()
	{
		// The reset after the move applies to Panels[mIndex] as it is then, which is the newly
		// entered panel if the index advanced.
		Panels[mIndex].AllowForward = true;
		PanelForward();
		Panels[mIndex].AllowForward = false;
	}
	
	public void PanelBack()
	{		
		if(!Panels[mIndex].AllowBack)
		{
			return;
		}
		
		if(relayFunctionBack != null)
		{
			relayFunctionBack();
			ClearRelay();
			return;
		}
	
		if(Panels[mIndex].BubbleBack())
		{	
			return;
		}
		
		// Example: at index 0, no leave animation plays and mIndex becomes -1, which hands off to
		// PreviousChapter. The clamp below then restores 0.
		if(mIndex > 0)
		{
			Panels[mIndex].PanelBack();
			Lock();
		}
		
		mIndex--;
						
		if(mIndex >= 0)
		{
			Panels[mIndex].PanelBack();
			Lock();
			
			PanelCounter.UpdatePanelCounter(0,mIndex + 1);
						
			PersistencyAccess.currentInterface.SetNovelProgress(ChapterIndex,mIndex);
			PersistencyAccess.currentInterface.SetBookmark(ChapterIndex,mIndex);
		}
		else
		{
			PreviousChapter();
		}
		
		mIndex = mIndex < 0? 0 : mIndex;
	}
	
	/// <summary>
	/// Example with 5 panels and index 2: panels 0 and 1 snap to past, 2 becomes current and plays
	/// its music, and 3 and 4 snap to future. Every side panel is reset to future.
	/// </summary>
	public void GoToPanel(int index)
	{	
		ClearRelay();
		
		Debug.Log("GoTo: " + index.ToString());
		
		PanelCounter.UpdatePanelCounter(0,index + 1);
	
		PersistencyAccess.currentInterface.SetNovelProgress(ChapterIndex,index);
		PersistencyAccess.currentInterface.SetBookmark(ChapterIndex,index);
		
		if((index >= Panels.Length) || (index < 0))
		{
			Debug.LogError("GoToPanel: Index " + index.ToString() + " out of range. Array length: " + Panels.Length);
			return;
		}
	
		mIndex = index;
		
		for (int i = 0; i < Panels.Length; i++) 
		{
			if(index < i)
			{
				Panels[i].SetFuturePanel();
			}
			else if(index == i)
			{
				Panels[i].SetCurrentPanel();
				Panels[i].PlayMusic();
			}
			else if(index > i)
			{
				Panels[i].SetPastPanel();
			}
		}
		
		foreach(PanelObject sidePanel in SidePanels)
		{
			sidePanel.SetFuturePanel();		
		}
	}
	
	public void GoToLastPanel()
	{
		// StartFromBeginning makes a chapter entered backwards open at its first panel instead of
		// its last.
		if(StartFromBeginning)
		{
			GoToPanel(0);
		}
		else
		{
			GoToPanel(Panels.Length - 1);
		}
	}
	
	public void GoToFirstPanel()
	{
		GoToPanel(0);
	}
	
	private void NextChapter()
	{
		if(NextChapterObj != null)
		{
			// Requires a scene object named "BlackScreen". The disable callback deactivates this
			// chapter once its fade-out tween finishes.
			UITweener blackScreen = GameObject.Find("BlackScreen").GetComponent<UITweener>();
			UITweener tweener = gameObject.GetComponent<UITweener>();
		
			if(tweener != null && blackScreen != null)
			{
				blackScreen.Toggle();
				
				SetDisableCallback(tweener, true);
				tweener.gameObject.SetActive(true);
				tweener.PlayForward();
				
				NextChapterObj.SetActive(true);
				
				PanelManager nextChapterManager = 
					NextChapterObj.GetComponent<PanelManager>();
				
				// ShowChapter must run so the next chapter takes over InteractionObject's events.
				nextChapterManager.ShowChapter();
				nextChapterManager.GoToFirstPanel();
			}
			
			// sChapterLock stays set until the static UnlockChapter is called.
			LockChapter();
			PanelCounter.ChapterForward();
			
			// Progress moves to the next chapter's first panel.
			PersistencyAccess.currentInterface.SetNovelProgress(ChapterIndex + 1,0);
			PersistencyAccess.currentInterface.SetBookmark(ChapterIndex + 1,0);
		}
	}
	
	private void PreviousChapter()
	{
		if(PreviousChapterObj != null)
		{
			// Mirrors NextChapter but enters the previous chapter through GoToLastPanel, and saves
			// no progress.
			UITweener blackScreen = GameObject.Find("BlackScreen").GetComponent<UITweener>();
			UITweener tweener = gameObject.GetComponent<UITweener>();
			
			if(tweener != null && blackScreen != null)
			{
				blackScreen.Toggle();
			
				SetDisableCallback(tweener, true);
				tweener.gameObject.SetActive(true);
				tweener.PlayForward();
				
				PreviousChapterObj.SetActive(true);
				
				PanelManager previousChapterManager = 
					PreviousChapterObj.GetComponent<PanelManager>();
				
				previousChapterManager.ShowChapter();
				previousChapterManager.GoToLastPanel();
			}
			
			LockChapter();
			PanelCounter.ChapterBack();
		}
	}
	
	/// <summary>
	/// Points the shared InteractionObject's first press, release and click handlers at this
	/// manager, so input reaches only the shown chapter.
	/// </summary>
	private void SetAsCurrentChapter()
	{
		UIEventTrigger interactive = InteractionObject.GetComponent<UIEventTrigger>();
		interactive.onPress[0].target = this;
		interactive.onRelease[0].target = this;
		interactive.onClick[0].target = this;
	}
	
	public void OpenMenu()
	{
		UITweener tweener = gameObject.GetComponent<UITweener>();
		
		if(tweener != null && Menu != null)
		{
			// The chapter fades out and disables itself, the menu opens on this chapter's panel
			// list, the UI camera's CameraMan is stopped, and input is locked.
			SetDisableCallback(tweener, true);
			tweener.gameObject.SetActive(true);
			tweener.PlayForward();
			
			Menu.SetActive(true);
			
			ChapterSelector.instance.SetCurrentChapterIndex(ChapterIndex);
			Menu.SendMessage("ShowMenu", gameObject);
			GameObject.Find("UICamera").GetComponent<CameraMan>().enabled = false;
			
			ChapterSelector.instance.ShowPanelSelectorInstantly(ChapterIndex);
			
			Lock();
		}
		
		// Runs whether or not the tween and menu were present.
		OnLeaveToMenu();
	}
	
	private void OnLeaveToMenu()
	{
		if(OnLeaveToMenuTarget != null && OnLeaveToMenuFunction != null)
		{
			OnLeaveToMenuTarget.SendMessage(OnLeaveToMenuFunction);
		}
	}
	
	public void ShowChapter()
	{
		UITweener tweener = gameObject.GetComponent<UITweener>();
		if(tweener != null)
		{
			// The disable callback is removed first, so the reverse (show) tween does not
			// deactivate the chapter when it finishes.
			SetDisableCallback(tweener, false);
			
			tweener.enabled = true;
			tweener.PlayReverse();
			
			SetAsCurrentChapter();
			
			// Restores the 3D panel belonging to whichever panel mIndex points at.
			Panels[mIndex].Activate3DPanel();
		}
	}

	public void UnlockDelayed()
	{
		// A short delay before input is unlocked.
		Invoke("Unlock",0.1f);
	}
	
	public void Lock()
	{
		sInputLock = true;
	}
	
	public void Unlock()
	{
		sInputLock = false;
	}
	
	public void LockChapter()
	{
		sChapterLock = true;
	}
	
	public static void UnlockChapter()
	{
		sChapterLock = false;
	}
	
	public void Disable()
	{
		gameObject.SetActive(false);
	}
	
	public void UnlockNextChapter()
	{
		NextChapterObj.GetComponent<PanelManager>().UnlockDelayed();
	}
	
	public void UnlockPreviousChapter()
	{
		PreviousChapterObj.GetComponent<PanelManager>().UnlockDelayed();
	}
	
	/// <summary>
	/// Adds or removes Disable as a finish callback on the given tweener; OpenMenu and the chapter
	/// changes add it, and ShowChapter removes it.
	/// </summary>
	private void SetDisableCallback(UITweener tweener, bool enableCallback)
	{
		if(enableCallback)
		{
			tweener.AddOnFinished(
		 			new EventDelegate(new EventDelegate.Callback(Disable)));
		}
		else
		{
			tweener.RemoveOnFinished(
		 			new EventDelegate(new EventDelegate.Callback(Disable)));
		}
	}
	
	public void RelayAction(VoidFunction callback, RelayDir direction = RelayDir.both)
	{
		// Setting one direction leaves the other stored relays in place; only ClearRelay empties
		// them.
		if(direction == RelayDir.forward || direction == RelayDir.both)
		{
			relayFunctionForward = callback;
		}
		
		if(direction == RelayDir.back || direction == RelayDir.both)
		{
			relayFunctionBack = callback;
		}
		if(direction == RelayDir.tap)
		{
			relayFunctionTap = callback;
		}
	}

	public void ClearRelay()
	{
		relayFunctionForward = null;
		relayFunctionBack = null;
		relayFunctionTap = null;
	}
	
	public VoidFunction GetForwardRelay()
	{
		return(relayFunctionForward);
	}
	
	public void ShowSidePanel(int index)
	{
		// The main panel plays its forward leave, the side panel enters, and the next forward or
		// back swipe returns through LeaveSidePanel.
		Panels[mIndex].PanelForward();
		SidePanels[index].PanelForward();
		
		RelayAction(LeaveSidePanel);
	}
	
	public void LeaveSidePanel()
	{
		ClearRelay();
		
		foreach(PanelObject panel in SidePanels)
		{
			if(panel.CurrentPanel)
			{
				panel.PanelBack();
			}
		}
		
		// The main panel's CurrentPanel is false after leaving, so PanelBack re-enters it from the
		// back, starting at its last bubble.
		Panels[mIndex].PanelBack();
	}
}
