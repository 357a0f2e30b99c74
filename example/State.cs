/*
 * The `state` line: the model's (or the episode persistence's) position and what is shown.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Text;
using UnityEngine;

public static class State
{
	/// <summary>Every object active in the hierarchy, roots in creation order, children in order.</summary>
	public static List<GameObject> ActiveObjects()
	{
		// Only parentless transforms become roots, and the Contains check keeps a root from being
		// listed twice.
		List<GameObject> roots = new List<GameObject>();
		foreach (Transform t in UnityEngine.Object.FindObjectsOfType(typeof(Transform)))
		{
			if (t.parent == null && !roots.Contains(t.gameObject))
			{
				roots.Add(t.gameObject);
			}
		}
		// Roots are sorted by ascending instance ID so the list comes out in a repeatable order.
		// For example, IDs 120 and -40 come out as -40 first.
		roots.Sort(delegate(GameObject a, GameObject b) { return a.GetInstanceID().CompareTo(b.GetInstanceID()); });
		List<GameObject> result = new List<GameObject>();
		foreach (GameObject root in roots)
		{
			Collect(root.transform, result);
		}
		return result;
	}

	/// <summary>
	/// Walks the tree depth-first, adding each parent before its children. An inactive object ends
	/// the walk for its whole subtree, because activeInHierarchy is also false for every
	/// descendant.
	/// </summary>
	static void Collect(Transform t, List<GameObject> result)
	{
		if (!t.gameObject.activeInHierarchy)
		{
			return;
		}
		result.Add(t.gameObject);
		for (int i = 0; i < t.childCount; i++)
		{
			Collect(t.GetChild(i), result);
		}
	}

	/// <summary>
	/// Builds on ActiveObjects, so components on inactive objects are left out. Disabled components
	/// on active objects are still returned by GetComponents.
	/// </summary>
	static List<T> All<T>() where T : Component
	{
		List<T> list = new List<T>();
		foreach (GameObject go in ActiveObjects())
		{
			list.AddRange(go.GetComponents<T>());
		}
		return list;
	}

	/// <summary>A splash, fade, bubble or menu slide of episode 1 is running.</summary>
	public static bool Busy()
	{
		// A running fade counts as busy before the hierarchy is scanned at all.
		GameController controller = GameController.Instance;
		if (controller != null && controller.TransitionMngr.IsFading)
		{
			return true;
		}
		foreach (GameObject go in ActiveObjects())
		{
			DragContainerManager carousel = go.GetComponent<DragContainerManager>();
			ElementSlider slider = go.GetComponent<ElementSlider>();
			ChapterManager chapter = go.GetComponent<ChapterManager>();
			// Any active StartMenuManager counts as busy whatever its state. A carousel or slider
			// counts through its m_IsBusy flag, and a chapter through its m_bubbling value read
			// with Scenes.Get.
			if (go.GetComponent<StartMenuManager>() != null || (carousel != null && carousel.m_IsBusy) || (slider != null && slider.m_IsBusy)
				|| (chapter != null && Scenes.Get<bool>(chapter, "m_bubbling")))
			{
				return true;
			}
		}
		return false;
	}

	public static void Print()
	{
		// Episode 1 takes precedence. Otherwise the persistence interface is used only when it is
		// a MonoBehaviour that still compares unequal to null under Unity's overloaded equality.
		if (GameController.Instance != null)
		{
			PrintEpisode1();
		}
		else if (PersistencyAccess.currentInterface != null && (PersistencyAccess.currentInterface as MonoBehaviour) != null)
		{
			PrintEpisode();
		}
		else
		{
			Console.WriteLine("state: no GameController, no episode persistence");
		}
		// Banners, hub loaders and clickables are printed in every case, after the episode line.
		foreach (InfoBanner banner in All<InfoBanner>())
		{
			Console.WriteLine("  info banner: " + banner.transform.Find("Animation/Content/Label").GetComponent<UILabelNGUI2>().text);
		}
		foreach (AssetBundleLoader loader in All<AssetBundleLoader>())
		{
			Console.WriteLine("  hub: episode 2 " + Download(loader.EP2Cached, loader.DownloadingEP2, loader.DownloadProgressEpisode2())
				+ ", episode 3 " + Download(loader.EP3Cached, loader.DownloadingEP3, loader.DownloadProgressEpisode3()));
		}
		Console.WriteLine("  clickable: " + Clickables());
	}

	/// <summary>
	/// Cached wins over downloading. For example, not cached, downloading and progress 0.457 gives
	/// "downloading 45%", because the cast truncates.
	/// </summary>
	static string Download(bool cached, bool downloading, float progress)
	{
		return cached ? "cached" : downloading ? "downloading " + (int)(progress * 100f) + "%" : "not loaded";
	}

	static void PrintEpisode1()
	{
		GameController controller = GameController.Instance;
		GameModel model = controller.Model;
		// The infos are joined with commas, so infos 3, 7 and 12 print as [3,7,12].
		Console.WriteLine(string.Format("state: {0} panel {1} element {2} | furthest {3} panel {4} element {5} | infos [{6}] | {7}",
			model.CurrentChapter, model.CurrentPanel, model.CurrentElement, model.ProgressMaxChapter, model.ProgressMaxPanel,
			model.ProgressMaxElement, string.Join(",", model.InfoIds.ConvertAll(delegate(int i) { return i.ToString(); }).ToArray()), controller.State));
		foreach (StartMenuManager start in All<StartMenuManager>())
		{
			Console.WriteLine("  start menu: logo shown, the comic follows");
		}
		foreach (ChapterManager chapter in All<ChapterManager>())
		{
			PrintChapter(chapter, controller);
		}
		foreach (MenuContent menu in All<MenuContent>())
		{
			PrintMenu(menu);
		}
	}

	static void PrintChapter(ChapterManager chapter, GameController controller)
	{
		StringBuilder text = new StringBuilder("  shown: " + chapter.name);
		GameObject current = null;
		// A current element is found only when CurrentElement is a valid index into
		// m_panelElements. A value of -1 leaves current null, so no star is shown and no bubble,
		// button or timed lines are printed.
		List<GameObject> elements = Scenes.Get<List<GameObject>>(chapter, "m_panelElements");
		if (controller != null && elements != null && controller.Model.CurrentElement >= 0 && controller.Model.CurrentElement < elements.Count)
		{
			current = elements[controller.Model.CurrentElement];
		}
		// The chapter's first child holds the panels, and each panel's first child holds its
		// elements. Only children with activeSelf set are listed, and the current element is
		// marked with a star.
		foreach (Transform panel in chapter.transform.GetChild(0))
		{
			if (!panel.gameObject.activeSelf)
			{
				continue;
			}
			text.Append(" | " + panel.name + ":");
			foreach (Transform element in panel.GetChild(0))
			{
				if (element.gameObject.activeSelf)
				{
					text.Append(" " + element.name + (element.gameObject == current ? "*" : ""));
				}
			}
		}
		Console.WriteLine(text.ToString());
		if (current == null)
		{
			return;
		}
		foreach (Bubble bubble in current.GetComponentsInChildren<Bubble>())
		{
			// A bubble's text is printed only once its background sprite is enabled; until then it
			// is reported as waiting.
			bool shown = Scenes.Get<UISpriteNGUI2>(bubble, "_background").enabled;
			Console.WriteLine("  " + bubble.name + (shown ? ": " + Scenes.Get<UILabelNGUI2>(bubble, "_text").text : " (waiting)"));
		}
		foreach (InteractionButton button in current.GetComponentsInChildren<InteractionButton>())
		{
			Console.WriteLine("  button: " + button.name + " (blocks the comic until clicked)");
		}
		foreach (InfoButton button in current.GetComponentsInChildren<InfoButton>())
		{
			// Seen or new is decided by whether the button's child "Deactivated" is active itself.
			Console.WriteLine("  info button: " + button.name + " info " + button.GetInfoID() + (button.transform.Find("Deactivated").gameObject.activeSelf ? " (seen)" : " (new)"));
		}
		foreach (AutoTimedElement timed in current.GetComponents<AutoTimedElement>())
		{
			Console.WriteLine("  timed element: continues by itself");
		}
	}

	static void PrintMenu(MenuContent menu)
	{
		StringBuilder text = new StringBuilder("  menu:");
		// Only direct children whose names end in "Page" and that are active are listed. Inside
		// them, only active parts whose names start with "Info_" or "SoundIs" are added.
		foreach (Transform page in menu.transform)
		{
			if (page.name.EndsWith("Page") && page.gameObject.activeSelf)
			{
				text.Append(" page " + page.name);
				foreach (Transform part in page)
				{
					if (part.gameObject.activeSelf && (part.name.StartsWith("Info_") || part.name.StartsWith("SoundIs")))
					{
						text.Append(" " + part.name);
					}
				}
			}
		}
		foreach (DragContainerManager carousel in menu.GetComponentsInChildren<DragContainerManager>())
		{
			GameObject centred = carousel.centeredObject;
			int number = 0;
			// Entries are numbered from 1. A header is written before the first entry, using that
			// entry's name without "(Clone)" as the click hint. For example, heads "A" and ""
			// (with Index 4), with the second one centred, give " 1=A 2=4*".
			foreach (DragObject entry in carousel.GetComponentsInChildren<DragObject>())
			{
				if (number++ == 0)
				{
					text.Append(" | " + carousel.name + " (click " + entry.name.Replace("(Clone)", "") + " N):");
				}
				string head = Scenes.Get<UILabelNGUI2>(entry, "m_headActive").text;
				text.Append(string.Format(" {0}={1}{2}", number, head.Length > 0 ? head : entry.Index.ToString(), entry.gameObject == centred ? "*" : ""));
			}
		}
		Console.WriteLine(text.ToString());
		// Slider elements go on a separate line as chapter/panel/element IDs, and that line is
		// printed only when at least one element exists.
		text = new StringBuilder();
		int count = 0;
		foreach (SliderMenuElement element in menu.GetComponentsInChildren<SliderMenuElement>())
		{
			count++;
			text.Append(string.Format(" {0}={1}/{2}/{3}", count, element.ChapterID, element.PanelID, element.ElementID));
		}
		if (count > 0)
		{
			Console.WriteLine("  slider (click SliderElement N):" + text);
		}
	}

	static void PrintEpisode()
	{
		IPersistency persistency = PersistencyAccess.currentInterface;
		// Episode 2 gives the prefix "EP2_", so the bookmark keys are "EP2_Bookmark_Chapter" and
		// "EP2_Bookmark_Panel". Each reads -1 when nothing was saved.
		string prefix = "EP" + persistency.GetEpisode() + "_";
		Console.WriteLine(string.Format("state: episode {0} | progress chapter {1} panel {2} | bookmark {3}_{4} | facts {5} new {6} | locks input {7} chapter {8}",
			persistency.GetEpisode(), persistency.GetChapterProgress(), persistency.GetPanelProgress(),
			PlayerPrefs.GetInt(prefix + "Bookmark_Chapter", -1), PlayerPrefs.GetInt(prefix + "Bookmark_Panel", -1),
			persistency.GetFactsProgress(), persistency.GetNewFacts(), PanelManager.sInputLock, PanelManager.sChapterLock));
		foreach (PanelManager chapter in All<PanelManager>())
		{
			// mIndex is zero-based and is shown one-based against Panels.Length, so mIndex 0 of 5
			// panels prints "panel 1/5".
			int index = Scenes.Get<int>(chapter, "mIndex");
			StringBuilder text = new StringBuilder(string.Format("  reading: {0} (ChapterIndex {1}) panel {2}/{3} {4}",
				chapter.name, chapter.ChapterIndex, index + 1, chapter.Panels.Length, chapter.CurrentPanel.name));
			foreach (GameObject bubble in chapter.CurrentPanel.Bubbles)
			{
				// Only bubbles that are active themselves contribute their UILabel text.
				if (bubble.activeSelf)
				{
					text.Append(" | " + bubble.GetComponent<UILabel>().text);
				}
			}
			Console.WriteLine(text.ToString());
		}
		if (Panel3D.instance != null && Panel3D.instance.Current3DPanel != null && Panel3D.instance.Current3DPanel.activeSelf)
		{
			Console.WriteLine("  3D panel: " + Panel3D.instance.Current3DPanel.name);
		}
		// The menu line appears only when GameObject.Find locates an active object named MainMenu
		// and a chapter selector exists. The chapter index is shown one-based.
		GameObject menu = GameObject.Find("MainMenu");
		if (menu != null && ChapterSelector.instance != null)
		{
			StringBuilder text = new StringBuilder("  menu open | chapter selector: chapter " + (ChapterSelector.instance.CurrentChapterIndex + 1) + " | thumbs:");
			foreach (ChapterThumb thumb in menu.GetComponentsInChildren<ChapterThumb>())
			{
				text.Append(" " + thumb.name);
			}
			foreach (PanelThumb thumb in menu.GetComponentsInChildren<PanelThumb>())
			{
				text.Append(" " + thumb.name);
			}
			Console.WriteLine(text.ToString());
		}
	}

	/// <summary>Names of the active objects with an enabled receiver of OnClick.</summary>
	public static string Clickables()
	{
		// names keeps first-seen order while counts tallies repeats, both keyed by the object name
		// without "(Clone)".
		Dictionary<string, int> counts = new Dictionary<string, int>();
		List<string> names = new List<string>();
		foreach (GameObject go in ActiveObjects())
		{
			foreach (MonoBehaviour behaviour in go.GetComponents<MonoBehaviour>())
			{
				if (behaviour.enabled && behaviour.GetType().GetMethod("OnClick", BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic) != null)
				{
					string name = go.name.Replace("(Clone)", "");
					if (!counts.ContainsKey(name))
					{
						counts[name] = 0;
						names.Add(name);
					}
					counts[name]++;
					// The break makes an object count once, even when several of its enabled
					// behaviours have an OnClick method.
					break;
				}
			}
		}
		// Repeated names get a multiplier, so two "Button(Clone)" objects and one "Close" give
		// "Button x2, Close".
		return string.Join(", ", names.ConvertAll(delegate(string n) { return counts[n] > 1 ? n + " x" + counts[n] : n; }).ToArray());
	}
}
