using UnityEngine;

/// <summary>
/// Marks an element that plays a sound when it is shown: once, or looped until the element is
/// left or disabled.
/// </summary>
public class SoundIndicator : MonoBehaviour
{
	//_________________________________________________ serializables

	[SerializeField]
	private AudioID m_soundID = AudioID.None;

	[SerializeField]
	private bool m_looped = false;

	//_________________________________________________ properties

	public AudioID SoundID
	{
		get { return m_soundID; }
	}

	public bool Looped
	{
		get { return m_looped; }
	}

	//_________________________________________________ methods

	/// <summary>
	/// Plays the sound (once, or looped until stopped), or stops its loop
	/// </summary>
	public void StartSound(bool play)
	{
		if (m_soundID == AudioID.None)
		{
			return;
		}
		if (!play)
		{
			StopLoop();
		}
		else if (m_looped)
		{
			DIContainer.AudioManager.LoopSound(m_soundID, 0f);
		}
		else
		{
			DIContainer.AudioManager.PlaySound(m_soundID, "SoundIndicator");
		}
	}

	/// <summary>
	/// Stops the loop; also called by ChapterManager when the element is left
	/// </summary>
	public void OnDisable()
	{
		if (m_looped)
		{
			StopLoop();
		}
	}

	private void StopLoop()
	{
		if (m_soundID != AudioID.None)
		{
			DIContainer.AudioManager.StopLoopedSound(m_soundID);
		}
	}
}
