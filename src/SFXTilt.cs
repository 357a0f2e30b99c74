/*
 * Ties a looping clip's volume to this object's x position within the XConstraint range of
 * CameraMan. Awake adds the AudioSource and caches the range width. Each Update maps x linearly
 * onto MinVolume to MaxVolume, reversed for eHorizontalInv.
 */
using UnityEngine;

[RequireComponent(typeof(CameraMan))]
public class SFXTilt : MonoBehaviour {
	public AudioClip SoundFile;
	public bool PlayOnWake;
	public float MaxVolume;
	public float MinVolume;

	public enum TiltDirection
	{
		eHorizontal, eHorizontalInv
	};
	public TiltDirection Direction;

	#region private
	private float XRange;
	
	private CameraMan cam;
	#endregion
	
	#region implementation

	void Awake ()
	{
		cam = GetComponent<CameraMan>();
		gameObject.AddComponent<AudioSource>();
		audio.clip = SoundFile;
		audio.loop = true;
		
		if(PlayOnWake)
		{
			audio.Play();
		}

		// The width is computed once, so later changes to XConstraint are not reflected here.
		XRange = cam.XConstraint.y-cam.XConstraint.x;
	}
	
	private void Update()
	{
		float XPos = transform.position.x;
		float volume = 1.0f;

		if(Direction == TiltDirection.eHorizontal)
		{
			// Mathf.Lerp clamps lerp to 0..1, so the volume stays between the two limits. For
			// example, with constraint (-5,5), x 0, MinVolume 0.2 and MaxVolume 1, lerp is 0.5 and
			// the volume is 0.6.
			float lerp = ((XPos - cam.XConstraint.x)/XRange);
			volume = Mathf.Lerp(MinVolume, MaxVolume, lerp);
		}
		else if(Direction == TiltDirection.eHorizontalInv)
		{
			float lerp = ((XPos - cam.XConstraint.x)/XRange);
			volume = Mathf.Lerp(MaxVolume, MinVolume, lerp);
		}

		audio.volume = volume;
	}

	public void PlayTiltSFX()
	{
		audio.Play();
	}
	
	public void StopTiltSFX()
	{
		audio.Stop();
	}


	#endregion
}
