// Stand-in for the Unity 4 engine: Resources (host-registered objects, then files under <dataPath>/Resources) and PlayerPrefs (kept in a JSON file).
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
	public sealed class Resources
	{
		static Dictionary<string, Object> m_Registered = new Dictionary<string, Object>(StringComparer.OrdinalIgnoreCase);
		static Dictionary<string, Object> m_Loaded = new Dictionary<string, Object>(StringComparer.OrdinalIgnoreCase);

		internal static void Register(string path, Object asset)
		{
			m_Registered[Normalize(path)] = asset;
			GameObject go = asset as GameObject;
			if (go == null && asset is Component) go = ((Component)asset).m_GameObject;
			if (go != null) World.MarkPrefab(go);
		}

		internal static void Reset()
		{
			foreach (Object o in m_Registered.Values)
			{
				GameObject go = o as GameObject;
				if (go != null) { go.m_Destroyed = true; foreach (Component c in go.m_Components) c.m_Destroyed = true; }
			}
			m_Registered.Clear();
			m_Loaded.Clear();
		}

		static string Normalize(string path) { return (path ?? "").Replace('\\', '/').Trim('/'); }

		public static Object Load(string path) { return Load(path, typeof(Object)); }

		public static Object Load(string path, Type systemTypeInstance)
		{
			string key = Normalize(path);
			Object o;
			if (m_Registered.TryGetValue(key, out o) && Object.IsAlive(o) && systemTypeInstance.IsInstanceOfType(o)) return o;
			string folder = Path.Combine(Host.DataPath, "Resources");
			string dir = Path.GetDirectoryName(Path.Combine(folder, key));
			string file = Path.GetFileName(key);
			if (dir == null || !Directory.Exists(dir)) return null;
			foreach (string candidate in Directory.GetFiles(dir))
			{
				if (!string.Equals(Path.GetFileNameWithoutExtension(candidate), file, StringComparison.OrdinalIgnoreCase)) continue;
				Type t = Assets.TypeFor(Path.GetExtension(candidate));
				if (t == null || !systemTypeInstance.IsAssignableFrom(t)) continue;
				// The same object while the file is unchanged (a file rewritten at run time is read again).
				string cacheKey = candidate + "|" + File.GetLastWriteTimeUtc(candidate).Ticks;
				if (m_Loaded.TryGetValue(cacheKey, out o) && Object.IsAlive(o)) return o;
				o = Assets.FromBytes(Path.GetFileName(candidate), File.ReadAllBytes(candidate));
				m_Loaded[cacheKey] = o;
				return o;
			}
			return null;
		}

		/// <summary>
		/// This stub unloads nothing and returns an operation that is already done. Unity frees the
		/// assets that are no longer referenced and completes the operation asynchronously.
		/// </summary>
		public static AsyncOperation UnloadUnusedAssets() { return new AsyncOperation(true); }
	}

	// Turns asset files into objects by extension (shared by Resources and AssetBundle).
	internal static class Assets
	{
		internal static Type TypeFor(string extension)
		{
			switch ((extension ?? "").ToLowerInvariant())
			{
				case ".txt": case ".json": case ".xml": case ".bytes": case ".csv": case ".html": case ".htm": case ".yaml":
					return typeof(TextAsset);
				case ".wav":
					return typeof(AudioClip);
				case ".shader":
					return typeof(Shader);
			}
			return null;
		}

		internal static Object FromBytes(string fileName, byte[] bytes)
		{
			string name = Path.GetFileNameWithoutExtension(fileName);
			Type t = TypeFor(Path.GetExtension(fileName));
			if (t == typeof(TextAsset)) return new TextAsset(name, bytes);
			if (t == typeof(AudioClip)) return AudioClip.FromWav(name, bytes);
			if (t == typeof(Shader))
			{
				string source = System.Text.Encoding.UTF8.GetString(bytes);
				return new Shader(ShaderName(source, name));
			}
			return null;
		}

		// A shader's name is the quoted name after the keyword "Shader", else the file name.
		static string ShaderName(string source, string fallback)
		{
			int i = source.IndexOf("Shader", StringComparison.Ordinal);
			if (i < 0) return fallback;
			int a = source.IndexOf('"', i);
			int b = a < 0 ? -1 : source.IndexOf('"', a + 1);
			return b > a ? source.Substring(a + 1, b - a - 1) : fallback;
		}
	}

	// Kept in memory; Save writes Host.PlayerPrefsFile, the first use (and Host.Reset) reads it back.
	public sealed class PlayerPrefs
	{
		static Dictionary<string, object> m_Values;

		static Dictionary<string, object> Values
		{
			get
			{
				if (m_Values == null) Reload();
				return m_Values;
			}
		}

		internal static void Reload()
		{
			m_Values = new Dictionary<string, object>();
			string file = Host.PlayerPrefsFile;
			if (file == null || !File.Exists(file)) return;
			try
			{
				using (JsonDocument doc = JsonDocument.Parse(File.ReadAllText(file)))
				{
					foreach (JsonProperty p in doc.RootElement.EnumerateObject())
					{
						JsonElement type, value;
						if (!p.Value.TryGetProperty("type", out type) || !p.Value.TryGetProperty("value", out value)) continue;
						string t = type.GetString();
						if (t == "int") m_Values[p.Name] = value.GetInt32();
						else m_Values[p.Name] = value.GetString();
					}
				}
			}
			catch (Exception e)
			{
				Debug.LogError("PlayerPrefs: could not read " + file + ": " + e.Message);
			}
		}

		internal static void SaveIfLoaded() { if (m_Values != null) Save(); }

		public static void Save()
		{
			string file = Host.PlayerPrefsFile;
			if (file == null) return;
			string dir = Path.GetDirectoryName(Path.GetFullPath(file));
			if (!Directory.Exists(dir)) Directory.CreateDirectory(dir);
			using (FileStream stream = File.Create(file))
			using (Utf8JsonWriter w = new Utf8JsonWriter(stream, new JsonWriterOptions { Indented = true }))
			{
				w.WriteStartObject();
				foreach (KeyValuePair<string, object> kv in Values)
				{
					w.WriteStartObject(kv.Key);
					if (kv.Value is int) { w.WriteString("type", "int"); w.WriteNumber("value", (int)kv.Value); }
					else { w.WriteString("type", "string"); w.WriteString("value", (string)kv.Value); }
					w.WriteEndObject();
				}
				w.WriteEndObject();
			}
		}

		public static bool HasKey(string key) { return Values.ContainsKey(key); }
		public static void DeleteKey(string key) { Values.Remove(key); }
		public static void DeleteAll() { Values.Clear(); }

		public static void SetInt(string key, int value) { Values[key] = value; }
		public static void SetString(string key, string value) { Values[key] = value ?? ""; }

		public static int GetInt(string key) { return GetInt(key, 0); }
		public static int GetInt(string key, int defaultValue) { object v; return Values.TryGetValue(key, out v) && v is int ? (int)v : defaultValue; }
		public static string GetString(string key) { return GetString(key, ""); }
		public static string GetString(string key, string defaultValue) { object v; return Values.TryGetValue(key, out v) && v is string ? (string)v : defaultValue; }
	}
}
