// Stand-in for the car physics package that CarMain drives: each fixed step it moves the car's Rigidbody from the inputs, as a plain car.
using UnityEngine;

public class CarControl : MonoBehaviour {

	public float steerInput;		// -1..1
	public float motorInput;		// 0..1
	public float brakeInput;		// 0..1
	public float handbrakeInput;	// 0..1
	public int gearInput;			// 1 forward, -1 reverse, 0 neutral

	public float motorAcceleration = 6f;	// m/s^2 at full throttle
	public float maxSpeed = 20f;			// m/s
	public float brakeDeceleration = 12f;	// m/s^2 at full brake
	public float rollingDeceleration = 0.5f;// m/s^2 with no brake
	public float turnRate = 0.2f;			// yaw in rad/s per m/s of forward speed at full lock

	void FixedUpdate () {
		Vector3 forward = transform.forward;
		Vector3 velocity = rigidbody.velocity;
		float forwardSpeed = Vector3.Dot(velocity, forward);

		// The tyres hold the car on its heading: no sideways slide.
		velocity -= transform.right * Vector3.Dot(velocity, transform.right);

		// Brake, handbrake and rolling slow it toward a stop, never past it.
		float slowing = (Mathf.Clamp01(brakeInput + handbrakeInput) * brakeDeceleration + rollingDeceleration) * Time.fixedDeltaTime;
		float slowed = Mathf.Sign(forwardSpeed) * Mathf.Max(Mathf.Abs(forwardSpeed) - slowing, 0);
		rigidbody.velocity = velocity + forward * (slowed - forwardSpeed);

		// The motor pushes along the car's forward in the gear's direction, up to the top speed.
		if (Mathf.Abs(slowed) < maxSpeed)
			rigidbody.AddForce(forward * (gearInput * motorInput * motorAcceleration * rigidbody.mass));

		// Steering turns it in proportion to its speed, so it turns back when reversing.
		Vector3 spin = rigidbody.angularVelocity;
		spin.y = steerInput * slowed * turnRate;
		rigidbody.angularVelocity = spin;
	}
}
