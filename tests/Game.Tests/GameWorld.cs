using System;
using System.IO;
using UnityEngine;
using Xunit;

// The engine stand-in keeps one world, so the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test starts from an empty world with its own saved state (PlayerPrefs file, download
/// cache and data folder holding a copy of Resources), as a fresh start of the program.
/// </summary>
public abstract class GameWorld : IDisposable
{
	protected readonly string m_folder;

	protected GameWorld()
	{
		m_folder = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N"));
		CopyFolder(Path.Combine(AppContext.BaseDirectory, "Resources"), Path.Combine(m_folder, "Resources"));
		Host.DataPath = m_folder;
		Host.PlayerPrefsFile = null;
		Host.CacheFolder = null;
		Host.Reset();
		Scenes.ResetGameStatics();
		Scenes.Prebuild = false;
		Scenes.SplashScreen = true;
		Scenes.AutoSaveAndLoad = true;
	}

	public void Dispose()
	{
		Host.Reset();
		try
		{
			Directory.Delete(m_folder, true);
		}
		catch (IOException)
		{
			// a download still running in the background writes into the cache folder
		}
	}

	/// <summary>Loads a level the way the player starts its first scene, and lets time pass.</summary>
	protected static void Start(string level, float seconds)
	{
		Application.LoadLevel(level);
		Host.Run(seconds);
	}

	/// <summary>A second start of the program on the same saved state.</summary>
	protected static void Restart()
	{
		Host.Reset();
		Scenes.ResetGameStatics();
	}

	static void CopyFolder(string from, string to)
	{
		Directory.CreateDirectory(to);
		foreach (string file in Directory.GetFiles(from))
		{
			File.Copy(file, Path.Combine(to, Path.GetFileName(file)));
		}
		foreach (string folder in Directory.GetDirectories(from))
		{
			CopyFolder(folder, Path.Combine(to, Path.GetFileName(folder)));
		}
	}
}
