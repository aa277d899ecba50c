/*
 * Turns the object about its local y axis every frame.
 */
using UnityEngine;

public class RotateBoatsMenu : MonoBehaviour {
	
	Transform _transform;
	
	public float rotationSpeed = 90;

	void Awake()
	{
		_transform = transform;
	}
	void Update () {
		// Multiplying onto the current rotation makes the turn accumulate frame by frame.
		_transform.localRotation *= 
			Quaternion.Euler(0, rotationSpeed * RealTime.deltaTime, 0);
	}
}
