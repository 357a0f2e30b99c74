// Stand-in for the Unity 4 engine: the host side of the stand-in. A program or test drives the player loop,
// registers the levels (build settings) and resource objects, sets the input, and reads what the game asked for.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
	public static class Host
	{
		static string m_DataPath;
		static string m_PlayerPrefsFile;
		static string m_CacheFolder;
		static SystemLanguage m_SystemLanguage = SystemLanguage.English;

		public static RuntimePlatform Platform = RuntimePlatform.Android;
		public static bool QuitRequested;
		public static List<string> OpenedUrls = new List<string>();
		public static List<string> Movies = new List<string>();
		public static List<string> AndroidCalls = new List<string>();
		public static List<string> Played = new List<string>();
		public static List<string> Log = new List<string>();

		public static string DataPath
		{
			get { return m_DataPath ?? AppContext.BaseDirectory; }
			set { m_DataPath = value; }
		}

		public static string PlayerPrefsFile
		{
			get { return m_PlayerPrefsFile ?? Path.Combine(DataPath, "PlayerPrefs.json"); }
			set { m_PlayerPrefsFile = value; }
		}

		public static string CacheFolder
		{
			get { return m_CacheFolder ?? Path.Combine(DataPath, "Cache"); }
			set { m_CacheFolder = value; }
		}

		// Destroys every object at once (no messages) and clears levels, resources, input, time, records;
		// PlayerPrefs are read again from PlayerPrefsFile. DataPath, PlayerPrefsFile and CacheFolder stay.
		public static void Reset()
		{
			World.Reset();
			Resources.Reset();
			Time.Reset();
			Input.Reset();
			GUI.Reset();
			AudioListener.Reset();
			Random.Reset();
			Application.m_LoadedLevelName = "";
			Screen.m_Width = 1024;
			Screen.m_Height = 768;
			m_SystemLanguage = SystemLanguage.English;
			Platform = RuntimePlatform.Android;
			QuitRequested = false;
			OpenedUrls.Clear();
			Movies.Clear();
			AndroidCalls.Clear();
			Played.Clear();
			Log.Clear();
			PlayerPrefs.Reload();
		}

		public static void RegisterLevel(string name, Action build) { World.DefineLevel(name, build); }

		// Runs build() like a level load: messages deferred, then Awake/OnEnable for the new active behaviours.
		public static void Build(Action build) { World.Build(build); }

		// Resources.Load(path) returns the asset; a GameObject (or a component's object) becomes a prefab:
		// out of the scene, never active, only a source for Instantiate.
		public static void RegisterResource(string path, Object asset) { Resources.Register(path, asset); }

		public static void AddClip(Animation animation, string clipName, float length) { animation.AddClip(clipName, length); }

		public static void Step(float deltaTime) { World.Step(deltaTime); }

		public static void Run(float seconds)
		{
			int frames = (int)Math.Ceiling(seconds * 60f - 1e-3f);
			for (int i = 0; i < frames; i++) World.Step(1f / 60f);
		}

		public static void SetKey(KeyCode key, bool held)
		{
			if (held) Input.m_PendingKeys.Add(key);
			else Input.m_PendingKeys.Remove(key);
		}

		public static void SetMouseButton(int button, bool held)
		{
			if (button >= 0 && button < Input.m_PendingButtons.Length) Input.m_PendingButtons[button] = held;
		}

		public static Vector3 MousePosition
		{
			get { return Input.m_PendingMouse; }
			set { Input.m_PendingMouse = value; }
		}

		public static void SetTouches(params Touch[] touches) { Input.m_PendingTouches = touches == null ? new Touch[0] : (Touch[])touches.Clone(); }

		public static Vector3 Acceleration
		{
			get { return Input.m_PendingAcceleration; }
			set { Input.m_PendingAcceleration = value; }
		}

		public static SystemLanguage SystemLanguage
		{
			get { return m_SystemLanguage; }
			set { m_SystemLanguage = value; }
		}

		public static void SetScreen(int width, int height)
		{
			Screen.m_Width = width;
			Screen.m_Height = height;
		}

		public static void ClickGui(string label) { GUI.m_PendingClicks.Add(label); }

		// OnApplicationFocus(focus) to every behaviour on an active object, as when the app gains or loses focus.
		public static void SendFocus(bool focus) { World.Broadcast("OnApplicationFocus", focus, true); }
	}
}
