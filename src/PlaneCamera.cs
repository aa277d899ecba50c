/*
 * Holds public distance, height and height ratio settings for a camera component, editable in the
 * Inspector.
 */
using UnityEngine;

public class PlaneCamera : MonoBehaviour {
	
	public float distance = 17.0f;
	public float height = 8.0f;
	public float heightRatio = 0.5f;
}
