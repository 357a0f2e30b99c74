/*
 * Plays a scripted, animated hacking scene built from UI tweeners: connector lines grow, a connect
 * window opens, typed text fills the login labels, a token travels into a lock, and download,
 * upload and fade panels follow. Each step starts the next, mostly through tweener onFinished
 * callbacks and delayed Invoke calls. ResetSequence rewinds everything and clears callbacks, then
 * RestoreCallbacksAndPlay re-registers the first chain and starts Connector1. The PanelManager on
 * the same object gets relay actions (SkipToLogin, SkipToDownload, SkipToErek) and AllowForward
 * flags, so moving the panel forward can jump the scene to its next stage. A second pass
 * (connectors 5 and 6, LoginWindow2, the upload window and ShadowPanel2 to 4) replays the connect
 * and login steps.
 */
using UnityEngine;

public class HackingSequence : MonoBehaviour
{	
	/* States */
	enum SequenceState { connecting, loginInput, loginSubmit, download };

	/* Prefabs */
	public GameObject MaxPanel;
	/// <summary>
	/// Shown in order: ShadowPanel during the first login, then ShadowPanel2, 3 and 4 after the
	/// second login, each started three seconds after the one before.
	/// </summary>
	public GameObject ShadowPanel;
	public GameObject ShadowPanel2;
	public GameObject ShadowPanel3;
	public GameObject ShadowPanel4;
	/// <summary>
	/// The typing simulation appends every character to both label pairs at once, so both login
	/// windows show the same text.
	/// </summary>
	public UILabel UserName;
	public UILabel Password;
	public UILabel UserName2;
	public UILabel Password2;
	/// <summary>
	/// Its collider and Highlight child stay off until typing ends in EnableButton, or until
	/// SkipToLogin turns them on.
	/// </summary>
	public GameObject SubmitButton;

	/* Conntector lines */
	public GameObject Connector1;
	/// <summary>
	/// Connectors 3, 4 and 7 chain through onFinished callbacks (3 finishes, then 4 plays, then 7).
	/// Connectors 5 and 6 carry the reconnect pass.
	/// </summary>
	public GameObject Connector2;
	public GameObject Connector3;
	public GameObject Connector4;
	public GameObject Connector5;
	public GameObject Connector6;
	public GameObject Connector7;

	public GameObject ConnectWindow;
	public GameObject LoginWindow;
	public GameObject LoginWindow2;
	public GameObject AuthWindow;
	
	public GameObject DownloadWindow;
	/// <summary>
	/// Parallel arrays: ActivateDownload1 to 3 hide button N-1 and show progress N-1, so each array
	/// needs at least three entries.
	/// </summary>
	public GameObject[] DownloadButton;
	public GameObject[] DownloadProgress;
	public GameObject ServerStuff;
	
	public GameObject LockIcon;
	public GameObject LockIconBackdrop;
	public GameObject Token;
	/// <summary>
	/// Update compares Token's world height with this object's, to decide when the token has
	/// reached the split point.
	/// </summary>
	public GameObject SplitToken;
	public GameObject ClampTop;
	public GameObject ClampBot;

	public GameObject UploadWindow;
	public GameObject BlackFade;

	public GameObject FileObjectDown;
	public GameObject FileObjectUp;
	
	public UISlider UploadProgress;

	/// <summary>
	/// Rewound and replayed once for every typed character.
	/// </summary>
	public UITweener Keyboard;
	/// <summary>
	/// Spawned at Connector7 once per keystroke while MaxPanel is active, and destroyed by
	/// DestroyKeyData when its own tweener finishes.
	/// </summary>
	public GameObject KeyData;
	
	/// <summary>
	/// Indexed by ShowContent. HideContent hides every entry.
	/// </summary>
	public GameObject[] ContentPanel;

	public GameObject InteractionPoint1;
	public GameObject InteractionPoint2;
	public GameObject InteractionPoint3;

	/// <summary>
	/// The forward relay saved by ShowContent and put back by HideContent, so opening a content
	/// overlay does not lose the pending skip action.
	/// </summary>
	PanelManager.VoidFunction tempRelayFunc;

	#region strings and index for typing simulation
	
	/* Texts */
	const string cUserString = "tnorberg";
	const string cPassString = "PASSWORD_PLACEHOLDER";
	const string cPassHidden = "**************";
	/// <summary>
	/// Character pool that RandomizeText samples.
	/// </summary>
	const string cRandomChars = "!?\\]}{³²+~..#'1B37010 05.1cV% **~11_B1jô...23#§\"(ug$.-00dlc 64_ _1a[='1156#705..1;.µ&%3as-a__j";
	/// <summary>
	/// Index of the next character to type. Each index goes back to 0 when its string is done, and
	/// a 0 index on entry clears the labels.
	/// </summary>
	int mUserIndex = 0;
	int mPassIndex = 0;

	#endregion //strings and index for typing simulation

	/// <summary>
	/// Scratch copy of a tweener's onFinished list, used by CloseLock and ResetLock. It is
	/// overwritten for each child tweener.
	/// </summary>
	EventDelegate[] tempDelegates = null;

	/// <summary>
	/// Taken from the same GameObject in Awake. It handles forward and back navigation and the
	/// relay actions.
	/// </summary>
	PanelManager pm;
	
	SequenceState mState = SequenceState.connecting;

	void Awake()
	{
		pm = GetComponent<PanelManager>();
	}

	/// <summary>
	/// Camera control on the object named "UICamera" follows this component's enabled state.
	/// ShowContent and HideContent also switch it off and on around an overlay.
	/// </summary>
	void OnEnable()
	{
		GameObject.Find("UICamera").GetComponent<CameraMan>().enabled = true;
	}

	void OnDisable()
	{
		GameObject.Find("UICamera").GetComponent<CameraMan>().enabled = false;
	}

	/// <summary>
	/// Entry point. It resets the scene, then registers SkipToLogin as the forward relay and allows
	/// forward on panel 0, so moving forward during the connect animation jumps straight to the
	/// login state.
	/// </summary>
	void StartHacking()
	{
		GameObject.Find("UICamera").GetComponent<CameraMan>().enabled = true;

		// RestoreCallbacksAndPlay turns off connectors 2 to 7 but not Connector1, and
		// DeactivateYellowConnectors turns Connector1 off, so it is switched on here before its
		// tween plays again.
		Connector1.SetActive(true);

		ResetSequence();

		pm.RelayAction(SkipToLogin, PanelManager.RelayDir.forward);
		pm.Panels[0].AllowForward = true;
	}

	/// <summary>
	/// Rewinds every tween at once, hides all windows, clears the labels and resets the download
	/// sliders. The chain restarts 0.5 s later in RestoreCallbacksAndPlay. The music calls reverse
	/// the swap that ShadowmanReconnect and SkipToErek make from track 16 to 17.
	/// </summary>
	void ResetSequence()
	{
		// Arguments are the tweener index on the object, the duration to leave behind and the
		// delay. Connector1 is rewound and then set to 1.5 s for its next forward play.
		ResetTweener(Connector1, 0, 1.5f, 0);
		ResetTweener(Connector2, 0, 2.0f, 0);
		ResetTweener(Connector3, 0, 0.2f, 0);
		ResetTweener(Connector4, 0, 0.2f, 0);
		
		ResetTweener(Connector5, 0, 1.5f, 0);
		ResetTweener(Connector6, 0, 2.0f, 0);
		ResetTweener(Connector7, 0, 0.2f, 0);
		
		ResetTweener(Token, 0, 3f, 0);

		ResetTweener(ConnectWindow, 0, 0.2f, 0);
		
		ResetTweener(LockIcon, 0, 0.2f, 0);
		// LockIcon has two tweeners on its own object, so both indices are rewound.
		ResetTweener(LockIcon, 1, 0.2f, 0);

		ResetTweener(ShadowPanel, 0, 0.2f, 0);
		ResetTweener(ShadowPanel2, 0, 0.2f, 0);
		ResetTweener(ShadowPanel3, 0, 0.2f, 0);
		ResetTweener(ShadowPanel4, 0, 0.2f, 0);
		ResetTweener(ShadowPanel4, 1, 4f, 0); //SecondTween

		ResetTweener(AuthWindow, 0, 0.2f, 0);

		ResetTweener(ClampBot, 0, 0.5f, 0);
		ResetTweener(ClampBot, 1, 0.5f, 0);
		ResetTweener(ClampTop, 0, 0.5f, 0);
		ResetTweener(ClampTop, 1, 0.5f, 0);
		ResetTweener(BlackFade, 0, 6f, 0);

		/* Reset lock */
		LockIcon.SetActiveRecursively(true);
		UITweener[] tweens = LockIcon.GetComponentsInChildren<UITweener>();
		foreach(UITweener tween in tweens)
			ResetTweener(tween, 0.3f, 0f);
		LockIcon.SetActive(false);

		/* Reset connector lines */
		Connector2.SetActive(false);

		/* Set Shadowman panels */
		ShadowPanel.SetActive(false);
		ShadowPanel2.SetActive(false);
		ShadowPanel3.SetActive(false);
		ShadowPanel4.SetActive(false);

		/* Set locker clamps */
		ClampBot.SetActive(false);
		ClampTop.SetActive(false);

		/* Reset username / password simulation */
		mUserIndex = 0;
		mPassIndex = 0;
		UserName.text = string.Empty;
		Password.text = string.Empty;
		UserName2.text = string.Empty;
		Password2.text = string.Empty;

		/* Log-In Window */
		LoginWindow.SetActive(false);
		LoginWindow2.SetActive(false);

		/* Auth Window */
		AuthWindow.SetActive(false);

		// Starting positions for the token animation. Update's height check depends on where these
		// two objects sit.
		Token.transform.localPosition = new Vector3(-3f, 135.5f, -160);
		SplitToken.transform.localPosition = new Vector3(-3f, -35.78f, -160);

		/* Download Window */
		DownloadWindow.SetActive(true);
		foreach (GameObject button in DownloadButton)
		{
			button.SetActive(true);
		}
		foreach (GameObject progress in DownloadProgress)
		{
			// Each progress bar is reset to a 0.06 slider value and then hidden until its
			// ActivateDownload method shows it.
			progress.SetActiveRecursively(true);
			
			UISlider slider = progress.GetComponentsInChildren<UISlider>(true)[0];
			slider.gameObject.SetActive(true);
			slider.value = 0.06f;
			
			progress.SetActive(false);
		}
		
		// DownloadWindow is briefly active here so the logout button's collider and Highlight can
		// be turned off before the window is hidden again.
		Transform backButton = DownloadWindow.transform.FindChild("Btn_Logout");
		backButton.collider.enabled = false;
		backButton.transform.FindChild("Highlight").gameObject.SetActive(false);
		
		DownloadWindow.SetActive(false);
		UploadWindow.SetActive(false);
		ServerStuff.SetActive(false);
		
		/* Reset connect icon */
		LockIcon.SetActive(false);

		/* Reset SubmitButton*/
		SubmitButton.gameObject.collider.enabled = false;
		SubmitButton.transform.FindChild("Highlight").gameObject.SetActive(false);

		// ResetTweener cleared every callback, so nothing reacts to these tweens until
		// RestoreCallbacksAndPlay re-adds them 0.5 s later.
		Invoke("RestoreCallbacksAndPlay", 0.5f);

		/* Restart MusicManager */
		MusicManager.instance.StopMusic(17, 10f);
		MusicManager.instance.PlayMusic(16, true, 10f, 0.61f);
	}

	#region Restore Callbacks
	/// <summary>
	/// Snaps one tweener back to its start without side effects. It clears onFinished so the rewind
	/// fires nothing, sets duration and delay to 0 so PlayReverse lands at the start at once, then
	/// stores the given values for the next play. Example: (Connector2, 0, 2.0f, 0) rewinds its
	/// first tweener and leaves it set to 2 s. tweenIndex must be less than the number of tweeners
	/// on obj.
	/// </summary>
	void ResetTweener(GameObject obj, int tweenIndex, float duration, float delay)
	{
		UITweener[] tween = obj.GetComponents<UITweener>();
		tween[tweenIndex].onFinished.Clear();
		tween[tweenIndex].duration = 0f;
		tween[tweenIndex].delay = 0f;
		tween[tweenIndex].PlayReverse();
		tween[tweenIndex].duration = duration;
		tween[tweenIndex].delay = delay;
	}

	void ResetTweener(UITweener tween, float duration, float delay)
	{
		tween.onFinished.Clear();
		tween.duration = 0f;
		tween.delay = 0f;
		tween.PlayReverse();
		tween.duration = duration;
		tween.delay = delay;
	}

	/// <summary>
	/// Builds the first-pass chain: Connector1 ends, then ShowConnectingWindow,
	/// ExtendSecondConnector, Connector2, HideConnectingWindow, DisableConnectingWindow and
	/// ShowLoginWindow. Typing and ShowLock then start, and Shadowman's tween leads on to
	/// connectors 3, 4 and 7.
	/// </summary>
	void RestoreCallbacksAndPlay()
	{
		/* Enable Maximilian */
		MaxPanel.SetActive(true);
	
		/* Show Objects */
		Token.SetActive(true);
		LockIcon.SetActive(true);
		// Rewinds the lock's child tweens while keeping their callbacks.
		ResetLock();

		UITweener tweenConnector1 = Connector1.GetComponent<UITweener>();
		UITweener tweenConnector3 = Connector3.GetComponent<UITweener>();
		UITweener tweenConnector4 = Connector4.GetComponent<UITweener>();

		UITweener tweenToken = Token.GetComponent<UITweener>();
		UITweener tweenTokenSplit = SplitToken.GetComponents<UITweener>()[1];

		UITweener[] tweenLock = LockIcon.GetComponentsInChildren<UITweener>();
		
		UITweener tweenShadowman = ShadowPanel.GetComponent<UITweener>();
		UITweener tweenAuthWindow = AuthWindow.GetComponent<UITweener>();
		UITweener tweenBackdrop = LockIconBackdrop.GetComponent<UITweener>();


		tweenConnector1.AddOnFinished(new EventDelegate(ShowConnectingWindow));
		tweenConnector3.AddOnFinished(new EventDelegate(ActivateConnector4));
		tweenConnector4.AddOnFinished(new EventDelegate(ActivateConnector7));

		// The token's arrival closes the auth window and opens the lock.
		tweenToken.AddOnFinished(new EventDelegate(HideAuthWindow));
		tweenToken.AddOnFinished(new EventDelegate(OpenLock));

		tweenAuthWindow.AddOnFinished(new EventDelegate(SendToken));

		tweenShadowman.AddOnFinished(new EventDelegate(ActivateConnector3));

		// The lock backdrop finishing brings up the server graphics and the download window.
		tweenBackdrop.AddOnFinished(new EventDelegate(ShowServerStuff));
		tweenBackdrop.AddOnFinished(new EventDelegate(ShowDownloadWindow));

		/* Add callbacks to lock icon */
		foreach(UITweener tween in tweenLock)
		{
			if (tween.gameObject == LockIcon) continue;
			
			tween.AddOnFinished(new EventDelegate(ShowServerStuff));
			tween.AddOnFinished(new EventDelegate(ShowDownloadWindow));
			break;
		}

		/* Disable connectors */
		Connector2.SetActive(false);
		Connector3.SetActive(false);
		Connector4.SetActive(false);
		Connector5.SetActive(false);
		Connector6.SetActive(false);
		Connector7.SetActive(false);

		Token.SetActive(false);
		SplitToken.SetActive(false);

		LockIcon.SetActive(false);

		FileObjectDown.SetActive(false);
		FileObjectUp.SetActive(false);

		/* Enable Connector 1 - start process */
		tweenConnector1.PlayForward();
	}
	#endregion

	/// <summary>
	/// HideShadowman is triggered by position rather than by a tween callback: it runs once the
	/// active Token's world y is at or below SplitToken's while SplitToken is hidden. OpenLock
	/// hides the token and ends the check.
	/// </summary>
	void Update()
	{
		if (Token.activeSelf && !SplitToken.activeSelf)
		{
			if (Token.transform.position.y <= SplitToken.transform.position.y)
			{
				HideShadowman();
			}
		}
	}

	#region Connecting Sequence

	/// <summary>
	/// Clears the alpha tween's callbacks before hooking ExtendSecondConnector, so callbacks left
	/// from an earlier open or close do not stack.
	/// </summary>
	public void ShowConnectingWindow()
	{
		ConnectWindow.SetActive(true);
		TweenAlpha tween = ConnectWindow.GetComponent<TweenAlpha>();
		tween.onFinished.Clear();
		tween.AddOnFinished(new EventDelegate(ExtendSecondConnector));
		tween.PlayForward();
		ConnectWindow.GetComponent<TweenScale>().PlayForward();
	}

	public void ShowConnectingWindow2()
	{
		ConnectWindow.SetActive(true);
		TweenAlpha tween = ConnectWindow.GetComponent<TweenAlpha>();
		tween.onFinished.Clear();
		tween.AddOnFinished(new EventDelegate(ExtendSecondConnector2));
		tween.PlayForward();
		ConnectWindow.GetComponent<TweenScale>().PlayForward();
	}

	public void ExtendSecondConnector()
	{
		// Removes itself so the reverse play in HideConnectingWindow, which ends on this same
		// tween, does not extend the connector again. A new EventDelegate for the same method
		// matches the registered one.
		ConnectWindow.GetComponent<TweenAlpha>().RemoveOnFinished(new EventDelegate(ExtendSecondConnector));
		
		Connector2.SetActive(true);
		UITweener tweenConnector2 = Connector2.GetComponent<UITweener>();
		tweenConnector2.AddOnFinished(new EventDelegate(HideConnectingWindow));
		tweenConnector2.PlayForward();
	}

	public void ExtendSecondConnector2()
	{
		ConnectWindow.GetComponent<TweenAlpha>().RemoveOnFinished(new EventDelegate(ExtendSecondConnector2));
		
		Connector6.SetActive(true);
		UITweener tweenConnector6 = Connector6.GetComponent<UITweener>();
		tweenConnector6.AddOnFinished(new EventDelegate(HideConnectingWindow2));
		tweenConnector6.PlayForward();
	}
	
	/// <summary>
	/// Called from ShowLock and from ShadowmanReconnect. The guard keeps an already visible panel
	/// from replaying its tween.
	/// </summary>
	public void ShowShadowman()
	{
		/* Return, if panel is already active */
		if (ShadowPanel.activeSelf) return;

		ShadowPanel.SetActive(true);
		ShadowPanel.GetComponent<UITweener>().PlayForward();
	}

	public void ShowShadowman2()
	{
		/* Return, if panel is already active */
		if (ShadowPanel2.activeSelf) return;
		
		ShadowPanel2.SetActive(true);
		ShadowPanel2.GetComponent<UITweener>().PlayForward();
		// ShowShadowman3 follows after 3 s and ShowShadowman4 3 s after that. The guards turn
		// repeated invokes into no-ops.
		Invoke("ShowShadowman3", 3f);
	}

	public void ShowShadowman3()
	{
		/* Return, if panel is already active */
		if (ShadowPanel3.activeSelf) return;
		
		ShadowPanel3.SetActive(true);
		ShadowPanel3.GetComponent<UITweener>().PlayForward();

		Invoke("ShowShadowman4", 3f);
	}

	public void ShowShadowman4()
	{
		/* Return, if panel is already active */
		if (ShadowPanel4.activeSelf) return;

		ShadowPanel4.SetActive(true);
		ShadowPanel4.GetComponent<UITweener>().PlayForward();
		ShadowPanel4.GetComponent<TweenScale>().PlayForward();
		// The last panel allows its parent panel to move forward, starts the black fade, and fades
		// the music 2 s later.
		ShadowPanel4.transform.parent.GetComponent<PanelObject>().AllowForward = true;
		BlackFade.GetComponent<UITweener>().PlayForward();
		Invoke("ErekMusicFadeOut", 2f);
	}

	public void ShadowmanReconnectDelayed()
	{
		// MaxPanel hides at 0.5 s and the reconnect starts at 2 s. With MaxPanel off, the second
		// login spawns no KeyData.
		Invoke("HideMax", 0.5f);
		Invoke("ShadowmanReconnect", 2f);
	}

	public void HideMax()
	{
		MaxPanel.SetActive(false);
	}
	
	/// <summary>
	/// Starts the second pass: Connector5, ShowConnectingWindow2, ExtendSecondConnector2,
	/// Connector6, HideConnectingWindow2, DisableConnectingWindow2, ShowLoginWindow2.
	/// DisableConnectingWindow is removed from the shared alpha tween so closing the window this
	/// time leads only to the second login.
	/// </summary>
	public void ShadowmanReconnect()
	{
		ShowShadowman();
		
		Connector5.SetActive(true);
		UITweener tweenConnector5 = Connector5.GetComponent<UITweener>();
		TweenAlpha tw = ConnectWindow.GetComponent<TweenAlpha>();
		tw.RemoveOnFinished(new EventDelegate(DisableConnectingWindow));
		tweenConnector5.AddOnFinished(new EventDelegate.Callback(ShowConnectingWindow2));

		tweenConnector5.PlayForward();

		MusicManager.instance.StopMusic(16, 10f);
		
		MusicManager.instance.PlayMusic(17, true, 10f, 0.61f);
	}

	/// <summary>
	/// Clears Shadowman's callbacks before reversing, so the rewind does not call
	/// ActivateConnector3 again. The panel is disabled after 0.3 s, which leaves room for the 0.2 s
	/// duration set in ResetSequence.
	/// </summary>
	public void HideShadowman()
	{
		UITweener tweenShadowman = ShadowPanel.GetComponent<UITweener>();
		tweenShadowman.onFinished.Clear();
		tweenShadowman.PlayReverse();

		HideRedConnectors();
		OpenClamp();

		Invoke("DisableShadowman", 0.3f);

		SplitToken.SetActive(false);
	}

	/// <summary>
	/// Retracts the two lines in 0.2 s each: Connector2 first, then Connector1 0.2 s later.
	/// ShowConnectingWindow is removed so Connector1 finishing in reverse does not reopen the
	/// connect window.
	/// </summary>
	public void HideYellowConnectors()
	{
		UITweener tweenConnector1 = Connector1.GetComponent<UITweener>();
		UITweener tweenConnector2 = Connector2.GetComponent<UITweener>();

		tweenConnector1.duration = 0.2f;
		tweenConnector2.duration = 0.2f;

		tweenConnector1.RemoveOnFinished(new EventDelegate(ShowConnectingWindow));

		// MonoBehaviour.Invoke on the tweener calls its own PlayReverse method after the delay.
		tweenConnector1.Invoke("PlayReverse", 0.2f);
		tweenConnector2.PlayReverse();

		Invoke("DeactivateYellowConnectors", 0.4f);
	}

	/// <summary>
	/// Runs after both 0.2 s reversals. It puts back forward durations of 1.5 s and 2.5 s and the
	/// ShowConnectingWindow callback, so a later forward play chains again.
	/// </summary>
	public void DeactivateYellowConnectors()
	{
		UITweener tweenConnector1 = Connector1.GetComponent<UITweener>();
		UITweener tweenConnector2 = Connector2.GetComponent<UITweener>();

		tweenConnector1.duration = 1.5f;
		tweenConnector2.duration = 2.5f;

		tweenConnector1.AddOnFinished(new EventDelegate(ShowConnectingWindow));
		
		Connector1.SetActive(false);
		Connector2.SetActive(false);

	}

	/// <summary>
	/// Retracts from the far end: Connector7 at once, 4 after 0.2 s, 3 after 0.4 s, each over 0.2
	/// s. The chaining callbacks are removed so finishing in reverse does not reactivate the next
	/// line. Cleanup at 0.6 s follows the last reversal.
	/// </summary>
	public void HideRedConnectors()
	{
		UITweener tweenConnector3 = Connector3.GetComponent<UITweener>();
		UITweener tweenConnector4 = Connector4.GetComponent<UITweener>();
		UITweener tweenConnector7 = Connector7.GetComponent<UITweener>();

		tweenConnector3.duration = 0.2f;
		tweenConnector4.duration = 0.2f;
		tweenConnector7.duration = 0.2f;

		tweenConnector3.RemoveOnFinished(new EventDelegate(ActivateConnector4));
		tweenConnector4.RemoveOnFinished(new EventDelegate(ActivateConnector7));

		tweenConnector3.Invoke("PlayReverse", 0.4f);
		tweenConnector4.Invoke("PlayReverse", 0.2f);
		tweenConnector7.PlayReverse();
		
		Invoke("DeactivateRedConnectors", 0.6f);
	}
	
	/// <summary>
	/// Restores zero delay, 0.2 s durations and the 3, then 4, then 7 callbacks, so a later forward
	/// play chains as before.
	/// </summary>
	public void DeactivateRedConnectors()
	{
		UITweener tweenConnector3 = Connector3.GetComponent<UITweener>();
		UITweener tweenConnector4 = Connector4.GetComponent<UITweener>();
		UITweener tweenConnector7 = Connector7.GetComponent<UITweener>();

		tweenConnector4.delay = 0f;

		tweenConnector3.duration = 0.2f;
		tweenConnector4.duration = 0.2f;
		tweenConnector7.duration = 0.2f;

		tweenConnector3.AddOnFinished(new EventDelegate(ActivateConnector4));
		tweenConnector4.AddOnFinished(new EventDelegate(ActivateConnector7));

		Connector3.SetActive(false);
		Connector4.SetActive(false);
		Connector7.SetActive(false);
	}

	public void ActivateConnector3()
	{
		Connector3.SetActive(true);
		Connector3.GetComponent<UITweener>().PlayForward();
	}

	public void DisableShadowman()
	{
		ShadowPanel.SetActive(false);
	}

	public void ActivateConnector4()
	{
		Connector4.SetActive(true);
		Connector4.GetComponent<UITweener>().PlayForward();
	}

	public void ActivateConnector7()
	{
		Connector7.SetActive(true);
		Connector7.GetComponent<UITweener>().PlayForward();
	}

	/// <summary>
	/// When the reverse fade ends, DisableConnectingWindow removes itself, hides the window and
	/// opens the login window.
	/// </summary>
	public void HideConnectingWindow()
	{
		TweenAlpha tween = ConnectWindow.GetComponent<TweenAlpha>();
		tween.AddOnFinished(new EventDelegate(DisableConnectingWindow));
		tween.PlayReverse();
		ConnectWindow.GetComponent<TweenScale>().PlayReverse();
	}

	public void HideConnectingWindow2()
	{
		TweenAlpha tween = ConnectWindow.GetComponent<TweenAlpha>();
		tween.AddOnFinished(new EventDelegate(DisableConnectingWindow2));
		tween.PlayReverse();
		ConnectWindow.GetComponent<TweenScale>().PlayReverse();
	}

	public void DisableConnectingWindow()
	{
		TweenAlpha tween = ConnectWindow.GetComponent<TweenAlpha>();
		tween.RemoveOnFinished(new EventDelegate(DisableConnectingWindow));
		ConnectWindow.SetActive(false);

		ShowLoginWindow();
	}

	public void DisableConnectingWindow2()
	{
		TweenAlpha tween = ConnectWindow.GetComponent<TweenAlpha>();
		tween.RemoveOnFinished(new EventDelegate(DisableConnectingWindow2));
		ConnectWindow.SetActive(false);
		
		ShowLoginWindow2();
	}
	#endregion

	#region Login Sequence
	/// <summary>
	/// Typing starts 1 s later. ShowLock also brings in Shadowman, whose finish starts the red
	/// connectors.
	/// </summary>
	public void ShowLoginWindow()
	{
		LoginWindow.SetActive(true);
		TweenAlpha tween = LoginWindow.GetComponent<TweenAlpha>();
		tween.PlayForward();

		LoginWindow.GetComponent<TweenScale>().PlayForward();

		Invoke("InputUser", 1f);
		ShowLock();
	}

	/// <summary>
	/// Second-pass login. Labels are cleared first, and typing starts after 0.5 s.
	/// </summary>
	public void ShowLoginWindow2()
	{
		UserName2.text = string.Empty;
		Password2.text = string.Empty;

		LoginWindow2.SetActive(true);
		TweenAlpha tween = LoginWindow2.GetComponent<TweenAlpha>();
		tween.PlayForward();
		
		LoginWindow2.GetComponent<TweenScale>().PlayForward();
		
		Invoke("InputUser", 0.5f);
	}

	public void ShowLock()
	{
		LockIcon.SetActive(true);

		LockIcon.GetComponent<TweenAlpha>().PlayForward();
		LockIcon.GetComponent<TweenScale>().PlayForward();

		ShowShadowman();
	}

	/// <summary>
	/// Reverses the lock fade and scale, then hides it after 0.2 s, matching the durations set in
	/// ResetSequence.
	/// </summary>
	void HideLock()
	{
		LockIcon.GetComponent<TweenAlpha>().PlayReverse();
		LockIcon.GetComponent<TweenScale>().PlayReverse();

		Invoke("DisableLock", 0.2f);
	}

	void DisableLock()
	{
		LockIcon.SetActive(false);
	}

	/// <summary>
	/// Types one character per call and reschedules itself after a random 0.05 to 0.2 s. For an
	/// n-character name, n calls append and call n+1 sees the end, resets the index and schedules
	/// InputPass 0.8 s later.
	/// </summary>
	void InputUser()
	{
		//If beginning, clear Text
		if (mUserIndex == 0)
		{
			Password.text = string.Empty;
			UserName.text = string.Empty;

			Password2.text = string.Empty;
			UserName2.text = string.Empty;
		}
			
		if (mUserIndex < cUserString.Length)
		{
			UserName.text += cUserString[mUserIndex];
			UserName2.text += cUserString[mUserIndex];
			mUserIndex++;

			Invoke("InputUser", Random.Range(0.05f, 0.2f));

			Keyboard.ResetToBeginning();
			Keyboard.PlayForward();

			if (MaxPanel.activeSelf)
			{
				// Each keystroke spawns a KeyData object at Connector7. An EventDelegate bound by
				// method name, with its parameter set to the spawned object, destroys that copy
				// when its tween finishes.
				GameObject newKeyData = Instantiate(
					KeyData, 
					Connector7.transform.position, 
					Quaternion.identity) as GameObject;
				UITweener tween = newKeyData.GetComponent<UITweener>();
				EventDelegate del = new EventDelegate(this, "DestroyKeyData");
				del.parameters[0] = new EventDelegate.Parameter(tween.gameObject, "gameObject");
				tween.AddOnFinished(del);
			}
		}
		else
		{
			mUserIndex = 0;
			Invoke("InputPass", 0.8f);
		}
	}

	/// <summary>
	/// Types the masked string one asterisk at a time (14 keystrokes) at 0.1 to 0.3 s intervals,
	/// then resets the index and calls EnableButton.
	/// </summary>
	void InputPass()
	{	
		//If beginning, clear Text
		if (mPassIndex == 0)
		{
			Password.text = string.Empty;
			Password2.text = string.Empty;
		}

		if (mPassIndex < cPassHidden.Length)
		{
			Password.text += cPassHidden[mPassIndex];
			Password2.text += cPassHidden[mPassIndex];
			mPassIndex++;

			Invoke("InputPass", Random.Range(0.1f, 0.3f));

			Keyboard.ResetToBeginning();
			Keyboard.PlayForward();

			if (MaxPanel.activeSelf)
			{
				GameObject newKeyData = Instantiate(
					KeyData, 
					Connector7.transform.position, 
					Quaternion.identity) as GameObject;
				UITweener tween = newKeyData.GetComponent<UITweener>();
				EventDelegate del = new EventDelegate(this, "DestroyKeyData");
				del.parameters[0] = new EventDelegate.Parameter(tween.gameObject, "gameObject");
				tween.AddOnFinished(del);
			}
		}
		else
		{
			mPassIndex = 0;
			EnableButton();
		}
	}
	
	public void DestroyKeyData(GameObject keyData)
	{
		Destroy(keyData);
	}

	/// <summary>
	/// The SkipToLogin relay is cleared since login has been reached. If LoginWindow2 is showing,
	/// this is the second pass: the window closes itself, the lock opens, and DisableLoginWindow2
	/// then shows the upload window and ShadowPanel2. Otherwise the Submit button becomes
	/// clickable.
	/// </summary>
	void EnableButton()
	{
		pm.ClearRelay();

		if (LoginWindow2.activeSelf)
		{
			TweenAlpha tween = LoginWindow2.GetComponent<TweenAlpha>();
			tween.AddOnFinished(new EventDelegate(DisableLoginWindow2));
			tween.PlayReverse();
			LoginWindow2.GetComponent<TweenScale>().PlayReverse();
			OpenLock();
		}
		else
		{
			SubmitButton.collider.enabled = true;
			SubmitButton.GetComponent<UIButton>().SetState(UIButtonColor.State.Normal, true);
			SubmitButton.transform.FindChild("Highlight").gameObject.SetActive(true);
		}
	}
	#endregion
	
	/// <summary>
	/// After the fade, DisableLoginWindow opens the auth window. Moving forward meanwhile runs
	/// SkipToDownload.
	/// </summary>
	public void HideLoginWindow()
	{
		TweenAlpha tween = LoginWindow.GetComponent<TweenAlpha>();
		tween.AddOnFinished(new EventDelegate(DisableLoginWindow));
		tween.PlayReverse();
		LoginWindow.GetComponent<TweenScale>().PlayReverse();

		pm.Panels[0].AllowForward = true;
		pm.RelayAction(SkipToDownload, PanelManager.RelayDir.forward);
	}

	public void DisableLoginWindow()
	{
		TweenAlpha tween = LoginWindow.GetComponent<TweenAlpha>();
		tween.RemoveOnFinished(new EventDelegate(DisableLoginWindow));
		LoginWindow.SetActive(false);

		ShowAuthWindow();
	}

	public void DisableLoginWindow2()
	{
		TweenAlpha tween = LoginWindow2.GetComponent<TweenAlpha>();
		tween.RemoveOnFinished(new EventDelegate(DisableLoginWindow2));
		LoginWindow2.SetActive(false);
		
		ShowUploadWindow();
		ShowShadowman2();
	}

	/// <summary>
	/// SendToken is hooked to the fade-in and removes itself once it runs.
	/// </summary>
	public void ShowAuthWindow()
	{
		AuthWindow.SetActive(true);
		TweenAlpha tween = AuthWindow.GetComponent<TweenAlpha>();
		tween.AddOnFinished(new EventDelegate(SendToken));
		tween.PlayForward();
		AuthWindow.GetComponent<TweenScale>().PlayForward();
	}

	public void ShowUploadWindow()
	{
		//Clear Callbacks Uploadwindow activates itself
		pm.ClearRelay();

		UploadWindow.SetActive(true);
		TweenAlpha tween = UploadWindow.GetComponent<TweenAlpha>();
		tween.PlayForward();

		UploadWindow.GetComponent<TweenScale>().PlayForward();

		FileObjectUp.SetActive(true);
		foreach (UITweener t in FileObjectDown.GetComponents<UITweener>())
			t.PlayForward();
	}

	public void SendToken()
	{
		AuthWindow.GetComponent<TweenAlpha>().RemoveOnFinished(new EventDelegate(SendToken));
		Token.SetActive(true);
		Token.GetComponent<UITweener>().PlayForward();
	}

	/// <summary>
	/// Plays the lock's child tweens forward. In the first pass the first child's callback then
	/// opens the server graphics and the download window. CloseLock clears those callbacks, so the
	/// second-pass call opens only the lock.
	/// </summary>
	public void OpenLock()
	{
		LockIcon.audio.Play();
		foreach (Transform t in LockIcon.transform)
		{
			UITweener tw = t.GetComponent<UITweener>();
			if (tw != null) tw.PlayForward();
		}

		Token.SetActive(false);
	}

	public void CloseLock()
	{
		foreach (Transform t in LockIcon.transform)
		{
			UITweener tw = t.GetComponent<UITweener>();
			if (tw != null)
			{
				// Each child's callbacks are saved and cleared so playing in reverse does not open
				// the download window again.
				tempDelegates = tw.onFinished.ToArray();
				tw.onFinished.Clear();
				tw.PlayReverse();
			}
		}
		
		Token.SetActive(false);
	}

	/// <summary>
	/// Rewinds each child tween at once by playing in reverse with zero duration. Callbacks are
	/// taken off first so the rewind fires none, then added back for the next forward play.
	/// </summary>
	public void ResetLock()
	{
		foreach (Transform t in LockIcon.transform)
		{
			UITweener tw = t.GetComponent<UITweener>();
			if (tw != null)
			{
				tempDelegates = tw.onFinished.ToArray();
				tw.onFinished.Clear();
				
				float tempDuration = tw.duration;
				tw.duration = 0f;
				tw.PlayReverse();
				tw.duration = tempDuration;

				foreach (EventDelegate del in tempDelegates)
					tw.AddOnFinished(del);
			}
		}
	}

	public void HideAuthWindow()
	{
		TweenAlpha tween = AuthWindow.GetComponent<TweenAlpha>();
		tween.AddOnFinished(new EventDelegate(DisableAuthWindow));
		tween.PlayReverse();

		AuthWindow.GetComponent<TweenScale>().PlayReverse();
	}

	public void DisableAuthWindow()
	{
		TweenAlpha tween = AuthWindow.GetComponent<TweenAlpha>();
		tween.RemoveOnFinished(new EventDelegate(DisableAuthWindow));
		AuthWindow.SetActive(false);
	}

	#region Clamps
	public void CloseClamps()
	{
		ClampTop.SetActive(true);
		ClampTop.GetComponent<TweenAlpha>().PlayForward();
		ClampTop.GetComponent<TweenPosition>().PlayForward();

		ClampBot.SetActive(true);
		ClampBot.GetComponent<TweenAlpha>().PlayForward();
		ClampBot.GetComponent<TweenPosition>().PlayForward();
	}

	/// <summary>
	/// Both clamps reverse and are deactivated after 0.5 s, matching the 0.5 s durations set in
	/// ResetSequence.
	/// </summary>
	public void OpenClamp()
	{
		ClampTop.GetComponent<TweenAlpha>().PlayReverse();
		ClampTop.GetComponent<TweenPosition>().PlayReverse();

		ClampBot.GetComponent<TweenAlpha>().PlayReverse();
		ClampBot.GetComponent<TweenPosition>().PlayReverse();

		Invoke("DeactivateClamps", 0.5f);
	}

	void DeactivateClamps()
	{
		ClampTop.SetActive(false);
		ClampBot.SetActive(false);
	}
	#endregion

	/// <summary>
	/// Builds 81 characters, since the loop bound is inclusive.
	/// </summary>
	string RandomizeText()
	{
		string text = string.Empty;

		for (int i = 0; i <= 80; ++i)
		{
			text += cRandomChars[Random.Range(0, cRandomChars.Length - 1)];
		}

		return text;
	}

	public void ShowDownloadWindow()
	{
		// Clears the SkipToDownload relay and blocks forward until HideDownloadWindow allows it
		// again.
		pm.ClearRelay();
		pm.Panels[0].AllowForward = false;

		DownloadWindow.SetActive(true);
		TweenAlpha tween = DownloadWindow.GetComponent<TweenAlpha>();
		tween.PlayForward();
		DownloadWindow.GetComponent<TweenScale>().PlayForward();
	}
	
	/// <summary>
	/// Moving forward from here runs SkipToErek. The yellow connectors retract and the lock closes
	/// while the window fades, and the window is disabled after 0.2 s.
	/// </summary>
	public void HideDownloadWindow()
	{
		pm.ClearRelay();
		pm.RelayAction(SkipToErek, PanelManager.RelayDir.forward);
		pm.Panels[0].AllowForward = true;

		DownloadWindow.GetComponent<TweenAlpha>().PlayReverse();
		DownloadWindow.GetComponent<TweenScale>().PlayReverse();
		HideYellowConnectors();
		CloseLock();

		Invoke("DisableDownloadWindow", 0.2f);
	}

	void DisableDownloadWindow()
	{
		DownloadWindow.SetActive(false);
	}

	public void ShowServerStuff()
	{
		ServerStuff.SetActive(true);
		ServerStuff.GetComponent<TweenAlpha>().PlayForward();
	}
	
	void HideServerStuff()
	{
		ServerStuff.GetComponent<TweenAlpha>().PlayReverse();

		// Disabled after 0.2 s, once the fade-out can finish.
		Invoke("DisableDerverStuff", 0.2f);
	}

	void DisableDerverStuff()
	{
		ServerStuff.SetActive(false);
	}

	/// <summary>
	/// Swaps the first download button for its progress bar. Only the first download of the three
	/// plays FileObjectDown's tweens, because later calls find it already active.
	/// </summary>
	public void ActivateDownload1()
	{
		DownloadButton[0].SetActive(false);
		DownloadProgress[0].SetActive(true);

		if (FileObjectDown.activeSelf == false)
		{
			FileObjectDown.SetActive(true);
			foreach (UITweener t in FileObjectDown.GetComponents<UITweener>())
				t.PlayForward();
		}
	}
	
	public void ActivateDownload2()
	{
		DownloadButton[1].SetActive(false);
		DownloadProgress[1].SetActive(true);

		if (FileObjectDown.activeSelf == false)
		{
			FileObjectDown.SetActive(true);
			foreach (UITweener t in FileObjectDown.GetComponents<UITweener>())
				t.PlayForward();
		}
	}
	
	public void ActivateDownload3()
	{
		DownloadButton[2].SetActive(false);
		DownloadProgress[2].SetActive(true);

		if (FileObjectDown.activeSelf == false)
		{
			FileObjectDown.SetActive(true);
			foreach (UITweener t in FileObjectDown.GetComponents<UITweener>())
				t.PlayForward();
		}
	}

	public void NextChapterDelayed()
	{
		Invoke("NextChapter", 1f);
	}

	/// <summary>
	/// Sends PanelForwardForced to every component on this GameObject.
	/// </summary>
	void NextChapter()
	{
		//default panel forward
		gameObject.SendMessage("PanelForwardForced");
	}

	#region DEBUG
	#region JUMP
	public void JumpToBeginning()
	{
		Debug.Log("<-- BEGIN");

		ResetSequence();
		
		// Allows both directions on panel 0 after the full reset.
		pm.Panels[0].AllowForward = pm.Panels[0].AllowBack = true;
	}
	
	/// <summary>
	/// Puts the scene into the finished-typing state at once: connectors, login window, Shadowman
	/// and lock snap to their ends, the labels get the final text, and Submit is enabled as
	/// EnableButton would do.
	/// </summary>
	public void SkipToLogin()
	{
		Debug.Log("--> LOGIN");

		SkipToEnd(Connector1, false);
		SkipToEnd(Connector2, false);
		SkipToEnd(Connector3, false);
		SkipToEnd(Connector4, false);
		
		ConnectWindow.SetActive(false);

		SkipToEnd(LoginWindow, false);
		pm.Panels[0].AllowForward = false;

		SkipToEnd(ShadowPanel, false);
		SkipToEnd(LockIcon, false);
		
		UserName.text = cUserString;
		Password.text = cPassHidden;
		
		SubmitButton.gameObject.collider.enabled = true;
		SubmitButton.GetComponent<UIButton>().SetState(UIButtonColor.State.Normal, true);
		SubmitButton.transform.FindChild("Highlight").gameObject.SetActive(true);
	}
	
	/// <summary>
	/// Shows the download window at its end state. Shadowman's callbacks are cleared before it is
	/// hidden, and the lock's child tweens play forward as in OpenLock, but without the sound.
	/// </summary>
	public void SkipToDownload()
	{
		Debug.Log("--> DOWNLOAD");
		pm.Panels[0].AllowForward = false;

		SkipToEnd(DownloadWindow, false);

		Connector3.SetActive(false);
		Connector4.SetActive(false);
		
		ClampBot.SetActive(false);
		ClampTop.SetActive(false);

		ShadowPanel.GetComponent<UITweener>().onFinished.Clear();
		ShadowPanel.SetActive(false);

		AuthWindow.SetActive(false);

		foreach (Transform t in LockIcon.transform)
		{
			UITweener tw = t.GetComponent<UITweener>();
			if (tw != null) tw.PlayForward();
		}
		
		Token.SetActive(false);
	}

	#endregion
	/// <summary>
	/// Snaps the fade, ShadowPanel4 and the upload window to their ends and fills the upload bar.
	/// It repeats ShadowmanReconnect's music swap and ShowShadowman4's fade 2 s later.
	/// </summary>
	public void SkipToErek()
	{
		Debug.Log("--> EREK");
		
		SkipToEnd(BlackFade, false);

		SkipToEnd(ShadowPanel4, false);

		SkipToEnd(UploadWindow, false);

		Connector5.SetActive(false);
		Connector6.SetActive(false);
		
		ConnectWindow.SetActive(false);
		LoginWindow2.SetActive(false);
		UploadProgress.value = 1;

		MusicManager.instance.StopMusic(16, 10f);
		
		MusicManager.instance.PlayMusic(17, true, 10f, 0.61f);
		Invoke("ErekMusicFadeOut", 2f);

	}
	#endregion

	void ErekMusicFadeOut()
	{
		MusicManager.instance.StopMusic(17, 0.3f);
	}

	/// <summary>
	/// Activates the object and jumps each of its tweeners to the end with a zero-duration forward
	/// play, then restores the duration. With suppressOnFinished set, the callbacks are lifted off
	/// for the jump and restored as a new list. Every call in this class passes false.
	/// </summary>
	void SkipToEnd(GameObject tweenerGO, bool suppressOnFinished)
	{
		//activate visibility
		tweenerGO.SetActive(true);

		UITweener[] tws = tweenerGO.GetComponents<UITweener>();

		foreach (UITweener tw in tws)
		{
			EventDelegate[] del = null;

			if (suppressOnFinished)
			{
				del = tw.onFinished.ToArray();
				tw.onFinished.Clear();
			}

			//play trough
			float tempDur = tw.duration;
			tw.duration = 0f;
			tw.PlayForward();
			tw.duration = tempDur;

			if (suppressOnFinished)
			{
				//retrieve callbacks
				tw.onFinished = new System.Collections.Generic.List<EventDelegate>(del);
			}
		}
	}

	#region ContentManagement

	void ActivateInteractionPoints(bool enabled)
	{
		InteractionPoint1.collider.enabled = enabled;
		InteractionPoint2.collider.enabled = enabled;
		InteractionPoint3.collider.enabled = enabled;
	}

	/// <summary>
	/// While an overlay is open, forward, back and tap all run HideContent, and forward is allowed
	/// so that a forward move closes the overlay. The interaction points and camera control are off
	/// meanwhile.
	/// </summary>
	public void ShowContent(int index)
	{
		ActivateInteractionPoints(false);

		tempRelayFunc = pm.GetForwardRelay();
		pm.ClearRelay();
		pm.RelayAction(HideContent, PanelManager.RelayDir.both);
		pm.RelayAction(HideContent, PanelManager.RelayDir.tap);

		pm.Panels[0].AllowForward = true;

		ContentPanel[index].SetActive(true);
		
		GameObject.Find("UICamera").GetComponent<CameraMan>().enabled = false;
	}

	public void HideContent()
	{
		ActivateInteractionPoints(true);

		// Puts back the forward relay saved by ShowContent and blocks forward again.
		pm.ClearRelay();
		pm.RelayAction(tempRelayFunc, PanelManager.RelayDir.forward);
		pm.Panels[0].AllowForward = false;

		foreach (GameObject go in ContentPanel)
			go.SetActive(false);

		GameObject.Find("UICamera").GetComponent<CameraMan>().enabled = true;
	}
	#endregion
}
