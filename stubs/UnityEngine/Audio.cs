// Stand-in for the Unity 4 engine: AudioClip, AudioSource and AudioListener without a sound device (time only).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	/// <summary>
	/// Only a length is kept, with no samples, channels or frequency as Unity's AudioClip has.
	/// </summary>
	public sealed class AudioClip : Object
	{
		internal float m_Length;

		internal AudioClip(string name, float length) { this.name = name; m_Length = length; }

		public float length { get { return m_Length; } }

		// Length from a RIFF/WAVE header: data chunk size / byte rate.
		internal static AudioClip FromWav(string name, byte[] data)
		{
			float length = 0f;
			int byteRate = 0;
			try
			{
				if (data.Length >= 12 && data[0] == 'R' && data[1] == 'I' && data[2] == 'F' && data[3] == 'F')
				{
					int pos = 12;
					while (pos + 8 <= data.Length)
					{
						string id = System.Text.Encoding.ASCII.GetString(data, pos, 4);
						int size = BitConverter.ToInt32(data, pos + 4);
						if (id == "fmt " && pos + 20 <= data.Length)
						{
							byteRate = BitConverter.ToInt32(data, pos + 16);
						}
						else if (id == "data")
						{
							if (size < 0 || pos + 8 + size > data.Length) size = data.Length - pos - 8;
							if (byteRate > 0) length = (float)size / byteRate;
							break;
						}
						pos += 8 + size + (size & 1);
					}
				}
			}
			catch (Exception)
			{
				length = 0f;
			}
			return new AudioClip(name, length);
		}
	}

	public sealed class AudioSource : Behaviour
	{
		internal AudioClip m_Clip;
		internal float m_Volume = 1f;
		internal bool m_Loop;
		internal float m_Time;
		internal bool m_Playing;
		internal bool m_Paused;
		internal List<float> m_OneShots = new List<float>();

		AudioSource() { }

		public AudioClip clip { get { return m_Clip; } set { m_Clip = value; } }
		public float volume { get { return m_Volume; } set { m_Volume = Mathf.Clamp01(value); } }
		public bool loop { get { return m_Loop; } set { m_Loop = value; } }
		public bool isPlaying { get { return (m_Playing && !m_Paused) || m_OneShots.Count > 0; } }

		public float time
		{
			get { return m_Time; }
			set { m_Time = m_Clip != null ? Mathf.Clamp(value, 0f, m_Clip.length) : 0f; }
		}

		bool CanPlay()
		{
			if (m_Enabled && m_GameObject != null && m_GameObject.activeInHierarchy) return true;
			Debug.LogWarning("Can not play a disabled audio source");
			return false;
		}

		// After Pause it resumes (not recorded again in Host.Played); while playing it restarts; otherwise it starts at 'time'.
		public void Play()
		{
			if (m_Clip == null || !CanPlay()) return;
			bool resume = m_Playing && m_Paused;
			if (m_Playing && !m_Paused) m_Time = 0f;
			m_Playing = true;
			m_Paused = false;
			if (!resume) Host.Played.Add(m_Clip.name);
		}

		public void Pause()
		{
			if (m_Playing) m_Paused = true;
		}

		public void Stop()
		{
			m_Playing = false;
			m_Paused = false;
			m_Time = 0f;
			m_OneShots.Clear();
		}

		public void PlayOneShot(AudioClip clip)
		{
			if (clip == null || !CanPlay()) return;
			m_OneShots.Add(clip.length);
			Host.Played.Add(clip.name);
		}

		internal override void Tick(float dt)
		{
			for (int i = m_OneShots.Count - 1; i >= 0; i--)
			{
				m_OneShots[i] -= dt;
				if (m_OneShots[i] <= 0f) m_OneShots.RemoveAt(i);
			}
			if (!m_Playing || m_Paused) return;
			if (m_Clip == null) { Stop(); return; }
			m_Time += dt;
			float length = m_Clip.length;
			if (m_Time < length) return;
			if (!m_Loop) Stop();
			else m_Time = length > 0f ? m_Time % length : 0f;
		}

		internal override void EngineDisable()
		{
			m_Playing = false;
			m_Paused = false;
			m_Time = 0f;
			m_OneShots.Clear();
		}

		internal override void AfterClone(Component source)
		{
			m_Playing = false;
			m_Paused = false;
			m_Time = 0f;
			m_OneShots = new List<float>();
		}
	}

	public sealed class AudioListener : Behaviour
	{
		static float m_Volume = 1f;

		AudioListener() { }

		public static float volume { get { return m_Volume; } set { m_Volume = Mathf.Clamp01(value); } }

		internal static void Reset() { m_Volume = 1f; }
	}
}
