/*
 * Plays background themes and sound effects through Unity AudioSources. Themes alternate between
 * two sources: a theme request loads the next clip from Resources into the idle source, and the
 * ThemeFade coroutine crossfades it against the audible one, then swaps the index. m_isFading,
 * m_currentTheme and m_nextTheme gate new requests while a switch is running. One-shot sounds
 * share a single source, and each looped sound gets its own added AudioSource, kept per AudioID so
 * it can be reused, faded and stopped. Initialize must run before anything else, because the theme
 * list, the fade flag table and the sound source are filled only there.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class AudioServiceScript : MonoBehaviour
{
    /// <summary>
    /// Shared source for PlayOneShot effects, so pausing, stopping or changing its volume affects
    /// every effect at once.
    /// </summary>
    private AudioSource m_audioSourceSounds;
    /// <summary>
    /// Holds two sources after Initialize; m_currentThemeAudioSource (0 or 1) is the audible one
    /// and (index + 1) % 2 is the one a new theme fades in on.
    /// </summary>
    private List<AudioSource> m_audioSourcesThemes = new List<AudioSource>();
    /// <summary>
    /// True from the moment a switch starts until ThemeFade ends; undelayed requests are dropped
    /// meanwhile and delayed ones wait for it.
    /// </summary>
    private bool m_isFading;
    private int m_currentThemeAudioSource;
    private AudioID m_currentTheme;
    private AudioID m_nextTheme;
    /// <summary>
    /// Set when a theme actually starts or StopTheme runs, so a PlayThemeDelayed whose wait ends
    /// afterwards does nothing.
    /// </summary>
    private bool m_stopDelayed;
    /// <summary>
    /// Raised by StopLoopedSounds so WaitForLoopToEnd skips its own fade-out and stop.
    /// </summary>
    private bool m_loopsStopped;
    /// <summary>
    /// Indexed by theme source, with [0] meaning a long fade in and [1] a long fade out, both
    /// stored when a theme starts on that source; the old theme's fade-out therefore uses the flag
    /// chosen when it started.
    /// </summary>
    private List<List<bool>> m_fadeDurations = new List<List<bool>>();
    /// <summary>
    /// Volumes are fractions from 0 to 1.
    /// </summary>
    private float m_audioVolumeThemes = 0.4f;
    private float m_audioVolumeSounds = 0.7f;
    /// <summary>
    /// Fade lengths in seconds.
    /// </summary>
    private float m_fadeLongDuration = 3f;
    private float m_fadeShortDuration = 0.5f;
    private List<AudioSource> m_pausedSources = new List<AudioSource>();
    /// <summary>
    /// One extra AudioSource per looped AudioID, added on first use; stopping disables it but keeps
    /// the entry.
    /// </summary>
    Dictionary<AudioID, AudioSource> m_loopSoundSources = new Dictionary<AudioID, AudioSource>();

    public void Initialize(AudioSource themeSource1, AudioSource themeSource2, AudioSource soundSource)
    {
        m_audioSourcesThemes.Add(themeSource1);
        m_audioSourcesThemes.Add(themeSource2);
        m_audioSourceSounds = soundSource;

        // Volumes pass through the setters as percentages, for example 0.7 * 100 = 70 and back to
        // 0.7. SetSoundVolume also writes to the sound source, which is why that source is
        // assigned above.
        SetThemeVolume((int)(m_audioVolumeThemes * 100));
        SetSoundVolume((int)(m_audioVolumeSounds * 100));

        // One flag pair per theme source, both false (short fades) until a theme is started on it.
        for (int i = 0; i < 2; i++)
        {
            m_fadeDurations.Add(new List<bool>() { false, false });
        }
    }

    /// <summary>
    /// Only sources that are actually playing are recorded, so Resume restarts those and leaves
    /// stopped ones silent.
    /// </summary>
    public void Pause()
    {
        foreach (AudioSource audioSource in m_audioSourcesThemes)
        {
            if (audioSource != null && audioSource.isPlaying)
            {
                m_pausedSources.Add(audioSource);
                audioSource.Pause();
            }
        }
        foreach (AudioSource audioSource in m_loopSoundSources.Values)
        {
            if (audioSource != null && audioSource.isPlaying)
            {
                m_pausedSources.Add(audioSource);
                audioSource.Pause();
            }
        }
        // The effects source is paused without being recorded; Resume plays it regardless.
        if (m_audioSourceSounds != null)
            m_audioSourceSounds.Pause();
    }

    public void Resume()
    {
        foreach (AudioSource audioSource in m_audioSourcesThemes)
        {
            if (m_pausedSources.Contains(audioSource))
                audioSource.Play();
        }
        foreach (AudioSource audioSource in m_loopSoundSources.Values)
        {
            if (m_pausedSources.Contains(audioSource))
                audioSource.Play();
        }
        m_pausedSources.Clear();
        m_audioSourceSounds.Play();
    }

    /////////////////////////////////////////
    //Theme Functions
    /////////////////////////////////////////
    public void PlayTheme(AudioID audioID, float delay, float delayBetweenLoops, bool loop, bool longFadeIn, bool longFadeOut)
    {
        PlayTheme(audioID, delay, delayBetweenLoops, loop, longFadeIn, longFadeOut, 0);
    }

    /// <summary>
    /// While a fade runs, or the theme is already current or queued, an undelayed request is
    /// ignored. A positive delay always schedules a coroutine, which repeats these checks when it
    /// wakes.
    /// </summary>
    public void PlayTheme(AudioID audioID, float delay, float delayBetweenLoops, bool loop, bool longFadeIn, bool longFadeOut, int audioTrack)
    {
        if ((!m_isFading && m_currentTheme != audioID && m_nextTheme != audioID) || delay > 0.0f)
        {
            if (delay > 0.0f)
            {
                StartCoroutine(PlayThemeDelayed(audioID, delay, delayBetweenLoops, loop, longFadeIn, longFadeOut));
            }
            else
            {
                PlayTheme(audioID, delayBetweenLoops, loop, longFadeIn, longFadeOut);
            }
        }
    }

    /// <summary>
    /// Clears m_stopDelayed, so any start or stop during the wait cancels this request. After the
    /// delay it also waits frame by frame for a running fade to finish.
    /// </summary>
    private IEnumerator PlayThemeDelayed(AudioID audioID, float delay, float delayBetweenLoops, bool loop, bool longFadeIn, bool longFadeOut)
    {
        m_stopDelayed = false;
        yield return new WaitForSeconds(delay);
        while (m_isFading)
        {
            yield return null;
        }
        if (!m_stopDelayed && m_currentTheme != audioID && m_nextTheme != audioID)
        {
            PlayTheme(audioID, delayBetweenLoops, loop, longFadeIn, longFadeOut);
        }
    }

    /// <summary>
    /// The flags go on the idle slot, which becomes current after the fade; its fade-out flag is
    /// read at the next switch.
    /// </summary>
    private void PlayTheme(AudioID audioID, float delayBetweenLoops, bool loop, bool longFadeIn, bool longFadeOut)
    {
        m_stopDelayed = true;
        m_nextTheme = audioID;
        m_isFading = true;
        m_fadeDurations[(m_currentThemeAudioSource + 1) % 2][0] = longFadeIn;
        m_fadeDurations[(m_currentThemeAudioSource + 1) % 2][1] = longFadeOut;
        StartCoroutine(ThemeFade(loop));
    }

    private IEnumerator ThemeFade(bool loop)
    {
        // Must run before m_nextTheme is cleared, because StartTheme builds the resource path from
        // it.
        StartTheme();

        m_currentTheme = m_nextTheme;
        m_nextTheme = AudioID.None;

        int nextIndex = (m_currentThemeAudioSource + 1) % 2;
        m_audioSourcesThemes[nextIndex].loop = loop;
        float deltaFadeTimer = 0.0f;

        // This theme switches instantly, with no fade.
        if (m_currentTheme == AudioID.Ep01_Menu)
        {
            m_audioSourcesThemes[m_currentThemeAudioSource].volume = 0.0f;
            m_audioSourcesThemes[nextIndex].volume = m_audioVolumeThemes;
        }
        else
        {
            // Example: long fade out (3 s) and short fade in (0.5 s) give a 3 s loop. The new
            // theme reaches full volume after 0.5 s and stays clamped, while the old one reaches 0
            // at 3 s.
            float fadeOutDuration = m_fadeDurations[m_currentThemeAudioSource][1] ? m_fadeLongDuration : m_fadeShortDuration;
            float fadeInDuration = m_fadeDurations[nextIndex][0] ? m_fadeLongDuration : m_fadeShortDuration;
            float fadeDuration = Mathf.Max(fadeOutDuration, fadeInDuration);



            // The loop ends because the timer is clamped to exactly fadeDuration.
            while (deltaFadeTimer != fadeDuration)
            {
                deltaFadeTimer += Time.deltaTime;

                //Limit by fadeDuration
                if (deltaFadeTimer > fadeDuration)
                {
                    deltaFadeTimer = fadeDuration;
                }

                // Example: theme volume 0.4, fade out 3 s, timer 1.5 s gives 0.4 * (1 - 0.5) =
                // 0.2.
                float volumeOut = m_audioVolumeThemes * (1f - deltaFadeTimer / fadeOutDuration);

                if (volumeOut > m_audioVolumeThemes)
                {
                    volumeOut = m_audioVolumeThemes;
                }
                else if (volumeOut < 0f)
                {
                    volumeOut = 0f;
                }

                // Equals volume * timer / fadeInDuration; with 0.4 volume and a 0.5 s fade, 0.25 s
                // in gives 0.2.
                float volumeIn = m_audioVolumeThemes - (m_audioVolumeThemes * (1f - deltaFadeTimer / fadeInDuration));

                if (volumeIn > m_audioVolumeThemes)
                {
                    volumeIn = m_audioVolumeThemes;
                }
                else if (volumeIn < 0f)
                {
                    volumeIn = 0f;
                }
                m_audioSourcesThemes[m_currentThemeAudioSource].volume = volumeOut;
                m_audioSourcesThemes[nextIndex].volume = volumeIn;

                yield return null;
            }

        }
        deltaFadeTimer = m_fadeShortDuration;

        // The old source is stopped only after the fade, and the index swap makes the new source
        // the one faded out next time.
        m_audioSourcesThemes[m_currentThemeAudioSource].Stop();
        m_currentThemeAudioSource = nextIndex;
        m_isFading = false;
    }

    private void StartTheme()
    {
        // With no queued theme nothing is loaded, and the idle source keeps its previous clip.
        if (m_nextTheme == AudioID.None)
        {
            return;
        }
        int themeAudioSource = (m_currentThemeAudioSource + 1) % 2;
        // The clip name is the AudioID's enum name inside a Resources folder.
        string path = "Audio/Themes/" + m_nextTheme;
        m_audioSourcesThemes[themeAudioSource].clip = Resources.Load(path) as AudioClip;

        if (m_audioSourcesThemes[themeAudioSource].clip != null)
        {
            // Starts silent; ThemeFade raises the volume.
            m_audioSourcesThemes[themeAudioSource].volume = 0.0f;
            m_audioSourcesThemes[themeAudioSource].Play();
        }
        else
        {
            Debug.LogError("Sound " + path + " not found.");
        }
    }

    ///<summary>
    ///Fade out current theme if exist.
    ///</summary>
    public void StopTheme()
    {
        // Clearing m_currentTheme is what SmoothStopThemes checks to notice that a new theme
        // started meanwhile.
        m_currentTheme = AudioID.None;
        m_nextTheme = AudioID.None;
        m_stopDelayed = true;

        StartCoroutine(SmoothStopThemes());
    }

    private IEnumerator SmoothStopThemes()
    {
        // Starting volumes are captured so the 0.3 s fade scales from them; halfway through, value
        // is 0.5 and each source plays at half its start volume.
        float themeOneVolume = m_audioSourcesThemes[0].volume;
        float themeTwoVolume = m_audioSourcesThemes[1].volume;
        float duration = 0.3f;
        float timer = 0.0f;

        while (timer != duration)
        {
            //A theme started meanwhile fades the stopped one out itself
            if (m_currentTheme != AudioID.None)
            {
                yield break;
            }

            timer += Time.deltaTime;

            //Limit by duration
            if (timer > duration)
            {
                timer = duration;
            }

            float value = 1 - (timer / duration);

            // Sources already at 0 or not playing are left alone.
            if (m_audioSourcesThemes[0].isPlaying && m_audioSourcesThemes[0].volume > 0f)
            {
                m_audioSourcesThemes[0].volume = themeOneVolume * value;
            }
            if (m_audioSourcesThemes[1].isPlaying && m_audioSourcesThemes[1].volume > 0f)
            {
                m_audioSourcesThemes[1].volume = themeTwoVolume * value;
            }

            yield return null;
        }
        // Both sources are stopped once the fade completes.
        m_audioSourcesThemes[0].Stop();
        m_audioSourcesThemes[1].Stop();
    }

    /////////////////////////////////////////
    //Sound Functions
    /////////////////////////////////////////
    public void PlaySound(AudioID audioID)
    {
        // None returns before any resource lookup.
        if (audioID == AudioID.None)
            return;

        AudioClip clip = GetClip(audioID);

        // PlayOneShot layers clips on the shared source, so overlapping sounds all play, and
        // StopSounds cuts all of them.
        if (clip != null && m_audioSourceSounds != null)
            m_audioSourceSounds.PlayOneShot(clip);
    }

    public void StopSounds()
    {
        if (m_audioSourceSounds != null)
            m_audioSourceSounds.Stop();
    }


    //Support method to get right clip
    private AudioClip GetClip(AudioID audioID)
    {
        string path = "Audio/Sounds/" + audioID.ToString();

        // A missing clip is logged and null is returned; PlaySound checks for null.
        AudioClip clip = (AudioClip)Resources.Load(path, typeof(AudioClip));

        if (clip == null)
        {
            Debug.LogError("Sound " + path + " not found.");
        }
        return clip;
    }

    /// <summary>
    /// Set the theme volume
    /// </summary>
    /// <param name="volume">The volume between 0 - 100%</param>
    public void SetThemeVolume(int volume)
    {
        // Example: 150 becomes 1.5 and is clamped to 1; -10 becomes 0. The value is only stored,
        // so a playing theme keeps its volume until the next ThemeFade.
        float newMusicVolume = (float)volume / 100;

        //Check values
        if (newMusicVolume < 0) newMusicVolume = 0;
        else if (newMusicVolume > 1) newMusicVolume = 1;

        //Set default
        m_audioVolumeThemes = newMusicVolume;
    }

    /// <summary>
    /// Set the sound volume
    /// </summary>
    /// <param name="volume">The volume between 0 - 100%</param>
    public void SetSoundVolume(int volume)
    {
        float newSoundVolume = (float)volume / 100;

        //Check values
        if (newSoundVolume < 0) newSoundVolume = 0;
        else if (newSoundVolume > 1) newSoundVolume = 1;

        m_audioVolumeSounds = newSoundVolume;
        // Applied to the effects source immediately; looped sources pick up m_audioVolumeSounds
        // only when they are next faded.
        m_audioSourceSounds.volume = newSoundVolume;
    }

    ///////////////////////////////////
    //Loop sound functionality
    //////////////////////////////////

        /// <summary>
    /// Loops the specified sound for the specified duration in seconds.
    /// </summary>
    /// <param name="audioID">AudioID of the sound to be looped</param>
    /// <param name="duration">Duration of looping in seconds</param>
    public void LoopSound(AudioID audioID, float duration, float delay, float delayBetweenLoops)
    {
        // Checks the dictionary only. This overload plays through PlaySound on the shared source
        // and never adds an entry of its own.
        if (m_loopSoundSources.ContainsKey(audioID))
        {
            if (m_loopSoundSources[audioID].isPlaying)
            {
                return;
            }
        }

        StartCoroutine(StartSoundLoop(audioID, duration, delay, delayBetweenLoops));
    }

    private IEnumerator StartSoundLoop(AudioID audioID, float duration, float delay, float delayBetweenLoops)
    {
        yield return new WaitForSeconds(delay);
        string path = "Audio/Sounds/" + audioID.ToString();
        AudioClip soundClip = Resources.Load(path) as AudioClip;
        float tempTime = 0.0f;

        while (tempTime < duration)
        {
            // Only clip lengths count toward duration. Example: duration 5 and a 2 s clip give
            // plays at total times 2, 4 and 6, three plays in all, with delayBetweenLoops added
            // after each.
            tempTime += soundClip.length;
            PlaySound(audioID);
            yield return new WaitForSeconds(soundClip.length);

            if (delayBetweenLoops > 0.0f)
            {
                yield return new WaitForSeconds(delayBetweenLoops);
            }
        }
    }

    public void LoopSound(AudioID audioID, float duration)
    {
        // Cleared so a new loop's timed stop is not cut short by an earlier StopLoopedSounds.
        m_loopsStopped = false;
        if (m_loopSoundSources.ContainsKey(audioID))
        {
            if (m_loopSoundSources[audioID].isPlaying)
            {
                return;
            }

            // Re-enables a source that an earlier stop disabled.
            m_loopSoundSources[audioID].enabled = true;
        }
        else
        {
            // The new source is added to this GameObject and loops its clip natively.
            m_loopSoundSources.Add(audioID, gameObject.AddComponent<AudioSource>());
            m_loopSoundSources[audioID].clip = GetClip(audioID);
            m_loopSoundSources[audioID].loop = true;
        }
        
        // Fades from 0 up to the sound volume over m_fadeShortDuration.
        StartCoroutine(FadeInVolume(m_loopSoundSources[audioID]));

        AudioSource audiosource = m_loopSoundSources[audioID];

        if (audiosource != null)
        {
            // Restarts from the beginning even when the source is reused.
            audiosource.time = 0.0f;
            audiosource.Play();
            // A duration of 0 or less loops until it is stopped explicitly.
            if (duration > 0)
            {
                StartCoroutine(WaitForLoopToEnd(audioID, duration));
            }
        }
    }
	
	private IEnumerator FadeInVolume(AudioSource source) {
		float timer = 0.0f;
		
		// The clamped timer makes the equality end the loop; example: 0.25 s into a 0.5 s fade at
		// 0.7 volume gives 0.35.
		while (timer != m_fadeShortDuration) {
			timer += Time.deltaTime;
			
			//Limit by fadeDuration
			if (timer > m_fadeShortDuration) {
				timer = m_fadeShortDuration;
			}
			
			source.volume = (timer / m_fadeShortDuration) * m_audioVolumeSounds;
			yield return null;
		}
	}	

    /// <summary>
    /// Loops the specified sound for the specified duration in seconds synchronized with another sound playing
    /// </summary>
    /// <param name="audioID">AudioID of the sound to be played</param>
    /// <param name="synchronizedWith">AudioID of the sound to be synchronized with</param>
    /// <param name="duration">Duration of looping in seconds</param>
    public void LoopSound(AudioID audioID, AudioID synchronizedWith, float duration)
    {
        LoopSound(audioID, duration);

        //Synchronize to the timeline of the second audio source
        if (m_loopSoundSources.ContainsKey(synchronizedWith))
        {
            // The position is copied after LoopSound has started or found the source, so both
            // loops run in step.
            m_loopSoundSources[audioID].time = m_loopSoundSources[synchronizedWith].time;
        }
    }

    private IEnumerator WaitForLoopToEnd(AudioID audioID, float duration)
    {
        Debug.Log("Start waiting");
        float timer = 0.0f; 
        while (timer < duration)
        {
            if (m_loopsStopped)
            {
                break;
            }

            timer += Time.deltaTime;
            yield return null;
        }

        Debug.Log("Waiting finished");

        if (!m_loopsStopped)
        {
            // The timer is reused as the volume and drops by one unit per second, so a volume of
            // 0.7 takes 0.7 s to reach silence.
            timer = m_loopSoundSources[audioID].volume;
            while (timer > 0.0f)
            {
                timer -= Time.deltaTime;
                m_loopSoundSources[audioID].volume = timer;
                yield return null;
            }
            StopLoopedSound(audioID);
        }
        else
        {
            // When StopLoopedSounds ended the wait, its own fade performs the stop; the flag is
            // cleared one frame later.
            yield return null;
            m_loopsStopped = false;
        }
    }

    /// <summary>
    /// Stops sound currently looping instantly
    /// </summary>
    public void StopLoopedSound(AudioID audioID)
    {
        if (m_loopSoundSources.ContainsKey(audioID))
        {
            if (m_loopSoundSources[audioID] != null)
            {
                m_loopSoundSources[audioID].Stop();

                // Disabled rather than removed, so LoopSound can re-enable the same source.
                m_loopSoundSources[audioID].enabled = false;
            }
        }
    }

    public void StopLoopedSounds()
    {
        // Tells pending WaitForLoopToEnd coroutines to skip their own fades.
        m_loopsStopped = true;
        StartCoroutine(SmoothStopLoopedSounds());
    }

    private IEnumerator SmoothStopLoopedSounds()
    {
        float duration = 0.3f;
        float timer = 0.0f;

        while (timer != duration)
        {
            timer += Time.deltaTime;

            //Limit by duration
            if (timer > duration)
            {
                timer = duration;
            }

            float value = 1 - (timer / duration);

            foreach (AudioSource item in m_loopSoundSources.Values)
            {
                if (item.isPlaying && item.volume > 0f)
                {
                    // Scales from m_audioVolumeSounds rather than each source's current volume.
                    item.volume = value * m_audioVolumeSounds;
                }
            }

            yield return null;
        }

        // Every looped source is stopped and disabled, including ones already silent.
        foreach (AudioSource item in m_loopSoundSources.Values)
        {
            item.Stop();
            item.enabled = false;
        }
    }

    public bool IsSoundLooped(AudioID audioID)
    {
        if (m_loopSoundSources.ContainsKey(audioID))
        {
            // Returns false both for unknown IDs and for sources that were stopped or disabled.
            return m_loopSoundSources[audioID].isPlaying;
        }

        return false;
    }
}
