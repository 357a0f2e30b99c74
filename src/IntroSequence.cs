/*
 * Runs the intro as three states: a warning popup, a download progress bar and a subtitle video.
 * Start toggles a fade tween and jumps to a bookmarked chapter and panel. ProceedToDownload swaps
 * the warning popup for the download popup, and Update drives the bar along ProgressBarCurve until
 * it reaches 1. ProceedToVideo then starts the subtitles after 0.7 s and hands VideoFinished to
 * the PanelManager relay, which advances past Panel_01_02. ShowCockpit and HideCockpit swap
 * MOVIECUT and TEXTSEQ0 volumes while the cockpit panel is open.
 */
using UnityEngine;

public class IntroSequence : MonoBehaviour {

	/// <summary>
	/// Defaults to warning, the first enum value, so Update does nothing until ProceedToDownload.
	/// </summary>
	private SequenceState mState;
	enum SequenceState
	{
		warning, download, video
	}
	
	public UISlider progressBar;
	public PanelObject Panel_01_02;
	public GameObject WarningPopUp;
	public GameObject DownloadPopUp;
	public GameObject VideoPanel;
	public GameObject PlayButton;
	public GameObject BlackFlag;
	public GameObject BlackFlagText;
	public float progressSpeed;
	
	public EscapeHUD TutorialPanel;
	
	public GameObject CockpitButton;
	public GameObject CockpitPanel;
	public GameObject DokuFact;


	public ChapterSelector chapterSelector;
	public AnimationCurve ProgressBarCurve;
	/// <summary>
	/// Input to ProgressBarCurve; with progressSpeed 0.5, two seconds of download give progressTime
	/// 1 and bar value Evaluate(1).
	/// </summary>
	private float progressTime;

	void Start () {
		UITweener blackScreen = GameObject.Find("BlackScreenSlow").GetComponent<UITweener>();
		if (blackScreen != null) {
			blackScreen.Toggle();			
		}
		JumpToBookmark();
	}

	void JumpToBookmark() {
		int chapter = PlayerPrefs.GetInt("EP2_Bookmark_Chapter", -1);
		int panel = PlayerPrefs.GetInt("EP2_Bookmark_Panel", -1);
		Debug.Log("JUMPING to: " + chapter + "_" + panel);
		
		// Both keys default to -1 when unsaved, so the jump happens only when chapter and panel
		// are both stored.
		if (chapter >= 0 && panel >= 0) {
			chapterSelector.SetChapter(chapter);
			chapterSelector.chapters[chapter].GetComponent<PanelManager>().GoToPanel(panel);
		}
	}
	
	// Update is called once per frame
	void Update () {
	
		if (mState == SequenceState.download) {
			// The download state ends only once the curve yields 1 or more, so a curve that never
			// reaches 1 keeps the bar running.
			if (progressBar.value < 1) {
				progressTime += Time.deltaTime * progressSpeed;
				progressBar.value = ProgressBarCurve.Evaluate(progressTime);
			} else {
				// ProceedToVideo switches mState to video, so this runs once per download.
				ProceedToVideo();
			}
		}
	}
	
	public void ResetIntro() {
	
		mState = SequenceState.warning;
		WarningPopUp.SetActive(true);
		// Removes the deactivate callbacks added by ProceedToDownload and ProceedToVideo, so later
		// tween finishes no longer switch these re-shown popups off.
		WarningPopUp.GetComponent<UITweener>().RemoveOnFinished(new EventDelegate(DeactivateWarningPopUp));
		
		DownloadPopUp.SetActive(true);
		DownloadPopUp.GetComponent<UITweener>().RemoveOnFinished(new EventDelegate(DeactivateDownloadPopUp));
		
		VideoPanel.SetActive(false);
		
		// The bar restarts at 0.06, but the next download frame overwrites it with the curve value
		// from progressTime 0.
		progressBar.value = 0.06f;
		progressTime = 0;
		
		PlayButton.SetActive(true);
		
		Panel3D.instance.SetCurrent3DPanel(0);
		Panel3D.instance.Show3DPanel(0.2f);
		Panel3D.instance.UnfreezePanel();
		
		Panel_01_02.AllowForward = false;
		
		// MOVIECUT loops silently from the start; ShowCockpit raises it to 1 and HideCockpit drops
		// it back to 0.
		SFXManager.instance.PlaySound((int)SFX.Index.MOVIECUT, true);
		SFXManager.instance.SetVolume((int)SFX.Index.MOVIECUT, 0);
		
		CockpitButton.collider.enabled = true;
		
		TutorialPanel.HideAll();
	}
	
	public void RemainingIntroPanels() {
		Panel3D.instance.FreezePanel();
		TutorialPanel.HideAll();
	}
	
	public void ProceedToDownload() {
		mState = SequenceState.download;
		WarningPopUp.SetActive(true);
		UITweener warningTween = WarningPopUp.GetComponent<UITweener>();
		// The popup is deactivated only when its tween finishes, so it animates out before
		// disappearing.
		warningTween.AddOnFinished(new EventDelegate(DeactivateWarningPopUp));
		warningTween.Toggle();
		DownloadPopUp.GetComponent<UITweener>().Toggle();
	}
	
	public void ProceedToVideo() {
		UITweener downloadTween = DownloadPopUp.GetComponent<UITweener>();
		downloadTween.AddOnFinished(new EventDelegate(DeactivateDownloadPopUp));
		downloadTween.Toggle();
		
		VideoPanel.SetActive(true);

		mState = SequenceState.video;
		
		// Subtitles start 0.7 s later, while the download popup is still tweening out.
		Invoke("PlayVideo", 0.7f);
	
		Panel_01_02.AllowForward = true;
		
		// VideoFinished clears this relay when it runs.
		GetComponent<PanelManager>().RelayAction(VideoFinished, PanelManager.RelayDir.both);
		
		MusicManager.instance.PlayMusic((int)MUS.Index.INTRO001B, true, 100, 0.59f);
		MusicManager.instance.PlayMusic((int)MUS.Index.INTRO001C, true, 100, 0.52f);
		
	}

	public void PlayVideo() {

		PlayButton.SetActive(false);
		
		// start movie:
		
		BlackFlag.GetComponent<TextureScroller>().enabled = true;
		UITweener movieSubtitlesTween = BlackFlagText.GetComponent<UITweener>();
		movieSubtitlesTween.enabled = true;
		movieSubtitlesTween.PlayForward();
		
		Debug.Log("PlayVideo");

	}

	public void VideoFinished() {
		UITweener movieSubtitlesTween = BlackFlagText.GetComponent<UITweener>();
		float duration = movieSubtitlesTween.duration;
		
		// intantly hide movie title
		movieSubtitlesTween.duration = 0;
		// The original duration is restored so the next PlayForward keeps its normal length.
		movieSubtitlesTween.PlayReverse();
		movieSubtitlesTween.duration = duration;
		
		// Forward is opened only around this PanelForward call, so the code can advance past
		// Panel_01_02 while user navigation stays blocked.
		Panel_01_02.AllowForward = true;
		PanelManager pm = GetComponent<PanelManager>();
		pm.ClearRelay();
		pm.PanelForward();
		
		Panel_01_02.AllowForward = false;
		
		VideoPanel.SetActive(false);
		
		// end movie:
		
		BlackFlag.GetComponent<TextureScroller>().enabled = false;
		BlackFlagText.GetComponent<UITweener>().enabled = false;
		
	}

	public void DeactivateDownloadPopUp()
	{
		DownloadPopUp.SetActive(false);
	}
	
	public void DeactivateWarningPopUp()
	{
		WarningPopUp.SetActive(false);
	}
	
	public void ShowCockpit()
	{
		DokuFact.SetActive(true);
		CockpitPanel.GetComponent<UITweener>().PlayForward();
		
		// Relaying HideCockpit for both directions and for taps lets either gesture close the
		// cockpit.
		GetComponent<PanelManager>().RelayAction(HideCockpit, PanelManager.RelayDir.both);
		GetComponent<PanelManager>().RelayAction(HideCockpit, PanelManager.RelayDir.tap);
		
		GameObject planet01 = GameObject.Find("3D_Panel_01_01");
		
		// The 3D panel may exist as an instantiated copy, so the clone name is tried as well.
		if (planet01 == null)
		{
			planet01 = GameObject.Find("3D_Panel_01_01(Clone)");
		}
			
		if (planet01 != null)
		{
			GameObject interactionPoint = GameObject.Find("InteractionPoint_01_01");
			Debug.Log(interactionPoint);
			interactionPoint.GetComponent<PlayAnimation>().PlayAnim();
		}
		
		SFXManager.instance.SetVolume((int)SFX.Index.MOVIECUT, 1.0f);
		SFXManager.instance.SetVolume((int)SFX.Index.TEXTSEQ0, 0f);
	}
	
	public void HideCockpit()
	{
		// DokuFact's active state marks the cockpit as open, so repeated relay calls do not
		// reverse the tween or change volumes again.
		if (DokuFact.activeSelf)
		{
			DokuFact.SetActive(false);
			CockpitPanel.GetComponent<UITweener>().PlayReverse();
			SFXManager.instance.SetVolume((int)SFX.Index.MOVIECUT, 0f);
			SFXManager.instance.SetVolume((int)SFX.Index.TEXTSEQ0, 1.0f);
			CockpitButton.collider.enabled = true;
		}
	}
	
	public void DisableCockpitButton()
	{
		CockpitButton.collider.enabled = false;
		GameObject.Find("3D_Panel_Cam").GetComponent<SFXTilt>().StopTiltSFX();
	}
	
	public void TutorialShowFlag()
	{
	// Stores 1 under TutorialDoneEP2 and saves PlayerPrefs at once.
	int seenTutorial = 1;
		PlayerPrefs.SetInt("TutorialDoneEP2", seenTutorial);
		PlayerPrefs.Save();

	}
}
