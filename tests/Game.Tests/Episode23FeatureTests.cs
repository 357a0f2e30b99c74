/*
 * Tests for episodes 2 and 3 drive the real episode scenes through a test host, asserting on
 * visible objects, saved PlayerPrefs keys, the names of clips the host records as played, and a
 * log that must hold no errors. EpisodeWorld holds the shared steps: Open loads a scene and sets
 * m_root, and every path helper (Obj, Click, Chapter, Source) resolves under that root, so Open
 * must come first. Rig adds a sequence script in a build step and gives its unset object fields
 * generated parts, so a sequence can run without its own scene. Server answers HTTP requests on a
 * free loopback port for the download test. Statics that a scene load does not reset are cleared
 * when each test starts and ends.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Threading;
using UnityEngine;
using Xunit;

/// <summary>
/// Episodes 2 and 3: the example's episode scene, the game's sequences rigged on it with small
/// parts, and a download server on this machine.
/// </summary>
public abstract class EpisodeWorld : GameWorld, IDisposable
{
	/// <summary>
	/// Null until Open runs; Obj and every helper built on it look up paths below this object.
	/// </summary>
	protected GameObject m_root;

	/// <summary>
	/// xUnit creates a new instance for each test, so this clears what an earlier test may have
	/// left in the statics before anything loads.
	/// </summary>
	protected EpisodeWorld()
	{
		Forget();
	}

	/// <summary>
	/// xUnit calls this after each test because the class implements IDisposable; it clears the
	/// statics again and then calls the inherited Dispose.
	/// </summary>
	void IDisposable.Dispose()
	{
		Forget();
		Dispose();
	}

	// Statics no scene load resets: the downloaded bundles and the language
	static void Forget()
	{
		// Chained assignments set both bundle fields of each episode to null, so no test starts
		// with an earlier test's downloaded bundles.
		ResourceLoader.assetBundleSceneEP2 = ResourceLoader.assetBundleEP2 = null;
		ResourceLoader.assetBundleSceneEP3 = ResourceLoader.assetBundleEP3 = null;
		// Reset because the localization test switches the language to Spanish and then to German.
		Localization.language = "English";
	}

	/// <summary>The episode scene as the player starts it: the menu, or the saved bookmark.</summary>
	protected void Open(int episode)
	{
		Scenes.RegisterEpisode(episode);
		Start("Episode" + episode, 1f);
		// Looked up only after Start, since the episode's objects exist only once the scene is
		// loaded.
		m_root = GameObject.Find("Episode" + episode);
	}

	/// <summary>Opens the episode and taps the first panel thumb: chapter 1, panel 1 is read.</summary>
	protected void Read(int episode)
	{
		Open(episode);
		// Panel thumbs are named PanelThumb_<chapter>_<panel>, so this is chapter 1, panel 1.
		Click("MainMenu/PanelSelect_1/DragScroll/PanelThumb_1_1");
	}

	protected GameObject Obj(string path)
	{
		// Transform.Find accepts a slash-separated path and searches only below m_root; the assert
		// names the missing path in its message instead of failing later on a null reference.
		Transform t = m_root.transform.Find(path);
		Assert.True(t != null, path);
		return t.gameObject;
	}

	protected void Click(string path)
	{
		// SendMessage calls OnClick on every script of the object, as a tap on a button would;
		// running the host afterwards lets the tweens and coroutines the click starts take effect
		// before the test checks them.
		Obj(path).SendMessage("OnClick");
		Host.Run(1f);
	}

	protected PanelManager Chapter(int number)
	{
		// The number is one-based and simply appended to "Chapter_0", so 2 finds Chapter_02; a
		// chapter object renamed afterwards is no longer found.
		return Obj("Chapters/Chapter_0" + number).GetComponent<PanelManager>();
	}

	/// <summary>The source of a clip on the episode's Audio object (MusicManager and SFXManager).</summary>
	protected AudioSource Source(string clip)
	{
		// Sources without a clip are skipped; null is returned when no clip has that name, so a
		// later .isPlaying on it would throw.
		return Array.Find(Obj("Audio").GetComponents<AudioSource>(), s => s.clip != null && s.clip.name == clip);
	}

	protected static void Swipe(string direction)
	{
		// Gestures go through Program.Gestures rather than a scene object, so this needs no
		// m_root.
		Program.Gestures.Swipe(direction);
		Host.Run(0.5f);
	}

	protected static int Pref(string key)
	{
		// The default of -1 tells an unset key apart from a saved 0, which is a valid chapter or
		// panel index.
		return PlayerPrefs.GetInt(key, -1);
	}

	protected static void NoErrors()
	{
		// Any log line starting with "Error: " or "Exception: " fails the test.
		Assert.DoesNotContain(Host.Log, line => line.StartsWith("Error: ") || line.StartsWith("Exception: "));
	}

	protected static string[] Names(int count, params string[] names)
	{
		// Repeats names cyclically to fill count slots: Names(5, "A", "B") gives A, B, A, B, A.
		// With an empty names array the modulo throws DivideByZeroException.
		string[] result = new string[count];
		for (int i = 0; i < count; i++)
		{
			result[i] = names[i % names.Length];
		}
		return result;
	}

	/// <summary>A part of a sequence's scene: a widget with three tweens at rest, collider, button, sound, animation and a Highlight child.</summary>
	protected static GameObject Part(GameObject parent, string name)
	{
		// Each part carries what sequences tend to touch: a sprite for alpha, three tweens, a
		// collider, button, audio source, animation and a child named Highlight.
		GameObject go = Scenes.Child(parent, name);
		Scenes.Add<UISprite>(go);
		// Only the alpha tween gets from and to values; Fill uses this TweenAlpha wherever a field
		// wants a UITweener.
		Scenes.Tween<TweenAlpha>(go, 0.2f, "from", 0f, "to", 1f);
		Scenes.Tween<TweenScale>(go, 0.2f);
		Scenes.Tween<TweenPosition>(go, 0.2f);
		Scenes.Add<BoxCollider>(go);
		Scenes.Add<UIButton>(go);
		Scenes.Add<AudioSource>(go);
		Scenes.Add<Animation>(go);
		Scenes.Child(go, "Highlight");
		return go;
	}

	/// <summary>
	/// A component of the game added to go as a scene load does (Awake after the build), with the
	/// given fields; its other unset object fields get parts (components on a part of their own)
	/// kept under a root object of their own.
	/// </summary>
	protected static T Rig<T>(GameObject go, params object[] fields) where T : Component
	{
		// Build creates the component and its parts in one step, so Awake sees the fields already
		// set. The parts go under a new root named after the type, for example "IntroSequence
		// parts".
		T result = null;
		// A depth of 2 fills the component's own fields and those of the game components created
		// for them; game components one level further down are added but their fields stay unset.
		Host.Build(delegate { result = (T)Fill(go, new GameObject(typeof(T).Name + " parts"), typeof(T), fields, 2); });
		return result;
	}

	static Component Fill(GameObject go, GameObject parts, Type type, object[] fields, int depth)
	{
		Component component = go.AddComponent(type);
		// fields holds name/value pairs; a trailing unpaired element is ignored because of the i +
		// 1 < Length bound.
		for (int i = 0; i + 1 < fields.Length; i += 2)
		{
			Scenes.Set(component, (string)fields[i], fields[i + 1]);
		}
		// Only public instance fields declared on the type itself are filled; inherited and
		// non-public fields are left as they are.
		foreach (FieldInfo field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.DeclaredOnly))
		{
			Type t = field.FieldType;
			// Fields already set by the pairs, by an initializer or by Awake are kept. Value-type
			// fields box to non-null, so they are always skipped; at depth 0 every field is
			// skipped.
			if (field.GetValue(component) != null || depth == 0)
			{
				continue;
			}
			if (t == typeof(GameObject))
			{
				field.SetValue(component, Part(parts, field.Name));
			}
			else if (t == typeof(GameObject[]) || t == typeof(UITweener[]))
			{
				// Arrays always get six elements, so indices 0 to 5 exist: a GameObject[] field
				// named Files gets parts Files0 to Files5.
				Array array = Array.CreateInstance(t.GetElementType(), 6);
				for (int i = 0; i < array.Length; i++)
				{
					GameObject part = Part(parts, field.Name + i);
					// For UITweener[] each element is the part's TweenAlpha instead of the part
					// itself.
					array.SetValue(t == typeof(GameObject[]) ? (object)part : part.GetComponent<TweenAlpha>(), i);
				}
				field.SetValue(component, array);
			}
			else if (t == typeof(UITweener))
			{
				field.SetValue(component, Part(parts, field.Name).GetComponent<TweenAlpha>());
			}
			else if (typeof(Component).IsAssignableFrom(t))
			{
				GameObject part = Part(parts, field.Name);
				// A component type from the same assembly as the rigged type is filled recursively
				// with one less depth; types from other assemblies, such as Camera, are only added
				// to their part.
				field.SetValue(component, t.Assembly == type.Assembly ? Fill(part, parts, t, new object[0], depth - 1) : part.AddComponent(t));
			}
		}
		return component;
	}

	/// <summary>Steps frames in real time (downloads run in the background) until done, for at most a few seconds.</summary>
	protected static void WaitFor(Func<bool> done)
	{
		// Real time is measured because downloads run in the background and do not follow the
		// host's simulated time.
		Stopwatch watch = Stopwatch.StartNew();
		while (!done() && watch.Elapsed.TotalSeconds < 5)
		{
			// Each pass steps one 60 Hz frame, then sleeps 5 ms so background work can progress;
			// the loop stops after 5 seconds of real time.
			Host.Step(1f / 60f);
			Thread.Sleep(5);
		}
		// done is checked once more after the loop, so a result that arrives on the last pass
		// still passes.
		Assert.True(done(), "timed out");
	}

	protected static AssetBundleLoader Loader(string url)
	{
		AssetBundleLoader loader = null;
		Host.Build(delegate {
			// ServerUrl is the base, and the other fields are file names below it; Server(true)
			// serves files with exactly these names from the DownloadServer folder.
			loader = Scenes.Add<AssetBundleLoader>(new GameObject("HubGui"), "ServerUrl", url,
				"URLEP2VersionCheck", "EP2_Version.txt", "URLEP2SceneAndroid", "EP2_Scene.zip", "URLEP2ResourcesAndroid", "EP2_Resources.zip",
				"URLEP3VersionCheck", "EP3_Version.txt", "URLEP3SceneAndroid", "EP3_Scene.zip", "URLEP3ResourcesAndroid", "EP3_Resources.zip");
		});
		return loader;
	}

	/// <summary>The download server: files by name on 127.0.0.1 at a free port, 404 for others.</summary>
	protected sealed class Server : IDisposable
	{
		/// <summary>
		/// Serves only the single prefix Url; Dispose closes it.
		/// </summary>
		readonly HttpListener m_listener = new HttpListener();
		/// <summary>
		/// Keys are file names without the leading slash; access goes through a lock because Serve
		/// reads on its own thread while Set writes.
		/// </summary>
		public readonly Dictionary<string, byte[]> Files = new Dictionary<string, byte[]>();
		public readonly string Url;

		public Server(bool served)
		{
			// Port 0 makes the system choose a free port; the probe is stopped again so
			// HttpListener can bind that port. HttpListener requires prefixes that end in a slash.
			TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
			probe.Start();
			Url = "http://127.0.0.1:" + ((IPEndPoint)probe.LocalEndpoint).Port + "/";
			probe.Stop();
			if (served)
			{
				// Every file next to the test binaries in DownloadServer is served under its bare
				// file name.
				foreach (string file in Directory.GetFiles(Path.Combine(AppContext.BaseDirectory, "DownloadServer")))
				{
					Files[Path.GetFileName(file)] = File.ReadAllBytes(file);
				}
			}
			m_listener.Prefixes.Add(Url);
			m_listener.Start();
			// A background thread does not keep the test process alive after the tests end.
			new Thread(Serve) { IsBackground = true }.Start();
		}

		void Serve()
		{
			try
			{
				while (true)
				{
					// Blocks until a request arrives; once the listener is closed this throws,
					// which ends the loop through the catch below.
					HttpListenerContext context = m_listener.GetContext();
					byte[] data;
					lock (Files)
					{
						// "/EP2_Version.txt" becomes "EP2_Version.txt"; on a miss TryGetValue
						// leaves data null, which gives a 404 with an empty body.
						Files.TryGetValue(context.Request.Url.AbsolutePath.TrimStart('/'), out data);
					}
					context.Response.StatusCode = data != null ? 200 : 404;
					if (data != null)
					{
						context.Response.OutputStream.Write(data, 0, data.Length);
					}
					// Closing the response sends it to the client.
					context.Response.Close();
				}
			}
			catch (Exception)
			{
				// stopped
			}
		}

		/// <summary>
		/// A null text removes the file, so later requests for it get 404; any other text is served
		/// as UTF-8 bytes.
		/// </summary>
		public void Set(string name, string text)
		{
			lock (Files)
			{
				if (text == null)
				{
					Files.Remove(name);
				}
				else
				{
					Files[name] = System.Text.Encoding.UTF8.GetBytes(text);
				}
			}
		}

		public void Dispose()
		{
			// Closing the listener makes the pending GetContext throw and stops the serving
			// thread.
			m_listener.Close();
		}
	}
}

/// <summary>One test per feature of episodes 2 and 3, each run from where the game starts it.</summary>
public class Episode23FeatureTests : EpisodeWorld
{
	[Fact]
	public void ReadAChapter_SwipesPanelsBubblesChaptersAndProgress()
	{
		// Starts in chapter 1, panel 1, as a player who taps the first thumb.
		Read(2);
		PanelManager first = Chapter(1);
		GameObject[] bubbles = first.Panels[0].Bubbles;
		// The first left swipe on a panel with speech bubbles moves on to the next bubble instead
		// of the next panel.
		Swipe("left");
		Assert.True(bubbles[1].activeSelf && !bubbles[0].activeSelf);
		Swipe("left");
		Assert.Same(first.Panels[1], first.CurrentPanel);
		// On the panel change the old panel's tweening object slides out to x = -2 while the new
		// one arrives at the origin.
		Assert.Equal(new Vector3(-2f, 0f, 0f), first.Panels[0].TweeningObjects[0].transform.localPosition);
		Assert.Equal(Vector3.zero, first.Panels[1].TweeningObjects[0].transform.localPosition);
		Assert.Equal("TEXTSEQ0", Host.Played[Host.Played.Count - 1]);
		// The counter shows one-based chapter and panel, while the prefs below are zero-based:
		// "01_02" matches chapter 0, panel 1.
		Assert.Equal("01_02", Obj("PanelCounter").GetComponent<UILabel>().text);
		Assert.Equal(new int[] { 0, 1, 0, 1 }, new int[] { Pref("EP2_Chapter"), Pref("EP2_Panel"), Pref("EP2_Bookmark_Chapter"), Pref("EP2_Bookmark_Panel") });

		// Going back moves the bookmark to panel 0 but leaves the panel progress at 1, and the
		// bubble already shown stays visible.
		Swipe("right");
		Assert.Same(first.Panels[0], first.CurrentPanel);
		Assert.True(bubbles[1].activeSelf);
		Assert.Equal(new int[] { 1, 0 }, new int[] { Pref("EP2_Panel"), Pref("EP2_Bookmark_Panel") });

		for (int i = 0; i < 4; i++)
		{
			Swipe("left");
		}
		// Sent without running the host, so the chapter lock can be seen during the change; one
		// second later it is released.
		Program.Gestures.Swipe("left");
		Assert.True(PanelManager.sChapterLock);
		Host.Run(1f);
		Assert.False(PanelManager.sChapterLock);
		Assert.False(first.gameObject.activeSelf);
		Assert.True(Chapter(2).gameObject.activeSelf);
		// Progress and bookmark both move to chapter index 1, panel 0, which is the Chapter_02
		// object.
		Assert.Equal(new int[] { 1, 0, 1, 0 }, new int[] { Pref("EP2_Chapter"), Pref("EP2_Panel"), Pref("EP2_Bookmark_Chapter"), Pref("EP2_Bookmark_Panel") });
		Assert.Equal("INTRO001C", Host.Played[Host.Played.Count - 1]);
		// back in chapter 1 the progress of chapter 2 stays
		Swipe("right");
		Host.Run(1f);
		// The bookmark goes back to chapter 0, panel 2, while the progress keeps chapter 1, panel
		// 0.
		Assert.Equal(new int[] { 1, 0, 0, 2 }, new int[] { Pref("EP2_Chapter"), Pref("EP2_Panel"), Pref("EP2_Bookmark_Chapter"), Pref("EP2_Bookmark_Panel") });

		// A down swipe opens the main menu and hides the reading input object.
		Swipe("down");
		Assert.True(Obj("MainMenu").activeSelf);
		Assert.False(Obj("InteractionObject").activeSelf);
		NoErrors();
	}

	[Fact]
	public void Persistence_ProgressFactsAndBookmarkSurviveARestart()
	{
		Open(3);
		IPersistency persistency = PersistencyAccess.currentInterface;
		// Progress is set twice for chapter 1, first panel 0, then panel 2; after the restart the
		// later value is read back.
		persistency.SetNovelProgress(1, 0);
		persistency.SetNovelProgress(1, 2);
		persistency.SetBookmark(1, 2);
		persistency.UnlockFact(4);

		// Restart, then Open again, shows what is read back from storage rather than from the
		// scene.
		Restart();
		Open(3);
		persistency = PersistencyAccess.currentInterface;
		Assert.IsType<EP3_Persistence>(persistency);
		Assert.Equal(new int[] { 1, 2, 16, 16 }, new int[] { persistency.GetChapterProgress(), persistency.GetPanelProgress(), persistency.GetFactsProgress(), persistency.GetNewFacts() });
		Assert.True(PersistencyAccess.IsFactUnlocked(4));
		// Bookmark (1, 2) is zero-based, so the reader opens at the third panel of Chapter_02.
		Assert.Same(Chapter(2).Panels[2], Chapter(2).CurrentPanel);
		NoErrors();
	}

	[Fact]
	public void Menu_PagesNewFactsSoundResetAndHubGui()
	{
		Read(2);
		// Two unlocked facts make the menu's new-facts counter read "2".
		PersistencyAccess.currentInterface.UnlockFact(1);
		PersistencyAccess.currentInterface.UnlockFact(5);
		Swipe("down");
		Assert.True(Obj("MainMenu").activeSelf && Obj("MainMenu/ChapterSelect").activeSelf);
		Assert.True(Obj("MainMenu/NewFacts").activeSelf);
		Assert.Equal("2", Obj("MainMenu/NewFacts/Count").GetComponent<UILabel>().text);
		Assert.Equal("HUB001", Host.Played[Host.Played.Count - 1]);

		Click("MainMenu/Buttons/SoundOff");
		Assert.Equal(0f, AudioListener.volume);
		Click("MainMenu/Buttons/SoundOn");
		Assert.Equal(1f, AudioListener.volume);

		Click("MainMenu/Buttons/ResetProgress");
		Assert.True(Obj("MainMenu/ResetProgressWindow").activeSelf);
		Click("MainMenu/ResetProgressWindow/CancelReset");
		// Canceling the dialog closes it without resetting, so the facts progress keeps its value.
		Assert.False(Obj("MainMenu/ResetProgressWindow").activeSelf);
		Assert.Equal(34, PersistencyAccess.currentInterface.GetFactsProgress());

		// The hub button leaves the episode: the HubGui level loads and the persistence interface
		// is cleared.
		Click("MainMenu/Buttons/HubGui");
		Assert.Equal("HubGui", Application.loadedLevelName);
		Assert.Null(PersistencyAccess.currentInterface);
		NoErrors();
	}

	[Fact]
	public void ChapterSelector_ThumbsPanelSelectorsAndChapterSwitch()
	{
		// Set before Open so the menu starts with the second chapter thumb unlocked.
		PlayerPrefs.SetInt("EP2_Chapter", 1);
		Open(2);
		GameObject[] thumbs = ChapterSelector.instance.chapterThumbs;
		Assert.True(thumbs[1].activeSelf);
		Click("MainMenu/ChapterSelect/DragScroll/ChapterThumb_2");
		Host.Run(2f);
		// The chosen thumb takes the pressed color and the others the normal one.
		Assert.Equal(ChapterSelector.instance.BtnPressed, thumbs[1].GetComponent<UIButton>().defaultColor);
		Assert.Equal(ChapterSelector.instance.BtnNormal, thumbs[0].GetComponent<UIButton>().defaultColor);
		Assert.False(Obj("MainMenu/ChapterSelect/DragScroll").GetComponent<UICenterOnChild>().enabled);
		Assert.False(Obj("MainMenu/PanelSelect_1").activeSelf);
		Assert.True(Obj("MainMenu/PanelSelect_2").activeSelf);
		Assert.Equal(1f, Obj("MainMenu/PanelSelect_2").GetComponent<UIPanel>().alpha);

		Click("MainMenu/PanelSelect_2/DragScroll/PanelThumb_2_1");
		Assert.True(Chapter(2).gameObject.activeSelf);
		Assert.False(Chapter(1).gameObject.activeSelf);
		Assert.False(Obj("MainMenu").activeSelf);
		Assert.Equal(1, ChapterSelector.instance.CurrentChapterIndex);
		// The menu hides through a tween whose first finish callback targets the chosen chapter.
		Assert.Same(Chapter(2), Obj("MainMenu").GetComponent<UITweener>().onFinished[0].target);
		Assert.Equal(1, Pref("EP2_Bookmark_Chapter"));
		Swipe("left");
		Assert.True(Chapter(2).Panels[0].Bubbles[1].activeSelf);
		Swipe("left");
		Assert.Equal(new int[] { 1, 1 }, new int[] { Pref("EP2_Chapter"), Pref("EP2_Panel") });
		NoErrors();
	}

	[Fact]
	public void Facts_GoToFactThumbsPanelsAndToast()
	{
		Read(2);
		PersistencyAccess.currentInterface.UnlockFact(0);
		PersistencyAccess.currentInterface.UnlockFact(2);
		Menu menu = Obj("MainMenu").GetComponent<Menu>();
		FactsSelector facts = null;
		GoToFact goTo = null;
		DokuFactsToast toast = null;
		// Builds a small facts page in one build step: three thumbs and three panels starting
		// inactive, a selector, a GoToFact for fact index 2, and one toast.
		Host.Build(delegate {
			GameObject go = Scenes.Inactive(Scenes.Child(menu.gameObject, "Facts"));
			Scenes.Add<UIScrollView>(go);
			GameObject scroll = Scenes.Child(go, "DragScroll");
			Scenes.Add<BoxCollider>(scroll);
			Scenes.Add<UICenterOnChild>(scroll).enabled = false;
			Scenes.Add<DragScrollCollisionHack>(scroll);
			List<GameObject> thumbs = new List<GameObject>();
			List<GameObject> panels = new List<GameObject>();
			for (int i = 0; i < 3; i++)
			{
				thumbs.Add(Part(scroll, "FactThumb_" + i));
				GameObject panel = Scenes.Inactive(Part(menu.gameObject, "FactPanel_" + i));
				Scenes.Add<UIScrollView>(panel);
				Scenes.Add<FactsPanel>(panel);
				panels.Add(panel);
			}
			facts = Scenes.Add<FactsSelector>(go, "FactPanels", panels, "FactThumbs", thumbs, "Table", Scenes.Add<UITable>(scroll), "BtnPressed", Color.red);
			menu.FactsSelector = go;
			menu.FactsPanel = Scenes.Inactive(Scenes.Child(menu.gameObject, "FactsPage"));
			goTo = Scenes.Add<GoToFact>(Scenes.Child(m_root, "GoToFact"), "menu", menu, "panelManager", Chapter(1), "FactIndex", 2);
			toast = Scenes.Add<DokuFactsToast>(Scenes.Child(m_root, "Toasts"), "FactToasts", new UITweener[] { Scenes.Inactive(Part(m_root, "Toast")).GetComponent<TweenAlpha>() });
		});

		goTo.GoToFactIndex();
		Host.Run(1f);
		Assert.True(menu.gameObject.activeSelf && facts.gameObject.activeSelf && menu.FactsPanel.activeSelf);
		Assert.False(Obj("MainMenu/ChapterSelect").activeSelf);
		// Only the unlocked facts 0 and 2 show thumbs, and only the target panel 2 is open.
		Assert.Equal(new bool[] { true, false, true }, Array.ConvertAll(facts.FactThumbs, t => t.activeSelf));
		Assert.Equal(new bool[] { false, false, true }, Array.ConvertAll(facts.FactPanels, p => p.activeSelf));
		Assert.Equal(1f, facts.FactPanels[2].GetComponent<UISprite>().alpha);
		Assert.False(Obj("MainMenu/NewFacts").activeSelf);
		// Opening a fact clears the new-facts count and hides its badge.
		Assert.Equal(0, Pref("EP2_NewFacts"));

		facts.ScrollToThumb(2);
		Assert.Equal(Color.red, facts.FactThumbs[2].GetComponent<UIButton>().defaultColor);
		toast.ShowToast(0);
		Host.Run(0.5f);
		Assert.True(toast.FactToasts[0].gameObject.activeSelf);
		Assert.Equal(1f, toast.FactToasts[0].GetComponent<UISprite>().alpha);
		NoErrors();
	}

	[Fact]
	public void BookmarkJump_SavedChapterAndPanelOpenAtStart()
	{
		foreach (int episode in new int[] { 2, 3 })
		{
			// Each episode starts from a fresh restart, and the prefs are written before Open, so
			// the scene reads them at start.
			Restart();
			PlayerPrefs.SetInt("EP" + episode + "_Chapter", 1);
			PlayerPrefs.SetInt("EP" + episode + "_Bookmark_Chapter", 1);
			PlayerPrefs.SetInt("EP" + episode + "_Bookmark_Panel", 2);
			Open(episode);
			Assert.True(Chapter(2).gameObject.activeSelf);
			Assert.False(Chapter(1).gameObject.activeSelf);
			Assert.Same(Chapter(2).Panels[2], Chapter(2).CurrentPanel);
			Assert.True(Chapter(2).Panels[2].CurrentPanel && !Chapter(2).Panels[0].CurrentPanel);
			Assert.True(Panel3D.instance.Current3DPanel.activeSelf);
			NoErrors();
		}
	}

	[Fact]
	public void MusicAndSfx_CuesMenuMusicCleanupAndTilt()
	{
		Read(2);
		AudioSource intro = Source("INTRO001B");
		// The chapter's intro music is on the episode's Audio object and loops.
		Assert.True(intro.isPlaying && intro.loop);
		Swipe("left");
		Swipe("left");
		Assert.Equal("TEXTSEQ0", Host.Played[Host.Played.Count - 1]);
		Swipe("down");
		Assert.Equal("HUB001", Host.Played[Host.Played.Count - 1]);
		Host.Run(2f);
		// the music of the chapter and the panel's sound are stopped and their sources removed
		Assert.Equal(new string[] { "HUB001" }, Array.ConvertAll(Obj("Audio").GetComponents<AudioSource>(), s => s.clip.name));

		SFXTilt tilt = null;
		SFXTiltTrigger trigger = null;
		Host.Build(delegate {
			// The CameraMan constraints limit both axes to -1..1, the range the tilt volume is
			// scaled over.
			object[] box = new object[] { "XConstraint", new Vector2(-1f, 1f), "YConstraint", new Vector2(-1f, 1f) };
			tilt = Scenes.Add<SFXTilt>(Scenes.Add<CameraMan>(Scenes.Add<Camera>(new GameObject("TiltCam")).gameObject, box).gameObject,
				"SoundFile", Resources.Load("Sounds/AMB_ROOM"), "PlayOnWake", true, "MinVolume", 0f, "MaxVolume", 1f);
			trigger = Scenes.Add<SFXTiltTrigger>(Scenes.Add<CameraMan>(Scenes.Add<Camera>(new GameObject("TriggerCam")).gameObject, box).gameObject,
				"SoundFile", Resources.Load("Sounds/MOVIECUT"), "TriggerPosX", 0.5f, "Threshold", 0.05f);
		});
		// A sideways tilt of 0.2 moves the tilt camera to between 0.6 and 1; the volume is (x + 1)
		// / 2, so x = 0.8 gives 0.9.
		Host.Acceleration = new Vector3(0.2f, 0f, 0f);
		Host.Run(1f);
		Assert.InRange(tilt.transform.position.x, 0.6f, 1f);
		Assert.Equal((tilt.transform.position.x + 1f) / 2f, tilt.audio.volume, 3);
		Assert.True(tilt.audio.isPlaying);
		Assert.Contains("AMB_ROOM", Host.Played);
		Assert.Equal("MOVIECUT", Host.Played[Host.Played.Count - 1]);
		Assert.True(trigger.audio.isPlaying);
		NoErrors();
	}

	[Fact]
	public void Ep2Intro_WarningDownloadVideoCockpitAndMovie()
	{
		Read(2);
		PanelManager chapter = Chapter(1);
		// Index 1 is the second panel of chapter 1, where the intro sequence runs.
		chapter.GoToPanel(1);
		chapter.Panels[1].ShowAllBubllesAtOnce = true;
		GameObject flag = Part(chapter.gameObject, "BlackFlag");
		Scenes.Add<MeshRenderer>(flag);
		Scenes.Add<TextureScroller>(flag).enabled = false;
		// The linear curve goes from 0.06 at 0 to 1 at 1; the chapter selector and panel are
		// passed in, and the rest of the fields get generated parts.
		IntroSequence intro = Rig<IntroSequence>(chapter.gameObject, "chapterSelector", ChapterSelector.instance, "Panel_01_02", chapter.Panels[1],
			"BlackFlag", flag, "progressSpeed", 1f, "ProgressBarCurve", AnimationCurve.Linear(0f, 0.06f, 1f, 1f));
		// One frame lets the new component's start-up code run before ResetIntro.
		Host.Step(0.02f);
		intro.ResetIntro();
		Host.Run(0.5f);
		Assert.True(intro.WarningPopUp.activeSelf && intro.DownloadPopUp.activeSelf && intro.PlayButton.activeSelf && !intro.VideoPanel.activeSelf);
		Assert.True(Panel3D.instance.Current3DPanel.activeSelf);
		Assert.True(Source("MOVIECUT").isPlaying && Source("MOVIECUT").loop);
		Assert.Equal(0f, Source("MOVIECUT").volume);

		intro.ProceedToDownload();
		Host.Run(0.5f);
		Assert.False(intro.WarningPopUp.activeSelf);
		// The bar is only required to be between 0.3 and 0.8 after half a second; on the curve 0.5
		// would read 0.06 + 0.94 × 0.5 = 0.53.
		Assert.InRange(intro.progressBar.value, 0.3f, 0.8f);
		Host.Run(2f);
		Assert.True(intro.VideoPanel.activeSelf && !intro.DownloadPopUp.activeSelf && !intro.PlayButton.activeSelf);
		Assert.True(flag.GetComponent<TextureScroller>().enabled);
		Assert.Equal(1f, intro.BlackFlagText.GetComponent<UITweener>().tweenFactor);
		Assert.Contains("INTRO001C", Host.Played);

		Swipe("left");
		Assert.Same(chapter.Panels[2], chapter.CurrentPanel);
		// Leaving the panel stops the video and flag, and blocks going forward from panel 1 again.
		Assert.True(!intro.VideoPanel.activeSelf && !flag.GetComponent<TextureScroller>().enabled && !chapter.Panels[1].AllowForward);
		Assert.Equal(0f, intro.BlackFlagText.GetComponent<UITweener>().tweenFactor);

		intro.ShowCockpit();
		Assert.True(intro.DokuFact.activeSelf);
		Assert.Equal(1f, Source("MOVIECUT").volume);
		// A tap closes the fact popup and mutes the looping movie sound once more.
		Program.Gestures.Tap();
		Assert.False(intro.DokuFact.activeSelf);
		Assert.Equal(0f, Source("MOVIECUT").volume);
		Assert.True(intro.CockpitButton.GetComponent<Collider>().enabled);
		intro.TutorialShowFlag();
		Assert.Equal(1, Pref("TutorialDoneEP2"));
		NoErrors();

		// A stub Netwars level is registered so IntroEP2 has a level to load after playing its
		// movie.
		Host.RegisterLevel("Netwars", delegate { new GameObject("Netwars"); });
		Host.Build(delegate { new GameObject("Intro").AddComponent<IntroEP2>(); });
		Host.Run(0.2f);
		Assert.Equal(new string[] { "Netwars_Intro.mp4" }, Host.Movies.ToArray());
		Assert.Equal("Netwars", Application.loadedLevelName);
		Assert.NotNull(GameObject.Find("Netwars"));
	}

	[Fact]
	public void Ep2Hacking_LoginDownloadsUploadAndTablet()
	{
		Read(2);
		// Eighteen track names cycle through three clips, so every track index the sequence uses
		// has a name.
		MusicManager.instance.MusicTracks = Names(18, "HUB001", "INTRO001B", "INTRO001C");
		PanelManager chapter = Chapter(1);
		GameObject download = Part(chapter.gameObject, "DownloadWindow");
		Part(download, "Btn_Logout");
		GameObject[] bars = new GameObject[3];
		for (int i = 0; i < 3; i++)
		{
			bars[i] = Scenes.Inactive(Part(download, "Pro_Download" + (i + 1)));
			// Each bar starts inactive, with its own slider, a Done label and a speed of 2.
			Scenes.Add<HackingdownloadBar>(bars[i], "Slider", Scenes.Add<UISlider>(Scenes.Child(bars[i], "Slider")), "FinishedLabel", Scenes.Child(bars[i], "Done"), "DownloadSpeed", 2f);
		}
		GameObject lockIcon = Part(chapter.gameObject, "LockIcon");
		HackingSequence hacking = Rig<HackingSequence>(chapter.gameObject, "DownloadWindow", download, "DownloadProgress", bars,
			"LockIcon", lockIcon, "LockIconBackdrop", Part(lockIcon, "Backdrop"));

		chapter.gameObject.SendMessage("StartHacking");
		// Twelve seconds give the login typing time to finish.
		Host.Run(12f);
		Assert.Equal("tnorberg", hacking.UserName.text);
		Assert.Equal("**************", hacking.Password.text);
		Assert.True(hacking.SubmitButton.GetComponent<Collider>().enabled && hacking.LoginWindow.activeSelf && hacking.ShadowPanel.activeSelf);

		hacking.HideLoginWindow();
		Host.Run(5f);
		Assert.True(download.activeSelf && hacking.ServerStuff.activeSelf && !hacking.LoginWindow.activeSelf);
		// Going forward is blocked while the server window is open.
		Assert.False(chapter.Panels[0].AllowForward);

		hacking.ActivateDownload1();
		hacking.ActivateDownload2();
		hacking.ActivateDownload3();
		Host.Run(2f);
		// With all three downloads finished, the logout button takes input again and the last bar
		// shows Done.
		Assert.True(download.transform.Find("Btn_Logout").GetComponent<Collider>().enabled);
		Assert.True(bars[2].transform.Find("Done").gameObject.activeSelf);

		hacking.HideDownloadWindow();
		Swipe("left");
		Assert.Equal(1f, hacking.UploadProgress.value);
		// After the upload the chapter has no forward relay left.
		Assert.Null(chapter.GetForwardRelay());
		Assert.Equal("INTRO001C", Host.Played[Host.Played.Count - 1]);

		Panel3D.instance.SetCurrent3DPanel(0);
		// No fields are given, so every object field of the tablet is a generated part.
		HackerTablet tablet = Rig<HackerTablet>(chapter.gameObject);
		tablet.ShowTablet();
		tablet.OpenMsg1();
		Assert.True(tablet.Message1.activeSelf && tablet.MessageNr1.activeSelf && !tablet.MessageNr0.activeSelf);
		tablet.OpenMsg2();
		Assert.True(tablet.Message2.activeSelf && !tablet.Message1.activeSelf && tablet.MessageNr0.activeSelf);

		// Created under this name before the upload slider is rigged; the test expects the full
		// slider to hide it.
		GameObject transfer = new GameObject("File Transfer Up");
		UploadSlider upload = Rig<UploadSlider>(Part(m_root, "Upload"), "uploadSpeed", 2f);
		Host.Run(1.5f);
		Assert.Equal(1f, upload.slider.value);
		Assert.False(transfer.activeSelf);
		NoErrors();
	}

	[Fact]
	public void Ep2Escape_MapFadeHudAnd360Camera()
	{
		// Bookmark at chapter index 1, panel 0, so Continue resumes on Chapter_02.
		PlayerPrefs.SetInt("EP2_Chapter", 1);
		PlayerPrefs.SetInt("EP2_Bookmark_Chapter", 1);
		PlayerPrefs.SetInt("EP2_Bookmark_Panel", 0);
		Open(2);
		Click("MainMenu/Continue");
		// From here on, Chapter(2) no longer finds this object.
		Chapter(2).gameObject.name = "Chapter_12";
		GameObject panorama = Part(m_root, "PanoramaSprite");
		EscapeHUD hud = Rig<EscapeHUD>(Part(m_root, "12_00"), "Message", Scenes.Inactive(Part(m_root, "Message")));
		EscapeSequence escape = Rig<EscapeSequence>(Part(m_root, "Escape"));
		// Starts disabled so the test can check that SwitchTo360Cam turns it on.
		escape.comp360.enabled = false;
		// One-second clips are added so the sequence has animations to play.
		Host.AddClip(escape.animation, "Zoom", 1f);
		Host.AddClip(escape.PositionCircle.animation, "Move", 1f);
		Host.Run(0.2f);

		Swipe("left");
		Assert.True(hud.Message.activeSelf);
		Assert.Equal(1f, panorama.GetComponent<TweenScale>().tweenFactor);
		Assert.False(escape.PositionCircle.animation.isPlaying);
		// The circle's animation starts only after the delay that follows the swipe, so 1.2
		// seconds are run first.
		Host.Run(1.2f);
		Assert.True(escape.PositionCircle.animation.isPlaying && escape.animation.isPlaying);

		escape.SwitchTo360Cam();
		Assert.True(escape.comp360.enabled && !escape.enabled);
		Assert.True(Array.TrueForAll(hud.HUDElements, e => e.activeSelf && e.GetComponent<TweenAlpha>().enabled));
		Host.Acceleration = new Vector3(0.5f, 0f, 0f);
		Host.Run(1f);
		// A tilt of 0.5 for one second turns the pivot to 357.5 degrees, which is -2.5 wrapped
		// into 0..360; the comparison rounds to one decimal.
		Assert.Equal(357.5f, escape.comp360.Pivot.transform.rotation.eulerAngles.y, 1);
		NoErrors();
	}

	[Fact]
	public void Ep3Sequences_HackingStepsSliderAndEuropa()
	{
		Read(3);
		// Fifty-five sounds alternate between two names, so every even index is MOVIECUT.
		SFXManager.instance.Sounds = Names(55, "MOVIECUT", "TEXTSEQ0");
		PanelManager chapter = Chapter(1);
		HackingSequence_ep3 hacking = Rig<HackingSequence_ep3>(Part(chapter.gameObject, "Hacking_21"));
		// any step entered directly, also back from a sliding one, looks as when reached in order
		hacking.GoTo_21_04();
		hacking.GoTo_21_01();
		Host.Run(1f);
		Assert.Equal(1f, hacking.PC_Max.value);
		hacking.GoTo_21_12();
		Assert.True(hacking.USB.activeSelf && hacking.USB_Delete.gameObject.activeSelf && hacking.FilesDeleted[0].activeSelf && !hacking.Files[0].activeSelf);
		hacking.GoTo_21_02();
		Host.Run(1f);
		// The precision of 1 compares both values rounded to one decimal.
		Assert.Equal(0.7f, hacking.PC_Max.value, 1);
		hacking.GoTo_21_05();
		Assert.True(hacking.FilesDeleted[0].activeSelf && hacking.DeletingFiles[1].activeSelf && hacking.Files[2].activeSelf && !hacking.Files[0].activeSelf);
		Assert.Equal("MOVIECUT", Host.Played[Host.Played.Count - 1]);
		hacking.GoTo_21_07();
		Host.Run(1f);
		Assert.Equal(new float[] { 1f, 0f, 0f, 1f }, new float[] { hacking.Connector_1b.value, hacking.Connector_2.value, hacking.Connector_3.value, hacking.Connector_5.value });
		Assert.True(hacking.USB.activeSelf && hacking.FilesDeleted[2].activeSelf);
		// After locking the chapter, step 21 sets the input lock, and it is released within half a
		// second.
		chapter.Lock();
		hacking.GoTo_21_21();
		Assert.True(PanelManager.sInputLock);
		Host.Run(0.5f);
		Assert.False(PanelManager.sInputLock);
		Assert.Equal(1f, hacking.GetComponent<UISprite>().alpha);
		Assert.Equal(1f, hacking.Before3dPanel.GetComponent<UISprite>().alpha);

		InverseSliderUpdate inverse = Rig<InverseSliderUpdate>(Part(m_root, "Inverse"));
		Host.Step(0.02f);
		inverse.UpdateSlider(0.25f);
		// The inverse slider shows 1 - 0.25 = 0.75.
		Assert.Equal(0.75f, inverse.GetComponent<UISlider>().value);

		EuropaSequence_ep3 europa = Rig<EuropaSequence_ep3>(Part(m_root, "Europa"));
		// The camera script goes on the generated EuroCamera part and points back at the sequence.
		EuropaCamera camera = Scenes.Add<EuropaCamera>(europa.EuroCamera, "EuroSequence", europa);
		Host.AddClip(camera.animation, "EuroCam_animation", 12f);
		AnimationState clip = camera.animation["EuroCam_animation"];
		Host.Step(0.02f);
		// One frame runs the start-up code, which puts the map on layer 11.
		Assert.Equal(11, europa.EuroMap.layer);
		europa.GoTo_16_01();
		Host.Run(1f);
		Assert.True(europa.EuroMap.activeSelf && camera.animation.isPlaying);
		Assert.Equal(0.7f, clip.time, 1);
		Assert.Equal(1f, europa.Cities[5].GetComponent<UISprite>().alpha);
		europa.GoTo_16_08();
		Host.Run(0.5f);
		// Step 08 sets the camera clip to 7 seconds, while step 01 left it near 0.7 after a
		// second.
		Assert.Equal(7f, clip.time);
		Assert.Equal(1f, europa.RecConnections[0].GetComponent<UISprite>().alpha);
		camera.StopCamAnimation();
		Assert.False(camera.animation.isPlaying);
		NoErrors();
	}

	[Fact]
	public void EpisodeDownload_VersionDownloadCacheAndBundleAssets()
	{
		// Disposing at the end of the block closes the listener and stops the serving thread.
		using (Server server = new Server(true))
		{
			AssetBundleLoader loader = Loader(server.Url);
			// Both version files are read from the server, and their values, 2, are stored in
			// prefs.
			WaitFor(() => Pref("EP2DownloadVersion") == 2 && Pref("EP3DownloadVersion") == 2);
			Assert.Equal(new int[] { 2, 2 }, new int[] { loader.EP2Version, loader.EP3Version });
			Assert.False(loader.EP2Cached || loader.DownloadingEP2);

			loader.DownloadEpisode2();
			// The downloading flag is set at once and cleared when both files of the episode are
			// cached under version 2.
			Assert.True(loader.DownloadingEP2);
			WaitFor(() => loader.EP2Cached);
			Assert.False(loader.DownloadingEP2);
			Assert.True(Caching.IsVersionCached(server.Url + "EP2_Scene.zip", 2) && Caching.IsVersionCached(server.Url + "EP2_Resources.zip", 2));

			// An episode 2 persistence object is added, and then a resource load is expected to
			// come from the downloaded bundle, not from Resources.
			Host.Build(delegate { new GameObject("Persistence").AddComponent<EP2_Persistence>(); });
			UnityEngine.Object clip = ResourceLoader.LoadResource("Sounds/MOVIECUT", "MOVIECUT", typeof(AudioClip));
			Assert.Same(ResourceLoader.assetBundleEP2.Load("MOVIECUT", typeof(AudioClip)), clip);
			Assert.NotSame(Resources.Load("Sounds/MOVIECUT"), clip);

			loader.CacheDebugInfos();
			loader.ClearCache();
			// The debug dump must report a nonzero used space before the cache is cleared.
			Assert.Contains(Host.Log, line => line.StartsWith("spaceUsed: ") && !line.StartsWith("spaceUsed: 0 "));
			Assert.Contains("expirationDelay: 3600", Host.Log);
			Assert.Contains("Clear Cache ep2:2 ep3:2", Host.Log);
			Assert.False(Caching.IsVersionCached(server.Url + "EP2_Scene.zip", 2));
			NoErrors();
		}
	}

	[Fact]
	public void Localization_SystemLanguageThenSavedKeyPositionsAndSizes()
	{
		// The system language decides on the first start while no language is saved.
		Host.SystemLanguage = SystemLanguage.Spanish;
		Open(3);
		Assert.Equal("Spanish", Localization.language);
		object[] positions = new object[] { "PositionSP", new Vector3(1f, 0f, 0f), "PositionDE", new Vector3(2f, 0f, 0f) };
		LocalizedPosition position = Rig<LocalizedPosition>(Part(m_root, "Title"), positions);
		// The default size is 20, and Spanish uses 16.
		LocalizationSize size = Rig<LocalizationSize>(position.gameObject, "DefaultSize", 20, "SpanishSize", 16);
		Scenes.Add<UILabel>(size.gameObject);
		Host.Step(0.02f);
		size.UpdateSize(Localization.language);
		Assert.Equal(new Vector3(1f, 0f, 0f), position.transform.localPosition);
		Assert.Equal(16, size.GetComponent<UILabel>().fontSize);

		// A saved language key is used over the system language on the next scene start.
		PlayerPrefs.SetString("NW_Language", "German");
		Start("Episode3", 0.5f);
		Assert.Equal("German", Localization.language);
		// A new title object picks the German position on its own start-up.
		position = Rig<LocalizedPosition>(new GameObject("Title"), positions);
		Host.Step(0.02f);
		Assert.Equal(new Vector3(2f, 0f, 0f), position.transform.localPosition);
		NoErrors();
	}

	[Fact]
	public void Links_AppUrlAndWebFallback()
	{
		GameObject links = null;
		Host.Build(delegate {
			links = new GameObject("Links");
			// Four link kinds: one with an app and web URL, one with a web URL only, one plain
			// URL, and a label link.
			Scenes.Add<SocialMediaButton2>(Scenes.Child(links, "Facebook"), "AppURL", "fb://page/1", "WebURL", "https://facebook.example/1");
			Scenes.Add<SocialMediaButtonEP2>(Scenes.Child(links, "Twitter"), "WebURL", "https://twitter.example/1");
			Scenes.Add<SocialMediaButton>(Scenes.Child(links, "Site"), "URL", "https://site.example/");
			Scenes.Add<LabelLink>(Scenes.Label3(links, "Privacy", "https://privacy.example/").gameObject);
		});
		foreach (Transform link in links.transform)
		{
			// The label link reacts to FollowLink, and the buttons to OnClick.
			link.gameObject.SendMessage(link.name == "Privacy" ? "FollowLink" : "OnClick");
		}
		Host.Run(1.5f);
		// Without a focus change, the button with an app URL opens its web URL after the others,
		// once the wait has passed.
		Assert.Equal(new string[] { "fb://page/1", "https://twitter.example/1", "https://site.example/", "https://privacy.example/", "https://facebook.example/1" },
			Host.OpenedUrls.ToArray());

		// an app that opens takes the focus: its web page does not open as well
		Host.OpenedUrls.Clear();
		links.transform.Find("Twitter").GetComponent<SocialMediaButtonEP2>().AppURL = "twitter://user/1";
		links.transform.Find("Facebook").SendMessage("OnClick");
		links.transform.Find("Twitter").SendMessage("OnClick");
		// Losing focus counts as an app having opened, so no web fallback follows.
		Host.SendFocus(false);
		Host.Run(1.5f);
		Assert.Equal(new string[] { "fb://page/1", "twitter://user/1" }, Host.OpenedUrls.ToArray());
		NoErrors();
	}

	[Fact]
	public void KiiPayment_PaymentIntentAndUpdateService()
	{
		KiiToChinaManager.startKiiPaymentDialogActivity();
		KiiToChinaManager.registerKiiUpdateService();
		// The host records each Android call as a string, so both order and arguments can be
		// checked.
		List<string> calls = Host.AndroidCalls;
		Assert.Contains("new android.content.Intent", calls);
		Assert.Contains("putExtra INTENT_EXTRA_PRODUCT_ID 108-001", calls);
		Assert.Contains("putExtra INTENT_EXTRA_INIT_PARSE true", calls);
		// The product extra must be set before the activity starts.
		Assert.True(calls.IndexOf("startActivity") > calls.IndexOf("putExtra INTENT_EXTRA_PRODUCT_ID 108-001"));
		Assert.Contains("startKiiUpDateService", calls);
		NoErrors();
	}

	[Fact]
	public void ViewHelpers_ViewportsFollowScrollDragTableAndFades()
	{
		Read(2);
		PanelManager chapter = Chapter(1);
		GameObject view = new GameObject("View");
		// An orthographic size of 384 gives a view 768 high, centered on the origin.
		Camera source = Scenes.Add<Camera>(Scenes.Child(view, "Source"));
		source.orthographic = true;
		source.orthographicSize = 384f;
		source.transform.position = new Vector3(0f, 0f, -10f);
		Material material = new Material((Shader)null);
		// TL at (-512, 384) and BR at (0, 0) mark the upper left quarter of a 1024 × 768 view.
		object[] corners = new object[] { "sourceCamera", source, "topLeft", Scenes.Child(view, "TL", -512f, 384f).transform, "bottomRight", Scenes.Child(view, "BR", 0f, 0f).transform, "fullSize", 2f };
		Camera[] cameras = new Camera[] { Rig<UIViewport>(Scenes.Child(view, "Cam1"), corners).camera, Rig<UIViewportNGUI2>(Scenes.Child(view, "Cam2"), corners).camera };
		GuiFollowObject follow = Rig<GuiFollowObject>(Scenes.Child(view, "Label"), "GUICamera", source, "WorldCamera", source, "WorldObject", Scenes.Child(view, "Target", 100f, 50f));
		Scenes.Add<MeshRenderer>(view);
		Rig<TextureScroller>(view, "speedFactor", 0.5f);
		Rig<MaterialQueue>(view, "materials", new Material[] { material }, "order", new int[] { 3100 });
		Rig<VideoStuff>(view, "VideoFiles", new string[] { "a.mp4", "b.mp4" }).PlayVideo(1);
		Host.Run(1f);
		// That quarter gives rect (0, 0.5, 0.5, 0.5), and fullSize 2 × height 0.5 gives an
		// orthographic size of 1.
		Assert.True(Array.TrueForAll(cameras, c => c.rect == new Rect(0f, 0.5f, 0.5f, 0.5f) && c.orthographicSize == 1f));
		Assert.True((follow.transform.position - new Vector3(100f, 50f, -9f)).magnitude < 0.01f);
		// A speed factor of 0.5 over one second moves the texture offset by 0.5.
		Assert.Equal(0.5f, view.renderer.material.GetTextureOffset("_MainTex").x, 2);
		Assert.Equal(3100, material.renderQueue);
		// PlayVideo(1) picks the second file.
		Assert.Equal(new string[] { "b.mp4" }, Host.Movies.ToArray());

		GameObject interaction = Obj("InteractionObject");
		interaction.transform.position = new Vector3(5f, 5f, 0f);
		DragDownObject drag = Rig<DragDownObject>(Part(m_root, "Handle"), "SwipeThreshold", 0.5f, "DownAngle", 30f, "TriggerTarget", interaction, "TriggerFunction", "ResetPosition");
		// A downward drag of 1, past the 0.5 threshold, calls ResetPosition on the target and
		// returns the handle to its start.
		drag.TouchDown();
		drag.transform.position += new Vector3(0f, -1f, 0f);
		drag.Release();
		Assert.Equal(Vector3.zero, interaction.transform.position);
		Assert.Equal(Vector3.zero, drag.transform.localPosition);

		DragScrollCollisionHack hack = Rig<DragScrollCollisionHack>(Part(m_root, "Scroll"));
		// The collider starts off and is turned back on before 0.6 seconds pass.
		Assert.False(hack.collider.enabled);
		Host.Run(0.6f);
		Assert.True(hack.collider.enabled);

		UITable table = Scenes.Add<UITable>(Part(m_root, "Table"));
		Part(table.gameObject, "A");
		GameObject b = Part(table.gameObject, "B");
		Rig<UpdateMenuTable>(table.gameObject, "MenuTable", table).UpdateTable();
		Host.Run(0.1f);
		// UpdateTable lays out the children, so B moves away from the origin.
		Assert.NotEqual(Vector3.zero, b.transform.localPosition);

		PlayAnimation play = Rig<PlayAnimation>(Part(m_root, "Anim"));
		Host.AddClip(play.animation, "Blink", 1f);
		play.PlayAnim();
		Assert.True(play.animation.isPlaying);

		Panel3D.instance.SetCurrent3DPanel(0);
		Panel3D.instance.FreezePanel();
		CameraMan roomCamera = Panel3D.instance.Current3DPanel.transform.Find("3D_Panel_Cam").GetComponent<CameraMan>();
		PanelContainer container = Rig<PanelContainer>(Part(m_root, "Container"));
		container.Hide();
		Host.Run(0.5f);
		Assert.True(roomCamera.enabled);
		Assert.Equal(1f, container.GetComponent<UISprite>().alpha);
		container.Show();
		Host.Run(0.5f);
		Assert.Equal(0f, container.GetComponent<UISprite>().alpha);

		// Created inactive so each script runs its enable code when SetActive(true) is called
		// below.
		GameObject sprite = Scenes.Inactive(Scenes.Child(chapter.Panels[0].gameObject, "Picture"));
		Scenes.Add<UISprite>(sprite);
		AtlasSetter setter = Scenes.Add<AtlasSetter>(sprite, "parentChapter", chapter);
		GameObject fade = Scenes.Inactive(Part(m_root, "Fade"));
		Scenes.Add<BubbleFade>(fade);
		GameObject reset = Scenes.Inactive(Part(m_root, "Reset"));
		// Set to full alpha first, so the reset back to 0 can be seen.
		reset.GetComponent<TweenAlpha>().Sample(1f, false);
		Scenes.Add<TweenReseter>(reset);
		sprite.SetActive(true);
		fade.SetActive(true);
		reset.SetActive(true);
		Host.Run(0.5f);
		Assert.Same(chapter.mAtlas[0], sprite.GetComponent<UISprite>().atlas);
		Assert.Equal("Panel_01", sprite.GetComponent<UISprite>().spriteName);
		Assert.Equal(1f, fade.GetComponent<UISprite>().alpha);
		Assert.Equal(0f, reset.GetComponent<UISprite>().alpha);
		sprite.SetActive(false);
		// Disabling the sprite clears its atlas again.
		Assert.Null(sprite.GetComponent<UISprite>().atlas);
		NoErrors();
	}
}
