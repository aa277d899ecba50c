using UnityEngine;

/// <summary>
/// Ends its object (an explosion) a few seconds after it starts.
/// </summary>
public class ParticleDestroyer : MonoBehaviour {

	public float lifetime = 5.0f;

	void Start () {
		Destroy(gameObject, lifetime);
	}
}
