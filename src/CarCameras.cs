using UnityEngine;

/// <summary>
/// Holds the car's camera framing values only; VehicleManager hands them to the player camera.
/// </summary>
public class CarCameras : MonoBehaviour {

	public float viewDistance = 10.0f;
	public float viewHeight = 4.0f;
	public float targetHeightRatio = 0.5f;
	public float topCameraOffset = 30.0f;
}
