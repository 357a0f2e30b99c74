using UnityEngine;

/// <summary>
/// Attach this script to any camera and it will make it subscribe to the viewport of the specified target.
/// </summary>

[RequireComponent(typeof(Camera))]
[ExecuteInEditMode]
[AddComponentMenu("NGUI/UI/Viewport Camera")]
public class UIViewportNGUI2 : MonoBehaviour
{
	/// <summary>
	/// Camera that will be used as the basis for the viewport.
	/// </summary>

	public Camera sourceCamera;

	/// <summary>
	/// Transform to which the scaling will be applied.
	/// </summary>

	public Transform topLeft, bottomRight;

	/// <summary>
	/// Normal camera's orthographic size.
	/// </summary>

	public float fullSize = 1f;

	Camera mCam;

	void Start ()
	{
		mCam = camera;
		if (sourceCamera == null) sourceCamera = Camera.main;
	}

	void LateUpdate ()
	{
		if (topLeft != null && bottomRight != null)
		{
			Vector3 tl = sourceCamera.WorldToScreenPoint(topLeft.position);
			Vector3 br = sourceCamera.WorldToScreenPoint(bottomRight.position);

			Rect rect = new Rect(
				tl.x / Screen.width, br.y / Screen.height,
				(br.x - tl.x) / Screen.width, (tl.y - br.y) / Screen.height);

			float orthoSize = fullSize * rect.height;

			if (rect != mCam.rect) mCam.rect = rect;
			if (mCam.orthographicSize != orthoSize) mCam.orthographicSize = orthoSize;
		}
	}
}
