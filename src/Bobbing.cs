using UnityEngine;

/// <summary>
/// Bobs around the starting height; horizontal position is left free.
/// </summary>
public class Bobbing : MonoBehaviour {
	public float bob = 0.1f;			// Default bob height
	public float bobFrequency = 0.2f;	// Default frequency of bob
	
	private float elapsed;				// How long bobbing is running
	private float seaLevel = 0;			// Actual sealevel
	private Vector3 position;			// Boat position
	
	// Use this for initialization
	void Start () {
		seaLevel = transform.position.y;
	}
	
	// Update is called once per frame
	void Update () {
		// Small random extra time keeps several bobbing objects from staying in phase.
		elapsed += Time.deltaTime + UnityEngine.Random.Range(0f, 0.009f);
		position = transform.position;
		position.y = seaLevel + bob *  Mathf.Sin(elapsed * bobFrequency * 2.0f * Mathf.PI);
		transform.position = position;
	}
}
