// Stand-in for the Unity 4 engine: Application, Time, Input, Screen, Debug, Handheld, GUI and their enums.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum SystemLanguage
	{
		Chinese = 6, English = 10, French = 14, German = 15, Portuguese = 28, Spanish = 34
	}

	public enum RuntimePlatform
	{
		IPhonePlayer = 8, Android = 11
	}

	public enum KeyCode
	{
		None = 0, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32,
		UpArrow = 273, DownArrow = 274, RightArrow = 275, LeftArrow = 276, Menu = 319
	}

	public enum TouchPhase
	{
		Began = 0,
		Moved = 1,
		Stationary = 2,
		Ended = 3,
		Canceled = 4
	}

	public enum FullScreenMovieControlMode
	{
		Full = 0,
		CancelOnInput = 2,
		Hidden = 3
	}

	public enum FullScreenMovieScalingMode
	{
		AspectFit = 1
	}

	public sealed class Application
	{
		internal static string m_LoadedLevelName = "";

		public static string dataPath { get { return Host.DataPath.TrimEnd('/', '\\'); } }
		public static SystemLanguage systemLanguage { get { return Host.SystemLanguage; } }
		public static RuntimePlatform platform { get { return Host.Platform; } }
		public static string loadedLevelName { get { return m_LoadedLevelName; } }

		// Loads run at the end of the current (or next) Host.Step.
		public static void LoadLevel(string name) { World.QueueLoad(name, false); }
		public static void LoadLevelAdditive(string name) { World.QueueLoad(name, true); }
		public static AsyncOperation LoadLevelAsync(string levelName) { return World.QueueLoad(levelName, false); }

		public static void OpenURL(string url)
		{
			// This only records the URL for the host and logs it, where Unity opens it in the
			// device's browser.
			Host.OpenedUrls.Add(url);
			Debug.Log("Application.OpenURL: " + url);
		}

		public static void Quit()
		{
			// Only a flag is set for the host, and the player keeps running, unlike Unity, where
			// the application quits.
			Host.QuitRequested = true;
			PlayerPrefs.SaveIfLoaded();
			Debug.Log("Application.Quit");
		}
	}

	public sealed class Time
	{
		internal static double m_Time;
		internal static float m_DeltaTime;

		public static float time { get { return (float)m_Time; } }
		public static float deltaTime { get { return m_DeltaTime; } }

		internal static void Reset() { m_Time = 0; m_DeltaTime = 0f; }
	}

	public struct Touch
	{
		public Vector2 position { get; set; }
		public Vector2 deltaPosition { get; set; }
		public int tapCount { get; set; }
		public TouchPhase phase { get; set; }
	}

	// Input as the host set it before the current Step; Down/Up are edges between two Steps.
	public sealed class Input
	{
		internal static HashSet<KeyCode> m_PendingKeys = new HashSet<KeyCode>();
		static HashSet<KeyCode> m_Keys = new HashSet<KeyCode>();
		static HashSet<KeyCode> m_PrevKeys = new HashSet<KeyCode>();
		internal static bool[] m_PendingButtons = new bool[3];
		static bool[] m_Buttons = new bool[3];
		static bool[] m_PrevButtons = new bool[3];
		internal static Vector3 m_PendingMouse;
		static Vector3 m_Mouse;
		internal static Touch[] m_PendingTouches = new Touch[0];
		static Touch[] m_Touches = new Touch[0];
		internal static Vector3 m_PendingAcceleration;
		static Vector3 m_Acceleration;

		internal static void BeginFrame()
		{
			m_PrevKeys = m_Keys;
			m_Keys = new HashSet<KeyCode>(m_PendingKeys);
			m_PrevButtons = m_Buttons;
			m_Buttons = (bool[])m_PendingButtons.Clone();
			m_Mouse = m_PendingMouse;
			m_Touches = (Touch[])m_PendingTouches.Clone();
			m_Acceleration = m_PendingAcceleration;
		}

		internal static void Reset()
		{
			m_PendingKeys.Clear();
			m_Keys = new HashSet<KeyCode>();
			m_PrevKeys = new HashSet<KeyCode>();
			m_PendingButtons = new bool[3];
			m_Buttons = new bool[3];
			m_PrevButtons = new bool[3];
			m_PendingMouse = Vector3.zero;
			m_Mouse = Vector3.zero;
			m_PendingTouches = new Touch[0];
			m_Touches = new Touch[0];
			m_PendingAcceleration = Vector3.zero;
			m_Acceleration = Vector3.zero;
		}

		public static Vector3 mousePosition { get { return m_Mouse; } }
		public static Vector3 acceleration { get { return m_Acceleration; } }
		public static int touchCount { get { return m_Touches.Length; } }

		public static Touch GetTouch(int index) { return m_Touches[index]; }
		public static bool GetKey(KeyCode key) { return m_Keys.Contains(key); }
		public static bool GetKeyDown(KeyCode key) { return m_Keys.Contains(key) && !m_PrevKeys.Contains(key); }
		public static bool GetMouseButton(int button) { return Button(m_Buttons, button); }
		public static bool GetMouseButtonDown(int button) { return Button(m_Buttons, button) && !Button(m_PrevButtons, button); }
		public static bool GetMouseButtonUp(int button) { return !Button(m_Buttons, button) && Button(m_PrevButtons, button); }

		static bool Button(bool[] buttons, int button) { return button >= 0 && button < buttons.Length && buttons[button]; }
	}

	public sealed class Screen
	{
		/// <summary>
		/// The size stays 1024 by 768 unless the host changes these fields, where Unity reports the
		/// real screen size.
		/// </summary>
		internal static int m_Width = 1024;
		internal static int m_Height = 768;

		public static int width { get { return m_Width; } }
		public static int height { get { return m_Height; } }
	}

	public sealed class Debug
	{
		static void Write(string line)
		{
			Host.Log.Add(line);
			Console.WriteLine(line);
		}

		static string Text(object message) { return message == null ? "Null" : message.ToString(); }

		public static void Log(object message) { Write(Text(message)); }
		public static void LogWarning(object message) { Write("Warning: " + Text(message)); }
		public static void LogError(object message) { Write("Error: " + Text(message)); }
		public static void LogException(Exception exception) { Write("Exception: " + exception); }
	}

	public sealed class Handheld
	{
		// Nothing is shown: the path is recorded for the host and the call returns at once.
		public static bool PlayFullScreenMovie(string path, Color bgColor, FullScreenMovieControlMode controlMode, FullScreenMovieScalingMode scalingMode)
		{
			Host.Movies.Add(path);
			Debug.Log("Handheld.PlayFullScreenMovie: " + path);
			return true;
		}
	}

	public class GUI
	{
		internal static List<string> m_PendingClicks = new List<string>();
		static List<string> m_Clicks = new List<string>();

		internal static void BeginFrame()
		{
			m_Clicks = m_PendingClicks;
			m_PendingClicks = new List<string>();
		}

		internal static void EndFrame() { m_Clicks.Clear(); }

		internal static void Reset()
		{
			m_PendingClicks.Clear();
			m_Clicks.Clear();
		}

		// True once, in the OnGUI of the Step after the host clicked this label.
		public static bool Button(Rect position, string text)
		{
			if (!World.m_InOnGUI) return false;
			return m_Clicks.Remove(text);
		}
	}
}
