/*
 * Plays a clip once, on the first frame this object's x comes within Threshold of TriggerPosX; the
 * triggered flag stops it firing again. For example, TriggerPosX 3 with Threshold 0.5 fires
 * anywhere strictly between 2.5 and 3.5.
 */
using UnityEngine;

[RequireComponent(typeof(CameraMan))]
public class SFXTiltTrigger : MonoBehaviour {
	public float TriggerPosX;
	public float Threshold;
	public AudioClip SoundFile;
	
	private bool triggered = false;
	
	void Start () {
		gameObject.AddComponent<AudioSource>();
		audio.clip = SoundFile;
	}
	
	void Update () {
		if(triggered == false)
		{
			if(Mathf.Abs(transform.position.x - TriggerPosX) < Threshold)
			{
				audio.Play();
				triggered = true;
			}
		}
	}
}
