/*
 * Only stores a range limit and a map-center offset; it runs no logic itself.
 */
using UnityEngine;

public class MaxRangeBlocker : MonoBehaviour {
	
	public float maxRange = 1000;
	public Vector3 mapCenterOffset = Vector3.zero;
}
