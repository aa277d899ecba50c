using UnityEngine;

public static class Vector3Extensions {

	/// <summary>
	/// The vector less its part along the plane's normal.
	/// </summary>
	public static Vector3 ProjectOntoPlane (this Vector3 vector, Vector3 planeNormal) {
		Vector3 normal = planeNormal.normalized;
		return vector - normal * Vector3.Dot(vector, normal);
	}
}
