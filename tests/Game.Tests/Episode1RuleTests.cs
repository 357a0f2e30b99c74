/*
 * Tests of episode 1 game rules. Most tests drive a game built by the Episode1World base: they
 * start play at a chapter, panel and element, then send taps, swipes or clicks and advance time
 * with Host.Run or Frame. They then check the model's position, which objects are active, the Host
 * log and the clips recorded in Host.Played. A few tests build their objects directly and do not
 * start the game: GameModel, PrebuildDataModel, SceneHandler, PlayerPrefsService and the
 * ButtonAbstract subclass. Position puts the current and the furthest position into one string, so
 * a single assertion checks both.
 */
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;
using UnityEngine;
using Xunit;
using static ChapterID;
using static Scenes;

/// <summary>The rules, branches and error paths the episode 1 features rest on.</summary>
public class Episode1RuleTests : Episode1World
{
	/// <summary>
	/// Counts Execute calls, so the ButtonAbstract test can see how many clicks reached the action.
	/// </summary>
	class CountingButton : ButtonAbstract
	{
		public int Executed;

		public override void Execute()
		{
			Executed++;
		}
	}

	/// <summary>
	/// A new model gives "Chapter_01/0/0 max Chapter_01/0/0"; the part after "max" is the furthest
	/// point reached.
	/// </summary>
	static string Position(GameModel model)
	{
		return model.CurrentChapter + "/" + model.CurrentPanel + "/" + model.CurrentElement + " max " + model.ProgressMaxChapter + "/" + model.ProgressMaxPanel + "/" + model.ProgressMaxElement;
	}

	[Fact]
	public void GameModel_ProgressGrowsOnlyForwardAndInfosStaySortedAndUnique()
	{
		GameModel model = new GameModel();
		Assert.Equal("Chapter_01/0/0 max Chapter_01/0/0", Position(model));
		// The furthest element only grows: after 3 and then 1, the current element is 1 and the
		// furthest stays 3.
		model.SetCurrentElement(3);
		model.SetCurrentElement(1);
		Assert.Equal("Chapter_01/0/1 max Chapter_01/0/3", Position(model));
		model.CurrentPanel = 1;
		// Panel 1 lies past panel 0, so entering it sets the furthest position to 1/0, even though
		// the old furthest element was 3.
		model.SetCurrentElement(0);
		Assert.Equal("Chapter_01/1/0 max Chapter_01/1/0", Position(model));
		model.CurrentChapter = Chapter_02;
		model.CurrentPanel = 0;
		// Element -1 counts as no progress, so the furthest chapter stays Chapter_01 until element
		// 0 is set on the next line.
		model.SetCurrentElement(-1);
		Assert.Equal(Chapter_01, model.ProgressMaxChapter);
		model.SetCurrentElement(0);
		model.CurrentChapter = Chapter_01;
		// Going back to Chapter_01 and element 5 keeps the furthest at Chapter_02/0/0, because a
		// later chapter outranks any element of an earlier one.
		model.SetCurrentElement(5);
		Assert.Equal("Chapter_01/0/5 max Chapter_02/0/0", Position(model));

		model.AddInfo(5);
		model.AddInfo(2);
		// The duplicate 5 is dropped and the list comes back sorted as { 2, 5 }.
		model.AddInfo(5);
		Assert.Equal(new List<int> { 2, 5 }, model.InfoIds);

		// saved data with the position beyond the furthest one and unsorted infos
		model.Initialize(new SavegameData { CurrentChapter = Chapter_03, CurrentPanel = 1, CurrentElement = 2,
			ProgressMaxChapter = Chapter_02, InfoIds = new List<int> { 7, 1, 7 } });
		// The saved furthest chapter, Chapter_02, lies behind the saved position, so the furthest
		// is raised to Chapter_03/1/2. The infos { 7, 1, 7 } become { 1, 7 }.
		Assert.Equal("Chapter_03/1/2 max Chapter_03/1/2", Position(model));
		Assert.Equal(new List<int> { 1, 7 }, model.InfoIds);
		// A null save leaves the model exactly as the previous Initialize left it.
		model.Initialize(null);
		Assert.Equal("Chapter_03/1/2 max Chapter_03/1/2", Position(model));
	}

	[Fact]
	public void SaveAndLoad_RoundTripOffSwitchAndBrokenSave()
	{
		Play();
		// Visiting panel 1 and then going back to panel 0 makes the current and the furthest
		// positions differ, so the round trip must keep both of them.
		Model.CurrentChapter = Chapter_04;
		Model.CurrentPanel = 1;
		Model.SetCurrentElement(1);
		Model.CurrentPanel = 0;
		Model.SetCurrentElement(3);
		Model.AddInfo(7);
		Model.AddInfo(3);
		Game.SaveGamestate();
		// The JSON of the save data is the reference that the reloaded game must reproduce field
		// for field.
		string saved = JsonConvert.SerializeObject(Model.SaveGameData);
		PlayerPrefs.Save();
		Restart();
		Play();
		Assert.Equal(saved, JsonConvert.SerializeObject(Model.SaveGameData));
		Assert.Equal("Chapter_04", Game.CurrentChapter.name);

		Restart();
		AutoSaveAndLoad = false;
		Play();
		// With auto save and load off, play starts from the beginning. The tap moves only to 0/1,
		// and the stored "savegame" string still holds the earlier save.
		Tap();
		Assert.Equal("Chapter_01/0/1 max Chapter_01/0/1", Position(Model));
		Assert.Equal(saved, PlayerPrefs.GetString("savegame"));

		Restart();
		AutoSaveAndLoad = true;
		// Text that is not valid JSON must log an error and start a fresh game at Chapter_01/0/0
		// with the first element shown.
		PlayerPrefs.SetString("savegame", "{ broken");
		Play();
		Assert.Contains(Host.Log, line => line.StartsWith("Error: "));
		Assert.Equal("Chapter_01/0/0 max Chapter_01/0/0", Position(Model));
		Assert.True(Element(0, 0).activeSelf);
	}

	/// <summary>Chapter_01: panel 0 of three elements (the last hidden), panel 1 of two hidden; Chapter_02: one panel, its first hidden.</summary>
	[Theory]
	[InlineData(Chapter_01, 0, 1, "True Chapter_01/0/1")]
	[InlineData(Chapter_01, 0, 2, "True Chapter_01/0/1")]
	[InlineData(Chapter_01, 1, 1, "True Chapter_01/0/1")]
	[InlineData(Chapter_02, 0, 0, "True Chapter_01/0/1")]
	[InlineData(Chapter_01, 0, 5, "False Chapter_01/0/5")]
	[InlineData(Chapter_03, 0, 0, "False Chapter_03/0/0")]
	public void GetLastRelevantElement_StepsBackOverHiddenElementsAcrossPanelsAndChapters(ChapterID chapter, int panel, int element, string expected)
	{
		// The expected string is the found flag followed by the position the search returns. For
		// example, Chapter_02/0/0 is hidden and so is all of Chapter_01 panel 1; element 2 of
		// panel 0 is hidden too, so the search lands on Chapter_01/0/1. Element 5 lies past panel
		// 0's count of 3, and Chapter_03 has no panels; both give false, with the outputs equal to
		// the input position.
		PrebuildDataModel data = new PrebuildDataModel();
		data[Chapter_01].Add(new PrebuildPanelData { MaxElementCount = 3, DontShowIndices = new List<int> { 2 } });
		data[Chapter_01].Add(new PrebuildPanelData { MaxElementCount = 2, DontShowIndices = new List<int> { 0, 1 } });
		data[Chapter_02].Add(new PrebuildPanelData { MaxElementCount = 2, DontShowIndices = new List<int> { 0 } });
		ChapterID lastChapter;
		int lastPanel, lastElement;
		bool found = data.GetLastRelevantElement(chapter, panel, element, out lastChapter, out lastPanel, out lastElement);
		Assert.Equal(expected, found + " " + lastChapter + "/" + lastPanel + "/" + lastElement);
	}

	/// <summary>Episode panels 1-10 in Chapter_01 and 11-30 in Chapter_02; the theme of a Chapter_03 panel.</summary>
	[Theory]
	[InlineData(32, "Ep01_P030P035")]
	[InlineData(36, "Ep01_P035P041_01")]
	[InlineData(52, "Ep01_P052_OS")]
	[InlineData(60, "EP01_P021P029_P059P068")]
	[InlineData(200, null)]
	public void ThemeManager_PicksLatestStartThenNarrowestThenLowestId(int episodePanel, string theme)
	{
		// Thirty panels fill Chapters 01 and 02, so Chapter_03 panel p is episode panel 31 + p.
		// For example, 32 becomes panel 1, and 200 matches no theme, so nothing is played.
		RegisterEpisode1();
		Start("Root", 0.2f);
		PrebuildDataModel data = new PrebuildDataModel();
		for (int i = 0; i < 30; i++)
		{
			data[i < 10 ? Chapter_01 : Chapter_02].Add(new PrebuildPanelData());
		}
		Game.PrebuildData = data;
		new ThemeManager().PlayTheme(Chapter_03, episodePanel - 31, 0);
		Frame();
		Assert.Equal(theme == null ? new List<string>() : new List<string> { theme }, Host.Played);
	}

	[Theory]
	[InlineData(TransitionTypes.FadeAlphaCross)]
	[InlineData(TransitionTypes.Standard)]
	public void TransitionManager_PanelChangeCrossedOrOneAfterTheOther(TransitionTypes transition)
	{
		PlayAt(Chapter_01, 0, 3);
		Game.TransitionMngr.Transition = transition;
		// The panel object sits two levels above its first element; from and to are the panels
		// whose activity shows which transition ran.
		GameObject from = Element(0, 0).transform.parent.parent.gameObject;
		GameObject to = Element(1, 0).transform.parent.parent.gameObject;
		UISpriteNGUI2 old = Element(0, 0).GetComponentInChildren<UISpriteNGUI2>();
		Click("InteractionButton", 0.25f);
		// Midway through, the old picture is partly faded. Only the crossed fade has already
		// switched the next panel on.
		Assert.InRange(old.alpha, 0.1f, 0.9f);
		Assert.Equal(transition == TransitionTypes.FadeAlphaCross, to.activeSelf);
		Host.Run(0.35f);
		Assert.False(from.activeSelf);
		Assert.True(to.activeSelf);
		// 0.35 s later the old panel is off in both cases. Only the standard transition, which
		// fades the new panel in after the old one, is still running.
		Assert.Equal(transition != TransitionTypes.FadeAlphaCross, Game.TransitionMngr.IsFading);
		Host.Run(0.5f);
		Assert.False(Game.TransitionMngr.IsFading);
		Assert.Equal(1f, Element(1, 0).GetComponentInChildren<UISpriteNGUI2>().alpha);
	}

	[Fact]
	public void ChapterEnd_FadesToTheNextChapterAndAfterChapter12LoadsHubGui()
	{
		PlayAt(Chapter_01, 1, 3);
		GameObject first = Game.CurrentChapter;
		// Tapping on the last element of Chapter_01 starts the chapter fade; the second tap, made
		// during the fade, must already move the model to Chapter_02/0/0.
		Program.Gestures.Tap();
		Host.Run(0.35f);
		Assert.True(Game.TransitionMngr.IsFadingChapters);
		Program.Gestures.Tap();
		AssertAt(Chapter_02, 0, 0);
		Host.Run(2f);
		// Unity's overloaded == reports a destroyed object as null, so this checks that the old
		// chapter object was destroyed.
		Assert.True(first == null);
		Assert.Equal("Chapter_02", Game.CurrentChapter.name);
		Assert.False(Game.TransitionMngr.IsFadingChapters);
		Assert.True(Element(0, 0).activeSelf);

		Restart();
		PlayAt(Chapter_12, 1, 3);
		// Ending Chapter_12 leaves the episode: the hub scene is loaded and the GameController
		// instance is gone.
		Tap();
		Assert.NotNull(GameObject.Find("HubGui"));
		Assert.True(GameController.Instance == null);
	}

	[Fact]
	public void EpisodeEnd_ThenRootAgain_TapsReachTheNewChapter()
	{
		PlayAt(Chapter_12, 1, 3);
		Tap();
		Application.LoadLevel("Root");
		// Reloading Root after the episode end restores the saved position Chapter_12/1/3. The
		// next tap must reach the hub again without an exception.
		Host.Run(2f);
		AssertAt(Chapter_12, 1, 3);
		Tap();
		Assert.DoesNotContain(Host.Log, line => line.StartsWith("Exception: "));
		Assert.NotNull(GameObject.Find("HubGui"));
	}

	[Fact]
	public void SceneHandler_DequeueDestroysAllButPersistentLevels()
	{
		SceneHandler scenes = new SceneHandler();
		GameObject level = new GameObject("Level");
		GameObject persistent = new GameObject("Persistent");
		GameObject gone = new GameObject("Gone");
		scenes.SceneEnqueue(level, 0, false);
		scenes.SceneEnqueue(persistent, 0, true);
		scenes.SceneEnqueue(gone, 0, false);
		// "gone" is already destroyed before the queue is emptied, so the dequeue must cope with a
		// dead entry. Only the object enqueued as persistent survives, and a second enqueue and
		// dequeue works the same way.
		Object.Destroy(gone);
		Host.Step(0.1f);
		scenes.SceneDequeue();
		Host.Step(0.1f);
		Assert.True(level == null);
		Assert.True(persistent != null);
		GameObject next = new GameObject("Next");
		scenes.SceneEnqueue(next, 0, false);
		scenes.SceneDequeue();
		Host.Step(0.1f);
		Assert.True(next == null && persistent != null);
	}

	[Fact]
	public void Loca_OwnStringsOverEnglishAndEnglishForALanguageWithoutFile()
	{
		// The file holds a comment line, a line with no separator, a line with an empty key and an
		// escaped "\n". The two well-formed keys must load and the malformed lines must not break
		// loading.
		File.WriteAllText(Path.Combine(m_folder, "Resources", "Loca", "German.txt"), "# test\nchapter_short_1 = Kapitel 1\nno separator\n=no key\ninfosub=Zeile\\nzwei\n");
		PlayerPrefs.SetInt("EP1_Language", (int)Languages.German);
		LocaInitializer.InitDefaultLoca();
		Assert.Equal("Kapitel 1", ChBgLib.Text.LocaHelper.Tr("chapter_short_1", "-"));
		// A key missing from the German file falls back to the English text.
		Assert.Equal("Part 1 of 12", ChBgLib.Text.LocaHelper.Tr("chapter_desc_1", "-"));
		Assert.Equal("Zeile\nzwei", ChBgLib.Text.LocaHelper.Tr("infosub", "-"));
		// A key found in no language returns the default passed in.
		Assert.Equal(".none", ChBgLib.Text.LocaHelper.Tr("none", ".none"));

		LocaInitializer.InitLoca(Languages.Spanish);
		// Spanish has no file, so the English strings are used and the missing file is logged.
		Assert.Equal("Chapter 1", ChBgLib.Text.LocaHelper.Tr("chapter_short_1", "-"));
		Assert.Contains("Loca file Loca/Spanish not found.", Host.Log);
	}

	[Fact]
	public void PlayerPrefsService_KeepsLanguageAndSoundAcrossStarts()
	{
		PlayerPrefsService settings = new PlayerPrefsService();
		// The defaults are English with sound on; both changes must still be there after Restart.
		Assert.Equal(Languages.English, settings.Language);
		Assert.True(settings.SoundEnabled);
		settings.Language = Languages.Portuguese;
		settings.SoundEnabled = false;
		Restart();
		settings = new PlayerPrefsService();
		Assert.Equal(Languages.Portuguese, settings.Language);
		Assert.False(settings.SoundEnabled);
	}

	[Fact]
	public void SoundIndicator_LoopStopsWhenTheElementIsLeftOrDisabled()
	{
		PlayAt(Chapter_01, 0, 0);
		// With the loop flag on, the sound loops while element 0/1 is current. Tapping on to the
		// next element stops it, going back starts it again, and deactivating the element stops
		// it.
		Set(Element(0, 1).GetComponent<SoundIndicator>(), "m_looped", true);
		Tap();
		Assert.True(DIContainer.AudioManager.IsSoundLooped(AudioID.nw_glassesconnect));
		Tap();
		Assert.False(DIContainer.AudioManager.IsSoundLooped(AudioID.nw_glassesconnect));
		Swipe("right");
		Assert.True(DIContainer.AudioManager.IsSoundLooped(AudioID.nw_glassesconnect));
		Element(0, 1).SetActive(false);
		Assert.False(DIContainer.AudioManager.IsSoundLooped(AudioID.nw_glassesconnect));
	}

	[Theory]
	[InlineData(Chapter_01, 1, 0, Chapter_01, 0, 3)]
	[InlineData(Chapter_02, 0, 0, Chapter_01, 1, 3)]
	[InlineData(Chapter_01, 0, 3, Chapter_01, 0, 1)]
	[InlineData(Chapter_01, 0, 0, Chapter_01, 0, 0)]
	public void ChapterManager_BackAcrossPanelChapterAndHiddenElements(ChapterID chapter, int panel, int element, ChapterID backChapter, int backPanel, int backElement)
	{
		PlayAt(chapter, panel, element);
		Swipe("right");
		AssertAt(backChapter, backPanel, backElement);
		Assert.Equal(backChapter.ToString(), Game.CurrentChapter.name);
		Assert.True(Element(backPanel, backElement).activeInHierarchy);
		// Going back must not leave a second chapter object with its own ChapterManager. The rows
		// show the rules: 0/3 steps back to 0/1, 0/0 stays put, and Chapter_02/0/0 returns to the
		// end of Chapter_01.
		Assert.Equal(1, Count<ChapterManager>());
	}

	[Fact]
	public void Bubbles_TapSkipsTheDelayAndKillBubblesHidesEarlierOnes()
	{
		PlayAt(Chapter_01, 0, 0);
		Bubble waiting = Element(0, 1).GetComponentsInChildren<Bubble>(true)[0];
		// A 5 s delay keeps the bubble hidden after the tap. A further tap shows it at once and
		// does not advance, so the position stays 0/1.
		Set(waiting, "_bubbleDelay", 5f);
		Tap();
		AssertAt(Chapter_01, 0, 1);
		Assert.False(BubbleShown(Element(0, 1), 0));
		Program.Gestures.Tap();
		Frame();
		Assert.True(BubbleShown(Element(0, 1), 0));
		AssertAt(Chapter_01, 0, 1);

		Host.Run(0.5f);
		// With killBubbles set, moving on hides this bubble and the one on element 0/0.
		Set(waiting, "m_killBubbles", true);
		Tap();
		AssertAt(Chapter_01, 0, 2);
		Assert.False(waiting.gameObject.activeSelf || Element(0, 0).GetComponentsInChildren<Bubble>(true)[0].gameObject.activeSelf);
	}

	[Fact]
	public void Overlay_GreyscalesOlderElementsAndBackRecolours()
	{
		PlayAt(Chapter_01, 1, 0);
		GameObject hint = Element(1, 0).transform.Find("Animation/Hint").gameObject;
		UISpriteNGUI2 picture = Element(1, 0).GetComponentInChildren<UISpriteNGUI2>();
		Assert.True(hint.activeSelf);
		Tap();
		Assert.False(hint.activeSelf);
		Assert.EndsWith("Greyscale", picture.atlas.spriteMaterial.shader.name);
		// 180/255, about 0.706, is the greyscale strength set on the picture's material; it is
		// checked to 3 decimals.
		Assert.Equal(180f / 255f, picture.atlas.spriteMaterial.GetFloat("_Value"), 3);
		Swipe("right");
		// Going back shows the hint again and swaps the atlas for the recoloured one.
		Assert.True(hint.activeSelf);
		Assert.Equal("Recolored", picture.atlas.name);
		Assert.EndsWith("Colored", picture.atlas.spriteMaterial.shader.name);
	}

	[Fact]
	public void InteractionButtons_TwoButtonsBlockUntilBothArePressed()
	{
		PlayAt(Chapter_01, 0, 1);
		GameObject button = Element(0, 3).GetComponentsInChildren<InteractionButton>(true)[0].gameObject;
		// The copy sits under the same parent as the original, so element 0/3 has two buttons. The
		// first click must not advance; only the second moves to panel 1.
		GameObject second = (GameObject)Object.Instantiate(button);
		second.name = "InteractionButton2";
		second.transform.parent = button.transform.parent;
		Tap();
		Tap();
		Click("InteractionButton");
		AssertAt(Chapter_01, 0, 3);
		Click("InteractionButton2");
		AssertAt(Chapter_01, 1, 0);
	}

	[Theory]
	[InlineData(false, false, "right", "Chapter_01/1/1")]
	[InlineData(true, false, "right", "Chapter_01/1/2")]
	[InlineData(false, false, "left", "Chapter_01/1/2")]
	[InlineData(false, true, "left", "Chapter_02/0/0")]
	public void AutoTimedElement_SwipeRules(bool blockBackward, bool allowForward, string direction, string position)
	{
		PlayAt(Chapter_01, 1, 1);
		AutoTimedElement timed = Element(1, 2).GetComponent<AutoTimedElement>();
		timed.BlockBackwardSwipe = blockBackward;
		timed.AllowForwardSwipe = allowForward;
		// The tap moves to the timed element 1/2, which is the last of Chapter_01, and the swipe
		// comes 0.55 s later. In the rows a right swipe goes back and a left swipe goes forward.
		// BlockBackwardSwipe stops the right swipe, and a left swipe leaves the element only when
		// AllowForwardSwipe is set.
		Program.Gestures.Tap();
		Host.Run(0.55f);
		Program.Gestures.Swipe(direction);
		Assert.Equal(position, Model.CurrentChapter + "/" + Model.CurrentPanel + "/" + Model.CurrentElement);
	}

	[Fact]
	public void ElementSlider_PreviewIconsByShownIndexWithSeveralFlags()
	{
		File.WriteAllText(Path.Combine(m_folder, "Resources", "preview_icon.txt"), "BEGIN-1,0,a-1,2,bc-2,1,c\nEND");
		PlayAt(Chapter_01, 1, 3);
		Swipe("down");
		SliderMenuElement[] thumbs = GameObject.Find("Menu_New/ChapterPage/ElementSlider").GetComponentsInChildren<SliderMenuElement>();
		string icons = "";
		foreach (SliderMenuElement thumb in thumbs)
		{
			foreach (string icon in new string[] { "Icon3D", "IconInfo", "IconInteraction" })
			{
				// icon[4] gives '3' for Icon3D and 'I' for both IconInfo and IconInteraction, so
				// each thumbnail adds a three-character group, with '-' for a hidden icon.
				icons += thumb.transform.Find(icon).gameObject.activeSelf ? icon[4] : '-';
			}
			icons += " ";
		}
		Assert.Equal("3-- --- -II --- --- --- --- ", icons);
		// When both icons show on the third thumbnail, the interaction icon sits 45 units to the
		// right of the info icon.
		Assert.Equal(45f, thumbs[2].transform.Find("IconInteraction").localPosition.x - thumbs[2].transform.Find("IconInfo").localPosition.x);
	}

	[Fact]
	public void InfoCarousel_WithoutInfosShowsTheEmptyEntry()
	{
		Play();
		Swipe("down");
		Click("TabInfos");
		DragObject[] entries = GameObject.Find("Menu_New/InfoPage/InfoCarousel").GetComponentsInChildren<DragObject>();
		Assert.Single(entries);
		// With no info unlocked, the carousel holds one placeholder entry with index -1, and
		// dragging is disabled.
		Assert.Equal(-1, entries[0].Index);
		Assert.Equal("No info unlocked yet", Get<UILabelNGUI2>(entries[0], "m_subtitleActive").text);
		Assert.Equal("", Get<UILabelNGUI2>(entries[0], "m_headActive").text);
		Assert.False(GameObject.Find("Menu_New/InfoPage/InfoCarousel").GetComponent<UIDraggablePanelNGUI2>().enabled);
	}

	[Fact]
	public void ButtonAbstract_TriggerOnlyOnceAndReactionTime()
	{
		CountingButton once = null, delayed = null;
		UIButtonPlayAnimationNGUI2 press = null;
		Host.Build(delegate {
			once = Add<CountingButton>(new GameObject("Once"), "TriggerOnlyOnce", true, "AnimateOnlyOnce", true);
			press = Add<UIButtonPlayAnimationNGUI2>(once.gameObject);
			delayed = Add<CountingButton>(new GameObject("Delayed"), "ReactionTime", 0.5f);
		});
		// TriggerOnlyOnce lets only the first click execute, and AnimateOnlyOnce disables the
		// press animation after it.
		once.OnClick();
		once.OnClick();
		Assert.Equal(1, once.Executed);
		Assert.False(press.enabled);
		// With a 0.5 s reaction time, nothing executes at once. The two clicks lead to a single
		// Execute after 0.6 s, and the four clicks in all play three tap sounds.
		delayed.OnClick();
		delayed.OnClick();
		Assert.Equal(0, delayed.Executed);
		Host.Run(0.6f);
		Assert.Equal(1, delayed.Executed);
		Assert.Equal(3, Host.Played.FindAll(clip => clip == "nw_ui_tapselect").Count);
	}
}
