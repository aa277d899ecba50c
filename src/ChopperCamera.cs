using UnityEngine;

/// <summary>
/// Holds the chopper's camera framing values only; VehicleManager hands them to the player camera.
/// </summary>
public class ChopperCamera : MonoBehaviour {

	public float distance = 17.0f;
	public float height = 8.0f;
	public float heightRatio = 0.5f;
	public float topCameraOffset = 30.0f;
}
