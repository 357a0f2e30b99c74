// Stand-in for the Unity 4 engine: WWW (a real HTTP GET in the background), Caching (a folder keyed by URL and
// version) and AssetBundle (a zip archive whose entries are asset files, loaded by name like Resources).
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Net.Http;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine
{
	public sealed class WWW
	{
		static readonly HttpClient m_Client = new HttpClient();

		string m_Url;
		string m_CacheFile;
		volatile bool m_Done;
		byte[] m_Bytes;
		string m_Error;
		long m_Received;
		long m_Total;
		AssetBundle m_Bundle;
		CancellationTokenSource m_Cancel = new CancellationTokenSource();

		public WWW(string url)
		{
			m_Url = url;
			Task.Run(new Action(Download));
		}

		WWW(string url, string cacheFile, bool cached)
		{
			m_Url = url;
			m_CacheFile = cacheFile;
			if (cached)
			{
				try { m_Bytes = File.ReadAllBytes(cacheFile); }
				catch (Exception e) { m_Error = e.Message; }
				m_Done = true;
			}
			else
			{
				Task.Run(new Action(Download));
			}
		}

		// A cached copy of that URL and version when there is one, else a download that is then cached.
		public static WWW LoadFromCacheOrDownload(string url, int version)
		{
			string file = Caching.FileFor(url, version);
			return new WWW(url, file, File.Exists(file));
		}

		void Download()
		{
			try
			{
				Uri uri = new Uri(m_Url);
				if (uri.IsFile)
				{
					m_Bytes = File.ReadAllBytes(uri.LocalPath);
				}
				else
				{
					using (HttpResponseMessage response = m_Client.Send(new HttpRequestMessage(HttpMethod.Get, uri), HttpCompletionOption.ResponseHeadersRead, m_Cancel.Token))
					{
						m_Total = response.Content.Headers.ContentLength ?? 0;
						MemoryStream data = new MemoryStream();
						using (Stream s = response.Content.ReadAsStream(m_Cancel.Token))
						{
							byte[] buffer = new byte[16384];
							int n;
							while ((n = s.Read(buffer, 0, buffer.Length)) > 0)
							{
								data.Write(buffer, 0, n);
								Interlocked.Add(ref m_Received, n);
							}
						}
						m_Bytes = data.ToArray();
						if (!response.IsSuccessStatusCode) m_Error = (int)response.StatusCode + " " + response.ReasonPhrase;
					}
				}
				if (m_Error == null && m_CacheFile != null) Caching.Store(m_CacheFile, m_Bytes);
			}
			catch (Exception e)
			{
				m_Error = e.Message;
			}
			finally
			{
				m_Done = true;
			}
		}

		public bool isDone { get { return m_Done; } }
		public string error { get { return m_Done ? m_Error : null; } }

		public float progress
		{
			get
			{
				if (m_Done) return 1f;
				long total = Interlocked.Read(ref m_Total);
				return total > 0 ? Math.Min(0.99f, (float)Interlocked.Read(ref m_Received) / total) : 0f;
			}
		}

		public string text
		{
			get
			{
				if (!m_Done || m_Bytes == null) return "";
				return new StreamReader(new MemoryStream(m_Bytes), Encoding.UTF8, true).ReadToEnd();
			}
		}

		public AssetBundle assetBundle
		{
			get
			{
				if (!m_Done || m_Error != null || m_Bytes == null) return null;
				if (m_Bundle == null)
				{
					m_Bundle = AssetBundle.CreateFromMemoryImmediate(m_Bytes);
					if (m_Bundle != null) m_Bundle.name = m_Url;
					else Debug.LogError("The AssetBundle '" + m_Url + "' can't be loaded: it is not an archive.");
				}
				return m_Bundle;
			}
		}

		public void Dispose()
		{
			if (!m_Done) m_Cancel.Cancel();
		}
	}

	public sealed class Caching
	{
		static readonly object m_Lock = new object();

		/// <summary>
		/// In this stub `ready` is always true. In Unity it can be false until the cache system has
		/// finished starting up.
		/// </summary>
		public static bool ready { get { return true; } }
		public static int expirationDelay { get { return 150 * 24 * 60 * 60; } }
		public static long maximumAvailableDiskSpace { get { return 4L * 1024 * 1024 * 1024; } }

		public static long spaceOccupied
		{
			get
			{
				lock (m_Lock)
				{
					if (!Directory.Exists(Host.CacheFolder)) return 0;
					long sum = 0;
					foreach (string f in Directory.GetFiles(Host.CacheFolder)) sum += new FileInfo(f).Length;
					return sum;
				}
			}
		}

		public static bool IsVersionCached(string url, int version) { return File.Exists(FileFor(url, version)); }

		/// <summary>
		/// This stub returns true in every case. Unity's `CleanCache` returns false when the cache
		/// is in use.
		/// </summary>
		public static bool CleanCache()
		{
			lock (m_Lock)
			{
				if (Directory.Exists(Host.CacheFolder))
				{
					foreach (string f in Directory.GetFiles(Host.CacheFolder)) File.Delete(f);
				}
			}
			return true;
		}

		static string Key(string url)
		{
			byte[] hash = SHA1.HashData(Encoding.UTF8.GetBytes(url ?? ""));
			return Convert.ToHexString(hash).ToLowerInvariant();
		}

		internal static string FileFor(string url, int version)
		{
			return Path.Combine(Host.CacheFolder, Key(url) + "_" + version + ".bundle");
		}

		// Keeps one version per URL: storing a version drops the others.
		internal static void Store(string file, byte[] bytes)
		{
			lock (m_Lock)
			{
				string dir = Path.GetDirectoryName(file);
				Directory.CreateDirectory(dir);
				string name = Path.GetFileName(file);
				string prefix = name.Substring(0, name.LastIndexOf('_') + 1);
				foreach (string f in Directory.GetFiles(dir, prefix + "*.bundle")) File.Delete(f);
				File.WriteAllBytes(file, bytes);
			}
		}
	}

	public sealed class AssetBundle : Object
	{
		Dictionary<string, byte[]> m_Entries = new Dictionary<string, byte[]>(StringComparer.OrdinalIgnoreCase);
		Dictionary<string, Object> m_Loaded = new Dictionary<string, Object>(StringComparer.OrdinalIgnoreCase);

		AssetBundle() { }

		public static AssetBundle CreateFromMemoryImmediate(byte[] binary)
		{
			try
			{
				AssetBundle bundle = new AssetBundle();
				using (ZipArchive zip = new ZipArchive(new MemoryStream(binary), ZipArchiveMode.Read))
				{
					foreach (ZipArchiveEntry e in zip.Entries)
					{
						if (e.FullName.EndsWith("/")) continue;
						MemoryStream data = new MemoryStream();
						using (Stream s = e.Open()) s.CopyTo(data);
						bundle.m_Entries[e.FullName.Replace('\\', '/')] = data.ToArray();
					}
				}
				return bundle;
			}
			catch (InvalidDataException)
			{
				return null;
			}
		}

		// An entry matches by its path or file name, with or without extension.
		string FindEntry(string name, Type type)
		{
			if (name == null) return null;
			name = name.Replace('\\', '/');
			foreach (string entry in m_Entries.Keys)
			{
				string noExt = entry.Substring(0, entry.Length - Path.GetExtension(entry).Length);
				string file = Path.GetFileName(entry);
				bool match = string.Equals(entry, name, StringComparison.OrdinalIgnoreCase)
					|| string.Equals(noExt, name, StringComparison.OrdinalIgnoreCase)
					|| string.Equals(file, name, StringComparison.OrdinalIgnoreCase)
					|| string.Equals(Path.GetFileNameWithoutExtension(entry), name, StringComparison.OrdinalIgnoreCase);
				if (!match) continue;
				Type t = Assets.TypeFor(Path.GetExtension(entry));
				if (t != null && type.IsAssignableFrom(t)) return entry;
			}
			return null;
		}

		public bool Contains(string name) { return FindEntry(name, typeof(Object)) != null; }

		public Object Load(string name, Type type)
		{
			string entry = FindEntry(name, type);
			if (entry == null) return null;
			Object o;
			if (m_Loaded.TryGetValue(entry, out o) && IsAlive(o)) return o;
			o = Assets.FromBytes(Path.GetFileName(entry), m_Entries[entry]);
			m_Loaded[entry] = o;
			return o;
		}

		public void Unload(bool unloadAllLoadedObjects)
		{
			if (unloadAllLoadedObjects)
			{
				foreach (Object o in m_Loaded.Values) { if ((object)o != null) o.m_Destroyed = true; }
			}
			m_Loaded.Clear();
			m_Entries.Clear();
			m_Destroyed = true;
		}
	}
}
