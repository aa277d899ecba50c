using UnityEngine;

/// <summary>
/// Holds camera framing values only; no behaviour in this class.
/// </summary>
public class BoatCamera : MonoBehaviour {

	public float distance = 17.0f;             // Default Distance
	public float height = 8.0f;                // Default Height 
	public float heightRatio = 0.5f;           // Default Ratio 
	public float topCameraOffset = 30.0f;      // Shring Limite

}
