/*
 * Exercises the persistence, panel navigation, chapter selection, resource loading, bundle
 * download, localization and audio rules of episodes 2 and 3 against a built game world. Each test
 * drives the game through EpisodeWorld and Host helpers and lets simulated time pass with Host.Run
 * or WaitFor. It then asserts on which objects are active, on saved preference values and on log
 * lines. PersistencyAccess.currentInterface and the ResourceLoader bundle fields are static. A
 * test that builds a persistence component or assigns a bundle therefore changes what later calls
 * in the same test read.
 */
using System;
using System.IO;
using System.IO.Compression;
using UnityEngine;
using Xunit;

/// <summary>The rules, branches and error paths the features of episodes 2 and 3 rest on.</summary>
public class Episode23RuleTests : EpisodeWorld
{
	/// <summary>
	/// Builds a bare GameObject carrying the given persistence type and returns
	/// PersistencyAccess.currentInterface afterwards, so the result is only right if the added
	/// component makes itself the current interface.
	/// </summary>
	static IPersistency Persistence(Type type)
	{
		Host.Build(delegate { new GameObject("Persistence").AddComponent(type); });
		return PersistencyAccess.currentInterface;
	}

	static int[] State(IPersistency p)
	{
		// Preference keys carry the episode number, so episode 2 reads "EP2_Bookmark_Chapter" and
		// "EP2_Bookmark_Panel".
		string prefix = "EP" + p.GetEpisode() + "_";
		return new int[] { p.GetChapterProgress(), p.GetPanelProgress(), p.GetFactsProgress(), p.GetNewFacts(), Pref(prefix + "Bookmark_Chapter"), Pref(prefix + "Bookmark_Panel") };
	}

	// Swipes the InteractionObject by move between NGUI's press and release
	static void Drag(PanelManager chapter, float x, float y)
	{
		Transform t = chapter.InteractionObject.transform;
		chapter.TouchDown();
		t.position = new Vector3(x, y, 0f);
		chapter.TouchUp();
		// Putting the object back at the origin makes every Drag move from the same start, and the
		// half second lets any panel or chapter transition finish.
		t.position = Vector3.zero;
		Host.Run(0.5f);
	}

	[Fact]
	public void Persistence_ProgressGrowsBookmarksFactBitsResetAndUnlockAll()
	{
		// Both episode types must satisfy exactly the same expectations, so each assertion below
		// is checked twice.
		foreach (Type type in new Type[] { typeof(EP2_Persistence), typeof(EP3_Persistence) })
		{
			IPersistency p = Persistence(type);
			// Panel progress only grows: after 3 and then 1 in chapter 0, the panel still reads 3.
			// The two bookmark calls leave the saved bookmark at chapter 1, panel 0.
			p.SetNovelProgress(0, 3);
			p.SetNovelProgress(0, 1);
			p.SetBookmark(1, 2);
			p.SetBookmark(-1, 0);
			Assert.Equal(new int[] { 0, 3, 0, 0, 1, 0 }, State(p));
			// A later chapter outranks a higher panel in an earlier one: after (1, 1) then (0, 2),
			// progress reads chapter 1, panel 0.
			p.SetNovelProgress(1, 1);
			p.SetNovelProgress(0, 2);
			Assert.Equal(new int[] { 1, 0 }, new int[] { p.GetChapterProgress(), p.GetPanelProgress() });

			// Facts progress is checked as a bit field. The expected 6 is bits 1 and 2 (2 + 4),
			// and the next line ties those bits to facts 1 and 2, though only facts 2 and 33 were
			// unlocked. The second unlock of fact 2 follows a reset of the new-facts value to 0.
			p.UnlockFact(2);
			p.SetNewFacts(0);
			p.UnlockFact(2);
			p.UnlockFact(33);
			Assert.Equal(new int[] { 6, 2 }, new int[] { p.GetFactsProgress(), p.GetNewFacts() });
			Assert.True(PersistencyAccess.IsFactUnlocked(1) && PersistencyAccess.IsFactUnlocked(2) && !PersistencyAccess.IsFactUnlocked(3));

			// A reset zeroes chapter, panel and facts, and writes -1 to both bookmark preferences
			// rather than deleting them.
			p.ResetNovelProgress();
			Assert.Equal(new int[] { 0, 0, 0, -1, -1 }, new int[] { p.GetChapterProgress(), p.GetPanelProgress(), p.GetFactsProgress(), Pref("EP" + p.GetEpisode() + "_Bookmark_Chapter"), Pref("EP" + p.GetEpisode() + "_Bookmark_Panel") });
			((MonoBehaviour)p).SendMessage("UnlockAll");
			// UnlockAll is reached by name through SendMessage. It sets chapter 18, panel 13, and
			// the twelve low bits (0xFFF) in both fact values.
			Assert.Equal(new int[] { 18, 13, 0xFFF, 0xFFF }, new int[] { p.GetChapterProgress(), p.GetPanelProgress(), p.GetFactsProgress(), p.GetNewFacts() });
		}
	}

	[Fact]
	public void PanelManager_SwipeThresholdAnglesAndLocks()
	{
		Read(2);
		PanelManager chapter = Chapter(1);
		GameObject second = chapter.Panels[0].Bubbles[1];
		// None of the next four drags may advance: one is too short (0.15), one is purely
		// vertical, one happens under Lock, and one under LockChapter. The bubble is still hidden
		// at the assert below.
		Drag(chapter, -0.15f, 0f);
		Drag(chapter, 0f, 1f);
		chapter.Lock();
		Drag(chapter, -1f, 0f);
		chapter.Unlock();
		chapter.LockChapter();
		Drag(chapter, -1f, 0f);
		PanelManager.UnlockChapter();
		Assert.False(second.activeSelf);
		// A mostly leftward drag with some vertical offset still counts as forward, and the
		// rightward one goes back.
		Drag(chapter, -1f, 0.5f);
		Assert.True(second.activeSelf);
		Drag(chapter, 1f, -0.5f);
		Assert.False(second.activeSelf);
		// A mostly downward drag leaves the chapter for the main menu and deactivates the chapter
		// object.
		Drag(chapter, 0.3f, -1f);
		Assert.True(Obj("MainMenu").activeSelf);
		Assert.False(chapter.gameObject.activeSelf);
	}

	[Fact]
	public void PanelManager_RelaysClearedAfterUseAndSidePanels()
	{
		Read(2);
		PanelManager chapter = Chapter(1);
		GameObject second = chapter.Panels[0].Bubbles[1];
		int calls = 0;
		PanelManager.VoidFunction count = delegate { calls++; };
		// A forward relay is not fired by a back step, nor by a forward step refused through
		// AllowForward = false.
		chapter.RelayAction(count, PanelManager.RelayDir.forward);
		chapter.PanelBack();
		chapter.Panels[0].AllowForward = false;
		chapter.PanelForward();
		chapter.Panels[0].AllowForward = true;
		Assert.Equal(0, calls);
		// The relay fires once on the first allowed forward and is then cleared. By the second
		// forward the second bubble is shown and the count is still 1.
		chapter.PanelForward();
		chapter.PanelForward();
		Assert.True(calls == 1 && second.activeSelf);
		chapter.RelayAction(count, PanelManager.RelayDir.back);
		chapter.PanelBack();
		chapter.PanelBack();
		Assert.True(calls == 2 && !second.activeSelf);
		// With no direction given, one call fires across a back and a following forward.
		chapter.RelayAction(count);
		chapter.PanelBack();
		chapter.PanelForward();
		Assert.True(calls == 3 && second.activeSelf);
		// A tap relay is also used up once: two taps raise the count by one only.
		chapter.RelayAction(count, PanelManager.RelayDir.tap);
		Program.Gestures.Tap();
		Program.Gestures.Tap();
		Assert.Equal(4, calls);

		// The side panel has no bubbles and ForwardByTap set. A left swipe or a tap therefore
		// closes it and makes Panels[0] current again.
		PanelObject side = Rig<PanelObject>(Scenes.Child(chapter.gameObject, "Side"), "Bubbles", new GameObject[0], "ForwardByTap", true);
		chapter.SidePanels = new PanelObject[] { side };
		chapter.ShowSidePanel(0);
		Assert.True(side.CurrentPanel && !chapter.Panels[0].CurrentPanel);
		Swipe("left");
		Assert.True(!side.CurrentPanel && chapter.Panels[0].CurrentPanel && second.activeSelf);
		chapter.ShowSidePanel(0);
		Program.Gestures.Tap();
		Assert.True(!side.CurrentPanel && chapter.Panels[0].CurrentPanel);
		Assert.Same(chapter.Panels[0], chapter.CurrentPanel);
	}

	[Fact]
	public void PanelManager_ChapterChangesLockInputAndStopAtTheEnds()
	{
		Read(2);
		// From the last panel of chapter 1, the swipes move into chapter 2, which must open with
		// only its first bubble shown.
		Chapter(1).GoToPanel(2);
		Swipe("left");
		Program.Gestures.Swipe("left");
		Program.Gestures.Swipe("left");
		Host.Run(1f);
		Assert.True(Chapter(2).gameObject.activeSelf && !Chapter(1).gameObject.activeSelf);
		Assert.Same(Chapter(2).Panels[0].Bubbles[0], Array.Find(Chapter(2).Panels[0].Bubbles, b => b.activeSelf));

		Swipe("right");
		Host.Run(0.5f);
		Assert.True(Chapter(1).gameObject.activeSelf && !Chapter(2).gameObject.activeSelf);
		Assert.Same(Chapter(1).Panels[2], Chapter(1).CurrentPanel);
		// With StartFromBeginning set, returning to chapter 1 lands on its first panel instead of
		// the last one it showed, and the saved EP2_Chapter reads 1.
		Chapter(1).StartFromBeginning = true;
		Chapter(1).PanelForward();
		Chapter(1).PanelForward();
		Host.Run(1f);
		Swipe("right");
		Host.Run(0.5f);
		Assert.Same(Chapter(1).Panels[0], Chapter(1).CurrentPanel);
		Assert.Equal(1, Pref("EP2_Chapter"));

		Chapter(1).gameObject.SetActive(false);
		Chapter(2).gameObject.SetActive(true);
		Chapter(2).GoToPanel(2);
		// Moving forward past the last panel of chapter 2 stays on Panels[2] and must not leave
		// the shared static sChapterLock set.
		Chapter(2).PanelForward();
		Chapter(2).PanelForward();
		Assert.False(PanelManager.sChapterLock);
		Assert.Same(Chapter(2).Panels[2], Chapter(2).CurrentPanel);
		// An out-of-range index only logs an error naming the index and array length (7 against
		// 3); the current panel is kept.
		Chapter(2).GoToPanel(7);
		Assert.Same(Chapter(2).Panels[2], Chapter(2).CurrentPanel);
		Assert.Contains("Error: GoToPanel: Index 7 out of range. Array length: 3", Host.Log);
	}

	[Fact]
	public void ChapterSelector_ThumbsUpToTheUnlockedChapterAndPanel()
	{
		// Saved panel 1 before the menu opens, so chapter 1 shows thumbs for panels 0 and 1, and
		// chapter 2 stays hidden.
		PlayerPrefs.SetInt("EP2_Panel", 1);
		Open(2);
		ChapterSelector selector = ChapterSelector.instance;
		PanelSelector first = Obj("MainMenu/PanelSelect_1").GetComponent<PanelSelector>();
		PanelSelector second = Obj("MainMenu/PanelSelect_2").GetComponent<PanelSelector>();
		Func<PanelSelector, bool[]> shown = s => Array.ConvertAll(s.PanelThumbs, t => t.activeSelf);
		selector.UpdateCurrentPanelSelector();
		Assert.Equal(new bool[] { true, false }, Array.ConvertAll(selector.chapterThumbs, t => t.activeSelf));
		Assert.Equal(new bool[] { true, true, false }, shown(first));
		// Choosing the locked chapter index 1 is undone by UpdateChapters, which brings the index
		// back to 0.
		selector.SetCurrentChapterIndex(1);
		selector.UpdateChapters();
		Assert.Equal(0, selector.CurrentChapterIndex);

		// Unlocking chapter 2 at panel 0 opens all three thumbs of chapter 1 and only the first of
		// chapter 2.
		PersistencyAccess.currentInterface.SetNovelProgress(1, 0);
		selector.UpdateChapters();
		first.UpadtePanelThumbs();
		second.UpadtePanelThumbs();
		Assert.Equal(new bool[] { true, true }, Array.ConvertAll(selector.chapterThumbs, t => t.activeSelf));
		Assert.Equal(new bool[] { true, true, true }, shown(first));
		Assert.Equal(new bool[] { true, false, false }, shown(second));
		selector.ShowPanelSelectorInstantly(1);
		Assert.True(second.gameObject.activeSelf && !first.gameObject.activeSelf);
		// The instant variant switches selectors with alpha already at 1, without fading.
		Assert.Equal(1f, second.GetComponent<UIPanel>().alpha);

		// After a progress reset, chapter 2's thumb and every one of its panel thumbs hide again.
		PersistencyAccess.currentInterface.ResetNovelProgress();
		selector.UpdateChapters();
		second.UpadtePanelThumbs();
		Assert.Equal(new bool[] { true, false }, Array.ConvertAll(selector.chapterThumbs, t => t.activeSelf));
		Assert.Equal(new bool[] { false, false, false }, shown(second));
	}

	[Fact]
	public void ResourceLoader_BundleOfTheCurrentEpisodeElseResources()
	{
		string folder = Path.Combine(Host.DataPath, "Resources", "Texts");
		Directory.CreateDirectory(folder);
		File.WriteAllText(Path.Combine(folder, "Note.txt"), "resources");
		File.WriteAllText(Path.Combine(folder, "Other.txt"), "other");
		MemoryStream zip = new MemoryStream();
		// The bundle bytes are a zip holding only Texts/Note.txt. leaveOpen keeps the stream
		// usable, and both using blocks end before ToArray so the archive is fully written.
		using (ZipArchive archive = new ZipArchive(zip, ZipArchiveMode.Create, true))
		using (StreamWriter writer = new StreamWriter(archive.CreateEntry("Texts/Note.txt").Open()))
		{
			writer.Write("bundle");
		}
		ResourceLoader.assetBundleEP2 = AssetBundle.CreateFromMemoryImmediate(zip.ToArray());
		Func<string, string> text = name => ((TextAsset)ResourceLoader.LoadResource("Texts/" + name, name, typeof(TextAsset))).text;
		// The EP2 bundle is consulted only while the current persistence is episode 2. Before any
		// persistence is built, and under episode 3, the Resources copy wins. A name missing from
		// the bundle ("Other") falls back to Resources.
		Assert.Equal("resources", text("Note"));
		Persistence(typeof(EP3_Persistence));
		Assert.Equal("resources", text("Note"));
		Persistence(typeof(EP2_Persistence));
		Assert.Equal("bundle", text("Note"));
		Assert.Equal("other", text("Other"));
	}

	[Fact]
	public void AssetBundleLoader_ServerVersionAdoptedWhenNotLowerBadTextIgnored()
	{
		// Saved EP3 version 5 is above the server's 4, so it is kept. EP2 takes the server's 3
		// into both the loader field and the preference.
		PlayerPrefs.SetInt("EP3DownloadVersion", 5);
		using (Server server = new Server(false))
		{
			server.Set("EP2_Version.txt", "3");
			server.Set("EP3_Version.txt", "4");
			AssetBundleLoader loader = Loader(server.Url);
			WaitFor(() => Host.Log.FindAll(l => l.StartsWith("WWW Version Check: ")).Count == 2);
			Assert.Equal(new int[] { 3, 5, 3, 5 }, new int[] { loader.EP2Version, loader.EP3Version, Pref("EP2DownloadVersion"), Pref("EP3DownloadVersion") });
			// An unparsable version text and a missing file each log an error and leave every
			// version value unchanged.
			server.Set("EP2_Version.txt", "three");
			server.Set("EP3_Version.txt", null);
			loader.CheckDownloadVersion();
			WaitFor(() => Host.Log.Contains("Http Version Error") && Host.Log.Contains("WWW Error: 404 Not Found"));
			Assert.Equal(new int[] { 3, 5, 3, 5 }, new int[] { loader.EP2Version, loader.EP3Version, Pref("EP2DownloadVersion"), Pref("EP3DownloadVersion") });
		}
	}

	[Fact]
	public void AssetBundleLoader_CachedEpisodeLoadsOfflineAndAFailedDownloadClearsTheCache()
	{
		string url;
		using (Server server = new Server(true))
		{
			url = server.Url;
			AssetBundleLoader loader = Loader(url);
			// The first part fills the download cache while the server is up. After Restart and
			// clearing the static bundle fields, a new loader must load EP2 from that cache with
			// the server gone.
			WaitFor(() => Pref("EP2DownloadVersion") == 2);
			loader.DownloadEpisode2();
			WaitFor(() => loader.EP2Cached);
		}
		Restart();
		ResourceLoader.assetBundleSceneEP2 = ResourceLoader.assetBundleEP2 = null;
		AssetBundleLoader offline = Loader(url);
		WaitFor(() => offline.EP2Cached);
		Assert.NotNull(ResourceLoader.assetBundleEP2);
		Assert.False(offline.EP3Cached || offline.DownloadingEP3);

		using (Server server = new Server(true))
		{
			server.Set("EP3_Resources.zip", null);
			// On the iPhone platform, the episode 3 download uses the iOS URL fields, which the
			// logged 404 URL confirms.
			Host.Platform = RuntimePlatform.IPhonePlayer;
			AssetBundleLoader loader = Loader(server.Url);
			loader.URLEP3SceneiOS = "EP3_Scene.zip";
			loader.URLEP3ResourcesiOS = "iOS_EP3_Resources.zip";
			Host.Step(0.02f);
			loader.DownloadEpisode3();
			WaitFor(() => Host.Log.Contains("Error WWW404 Not Found"));
			Assert.Contains("url:" + server.Url + "iOS_EP3_Resources.zip", Host.Log);
			// Once the failed download has ended, episode 3 is neither cached nor downloading, and
			// the EP2 entry cached at version 2 under the first URL is gone too.
			WaitFor(() => loader.getDownloadCount() == 0);
			Assert.False(loader.EP3Cached || loader.DownloadingEP3);
			Assert.Null(ResourceLoader.assetBundleEP3);
			Assert.False(Caching.IsVersionCached(url + "EP2_Resources.zip", 2));
		}
	}

	[Fact]
	public void LocalizationInit_SystemLanguageOnAppStartSavedKeyLater()
	{
		Func<SystemLanguage, string> start = system => {
			Host.SystemLanguage = system;
			Host.Build(delegate { new GameObject("Localization").AddComponent<LocalizationInit>(); });
			return Localization.language;
		};
		// An unsupported system language (French) falls back to English, while Portuguese is used
		// as is.
		Assert.Equal("English", start(SystemLanguage.French));
		Assert.Equal("Portuguese", start(SystemLanguage.Portuguese));
		PlayerPrefs.SetString("NW_Language", "German");
		PlayerPrefs.Save();
		// Later builds in the same run read the saved NW_Language key. After Restart, the first
		// build follows the system language again, and the next one reads the key.
		Assert.Equal("German", start(SystemLanguage.Chinese));
		Restart();
		Assert.Equal("Chinese", start(SystemLanguage.Chinese));
		Assert.Equal("German", start(SystemLanguage.Chinese));
	}

	[Fact]
	public void Menu_NewFactsCounterHiddenWithoutNewFacts()
	{
		Read(3);
		// The counter must hide even right after an unlock once new facts are set to 0.
		PersistencyAccess.currentInterface.UnlockFact(3);
		PersistencyAccess.currentInterface.SetNewFacts(0);
		Swipe("down");
		Assert.True(Obj("MainMenu").activeSelf);
		Assert.False(Obj("MainMenu/NewFacts").activeSelf);
	}

	[Fact]
	public void MusicAndSfxManagers_FadesReplaySkipAndCleanup()
	{
		Open(2);
		MusicManager music = MusicManager.instance;
		SFXManager sfx = SFXManager.instance;
		music.PlayMusic((int)MUS.Index.HUB001, true, 1f, 0.5f);
		Host.Run(1f);
		// After a one-second fade the track reaches its given maximum, 0.5. Replaying it at 0.8
		// sets that volume at once, with no fade.
		Assert.Equal(0.5f, Source("HUB001").volume, 3);
		music.PlayMusic((int)MUS.Index.HUB001, true, 1f, 0.8f);
		Assert.Equal(0.8f, Source("HUB001").volume);
		// a play call or a stop-all-and-play cue keeps the track at its volume
		music.StopMusic((int)MUS.Index.HUB001, 1f);
		Host.Run(0.2f);
		music.PlayMusic((int)MUS.Index.HUB001, true, 1f, 0.8f);
		Scenes.Add<MusicCue>(new GameObject("Cue"), "Type", MusicCue.CueType.StopAllAndPlay, "Loop", true, "FadeSpeed", 1f, "MaxVolume", 0.8f).Execute();
		Host.Run(1.4f);
		Assert.Equal(0.8f, Source("HUB001").volume, 3);
		// Stopping a track that is not playing has no effect on the fading stop of HUB001, whose
		// source is removed once the fade ends.
		music.StopMusic((int)MUS.Index.INTRO001B);
		music.StopMusic((int)MUS.Index.HUB001, 1f);
		Host.Run(1.5f);
		Assert.Null(Source("HUB001"));

		// Across the skip and the two plays, TEXTSEQ0 is recorded as played only once.
		sfx.SkipSound((int)SFX.Index.TEXTSEQ0);
		sfx.PlaySound((int)SFX.Index.TEXTSEQ0, false);
		sfx.PlaySound((int)SFX.Index.TEXTSEQ0, false);
		sfx.FadeIn(ChannelNR.AMB_ROOM, true, 1f);
		Host.Run(1.2f);
		Assert.Equal(new string[] { "HUB001", "TEXTSEQ0", "AMB_ROOM" }, Host.Played.ToArray());
		Assert.Equal(1f, Source("AMB_ROOM").volume);
		// The fade-out from 0.4 stops playback within half a second, and the source is removed
		// half a second later.
		sfx.SetVolume(ChannelNR.AMB_ROOM, 0.4f);
		sfx.FadeOut(ChannelNR.AMB_ROOM, 1f);
		Host.Run(0.5f);
		Assert.False(Source("AMB_ROOM").isPlaying);
		Host.Run(0.5f);
		Assert.Null(Source("AMB_ROOM"));
	}

}
