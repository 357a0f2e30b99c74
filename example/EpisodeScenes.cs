/*
 * The episode 2 and 3 scene ("Episode2" / "Episode3"): its persistence, two short PanelManager
 * chapters read through the InteractionObject, and the menu with its chapter selector. The scene
 * opens on the menu; the saved bookmark is opened at the start (IntroSequence in episode 2,
 * JumpToBookmark in episode 3).
 */
using System.Collections.Generic;
using UnityEngine;

public static partial class Scenes
{
	/// <summary>
	/// Number of PanelManager chapters that BuildEpisode builds, links and lists in the menu; with
	/// 2, chapter index 0 has no previous chapter and index 1 has no next.
	/// </summary>
	public const int EpisodeChapterCount = 2;

	/// <summary>
	/// Panels per chapter; the cue choice in BuildEpisodeChapter depends on it, because the third
	/// panel (index 2) of the last chapter is the one that gets the 3D room and the ambient loop.
	/// </summary>
	public const int EpisodePanelCount = 3;

	/// <summary>The episode's level with its assets (an atlas and a 3D panel), and HubGui.</summary>
	public static void RegisterEpisode(int episode)
	{
		Host.RegisterLevel("Episode" + episode, delegate { BuildEpisode(episode); });
		Host.RegisterLevel("HubGui", delegate { BuildHubGui(); });
		// Assets built here get names that match what the level refers to, e.g. episode 2
		// registers "Atlases/EP2_Panels" (named in each chapter's AtlasNames) and
		// "3DPanels/EP2_Room" (named in Panel3D.Panel3DNames).
		Host.Build(delegate {
			GameObject atlas = new GameObject(EpisodeAtlasName(episode));
			Host.RegisterResource("Atlases/" + atlas.name, atlas.AddComponent<UIAtlas>());
			GameObject room = new GameObject(EpisodeRoomName(episode));
			GameObject camera = Child(room, "3D_Panel_Cam");
			Add<Camera>(camera);
			Add<CameraMan>(camera);
			Asset("3DPanels/" + room.name, room);
		});
	}

	public static string EpisodeAtlasName(int episode)
	{
		return "EP" + episode + "_Panels";
	}

	public static string EpisodeRoomName(int episode)
	{
		return "EP" + episode + "_Room";
	}

	/// <summary>A tween at rest (disabled until played) with its fields set.</summary>
	public static T Tween<T>(GameObject go, float duration, params object[] fields) where T : UITweener
	{
		// Add sets the listed fields first; duration and enabled are set after, so the tween
		// cannot start on its own at load and only runs once the game plays it.
		T tween = Add<T>(go, fields);
		tween.duration = duration;
		tween.enabled = false;
		return tween;
	}

	/// <summary>An NGUI 3 button whose click runs target.method(parameter's field), in order of the calls.</summary>
	public static UIButton OnClick(GameObject go, MonoBehaviour target, string method, Object parameter, string field)
	{
		// The collider and UIButton are reused when present, so calling OnClick several times on
		// one object adds more delegates to a single onClick list, and they run in the order the
		// calls were made.
		if (go.GetComponent<Collider>() == null)
		{
			Add<BoxCollider>(go);
		}
		UIButton button = go.GetComponent<UIButton>();
		if (button == null)
		{
			button = Add<UIButton>(go);
		}
		EventDelegate call = new EventDelegate(target, method);
		if (parameter != null)
		{
			// Binds the method's first parameter to the named field of the parameter object, e.g.
			// ChapterThumb.TargetChapter, instead of a fixed value.
			call.parameters[0] = new EventDelegate.Parameter(parameter, field);
		}
		button.onClick.Add(call);
		return button;
	}

	public static UIButton OnClick(GameObject go, MonoBehaviour target, string method)
	{
		return OnClick(go, target, method, null, null);
	}

	/// <summary>
	/// An NGUI 3 UILabel with only its text set; unlike Label it gets no font and no scale.
	/// </summary>
	public static UILabel Label3(GameObject parent, string name, string text)
	{
		UILabel label = Child(parent, name).AddComponent<UILabel>();
		label.text = text;
		return label;
	}

	public static GameObject BuildEpisode(int episode)
	{
		GameObject root = new GameObject("Episode" + episode);
		GameObject persistence = Child(root, "Persistence");
		// Typed as MonoBehaviour because the persistence object is only used here as the target of
		// the reset window's ResetNovelProgress click.
		MonoBehaviour persistency = episode == 2 ? (MonoBehaviour)Add<EP2_Persistence>(persistence) : Add<EP3_Persistence>(persistence);
		Add<LocalizationInit>(Child(root, "Localization"));

		GameObject uiCamera = Child(root, "UICamera");
		uiCamera.tag = "MainCamera";
		Add<Camera>(uiCamera).orthographic = true;
		uiCamera.transform.position = new Vector3(0f, 0f, -10f);
		// The camera is orthographic at z = -10, and CameraMan's X and Y constraints both allow
		// -0.1 to 0.1.
		Add<CameraMan>(uiCamera, "XConstraint", new Vector2(-0.1f, 0.1f), "YConstraint", new Vector2(-0.1f, 0.1f));

		GameObject black = Child(root, "BlackScreen");
		Add<UISprite>(black).alpha = 0f;
		BlackScreen blackScreen = Add<BlackScreen>(black);
		// The black screen starts fully transparent; its 0.3 s fade to opaque calls
		// BlackScreen.UnlockChapter when it finishes.
		Tween<TweenAlpha>(black, 0.3f, "from", 0f, "to", 1f).onFinished.Add(new EventDelegate(blackScreen, "UnlockChapter"));
		if (episode == 2)
		{
			GameObject slow = Child(root, "BlackScreenSlow");
			Add<UISprite>(slow);
			// Episode 2 only: a second black screen starts opaque and fades to clear over one
			// second.
			Tween<TweenAlpha>(slow, 1f, "from", 1f, "to", 0f);
		}

		GameObject audio = Child(root, "Audio");
		Add<MusicManager>(audio, "MusicTracks", new string[] { "HUB001", "INTRO001B", "INTRO001C" });
		// The chapter cues pick their sound by an index number (MUS.Index, SFX.Index, ChannelNR),
		// not by these strings.
		Add<SFXManager>(audio, "Sounds", new string[] { "MOVIECUT", "TEXTSEQ0", "AMB_ROOM" });
		// Has a single room name, so Panel3DIndex 0 in the last chapter refers to the room asset
		// registered in RegisterEpisode; there are no interaction points.
		Add<Panel3D>(Child(root, "Panel3D"), "Panel3DNames", new string[] { EpisodeRoomName(episode) }, "InteractionPoints", new Panel3D.InteractPointEntry[0]);
		GameObject counter = Child(root, "PanelCounter");
		Add<UILabel>(counter);
		Add<PanelCounter>(counter);

		// The scene opens on the menu: no reading input until it is hidden
		GameObject interaction = Inactive(Child(root, "InteractionObject"));
		// The collider gives NGUI something to hit; UIEventTrigger turns press, release and click
		// on it into the delegates added below.
		Add<BoxCollider>(interaction);
		Add<InteractionObject>(interaction);
		UIEventTrigger trigger = Add<UIEventTrigger>(interaction);

		GameObject chapterRoot = Child(root, "Chapters");
		GameObject menuObject = Child(root, "MainMenu");
		List<PanelManager> chapters = new List<PanelManager>();
		for (int chapter = 0; chapter < EpisodeChapterCount; chapter++)
		{
			chapters.Add(BuildEpisodeChapter(chapterRoot, episode, chapter, interaction, menuObject));
		}
		// Linking is done in a second pass because a chapter's next neighbour does not exist yet
		// while the first loop runs; with 2 chapters, chapter 0 gets Next = chapter 1 and chapter
		// 1 gets Previous = chapter 0.
		for (int chapter = 0; chapter < EpisodeChapterCount; chapter++)
		{
			chapters[chapter].PreviousChapterObj = chapter > 0 ? chapters[chapter - 1].gameObject : null;
			chapters[chapter].NextChapterObj = chapter < EpisodeChapterCount - 1 ? chapters[chapter + 1].gameObject : null;
		}
		// Press, release and click are sent only to the first chapter's PanelManager (TouchDown,
		// TouchUp, Tap).
		trigger.onPress.Add(new EventDelegate(chapters[0], "TouchDown"));
		trigger.onRelease.Add(new EventDelegate(chapters[0], "TouchUp"));
		trigger.onClick.Add(new EventDelegate(chapters[0], "Tap"));

		// The menu is built after the chapters because its thumbs need each PanelManager and its
		// Panels.Length; the selector it returns is handed to IntroSequence or JumpToBookmark.
		ChapterSelector selector = BuildEpisodeMenu(menuObject, persistency, chapters, interaction);
		if (episode == 2)
		{
			Add<IntroSequence>(Child(root, "Intro"), "chapterSelector", selector);
		}
		else
		{
			Add<JumpToBookmark>(Child(root, "Bookmark"), "chapterSelector", selector);
		}
		return root;
	}

	/// <summary>A chapter: PanelManager (hidden by its tween) and its panels, inactive until chosen.</summary>
	public static PanelManager BuildEpisodeChapter(GameObject parent, int episode, int chapter, GameObject interaction, GameObject menu)
	{
		GameObject go = Inactive(Child(parent, "Chapter_" + (chapter + 1).ToString("00")));
		// mAtlas is an array with one empty slot, the same length as AtlasNames.
		PanelManager manager = Add<PanelManager>(go, "InteractionObject", interaction, "Menu", menu, "ChapterIndex", chapter,
			"SidePanels", new PanelObject[0], "AtlasNames", new string[] { EpisodeAtlasName(episode) }, "mAtlas", new UIAtlas[1]);
		// The chapter's own tween moves it from the origin to 2 units down.
		Tween<TweenPosition>(go, 0.3f, "from", Vector3.zero, "to", new Vector3(0f, -2f, 0f));

		List<PanelObject> panels = new List<PanelObject>();
		for (int index = 0; index < EpisodePanelCount; index++)
		{
			GameObject panelObject = Child(go, "Panel_" + (index + 1).ToString("00"));
			PanelObject panel = Add<PanelObject>(panelObject);
			GameObject frame = Child(panelObject, "Frame");
			Add<UISprite>(frame);
			// Each frame gets two tweens, one sliding in from x = 2 to 0 and one sliding out from
			// 0 to -2; both call the manager's Unlock when they finish.
			Tween<TweenPosition>(frame, 0.3f, "from", new Vector3(2f, 0f, 0f), "to", Vector3.zero).onFinished.Add(new EventDelegate(manager, "Unlock"));
			Tween<TweenPosition>(frame, 0.3f, "from", Vector3.zero, "to", new Vector3(-2f, 0f, 0f)).onFinished.Add(new EventDelegate(manager, "Unlock"));
			GameObject bubbles = Child(panelObject, "Bubbles");
			List<GameObject> list = new List<GameObject>();
			for (int bubble = 0; bubble < 2; bubble++)
			{
				// For example, episode 2, chapter index 0, panel index 1, bubble index 0 gives
				// "[EP2 1.2.1] ".
				string line = string.Format("[EP{0} {1}.{2}.{3}] ", episode, chapter + 1, index + 1, bubble + 1);
				GameObject label = Label3(bubbles, "Bubble_0" + (bubble + 1), line + (bubble == 0 ? "Where are we?" : "Keep moving.")).gameObject;
				// Only the first bubble of the first panel starts active; all the other bubbles
				// start inactive.
				list.Add(index == 0 && bubble == 0 ? label : Inactive(label));
			}
			// A chapter opens on its first panel and bubble
			panel.CurrentPanel = index == 0;
			panel.Bubbles = list.ToArray();
			panel.TweeningObjects = new GameObject[] { frame };
			if (index == 0)
			{
				// Panel 1 of each chapter stops all music and plays a looping track: INTRO001B in
				// chapter 1 and INTRO001C in chapter 2.
				Add<MusicCue>(panelObject, "Type", MusicCue.CueType.StopAllAndPlay, "TargetIndex", chapter == 0 ? (int)MUS.Index.INTRO001B : (int)MUS.Index.INTRO001C, "Loop", true);
			}
			else if (index == 1)
			{
				Add<SFXCue>(panelObject, "Type", SFXCue.CueType.Play, "TargetIndex", (int)SFX.Index.TEXTSEQ0);
			}
			else if (chapter == EpisodeChapterCount - 1)
			{
				panel.Panel3DIndex = 0;
				Add<SFXCue>(panelObject, "Type", SFXCue.CueType.FadeIn, "TargetIndex", ChannelNR.AMB_ROOM, "Loop", true);
			}
			panels.Add(panel);
		}
		manager.Panels = panels.ToArray();
		return manager;
	}

	/// <summary>
	/// The menu (object "MainMenu"): buttons, Continue, the chapter selector with one thumb per
	/// chapter and one panel selector per chapter (a panel thumb opens that chapter and panel).
	/// </summary>
	public static ChapterSelector BuildEpisodeMenu(GameObject go, MonoBehaviour persistency, List<PanelManager> chapters, GameObject interaction)
	{
		Menu menu = go.AddComponent<Menu>();
		// The menu slides 2 units up, and when that finishes the first chapter's Unlock runs.
		Tween<TweenPosition>(go, 0.3f, "from", Vector3.zero, "to", new Vector3(0f, 2f, 0f)).onFinished.Add(new EventDelegate(chapters[0], "Unlock"));
		GameObject buttons = Child(go, "Buttons");

		GameObject select = Child(go, "ChapterSelect");
		ChapterSelector selector = Add<ChapterSelector>(select);
		UIScrollView scrollView = Add<UIScrollView>(select);
		GameObject dragScroll = Child(select, "DragScroll");
		Add<BoxCollider>(dragScroll);
		Add<UICenterOnChild>(dragScroll).enabled = false;
		Add<UITable>(dragScroll);
		Add<UIDragScrollView>(dragScroll, "scrollView", scrollView);
		Add<DragScrollCollisionHack>(dragScroll);

		List<GameObject> chapterObjects = new List<GameObject>();
		List<GameObject> chapterThumbs = new List<GameObject>();
		List<GameObject> panelSelectors = new List<GameObject>();
		for (int chapter = 0; chapter < chapters.Count; chapter++)
		{
			chapterObjects.Add(chapters[chapter].gameObject);
			GameObject thumb = Child(dragScroll, "ChapterThumb_" + (chapter + 1));
			Add<UISprite>(thumb);
			ChapterThumb target = Add<ChapterThumb>(thumb, "TargetChapter", chapter);
			// Each chapter thumb first calls ScrollToThumb and then ShowPanelSelector, both with
			// its TargetChapter.
			OnClick(thumb, selector, "ScrollToThumb", target, "TargetChapter");
			OnClick(thumb, selector, "ShowPanelSelector", target, "TargetChapter");
			chapterThumbs.Add(thumb);

			GameObject panelSelect = Child(go, "PanelSelect_" + (chapter + 1));
			Add<UIPanel>(panelSelect);
			PanelSelector panelSelector = Add<PanelSelector>(panelSelect, "ChapterIndex", chapter);
			TweenAlpha fade = Tween<TweenAlpha>(panelSelect, 0.2f, "from", 0f, "to", 1f);
			EventDelegate finished = new EventDelegate(panelSelector, "OnFinishedTweening");
			// OnFinishedTweening is given the fade tween itself, which fades the selector in from
			// 0 to 1 over 0.2 s.
			finished.parameters[0] = new EventDelegate.Parameter(fade);
			fade.onFinished.Add(finished);
			Add<UIScrollView>(panelSelect);
			GameObject panelScroll = Child(panelSelect, "DragScroll");
			Add<UITable>(panelScroll);
			List<GameObject> panelThumbs = new List<GameObject>();
			for (int panel = 0; panel < chapters[chapter].Panels.Length; panel++)
			{
				GameObject panelThumb = Child(panelScroll, "PanelThumb_" + (chapter + 1) + "_" + (panel + 1));
				Add<UISprite>(panelThumb);
				PanelThumb panelTarget = Add<PanelThumb>(panelThumb, "TargetPanel", panel);
				// A panel thumb click runs SetChapter with this selector's ChapterIndex, then that
				// chapter's GoToPanel with TargetPanel, then HideMenu; e.g. chapter index 1, panel
				// index 2 is "PanelThumb_2_3".
				OnClick(panelThumb, selector, "SetChapter", panelSelector, "ChapterIndex");
				OnClick(panelThumb, chapters[chapter], "GoToPanel", panelTarget, "TargetPanel");
				OnClick(panelThumb, menu, "HideMenu");
				// Only the first panel thumb of each chapter starts active.
				panelThumbs.Add(panel == 0 ? panelThumb : Inactive(panelThumb));
			}
			panelSelector.PanelThumbs = panelThumbs.ToArray();
			if (chapter > 0)
			{
				// Only the first chapter's panel selector starts active.
				panelSelect.SetActive(false);
			}
			panelSelectors.Add(panelSelect);
		}
		selector.chapters = chapterObjects.ToArray();
		selector.chapterThumbs = chapterThumbs.ToArray();
		selector.panelSelectors = panelSelectors.ToArray();
		selector.BtnNormal = Color.white;
		selector.BtnHover = new Color(0.9f, 0.9f, 0.9f, 1f);
		selector.BtnPressed = new Color(0.6f, 0.8f, 1f, 1f);

		GameObject resume = Child(go, "Continue");
		// Continue first calls ShowCurrentChapter and then HideMenu.
		OnClick(resume, selector, "ShowCurrentChapter");
		OnClick(resume, menu, "HideMenu");
		OnClick(Child(buttons, "Chapters"), menu, "ShowChapterSelector");
		OnClick(Child(buttons, "SoundOn"), menu, "SoundOn");
		OnClick(Child(buttons, "SoundOff"), menu, "SoundOff");
		OnClick(Child(buttons, "ResetProgress"), menu, "ShowResetConfirm");
		GameObject hub = Child(buttons, "HubGui");
		OnClick(hub, Add<ReturnToHubGui>(hub, "menu", menu), "GoToHubGui");
		GameObject reset = Inactive(Child(go, "ResetProgressWindow"));
		OnClick(Child(reset, "ConfirmReset"), persistency, "ResetNovelProgress");
		// Find returns the ConfirmReset object made on the line above, so this adds a second
		// delegate to the same button: the progress is reset first, then the window closes.
		OnClick(reset.transform.Find("ConfirmReset").gameObject, menu, "CloseResetConfirm");
		OnClick(Child(reset, "CancelReset"), menu, "CloseResetConfirm");
		GameObject newFacts = Child(go, "NewFacts");
		menu.MenuButtonTable = Add<UITable>(buttons);
		menu.InteractionObject = interaction;
		menu.ChapterSelect = select;
		// The new-facts count label starts at "0", and the flag starts inactive.
		menu.NewFactsLabel = Label3(newFacts, "Count", "0");
		menu.Flag = Inactive(Child(go, "Flag"));
		menu.ResetProgressWindow = reset;
		return selector;
	}
}
