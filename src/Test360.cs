/*
 * Steers a camera from the device accelerometer. Tilt along x spins Pivot around the world up
 * axis, tilt along y sets a target height inside YConstraint, and the object keeps looking at
 * Pivot.
 */
using UnityEngine;

public class Test360 : MonoBehaviour {

	public float sensitivity = 5;
	public float sensitivityY = 5;
	public float compensationSpeed = 1;

	public float FilterCoefficient = 0.9f;
	
	public GameObject Pivot;
	
	private float restY;
	
	public float angularSpeed;
	public Vector2 YConstraint;
	
	private float targetY;
	
	private float compensation;
	
	private float YRange;

	void Start () {
		YRange = YConstraint.y - YConstraint.x;
		compensation = 0;
		targetY = restY = transform.position.y;
	}
	
	void Update ()
	{
		angularSpeed = Input.acceleration.x * sensitivity;
		targetY = -Input.acceleration.y * YRange * sensitivityY;
		
		Pivot.transform.Rotate(Vector3.up, -angularSpeed * Time.deltaTime);
		
		// compensation slowly follows the target's offset from the rest height and is subtracted,
		// so a held tilt lets the target drift back toward restY.
		compensation = Mathf.Lerp(compensation, targetY - restY, Time.deltaTime * compensationSpeed);
		
		targetY -= compensation;
		
		if(targetY < YConstraint.x) {
			targetY = YConstraint.x;
		}
		if(targetY > YConstraint.y) {
			targetY = YConstraint.y;
		}
		
		
		// With FilterCoefficient 0.9, the new y is 0.1 of the old y plus 0.9 of a step of
		// 2·deltaTime toward targetY.
		transform.position = new Vector3(transform.position.x, 
										transform.position.y * (1 - FilterCoefficient) + 
										Mathf.Lerp(transform.position.y,targetY, Time.deltaTime * 2) * FilterCoefficient , 
										transform.position.z);
		
		transform.LookAt(Pivot.transform);
	}
}
