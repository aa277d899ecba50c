using UnityEngine;

public class UpDownBehaviour : MonoBehaviour {

	public float speed = 100; // Mooving speed
	public float height = 1; // Height
	
	private float angle = 0; 
	private float posY;
	
	// Use this for initialization
	void Start () {
		posY = transform.position.y;
		// Random start phase so copies do not move in step.
		angle = UnityEngine.Random.Range(0, 360);
	}
	
	// Update is called once per frame
	void LateUpdate () {
		angle += speed * Time.deltaTime;
		
		if (angle > 360f)
		{
			angle -= 360f;
		}
		// Angle is in degrees; speed 100 gives one full cycle in 3.6 seconds.
		float newY = posY + height * Mathf.Sin(angle * Mathf.PI / 180f);
		transform.position = new Vector3(transform.position.x,newY,transform.position.z);
	}
}
