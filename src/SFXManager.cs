using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class SFXManager : MonoBehaviour
{
	public static SFXManager instance;
	public string[] Sounds;
	
	Dictionary<int,AudioSource> Sources = new Dictionary<int, AudioSource>();
	Dictionary<int,bool> StartPlayFlags = new Dictionary<int, bool>();
	
	List<int> sourcesToDestroy = new List<int>();
	
	int sfxToSkip = -1;

	private void Awake()
	{
		instance = this;
		// schedule cleanup of dead sources, once in a while
		InvokeRepeating("Cleanup", 1.0f, 0.2f);
	}

	// delete dead sources - sources that finished playing a clip
	void Cleanup()
	{
		foreach (KeyValuePair<int,AudioSource> kp in Sources)
		{
			if (!kp.Value.isPlaying)
			{   // if the sound is not playing at this moment
				sourcesToDestroy.Add(kp.Key);
				Destroy(kp.Value);
			}
		}
		foreach (int i in sourcesToDestroy)
		{
			Sources.Remove(i);
			StartPlayFlags.Remove(i);
		}
		sourcesToDestroy.Clear();
	}

	// immediately play or replay a sound
	public void PlaySound(int index, bool loop)
	{
		if(sfxToSkip == index)
		{
			sfxToSkip = -1;
			return;
		}
	
		if (Sources.ContainsKey(index))
		{
			AudioSource source = Sources[index];
			StartPlayFlags[index] = true;
			source.loop = loop;
			source.volume = 1.0f;
			source.Play();
		}
		else
		{   // first time, create the source here
			AudioSource source = gameObject.AddComponent<AudioSource>();
			source.clip = ResourceLoader.LoadResource("Sounds/" + Sounds[index], Sounds[index], typeof(AudioClip)) as AudioClip;
			source.loop = loop;
			Sources[index] = source;
			StartPlayFlags[index] = true;
			source.Play();
		}
	}

	// immediately stop a sound
	public void StopSound(int index)
	{
		if (Sources.ContainsKey(index))
			Sources[index].Stop();
	}

	// fade out a sound (to zero volume)
	public void FadeOut(int index, float fadeSpeed = 0.3f)
	{
		if (Sources.ContainsKey(index))
		{   // if is has been created before
			StartPlayFlags[index] = false;
            StartCoroutine(FadeOutCoroutine(Sources[index], fadeSpeed, index));
		}
	}

	// fade in (to full volume) a sound. If the sound is already playing, it will not restart it, but will just increase its volume.
	public void FadeIn(int index, bool loop, float fadeSpeed = 0.3f)
	{
		if(sfxToSkip == index)
		{
			sfxToSkip = -1;
			return;
		}
		AudioSource source = null;
		if (Sources.ContainsKey(index))
			source = Sources[index];
		else
		{   // first time, create the source here
			source = gameObject.AddComponent<AudioSource>();
			source.clip = ResourceLoader.LoadResource("Sounds/" + Sounds[index], Sounds[index], typeof(AudioClip)) as AudioClip;
			Sources[index] = source;
		}
		source.loop = loop;
		StartPlayFlags[index] = true;
		
		source.volume = 0.0f;
		source.Play();

		StartCoroutine(FadeInCoroutine(Sources[index], fadeSpeed, index));
	}
	
	public void SkipSound(int index)
	{
		sfxToSkip = index;
	}
	
	IEnumerator FadeOutCoroutine(AudioSource source, float fadeSpeed, int key)
	{
		while (source.volume > 0)
		{
         	source.volume -= fadeSpeed * Time.deltaTime;
            yield return null;
			if(source == null || (StartPlayFlags.ContainsKey(key) && StartPlayFlags[key]))
				yield break;
		}
		source.Stop();
		yield return null;
		
	}

	IEnumerator FadeInCoroutine(AudioSource source, float fadeSpeed, int key)
	{
		while (source.volume < 1)
		{
         	source.volume += fadeSpeed * Time.deltaTime;
            yield return null;
			if(source == null || (StartPlayFlags.ContainsKey(key) && !StartPlayFlags[key]))	//somewhere a fadeout is started
				yield break;
		}
        yield return null;
	}
	
	public void StopAll()
	{
		foreach (KeyValuePair<int,AudioSource> kp in Sources)
		{
			FadeOut(kp.Key, 1.0f);
		}
	}
	
	public void SetVolume(int index, float volume)
	{
		if (Sources.ContainsKey(index))
			Sources[index].volume = volume;
	}
}
