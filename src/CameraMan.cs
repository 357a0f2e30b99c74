/*
 * Moves the camera with device tilt. Each Update turns accelerometer x and y into a target,
 * subtracts a slowly catching-up compensation, clamps the result to the constraint box and eases
 * the camera toward it. Because of the compensation, a held tilt drifts back toward rest. Start
 * records the rest position and ranges that Update needs.
 */
using UnityEngine;

public class CameraMan : MonoBehaviour
{
	public float sensitivity = 5f;
	public float compensationSpeed = 1f;
	public Transform target;

	public Vector2 XConstraint;
	public Vector2 YConstraint;

	public float FilterCoefficient = 0.9f;

	/// <summary>
	/// When set, disabling restores the rest position from Start and an identity rotation.
	/// </summary>
	public bool ResetOnDisable;

	private float XRange;
	private float YRange;
	private Vector3 restPosition;
	private Vector3 targetPosition = new Vector3();
	private Vector3 compensation = new Vector3();
	private Matrix4x4 originalProjection;


	void OnDisable()
	{
		// reset camera position
		if ( ResetOnDisable )
		{
			transform.position = restPosition;
			transform.rotation = Quaternion.identity;
		}
	}

	private void Start()
	{
		// The ranges assume each constraint's x is its lower bound and y its upper bound.
		XRange = XConstraint.y - XConstraint.x;
		YRange = YConstraint.y - YConstraint.x;

		compensation = Vector3.zero;

		targetPosition = restPosition = transform.position;
		originalProjection = camera.projectionMatrix;

		// Transparent objects are sorted by distance along the view direction, not from the camera
		// position.
		camera.transparencySortMode = TransparencySortMode.Orthographic;

	}

	void Update()
	{

		// Y is negated. Example: acceleration.x 0.2, XConstraint (-2,2) so XRange 4, sensitivity 5
		// gives x 4, which is later clamped to 2.
		targetPosition = new Vector3( Input.acceleration.x * XRange * sensitivity, -Input.acceleration.y * YRange * sensitivity, transform.position.z );
		// Compensation moves toward the offset from rest by deltaTime*compensationSpeed of the gap
		// each frame, so a steady tilt is gradually cancelled.
		compensation = Vector3.Lerp( compensation, targetPosition - restPosition, Time.deltaTime * compensationSpeed );
		targetPosition -= compensation;

		// look at target without rotating camera on z axis
		if ( target )
		{
			this.camera.transform.LookAt( target );
		}

		// bind to absolute coordinates
		if ( targetPosition.x < XConstraint.x )
		{
			targetPosition = new Vector3( XConstraint.x, targetPosition.y, targetPosition.z );
		}

		if ( targetPosition.x > XConstraint.y )
		{
			targetPosition = new Vector3( XConstraint.y, targetPosition.y, targetPosition.z );
		}

		if ( targetPosition.y < YConstraint.x )
		{
			targetPosition = new Vector3( targetPosition.x, YConstraint.x, targetPosition.z );
		}

		if ( targetPosition.y > YConstraint.y )
		{
			targetPosition = new Vector3( targetPosition.x, YConstraint.y, targetPosition.z );
		}

		// This equals position + FilterCoefficient*2*deltaTime*(target - position). At 0.9 and 60
		// fps, each frame closes about 3% of the gap.
		transform.position = transform.position * ( 1f - FilterCoefficient ) +
			Vector3.Lerp( transform.position, targetPosition, Time.deltaTime * 2f ) * FilterCoefficient;
	}
}
