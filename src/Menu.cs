/*
 * Drives the main menu: each Show method calls HideEverything, then activates one title and panel
 * pair. ShowMenu and HideMenu play the menu tween in reverse or forward, toggle the black screen
 * and hide or show the 3D panel, with a shared delegate deactivating the menu after it tweens out.
 * Update quits on Escape and applies SoundOn and SoundOff fades to the global listener volume.
 * CheckForNewFacts counts set bits in the stored new-facts field for a badge, and the drop-down
 * opens and closes through its tweens.
 */
using UnityEngine;

public class Menu : MonoBehaviour {
	
	public UITable MenuButtonTable;
	public GameObject InteractionObject;
	public GameObject ChapterSelect;
	public GameObject SettingsTitle;
	public GameObject SettingsPanel;
	public GameObject CreditsTitle;
	public GameObject CreditsPanel;
	public GameObject HelpTitle;
	public GameObject HelpPanel;
	public GameObject FactsSelector;
	public GameObject FactsPanel;
	public GameObject ProjectSelector;
	public GameObject ProjectPanel;
	public UILabel NewFactsLabel;
	public GameObject DropDownMenu;
	public GameObject PrivacyPolicyPanel;
	public GameObject PrivacyPolicyTitle;
	public GameObject ResetProgressWindow;
	
	public GameObject Flag;
	
	/// <summary>
	/// One shared instance, so HideMenu adds and ShowMenu removes the same callback.
	/// </summary>
	EventDelegate mDeactivateDelegate;
	
	/// <summary>
	/// Listener volume change per second; 0 means no fade, and at -3 a volume of 1 reaches 0 in
	/// about a third of a second.
	/// </summary>
	float fadeAmount = 0;
	
	// Use this for initialization
	void Awake () {
		mDeactivateDelegate = new EventDelegate(this, "Deactivate");
		// Repositions the button table and refreshes chapters once, 0.2 s after Awake.
		Invoke("RepositionMenuTable", 0.2f); // super hawt hack
	}
	
	void RepositionMenuTable() {
		MenuButtonTable.Reposition();
		ChapterSelector.instance.UpdateChapters();
	}
	
	// Update is called once per frame
	void Update () {
		if (Input.GetKeyDown(KeyCode.Escape)) {
			Application.Quit();
		}
		
		if (fadeAmount > 0 || fadeAmount < 0)
		{
			AudioListener.volume += fadeAmount * Time.deltaTime;
			// The fade stops on the first frame the volume reaches or passes 0 or 1.
			if (AudioListener.volume <= 0 || AudioListener.volume >= 1)
				fadeAmount = 0;
		}
			
	}
	
	public void ShowResetConfirm() {
		ResetProgressWindow.SetActive(true);
	}
	
	public void CloseResetConfirm() {
		ResetProgressWindow.SetActive(false);
	}
	
	public void LoadHubGUI()
	{
		// With no interface set, PersistencyAccess.IsFactUnlocked returns false until one is set
		// again.
		PersistencyAccess.currentInterface = null;
		Application.LoadLevel("HubGui");
	}

	// use this when coming from the chapter select page
	public void ShowMenu(GameObject currentChapter) {
		Flag.SetActive(false);
		InteractionObject.SetActive(false);
		MenuButtonTable.Reposition();
		UITweener mtween = gameObject.GetComponent<UITweener>();
		
		UITweener blackScreen = GameObject.Find("BlackScreen").GetComponent<UITweener>();
		
		// Removed before playing in reverse so the menu being shown is not deactivated when its
		// tween ends.
		mtween.RemoveOnFinished(mDeactivateDelegate);
		if (mtween != null) {
			blackScreen.Toggle();
			mtween.PlayReverse();
			Panel3D.instance.Hide3DPanel(0.2f);
		}
		
		SFXManager.instance.StopAll();
		
		// Fades out every track except HUB001; PlayMusic then starts HUB001 or, if it is still
		// playing, just sets its volume.
		MusicManager.instance.StopAll(1f, (int)MUS.Index.HUB001);
		MusicManager.instance.PlayMusic((int)MUS.Index.HUB001, true, 1f, 1f);

		ShowChapterSelector();
		UpdateChapterSelector();
		CheckForNewFacts();
	}
	// use this when coming from the narrative in-game
	public void HideMenu() {
		Flag.SetActive(true);
		InteractionObject.SetActive(true);
		UITweener mtween = gameObject.GetComponent<UITweener>();
		UITweener blackScreen = GameObject.Find("BlackScreen").GetComponent<UITweener>();
		
		// The menu object deactivates once its forward tween finishes.
		mtween.AddOnFinished(mDeactivateDelegate);
		if (mtween != null && blackScreen != null) {
			blackScreen.Toggle();
			mtween.PlayForward();
			Panel3D.instance.Show3DPanel(0.2f);
		}
		
		MusicManager.instance.StopMusic((int)MUS.Index.HUB001, 1f);
	}
	
	public void Deactivate()
	{
		gameObject.SetActive(false);
	}
	
	public void ShowSettings() {
		HideEverything();
		SettingsTitle.SetActive(true);
		SettingsPanel.SetActive(true);
	}
	
	public void ShowPrivacyPolicy() {
		HideEverything();
		PrivacyPolicyTitle.SetActive(true);
		PrivacyPolicyPanel.SetActive(true);
	}
	
	public void ShowChapterSelector() {
		// Returning early keeps a repeat click from hiding and rebuilding the open section;
		// ShowHelp and ShowCredits do the same.
		if (ChapterSelect.activeSelf) {
			return;
		}
		HideEverything();
		ChapterSelect.SetActive(true);
		UpdateChapterSelector();
		MenuButtonTable.Reposition();
	}
	
	private void UpdateChapterSelector() {
		ChapterSelector.instance.UnHidePanelSelector();
		ChapterSelector.instance.UpdateCurrentPanelSelector();
		ChapterSelector.instance.UpdateChapters();
	}
	
	public void ShowHelp() {
		if (HelpTitle.activeSelf) {
			return;
		}
		HideEverything();
		HelpTitle.SetActive(true);
		HelpPanel.SetActive(true);
		HelpPanel.GetComponent<EscapeHUD>().PlayAnimation();
		MenuButtonTable.Reposition();
	}
	
	public void ShowCredits() {
		if (CreditsTitle.activeSelf) {
			return;
		}
		HideEverything();
		CreditsTitle.SetActive(true);
		CreditsPanel.SetActive(true);
		MenuButtonTable.Reposition();
	}
	
	public void ShowNWProject() {
		HideEverything();
		ProjectSelector.SetActive(true);
		ProjectPanel.SetActive(true);
		MenuButtonTable.Reposition();
		ProjectSelector.GetComponent<FactsSelector>().ShowFactsPanel(0);
	}
	
	public void ShowFacts() {
		HideEverything();
		FactsSelector.SetActive(true);
		FactsPanel.SetActive(true);		
		// The badge is the label's parent; SetNewFacts(0) clears the stored bits once facts are
		// viewed.
		NewFactsLabel.transform.parent.gameObject.SetActive(false);
		
		if (PersistencyAccess.currentInterface != null)
			PersistencyAccess.currentInterface.SetNewFacts(0);
		
		MenuButtonTable.Reposition();
	}
	
	public void HideEverything() {
		if (ChapterSelector.instance != null)
		{
			ChapterSelector.instance.HidePanelSelector();
		}
		
		if (ChapterSelect != null)
			ChapterSelect.SetActive(false);
		
		if (SettingsTitle != null)
			SettingsTitle.SetActive(false);
		
		if (SettingsPanel != null)
			SettingsPanel.SetActive(false);
		
		if (CreditsTitle != null)
			CreditsTitle.SetActive(false);
		
		if (CreditsPanel != null)
			CreditsPanel.SetActive(false);
		
		if (HelpTitle != null)
			HelpTitle.SetActive(false);
		
		if (HelpPanel != null) {
			HelpPanel.GetComponent<EscapeHUD>().HideAll();
			HelpPanel.SetActive(false);
		}
		
		if (FactsSelector != null)
			FactsSelector.SetActive(false);
		
		if (FactsPanel != null)
			FactsPanel.SetActive(false);
		
		if (ProjectSelector != null)
			ProjectSelector.SetActive(false);
		
		if (ProjectPanel != null)
			ProjectPanel.SetActive(false);
		
		if (PrivacyPolicyTitle != null)
			PrivacyPolicyTitle.SetActive(false);

		if (PrivacyPolicyPanel != null)
			PrivacyPolicyPanel.SetActive(false);
		
	}
	
	public void SoundOn()
	{				
		fadeAmount = 3;

	}
	
	public void SoundOff()
	{
		fadeAmount = -3;
	}
	
	public void CheckForNewFacts()
	{
		// The value is a bit field; the badge shows how many bits are set, so 11 (binary 1011)
		// shows 3.
		int newFacts = PersistencyAccess.currentInterface.GetNewFacts();
		if (newFacts > 0) {
			int newFactsCount = PopCount(newFacts);
			NewFactsLabel.transform.parent.gameObject.SetActive(true);
			NewFactsLabel.text = newFactsCount.ToString();
		}
		// A negative value, top bit set, matches neither branch and leaves the badge unchanged.
		if (newFacts == 0) {
			NewFactsLabel.transform.parent.gameObject.SetActive(false);
		}
	}
	
	/// <summary>
	/// Counts bits in parallel: 2-bit sums, then 4-bit sums, then byte sums added by the multiply
	/// and read from the top byte; 11 becomes 6 (pairs 1 and 2), then 3, then 0x03030303 shifted
	/// right 24 gives 3.
	/// </summary>
	private int PopCount (int i)
	{
		i -= (i >> 1) & 0x55555555;
		i = (i & 0x33333333) + ((i >> 2) & 0x33333333);
		return (((i + (i >> 4)) & 0x0F0F0F0F) * 0x01010101) >> 24;
	}
	
	public void OpenDropDownMenu() {
		EnableDropDownMenu();
		UITweener[] tweens = DropDownMenu.GetComponents<UITweener>();
		foreach (UITweener tween in tweens) {
			tween.PlayForward();
		}
		
		MenuButtonTable.Reposition();
	}
	
	public void ToggleDropDownMenu() {
		// Requests are ignored while the first tween is enabled, as it is during a play.
		if (!DropDownMenu.GetComponent<UITweener>().enabled) {
			if (DropDownMenu.activeSelf) {
				CloseDropDownMenu();
			} else {
				OpenDropDownMenu();
			}
		}
	}
	
	public void CloseDropDownMenu() {
		UITweener[] tweens = DropDownMenu.GetComponents<UITweener>();
		foreach (UITweener tween in tweens) {
			tween.PlayReverse();
		}
		
		// Deactivation waits 0.2 s so the reverse tweens can play first.
		Invoke("DisableDropDownMenu", 0.2f);
			
	}
	
	void EnableDropDownMenu() {
		DropDownMenu.SetActive(true);
	}
	
	void DisableDropDownMenu() {
		DropDownMenu.SetActive(false);
	}
}
