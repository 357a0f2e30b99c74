/*
 * The scenes of the example, built in code: what Unity would load from the scene files. Every
 * builder runs inside a level load (Application.LoadLevel*) or Host.Build, so the objects get
 * Awake/OnEnable after the whole level is built, as in a scene load. Set() writes serialized
 * fields, public or private, the way Unity deserializes a scene.
 *
 * Episode 1: Root (GameController), StartMenu, Chapter_01 .. Chapter_12, Menu_New, HubGui.
 * Episodes 2 and 3: Episode2 / Episode3 (EpisodeScenes.cs).
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

public static partial class Scenes
{
	//_________________________________________________ settings

	/// <summary>GameController.Prebuild of the next Root built (cleared by that build).</summary>
	public static bool Prebuild;

	public static bool SplashScreen = true;

	public static bool AutoSaveAndLoad = true;

	/// <summary>AssetBundleLoader.ServerUrl of HubGui.</summary>
	public static string ServerUrl = "http://127.0.0.1:8000/";

	public const int ChapterCount = 12;

	/// <summary>
	/// The elements of every chapter, per panel. bubbles: two bubbles; sound: a SoundIndicator;
	/// hidden: named "_false" (left out of the menu); button: an InteractionButton; overlay: an
	/// OverlayManager hiding a hint; info: an InfoButton (info id = chapter); timed: an
	/// AutoTimedElement; end: the last bubble of the chapter.
	/// </summary>
	public static readonly string[][] ChapterLayout = new string[][] {
		new string[] { "bubbles", "sound", "hidden", "button" },
		new string[] { "overlay", "info", "timed", "end" },
	};

	//_________________________________________________ the host's part: serialized fields

	const BindingFlags c_fieldFlags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

	/// <summary>Sets a field (public or private, also of a base class) or a property.</summary>
	public static void Set(object target, string member, object value)
	{
		MemberInfo info = Member(target, member);
		if (info is FieldInfo)
		{
			((FieldInfo)info).SetValue(target, Convert(value, ((FieldInfo)info).FieldType));
		}
		else
		{
			((PropertyInfo)info).SetValue(target, Convert(value, ((PropertyInfo)info).PropertyType), null);
		}
	}

	/// <summary>Reads a field (public or private, also of a base class) or a property.</summary>
	public static T Get<T>(object target, string member)
	{
		MemberInfo info = Member(target, member);
		return (T)(info is FieldInfo ? ((FieldInfo)info).GetValue(target) : ((PropertyInfo)info).GetValue(target, null));
	}

	static MemberInfo Member(object target, string name)
	{
		for (Type t = target.GetType(); t != null; t = t.BaseType)
		{
			FieldInfo field = t.GetField(name, c_fieldFlags | BindingFlags.DeclaredOnly);
			if (field != null)
			{
				return field;
			}
			PropertyInfo property = t.GetProperty(name, c_fieldFlags | BindingFlags.DeclaredOnly);
			if (property != null)
			{
				return property;
			}
		}
		throw new ArgumentException(target.GetType().Name + " has no field " + name);
	}

	// Arrays become lists and the other way round; numbers take the field's type.
	static object Convert(object value, Type type)
	{
		if (value == null || type.IsInstanceOfType(value))
		{
			return value;
		}
		IEnumerable items = value as IEnumerable;
		if (items != null && !(value is string))
		{
			Type element = type.IsArray ? type.GetElementType() : type.GetGenericArguments()[0];
			IList list = (IList)Activator.CreateInstance(typeof(List<>).MakeGenericType(element));
			foreach (object item in items)
			{
				list.Add(Convert(item, element));
			}
			if (!type.IsArray)
			{
				return list;
			}
			Array array = Array.CreateInstance(element, list.Count);
			list.CopyTo(array, 0);
			return array;
		}
		return System.Convert.ChangeType(value, type);
	}

	//_________________________________________________ objects and widgets

	public static GameObject Child(GameObject parent, string name)
	{
		GameObject go = new GameObject(name);
		if (parent != null)
		{
			go.transform.parent = parent.transform;
		}
		return go;
	}

	public static GameObject Child(GameObject parent, string name, float x, float y)
	{
		GameObject go = Child(parent, name);
		go.transform.localPosition = new Vector3(x, y, 0f);
		return go;
	}

	/// <summary>Adds a component and sets its fields: Add&lt;T&gt;(go, "field", value, ...).</summary>
	public static T Add<T>(GameObject go, params object[] fields) where T : Component
	{
		T component = go.AddComponent<T>();
		for (int i = 0; i + 1 < fields.Length; i += 2)
		{
			Set(component, (string)fields[i], fields[i + 1]);
		}
		return component;
	}

	public static GameObject Inactive(GameObject go)
	{
		go.SetActive(false);
		return go;
	}

	public static UISpriteNGUI2 Sprite(GameObject parent, string name, UIAtlasNGUI2 atlas, string spriteName)
	{
		UISpriteNGUI2 sprite = Child(parent, name).AddComponent<UISpriteNGUI2>();
		sprite.atlas = atlas;
		sprite.spriteName = spriteName;
		return sprite;
	}

	/// <summary>Font of the labels the builders make (the Root's reference font).</summary>
	public static UIFontNGUI2 LabelFont;

	public static UILabelNGUI2 Label(GameObject parent, string name, string text)
	{
		UILabelNGUI2 label = Child(parent, name).AddComponent<UILabelNGUI2>();
		label.text = text;
		label.font = LabelFont;
		label.transform.localScale = new Vector3(20f, 20f, 1f);
		return label;
	}

	/// <summary>An object with a collider, for NGUI to deliver clicks to.</summary>
	public static GameObject Clickable(GameObject parent, string name)
	{
		GameObject go = Child(parent, name);
		Add<BoxCollider>(go);
		return go;
	}

	/// <summary>An NGUI 2 button: a collider and a ButtonMessage sending function to target.</summary>
	public static GameObject Button(GameObject parent, string name, GameObject target, string function)
	{
		GameObject go = Clickable(parent, name);
		Add<ButtonMessage>(go, "target", target, "functionName", function);
		return go;
	}

	/// <summary>An asset (prefab or atlas) made outside the scenes and found by Resources.Load(path).</summary>
	public static GameObject Asset(string path, GameObject go)
	{
		Host.RegisterResource(path, go);
		return go;
	}

	/// <summary>
	/// For a second start in one process (tests, after Host.Reset): the game's static services
	/// and locks as a fresh process has them.
	/// </summary>
	public static void ResetGameStatics()
	{
		DIContainer.DestroyAll();
		PanelManager.sInputLock = false;
		PanelManager.sChapterLock = false;
		PersistencyAccess.currentInterface = null;
		LocalizationInit.appStart = true;
	}

	//_________________________________________________ episode 1

	/// <summary>The levels of episode 1 (and HubGui) with the assets they use.</summary>
	public static void RegisterEpisode1()
	{
		LabelFont = null;
		Host.RegisterLevel("Root", delegate { BuildRoot(); });
		Host.RegisterLevel("StartMenu", delegate { BuildStartMenu(); });
		for (int chapter = 1; chapter <= ChapterCount; chapter++)
		{
			int number = chapter;
			Host.RegisterLevel(((ChapterID)chapter).ToString(), delegate { BuildChapter(number); });
		}
		Host.RegisterLevel("Menu_New", delegate { BuildMenu(); });
		Host.RegisterLevel("HubGui", delegate { BuildHubGui(); });
		Host.Build(delegate {
			for (int chapter = 1; chapter <= ChapterCount; chapter++)
			{
				BuildAtlas(chapter);
			}
			BuildInfoBanner();
			BuildMenuPrefabs();
		});
	}

	public static string AtlasName(int chapter)
	{
		return "Comic_" + chapter.ToString("00");
	}

	public static string SpriteName(int chapter, int panel, int element)
	{
		return string.Format("ch{0:00}_p{1}_e{2}", chapter, panel + 1, element + 1);
	}

	static void BuildAtlas(int chapter)
	{
		GameObject go = new GameObject(AtlasName(chapter));
		UIAtlasNGUI2 atlas = go.AddComponent<UIAtlasNGUI2>();
		atlas.spriteMaterial = new Material(Resources.Load("Shader/Colored") as Shader);
		for (int panel = 0; panel < ChapterLayout.Length; panel++)
		{
			for (int element = 0; element < ChapterLayout[panel].Length; element++)
			{
				UIAtlasNGUI2.Sprite sprite = new UIAtlasNGUI2.Sprite();
				sprite.name = SpriteName(chapter, panel, element);
				sprite.width = 160;
				sprite.height = 120;
				atlas.spriteList.Add(sprite);
			}
		}
		Asset("Atlases/" + go.name, go);
	}

	public static UIAtlasNGUI2 Atlas(int chapter)
	{
		GameObject go = Resources.Load("Atlases/" + AtlasName(chapter)) as GameObject;
		return go != null ? go.GetComponent<UIAtlasNGUI2>() : null;
	}

	/// <summary>The Root scene: GameController with its managers, the main camera, the menu hint.</summary>
	public static GameObject BuildRoot()
	{
		GameObject root = new GameObject("Root");
		GameObject fonts = Child(root, "Fonts");
		UIFontNGUI2 defaultFont = Add<UIFontNGUI2>(Child(fonts, "DefaultFont"));
		UIFontNGUI2 chineseFont = Add<UIFontNGUI2>(Child(fonts, "ChineseFont"));
		UIFontNGUI2 referenceFont = Add<UIFontNGUI2>(Child(fonts, "ReferenceFont"));
		referenceFont.replacement = defaultFont;
		LabelFont = referenceFont;

		GameObject camera = new GameObject("MainCamera");
		camera.tag = "MainCamera";
		Camera cam = Add<Camera>(camera);
		cam.orthographic = true;
		cam.orthographicSize = 384f;
		camera.transform.position = new Vector3(0f, 0f, -500f);
		Inactive(Child(camera, "ThreeDeeHint"));
		GameObject menuHint = Inactive(new GameObject("MenuHint"));

		TransitionManager transitions = Add<TransitionManager>(root, "Transition", TransitionTypes.FadeAlphaCross);
		FontInitializer fontInitializer = Add<FontInitializer>(root, "m_referenceFont", referenceFont, "m_defaultFont", defaultFont, "m_chineseFont", chineseFont);
		Add<GameController>(root, "AutoSaveAndLoad", AutoSaveAndLoad, "Prebuild", Prebuild, "m_transitionManager", transitions,
			"m_splashScreenEnabled", SplashScreen && !Prebuild, "m_menuHint", menuHint, "m_fontInitializer", fontInitializer);
		Add<CheatMenu>(root);
		Prebuild = false;
		return root;
	}

	/// <summary>The splash: the logo shows, a second later the game state loads.</summary>
	public static GameObject BuildStartMenu()
	{
		GameObject root = new GameObject("StartMenu");
		GameObject logo = Child(root, "Logo");
		Label(logo, "Title", "A motion comic");
		GameObject menu = Child(root, "Menu");
		Add<StartMenuButton>(Button(menu, "Comic", null, "Execute"), "m_target", MainMenuPoints.Comic);
		Add<StartMenuButton>(Button(menu, "OpenMenu", null, "Execute"), "m_target", MainMenuPoints.Menu);
		Add<StartMenuManager>(root, "m_logo", logo, "m_menu", menu);
		return root;
	}

	/// <summary>
	/// A chapter level as ChapterManager walks it: root (ChapterManager) / Panels / Panel_NN /
	/// Elements / Element_NN / Animation / Content (sprites) and Overlay.
	/// </summary>
	public static GameObject BuildChapter(int chapter)
	{
		GameObject root = new GameObject(((ChapterID)chapter).ToString());
		ChapterManager manager = root.AddComponent<ChapterManager>();
		GameObject panels = Child(root, "Panels");
		for (int panel = 0; panel < ChapterLayout.Length; panel++)
		{
			GameObject elements = Child(Child(panels, "Panel_" + (panel + 1).ToString("00")), "Elements");
			for (int element = 0; element < ChapterLayout[panel].Length; element++)
			{
				BuildElement(elements, manager, chapter, panel, element, ChapterLayout[panel][element]);
			}
		}
		return root;
	}

	public static GameObject BuildElement(GameObject parent, ChapterManager manager, int chapter, int panel, int element, string kind)
	{
		// Inactive until ChapterManager shows it
		GameObject go = Inactive(Child(parent, "Element_" + (element + 1).ToString("00") + (kind == "hidden" ? "_false" : "")));
		GameObject animation = Child(go, "Animation");
		GameObject content = Child(animation, "Content");
		Sprite(content, "Picture", Atlas(chapter), SpriteName(chapter, panel, element));
		string line = string.Format("[{0}.{1}.{2}] ", chapter, panel + 1, element + 1);
		if (kind == "bubbles")
		{
			Bubble(animation, "Bubble_01", line + "Another night shift.", 0.3f);
			Bubble(animation, "Bubble_02", line + "Something is wrong with the net.", 0.3f);
		}
		else if (kind == "sound")
		{
			Add<SoundIndicator>(go, "m_soundID", AudioID.nw_glassesconnect);
			Bubble(animation, "Bubble_01", line + "*beep*", 0.3f);
		}
		else if (kind == "button")
		{
			Sprite(Add<InteractionButton>(Clickable(animation, "InteractionButton")).gameObject, "Icon", null, "button");
			Bubble(animation, "Bubble_01", line + "Press the button.", 0.3f);
		}
		else if (kind == "overlay")
		{
			GameObject hint = Child(animation, "Hint");
			Sprite(hint, "Arrow", null, "hint");
			Add<OverlayManager>(Child(animation, "Overlay"), "m_gameObjectsToHide", new GameObject[] { hint });
			Bubble(animation, "Bubble_01", line + "Remember this.", 0.3f);
		}
		else if (kind == "info")
		{
			GameObject button = Clickable(animation, "InfoButton");
			GameObject activated = Child(button, "Activated");
			Sprite(activated, "Icon", null, "info");
			GameObject deactivated = Child(button, "Deactivated");
			Sprite(deactivated, "Icon", null, "info_seen");
			Add<InfoButton>(button, "_infoId", chapter, "m_infoBannerPrefab", Resources.Load("Prefabs/InfoBanner"), "m_activated", activated, "m_deactivated", deactivated);
			Bubble(animation, "Bubble_01", line + "There is more to know.", 0.3f);
		}
		else if (kind == "timed")
		{
			GameObject first = Child(animation, "Part_01");
			Sprite(first, "Flash", null, "flash");
			GameObject second = Child(animation, "Part_02");
			Sprite(second, "Flash", null, "flash");
			Add<AutoTimedElement>(go, "_chapterManager", manager, "_elementParts", new GameObject[] { first, second },
				"_elementPartStarts", new float[] { 0f, 0.4f }, "_elementPartEnds", new float[] { 0.4f, 0.8f });
		}
		else if (kind == "end")
		{
			Bubble(animation, "Bubble_01", line + "End of chapter " + chapter + ".", 0.3f);
		}
		return go;
	}

	/// <summary>A speech bubble with every part Bubble needs.</summary>
	public static Bubble Bubble(GameObject parent, string name, string text, float delay)
	{
		GameObject go = Child(parent, name);
		UISpriteNGUI2 background = Sprite(go, "Background", null, "bubble");
		UILabelNGUI2 label = Label(go, "Text", text);
		GameObject origin = Child(go, "TailOrigin");
		GameObject tailObject = Child(go, "TailObject");
		UISpriteNGUI2 tail = Sprite(tailObject, "Tail", null, "bubble_tail");
		UISpriteNGUI2 tip = Sprite(go, "Tip", null, "bubble_tip");
		UISpriteNGUI2 tiled = Sprite(go, "Tiled", null, "bubble_tiled");
		return Add<Bubble>(go, "_text", label, "_background", background, "_tailOrigin", origin, "_tail", tail,
			"m_tailObject", tailObject, "m_tip", tip.gameObject, "m_tiled", tiled.gameObject, "_bubbleDelay", delay);
	}

	/// <summary>The banner an InfoButton shows (asset "Prefabs/InfoBanner").</summary>
	static void BuildInfoBanner()
	{
		GameObject banner = new GameObject("InfoBanner");
		Add<BoxCollider>(banner);
		Add<InfoBanner>(banner);
		GameObject animation = Child(banner, "Animation");
		Host.AddClip(Add<Animation>(animation), "BannerIn", 1.5f);
		GameObject content = Child(animation, "Content");
		Label(content, "Label", "");
		Label(content, "Label_sub", "");
		Asset("Prefabs/InfoBanner", banner);
	}

	/// <summary>Labels of the info pages (Info_00 .. Info_12, indexed by info id).</summary>
	const int c_infoPages = ChapterCount + 1;

	/// <summary>Entries of the menu carousels and the element slider (assets "Prefabs/...").</summary>
	static void BuildMenuPrefabs()
	{
		foreach (string name in new string[] { "ChapterEntry", "InfoEntry" })
		{
			GameObject entry = new GameObject(name);
			Add<BoxCollider>(entry);
			Add<DragObject>(entry, "m_backgroundInactive", Sprite(entry, "BackgroundInactive", null, "entry"),
				"m_backgroundActive", Sprite(entry, "BackgroundActive", null, "entry_active"),
				"m_headActive", Label(entry, "HeadActive", ""), "m_subtitleActive", Label(entry, "SubtitleActive", ""),
				"m_headInactive", Label(entry, "HeadInactive", ""), "m_subtitleInactive", Label(entry, "SubtitleInactive", ""));
			Asset("Prefabs/" + name, entry);
		}

		GameObject element = new GameObject("SliderElement");
		element.tag = "SliderElement";
		Add<BoxCollider>(element);
		Sprite(element, "Preview", null, null);
		GameObject body = Child(element, "Body");
		body.transform.localScale = new Vector3(200f, 150f, 1f);
		List<GameObject> icons = new List<GameObject>();
		foreach (string icon in new string[] { "Icon3D", "IconInfo", "IconInteraction" })
		{
			icons.Add(Inactive(Sprite(element, icon, null, icon).gameObject));
		}
		Add<SliderMenuElement>(element, "m_icons", icons, "m_bodyTransform", body.transform);
		Asset("Prefabs/SliderElement", element);
	}

	/// <summary>A carousel: the NGUI 2 panel parts and a DragContainerManager.</summary>
	public static DragContainerManager Carousel(GameObject parent, string name, DragObjectType type, string prefab, ElementSlider slider, List<GameObject> infoPages)
	{
		GameObject go = Child(parent, name);
		Add<UIPanelNGUI2>(go).clipRange = new Vector4(0f, 0f, 1024f, 200f);
		Add<UIGridNGUI2>(go, "cellWidth", 312f);
		Add<SpringPanelNGUI2>(go).enabled = false;
		Add<UIDraggablePanelNGUI2>(go);
		// InfoHack: an info entry's Index is its info id, one more than its place among the infos
		return Add<DragContainerManager>(go, "_selectorPrefab", Resources.Load("Prefabs/" + prefab), "_objectType", type,
			"_sliderMenu", slider, "_infoObjects", infoPages, "InfoHack", type == DragObjectType.Info);
	}

	/// <summary>A tab: a MenuButton with its active and inactive looks and its page.</summary>
	static MenuButton Tab(GameObject parent, string name, GameObject page)
	{
		GameObject go = Clickable(parent, name);
		GameObject active = Inactive(Child(go, "Active"));
		Label(active, "Label", name);
		GameObject inactive = Child(go, "Inactive");
		Label(inactive, "Label", name);
		return Add<MenuButton>(go, "_buttonActive", active, "_buttonInactive", inactive, "_objectToActivate", page);
	}

	/// <summary>
	/// The menu: tabs Chapters (carousel + element slider), Infos (carousel + info pages) and
	/// Options (sound, language, reset), and the way back to the comic.
	/// </summary>
	public static GameObject BuildMenu()
	{
		GameObject root = new GameObject("Menu_New");
		GameObject tabs = Child(root, "Tabs");

		GameObject chapterPage = Inactive(Child(root, "ChapterPage"));
		ElementSlider slider = Add<ElementSlider>(Child(chapterPage, "ElementSlider"), "_sliderElementPrefab", Resources.Load("Prefabs/SliderElement"));
		Carousel(chapterPage, "ChapterCarousel", DragObjectType.Chapter, "ChapterEntry", slider, new List<GameObject>());

		GameObject infoPage = Inactive(Child(root, "InfoPage"));
		List<GameObject> infos = new List<GameObject>();
		for (int info = 0; info < c_infoPages; info++)
		{
			GameObject page = Inactive(Child(infoPage, "Info_" + info.ToString("00"), 0f, -120f));
			Add<UIPanelNGUI2>(page);
			Label(page, "Text", "Info " + info);
			infos.Add(page);
		}
		Carousel(infoPage, "InfoCarousel", DragObjectType.Info, "InfoEntry", null, infos);

		GameObject optionsPage = Inactive(Child(root, "OptionsPage"));
		List<GameObject> sound = new List<GameObject>();
		sound.Add(Child(optionsPage, "SoundIsOn"));
		sound.Add(Button(optionsPage, "SoundOff", root, "DisableSound"));
		sound.Add(Child(optionsPage, "SoundIsOff"));
		sound.Add(Button(optionsPage, "SoundOn", root, "EnableSound"));
		GameObject language = Child(optionsPage, "Language");
		UIPopupListNGUI2 popup = Add<UIPopupListNGUI2>(language, "eventReceiver", language);
		popup.items.AddRange(Enum.GetNames(typeof(Languages)));
		Add<LanguageSelector>(language, "m_languageList", popup);
		Button(optionsPage, "ResetGame", root, "ShowResetPopup");
		GameObject popupWindow = Inactive(Child(optionsPage, "ResetPopup"));
		Animation animation = Add<Animation>(popupWindow);
		Host.AddClip(animation, "Enter", 0.3f);
		Host.AddClip(animation, "Leave", 0.3f);
		Button(popupWindow, "AcceptReset", root, "AcceptReset");
		Button(popupWindow, "CancelReset", root, "CancelReset");

		List<GameObject> pages = new List<GameObject> { chapterPage, infoPage, optionsPage };
		MenuButton[] buttons = new MenuButton[] { Tab(tabs, "TabChapters", chapterPage), Tab(tabs, "TabInfos", infoPage), Tab(tabs, "TabOptions", optionsPage) };
		for (int i = 0; i < buttons.Length; i++)
		{
			List<GameObject> otherPages = new List<GameObject>(pages);
			otherPages.RemoveAt(i);
			List<GameObject> otherButtons = new List<GameObject>();
			foreach (MenuButton button in buttons)
			{
				if (button != buttons[i])
				{
					otherButtons.Add(button.gameObject);
				}
			}
			Set(buttons[i], "_objectsToDeactivate", otherPages);
			Set(buttons[i], "_otherButtons", otherButtons);
		}
		Button(root, "BackToComic", root, "ReturnToGamestate");

		// m_menuButtons is indexed by DragObjectType: Chapter, Info
		Add<MenuContent>(root, "m_soundButtons", sound, "m_menuButtons", new MenuButton[] { buttons[0], buttons[1] }, "m_resetPopup", popupWindow);
		return root;
	}

	/// <summary>The hub after episode 1: downloads of episodes 2 and 3 and their start.</summary>
	public static GameObject BuildHubGui()
	{
		GameObject root = new GameObject("HubGui");
		AssetBundleLoader loader = Add<AssetBundleLoader>(root, "ServerUrl", ServerUrl,
			"URLEP2VersionCheck", "EP2_Version.txt", "URLEP2SceneAndroid", "EP2_Scene.zip", "URLEP2ResourcesAndroid", "EP2_Resources.zip",
			"URLEP3VersionCheck", "EP3_Version.txt", "URLEP3SceneAndroid", "EP3_Scene.zip", "URLEP3ResourcesAndroid", "EP3_Resources.zip");
		Add<AppQuitScript>(root);
		Button(root, "DownloadEpisode2", root, "DownloadEpisode2");
		Button(root, "DownloadEpisode3", root, "DownloadEpisode3");
		Button(root, "ClearCache", root, "ClearCache");
		Button(root, "CacheInfo", root, "CacheDebugInfos");
		Add<ButtonMessage>(Clickable(root, "Episode2"), "level", "Episode2");
		Add<ButtonMessage>(Clickable(root, "Episode3"), "level", "Episode3");
		return root;
	}
}

/// <summary>
/// An NGUI 2 button message: a click sends functionName to target (its own object when unset),
/// or loads a level.
/// </summary>
public class ButtonMessage : MonoBehaviour
{
	public GameObject target;
	public string functionName;
	public string level;

	public void OnClick()
	{
		if (!string.IsNullOrEmpty(level))
		{
			Application.LoadLevel(level);
		}
		else if (!string.IsNullOrEmpty(functionName))
		{
			(target != null ? target : gameObject).SendMessage(functionName, SendMessageOptions.DontRequireReceiver);
		}
	}
}
