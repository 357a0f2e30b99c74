/*
 * Plays music tracks by index, each on its own AudioSource added to this object with a clip loaded
 * from Music/ plus the track name. Fades run as per-frame coroutines; each new play or stop sets
 * StartPlayFlags for the index to true, and a fade clears it after one frame, so an older fade
 * sees true and exits. Cleanup destroys sources that have stopped playing and drops their entries.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class MusicManager : MonoBehaviour
{
	public static MusicManager instance;
	
	public string[] MusicTracks;
	
	private Dictionary<int, bool> StartPlayFlags = new Dictionary<int, bool>();
	private Dictionary<int, AudioSource> Sources = new Dictionary<int, AudioSource>();
	private Dictionary<int, float> MaxVolumes = new Dictionary<int, float>();
	private List<int> sourcesToDestroy = new List<int>();
	
	void Awake()
	{
		instance = this;
		// First run after 1 s, then every 0.2 s.
		InvokeRepeating("Cleanup", 1, 0.2f);
	}

	void Cleanup()
	{
		foreach(KeyValuePair<int, AudioSource> kvp in Sources)
		{
			if(kvp.Value.isPlaying == false)
			{
				sourcesToDestroy.Add(kvp.Key);
				Destroy(kvp.Value);
			}
		}
		
		// Keys are removed after the loop because a dictionary cannot change while it is
		// enumerated.
		foreach(int key in sourcesToDestroy)
		{
			Sources.Remove(key);
			MaxVolumes.Remove(key);
		}
		
		sourcesToDestroy.Clear();
	}
	
	public void PlayMusic(int index, bool loop, float fadeInSpeed = 10, float maxVolume = 1)
	{
		AudioSource source = null;
		
		// Recorded even when an existing source is reused, since both fades read their target from
		// here.
		MaxVolumes[index] = maxVolume;
		
		if(Sources.ContainsKey(index))
		{
			source = Sources[index];
			// The volume then jumps straight to maxVolume with no fade-in.
			if(source.isPlaying == true)
			{
				// a fade still running (a fade-out after a stop) ends at its next step
				StartPlayFlags[index] = true;
				source.volume = maxVolume;
				return;
			}
		}
		else
		{
			source = gameObject.AddComponent<AudioSource>();
			source.clip = ResourceLoader.LoadResource("Music/" + MusicTracks[index], MusicTracks[index], typeof(AudioClip)) as AudioClip;
			Sources[index] = source;
		}
		
		if(source != null)
		{
			source.loop = loop;
			source.volume = 0;
			
			StartPlayFlags[index] = true;
			source.Play();
		
			// The rate is scaled by maxVolume so a fade takes about 1/fadeInSpeed seconds at any
			// target; speed 100 with volume 0.59 gives 59 per second.
			StartCoroutine(FadeInCoroutine(source, fadeInSpeed * maxVolume, index));
		}
	}
	
	public void StopMusic(int index, float fadeOutSpeed = 10)
	{
		if(Sources.ContainsKey(index))
		{
			if(Sources[index].isPlaying == false)
			{
				// already stopped no need to do anything
				return;
			}
			
			StartPlayFlags[index] = true;
			StartCoroutine(FadeOutCoroutine(Sources[index], fadeOutSpeed * MaxVolumes[index], index));
		}
	}
	
	public void StopAll(float fadeOutSpeed = 10, int except = -1)
	{
		foreach(KeyValuePair<int, AudioSource> kvp in Sources)
		{
			if(kvp.Key != except)
			{
				// StopMusic does not change Sources, so calling it inside this loop is allowed.
				StopMusic(kvp.Key, fadeOutSpeed);
			}
		}
	}

	IEnumerator FadeInCoroutine(AudioSource source, float fadeSpeed, int key)
	{
		yield return null;

		StartPlayFlags[key] = false;

		while(source.volume < MaxVolumes[key])
		{
			source.volume += fadeSpeed * Time.deltaTime;
			yield return null;
			
			if(StartPlayFlags[key] == true)
			{
				// avoid setting the volume when restarting this coroutine:
				yield break;
			}
		}

		// Snaps to the exact target after the last step overshoots.
		source.volume = MaxVolumes[key];
			
	}

	IEnumerator FadeOutCoroutine(AudioSource source, float fadeSpeed, int key)
	{
		yield return null;

		StartPlayFlags[key] = false;

		while(source != null && source.volume > 0)
		{
			
			source.volume -= fadeSpeed * Time.deltaTime;
			yield return null;
			
			if(StartPlayFlags[key] == true || source == null)
			{
				// avoid setting the volume when restarting this coroutine:
				yield break;
			}
		}

		if(source != null)
		{
			// A stopped source is destroyed by the next Cleanup run.
			source.Stop();
		}
	}
}
