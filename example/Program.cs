/*
 * The start of the game without Unity: registers the levels (Scenes), loads Root (episode 1) or
 * an episode scene, steps frames at 60 per second and turns typed lines into input:
 *   tap | swipe left|right|down | click NAME [N] | key escape | wait SECONDS | state | quit
 * Options: --episode 2|3, --prebuild, --data DIR, --server URL.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Threading;
using UnityEngine;

public static class Program
{
	const float c_frame = 1f / 60f;

	// Game time run after each command so that fades, bubbles and tweens settle
	const float c_settle = 1.5f;

	static int s_played;

	public static int Main(string[] args)
	{
		int episode = 1;
		bool prebuild = false;
		for (int i = 0; i < args.Length; i++)
		{
			string value = i + 1 < args.Length ? args[i + 1] : null;
			if (args[i] == "--episode" && (value == "2" || value == "3"))
			{
				episode = int.Parse(value);
				i++;
			}
			else if (args[i] == "--prebuild")
			{
				prebuild = true;
			}
			else if (args[i] == "--data" && value != null)
			{
				Host.DataPath = Path.GetFullPath(value);
				i++;
			}
			else if (args[i] == "--server" && value != null)
			{
				Scenes.ServerUrl = value.EndsWith("/") ? value : value + "/";
				i++;
			}
			else
			{
				Console.WriteLine("usage: Example [--episode 2|3] [--prebuild] [--data DIR] [--server URL]");
				return 1;
			}
		}

		if (prebuild)
		{
			// The prebuild walks every chapter from the start: no saved game is read or written.
			Host.PlayerPrefsFile = Path.Combine(Path.GetTempPath(), "example-prebuild-playerprefs.json");
			File.Delete(Host.PlayerPrefsFile);
			Scenes.Prebuild = true;
			Scenes.AutoSaveAndLoad = false;
		}
		Scenes.RegisterEpisode1();
		Scenes.RegisterEpisode(2);
		Scenes.RegisterEpisode(3);
		Console.WriteLine("data: " + Host.DataPath + "  saved state: " + Host.PlayerPrefsFile);
		Application.LoadLevel(episode == 1 ? "Root" : "Episode" + episode);
		Host.Step(c_frame);
		if (prebuild)
		{
			RunPrebuild();
		}
		Settle();

		if (!Console.IsInputRedirected)
		{
			Console.WriteLine(c_help);
		}
		string line;
		while (!Host.QuitRequested && (line = Prompt()) != null)
		{
			line = line.Trim();
			if (line.Length == 0 || line.StartsWith("#"))
			{
				continue;
			}
			if (Console.IsInputRedirected)
			{
				Console.WriteLine("> " + line);
			}
			try
			{
				Execute(line);
			}
			catch (Exception e)
			{
				Console.WriteLine("! " + e.GetType().Name + ": " + e.Message);
				Console.WriteLine(e.StackTrace);
			}
		}

		// Unity writes the PlayerPrefs when the application ends.
		if (!prebuild)
		{
			PlayerPrefs.Save();
		}
		Console.WriteLine(Host.QuitRequested ? "quit (Application.Quit)" : "end of input");
		return 0;
	}

	const string c_help = "commands: tap | swipe left|right|down | click NAME [N] | key escape | wait SECONDS | state | quit";

	static string Prompt()
	{
		if (!Console.IsInputRedirected)
		{
			Console.Write("> ");
		}
		return Console.ReadLine();
	}

	static void RunPrebuild()
	{
		float time = 0f;
		while (time < 120f && !(GameController.Instance != null && !GameController.Instance.Prebuild))
		{
			Host.Step(c_frame);
			time += c_frame;
		}
		string folder = Path.Combine(Host.DataPath, "Resources");
		Console.WriteLine("prebuild " + (time < 120f ? "written: " : "NOT finished: ") + Path.Combine(folder, "prebuild.txt"));
	}

	static void Execute(string line)
	{
		string[] words = line.Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
		string command = words[0].ToLowerInvariant();
		string rest = line.Substring(words[0].Length).Trim();
		if (command == "tap")
		{
			Gestures.Tap();
		}
		else if (command == "swipe" && words.Length > 1)
		{
			Gestures.Swipe(words[1].ToLowerInvariant());
		}
		else if (command == "click" && words.Length > 1)
		{
			Click(rest);
		}
		else if (command == "key" && words.Length > 1)
		{
			KeyCode key = (KeyCode)Enum.Parse(typeof(KeyCode), rest, true);
			Host.SetKey(key, true);
			Host.Step(c_frame);
			Host.SetKey(key, false);
		}
		else if (command == "wait" && words.Length > 1)
		{
			Wait(float.Parse(words[1], CultureInfo.InvariantCulture));
			PrintHost();
			return;
		}
		else if (command == "state")
		{
			State.Print();
			return;
		}
		else if (command == "quit")
		{
			Quit();
			return;
		}
		else
		{
			Console.WriteLine(c_help);
			return;
		}
		Settle();
	}

	/// <summary>Escape until the game calls Application.Quit (an episode's chapter opens its menu first).</summary>
	static void Quit()
	{
		for (int i = 0; i < 3 && !Host.QuitRequested; i++)
		{
			Execute("key escape");
		}
		if (!Host.QuitRequested)
		{
			Console.WriteLine("the game did not quit on Escape");
		}
	}

	/// <summary>NGUI delivers a click as OnClick to the object; N picks among objects of the same name.</summary>
	static void Click(string text)
	{
		string name = text;
		int number = 1;
		int space = text.LastIndexOf(' ');
		if (space > 0 && int.TryParse(text.Substring(space + 1), out number))
		{
			name = text.Substring(0, space);
		}
		else
		{
			number = 1;
		}
		List<GameObject> found = new List<GameObject>();
		foreach (GameObject go in State.ActiveObjects())
		{
			if (go.name == name || go.name == name + "(Clone)")
			{
				found.Add(go);
			}
		}
		if (found.Count >= number && number > 0)
		{
			found[number - 1].SendMessage("OnClick", SendMessageOptions.DontRequireReceiver);
		}
		else
		{
			// A GUI button (CheatMenu) of that label
			Console.WriteLine("no active object " + name + (number > 1 ? " #" + number : "") + "; clicking GUI button \"" + text + "\"");
			Host.ClickGui(text);
			Host.Step(c_frame);
		}
	}

	/// <summary>Frames at 60 per second of real time, so that downloads (WWW) can arrive meanwhile.</summary>
	static void Wait(float seconds)
	{
		Stopwatch clock = Stopwatch.StartNew();
		int frames = (int)Math.Ceiling(seconds * 60f - 1e-3f);
		for (int i = 0; i < frames && !Host.QuitRequested; i++)
		{
			Host.Step(c_frame);
			int ahead = (int)((i + 1) * 1000L / 60L - clock.ElapsedMilliseconds);
			if (ahead > 0)
			{
				Thread.Sleep(ahead);
			}
		}
	}

	/// <summary>Runs c_settle seconds, and up to 5 more while a splash, fade or menu slide is running.</summary>
	static void Settle()
	{
		Host.Run(c_settle);
		for (int i = 0; i < 300 && State.Busy(); i++)
		{
			Host.Step(c_frame);
		}
		PrintHost();
	}

	/// <summary>What the game asked of the host: sounds and URLs (the log prints itself).</summary>
	static void PrintHost()
	{
		if (Host.Played.Count < s_played)
		{
			s_played = 0;
		}
		if (Host.Played.Count > s_played)
		{
			Console.WriteLine("  sound: " + string.Join(", ", Host.Played.GetRange(s_played, Host.Played.Count - s_played).ToArray()));
			s_played = Host.Played.Count;
		}
		foreach (string url in Host.OpenedUrls)
		{
			Console.WriteLine("  url: " + url);
		}
		Host.OpenedUrls.Clear();
	}

	/// <summary>Input the way the device gives it: mouse (episode 1) and NGUI's events on the InteractionObject (episodes 2/3).</summary>
	public static class Gestures
	{
		public static void Tap()
		{
			Vector3 centre = new Vector3(Screen.width / 2f, Screen.height / 2f, 0f);
			Host.MousePosition = centre;
			Host.SetMouseButton(0, true);
			Press(true, Vector3.zero);
			Host.Step(c_frame);
			Host.SetMouseButton(0, false);
			Press(false, Vector3.zero);
			GameObject target = GameObject.Find("InteractionObject");
			if (target != null)
			{
				target.SendMessage("OnClick", SendMessageOptions.DontRequireReceiver);
			}
			Host.Step(c_frame);
		}

		/// <summary>Press, move past the drag threshold over a few frames, release.</summary>
		public static void Swipe(string direction)
		{
			Vector3 move;
			if (direction == "left")
			{
				move = new Vector3(-1f, 0f, 0f);
			}
			else if (direction == "right")
			{
				move = new Vector3(1f, 0f, 0f);
			}
			else if (direction == "down")
			{
				move = new Vector3(0f, -1f, 0f);
			}
			else
			{
				Console.WriteLine("swipe left|right|down");
				return;
			}
			Vector3 centre = new Vector3(Screen.width / 2f, Screen.height / 2f, 0f);
			Vector3 start = centre - move * 150f;
			Host.MousePosition = start;
			Host.SetMouseButton(0, true);
			Press(true, Vector3.zero);
			Host.Step(c_frame);
			for (int i = 1; i <= 6; i++)
			{
				Host.MousePosition = start + move * (50f * i);
				Press(true, move * (i / 6f));
				Host.Step(c_frame);
			}
			Host.SetMouseButton(0, false);
			Press(false, move);
			Host.Step(c_frame);
		}

		// The InteractionObject follows the finger (NGUI moves it while dragged) and gets OnPress.
		static bool s_pressed;

		static void Press(bool pressed, Vector3 offset)
		{
			GameObject target = GameObject.Find("InteractionObject");
			if (target == null)
			{
				s_pressed = false;
				return;
			}
			target.transform.position = offset;
			if (pressed != s_pressed)
			{
				s_pressed = pressed;
				target.SendMessage("OnPress", pressed, SendMessageOptions.DontRequireReceiver);
			}
			if (!pressed)
			{
				target.transform.position = Vector3.zero;
			}
		}
	}
}
