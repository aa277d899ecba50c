/*
 * Flies the player's plane through a Rigidbody, with input shared through the TouchSteering
 * singleton. Update eases the throttle toward a target taken from TouchSteering, burns a timed
 * fuel supply, drives the propellers, engine sound and particles, and places a virtual heading
 * point ahead of the plane. FixedUpdate then pushes the body forward by throttle plus a dive bonus
 * and cancels part of gravity in proportion to throttle. It either applies keyboard torques or
 * slerps the rotation toward that heading point. A crash explodes the plane and asks GameManager
 * for a continue, and ResumeFromContinue refuels and respawns the plane behind the previous
 * checkpoint.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PlaneControl : BaseVehicle {

	public enum SteeringTypes{keyboard, mouse, touch};
	public SteeringTypes steeringType;

	/// <summary>
	/// Seconds of fuel left. It counts down from fuelTime, and Update derives fuel from it every
	/// frame.
	/// </summary>
	private float currentFuelTime;
	

	public float acceleration = 1.0f;
	[Range(0, 1)]
	public float fuel = 1.0f;
	public float fuelTime = 60f;
	public float rotationSpeed = 7f;
	public float maxThrotle = 30f;
	public float startThrotle;
	public float minThrotle = 0f;
	public float maxRotation = 90f;
	public float horizontalRotForce = 3f;
	public float verticalRotForce = 3f;
	public float zRotMultiplier = 7f;
	public float respawnOffset = 50f;
	/// <summary>
	/// Downward push applied falseGravityPosOffset ahead of the body when the plane is airborne and
	/// slow, which tips the nose down. While steering, only a fifth of this power is used.
	/// </summary>
	public float falseGravityPower = 10f;
	public float falseGravityPosOffset = 10f;


	public GameObject explosionPrefab;
	public ParticleSystem[] engineParticles;
	public enum PropellerAxis {xAxis, yAxis, zAxis};
	public PropellerAxis propellerAxis = PropellerAxis.zAxis;
	/// <summary>
	/// Steering offset in the plane's yaw-only frame. The x part eases toward the touch input and
	/// the y part follows it directly.
	/// </summary>
	private Vector3 headingPointOffset;
	/// <summary>
	/// World point that MouseMovement turns the plane toward.
	/// </summary>
	private Vector3 virtualHeadingPoint;
	public float throtle = 0;
	private Quaternion rotation;
	public bool trails;
	private bool landed;
	private bool dead;
	private float rpmPitch;
	public GameObject destroyedPrefab;
	private bool fuelRunOut;

	public Transform[] propellers;

	//plane on Landing;
	public bool grounded;
	public WheelCollider wheelF;
	public WheelCollider wheelR;
	private bool haveWheels;
	private MaxRangeBlocker maxRangeBlocker;

    private bool win;

	public Transform centerOfMass;
	private Vector3 airDrag = Vector3.zero;
	private Vector3 forwardOffset;

	private float desiredThrotle;
	private float forwardAngle;
	/// <summary>
	/// Extra forward force built up while the nose points below the horizon, and decayed while it
	/// does not.
	/// </summary>
	public float fallingSpeed;

	private Vector3 refDamp;
	private float landingStartSpeed;

	private void Awake(){
		engineSound.mute = SingletonBehaviour<GameManager>.instance.settings.muteFX;	
		engineSound.volume = 0;
		if(wheelF != null && wheelR != null){
			haveWheels = true;	
		}

		maxRangeBlocker = SingletonBehaviour<GameManager>.instance.GetComponent<MaxRangeBlocker>();
		if(centerOfMass != null){
			rigidbody.centerOfMass = centerOfMass.localPosition;
		}
	}

	// Use this for initialization
	void Start () {
		// Overrides whatever steering type was set in the inspector, so the keyboard branches only
		// run if something changes this later.
		steeringType = SteeringTypes.touch;

		startThrotle = Mathf.Clamp(startThrotle, minThrotle, maxThrotle);

		throtle = startThrotle;
		engineSound.mute = SingletonBehaviour<GameManager>.instance.settings.muteFX;	
		engineSound.loop = true;
		engineSound.Play();

		SetStartThrotle(throtle);
		currentFuelTime = fuelTime;
		// FixedUpdate may steer before the first Update sets the heading point: straight ahead.
		virtualHeadingPoint = transform.position + transform.forward * 30;
	}

	/// <summary>
	/// Clamps the value, stores it as both the start throttle and the live throttle, then has
	/// TouchSteering move its motor control to match the plane.
	/// </summary>
	public void SetStartThrotle(float startThrotle){
		startThrotle = Mathf.Clamp(startThrotle, minThrotle, maxThrotle);
		this.startThrotle = startThrotle;
		throtle = startThrotle;
		SingletonBehaviour<TouchSteering>.instance.SetMotorPositionToPlane();
	}
	
	// Update is called once per frame
	void Update () {
		if(dead){ return;	}
		if(SingletonBehaviour<GameManager>.instance.gameEnded){ SingletonBehaviour<GUIController>.instance.progressBar.SetActive(false);}
		else{
			// Mathf.Lerp clamps its factor, so fuel stays in 0..1. For example, fuelTime 60 with
			// 15 seconds left gives 0.25.
			fuel = Mathf.Lerp(0f, 1f, currentFuelTime/fuelTime);
			 currentFuelTime -= Time.deltaTime;
			 currentFuelTime = Mathf.Clamp(currentFuelTime, 0, float.PositiveInfinity);
			
			// The fuelRunOut latch makes this run only once per tank. Inside a collider-type
			// parking area nothing is shown; otherwise the continue prompt opens.
			if(fuel <= 0f && !fuelRunOut){
				fuelRunOut = true;
				if(SingletonBehaviour<ParkingArea>.instance.parkingAreaType == ParkingArea.ParkingAreaTypes.collider && SingletonBehaviour<ParkingArea>.instance.playerInParkingArea)
				{

				}else{
					SingletonBehaviour<GameManager>.instance.ShowContinue(true);
				}
			}
			// Beyond maxRange from the map centre, fuel drains an extra 0.07 of the tank per
			// second. currentFuelTime is cut by the same share of fuelTime so the next frame's
			// ratio keeps the loss; with fuelTime 60 that is 4.2 extra seconds per second.
			if(maxRangeBlocker != null  && Vector3.Distance(transform.position, maxRangeBlocker.mapCenterOffset) > maxRangeBlocker.maxRange){
				fuel = Mathf.Clamp01(fuel - Time.deltaTime * 0.07f);
				currentFuelTime -= Time.deltaTime * 0.07f * fuelTime;
			}
			if(fuel < 0.2f){
				SingletonBehaviour<GUIController>.instance.progressBar.SetActive(true);
			}
			else
			{
				SingletonBehaviour<GUIController>.instance.progressBar.SetActive(false);
			}
		}

		// This is the angle of the nose below the horizon: 0 when level and positive in a dive.
		// For a nose 30° down, 120 − 90 = 30, giving a fallingSpeed target of 15, capped at 20% of
		// maxThrotle (6 when the max is 30).
		forwardAngle = Vector3.Angle(Vector3.up, transform.forward) - 90f;
		if(forwardAngle > 0)
			fallingSpeed = Mathf.Lerp(fallingSpeed, Mathf.Clamp(forwardAngle / 2f, 0, maxThrotle * 0.2f), Time.deltaTime);
		else
			fallingSpeed = Mathf.Lerp(fallingSpeed, 0, Time.deltaTime * 2f);

		// Maps motorValue onto the throttle band around its midpoint: desired = (mid − min) ×
		// motorValue + mid. With min 0 and max 30, a value of −1 gives 0, 0 gives 15 and 1 gives
		// 30.
		desiredThrotle = ((minThrotle + maxThrotle) / 2f - minThrotle) * SingletonBehaviour<TouchSteering>.instance.motorValue + (minThrotle + maxThrotle) / 2f;
		// The repeated expression 2·mid − min equals maxThrotle. So an airborne wheeled plane
		// below 35% of max gets its target raised to at least 40% of max; with max 30, a throttle
		// under 10.5 lifts the target to 12.
		if(haveWheels &&  !grounded && throtle < ((minThrotle + maxThrotle) / 2f - minThrotle + (minThrotle + maxThrotle) / 2f) * 0.35f){
			desiredThrotle = Mathf.Clamp(desiredThrotle, ((minThrotle + maxThrotle) / 2f - minThrotle + (minThrotle + maxThrotle) / 2f) * 0.4f, float.PositiveInfinity);
		}

		// Eases at 0.5 per second, multiplied by acceleration only when the throttle is rising.
		throtle = Mathf.Lerp(throtle, desiredThrotle, Time.deltaTime * 0.5f * (throtle < desiredThrotle ? acceleration : 1));

		// Applied after easing on every frame, so the throttle stays at zero until
		// ResumeFromContinue clears fuelRunOut.
		if(fuelRunOut){
			throtle = 0;
		}
		if(fuelRunOut && !SingletonBehaviour<ParkingArea>.instance.playerInParkingArea && !SingletonBehaviour<GameManager>.instance.gameEnded){
			SingletonBehaviour<GameManager>.instance.ShowContinue(true);
		}

		// Each frame, every propeller turns a fixed 30 degrees plus a throttle term around the
		// chosen local axis.
		if(propellers.Length > 0) foreach(Transform p in propellers){
			switch(propellerAxis){
			case PropellerAxis.xAxis:
				p.localRotation *= Quaternion.Euler(30 + throtle * Time.deltaTime * 2f, 0 , 0);
				break;
			case PropellerAxis.yAxis:
				p.localRotation *= Quaternion.Euler(0, 30 + throtle * Time.deltaTime * 2f, 0);
				break;
			case PropellerAxis.zAxis:
				p.localRotation *= Quaternion.Euler(0,0, 30 + throtle * Time.deltaTime * 2f);
				break;
			}
		}
		if(landed){
			engineSound.volume = Mathf.Lerp(engineSound.volume, 0.3f, Time.deltaTime);
			engineSound.pitch = Mathf.Lerp(engineSound.pitch, 0.3f, Time.deltaTime);
		}else{
			// Volume and pitch follow the normalized throttle. At minThrotle the volume is 0.1 and
			// the pitch eases toward 0.3; at maxThrotle the pitch eases toward 1.0.
			engineSound.volume = 0.1f + (throtle - minThrotle) / (maxThrotle - minThrotle);
			rpmPitch = Mathf.Lerp(rpmPitch, (throtle - minThrotle) / (maxThrotle - minThrotle), Time.deltaTime * 0.4f);
			engineSound.pitch = 0.3f + 0.7f * rpmPitch;
		}
		foreach(var pac in engineParticles){
			pac.emissionRate = (throtle) * 0.8f;
		}
		// Keyboard axes are read here but applied in FixedUpdate through horizontal and vertical.
		if(steeringType == SteeringTypes.keyboard){
			KeyboardInput();	
		}

		if(!landed){
			// Removing the vertical part keeps the heading offset turned only by yaw, not by pitch
			// or roll.
			Vector3 forward = transform.forward;
			forward.y = 0;

			headingPointOffset.x = Mathf.Lerp(headingPointOffset.x, SingletonBehaviour<TouchSteering>.instance.headingPointOffset.x * horizontalRotForce , Time.deltaTime * 2f);
			headingPointOffset.y =  SingletonBehaviour<TouchSteering>.instance.headingPointOffset.y * verticalRotForce;

			// The wheels steer at ten times the touch x. With both wheels down the offset is
			// cleared so the plane does not turn on the ground, and with one wheel down it fades
			// out.
			if(haveWheels){
				wheelR.steerAngle = wheelF.steerAngle = SingletonBehaviour<TouchSteering>.instance.headingPointOffset.x * 10f;

				if(wheelR.isGrounded && wheelF.isGrounded){
					headingPointOffset = Vector3.zero;
				}else if(wheelR.isGrounded || wheelF.isGrounded){
					headingPointOffset = Vector3.Slerp(headingPointOffset, Vector3.zero, Time.deltaTime * 2f);
				}
			}

			virtualHeadingPoint = transform.position + Quaternion.LookRotation(forward.normalized, Vector3.up) * headingPointOffset;
			// Keeps the heading point 30 units ahead. It follows the full nose direction while
			// steering or grounded; otherwise it eases toward the flat forward direction, which
			// lets the nose drift back to level.
			if(grounded && !SingletonBehaviour<TouchSteering>.instance.steering)
				forwardOffset = transform.forward * 30;
			else if(SingletonBehaviour<TouchSteering>.instance.steering)
				forwardOffset = transform.forward * 30;
			else
				forwardOffset = Vector3.Slerp(forwardOffset, new Vector3(transform.forward.x, 0, transform.forward.z) * 30f , Time.deltaTime * 1.4f);

			virtualHeadingPoint += forwardOffset;
		}



	}

	void FixedUpdate(){
		if(dead){ return;	}

		// Higher drag inside the parking area helps the plane slow toward MostlyStopped.
		if(SingletonBehaviour<ParkingArea>.instance.playerInParkingArea){
			rigidbody.drag = 1;
		}else{
			rigidbody.drag = 0.6f;
		}

		// grounded is only updated for wheeled planes; other planes keep their inspector value.
		if(haveWheels){
			if(wheelF.isGrounded || wheelR.isGrounded){
				grounded = true;
			}
			else{
				grounded = false;
			}
		}



		// MostlyStopped reads this speed.
		speed = rigidbody.velocity.magnitude;


		rigidbody.AddRelativeForce(Vector3.forward * (throtle + fallingSpeed));
			
		switch(steeringType){
		case SteeringTypes.keyboard:
			KeyboardMovement();
			break;
		case SteeringTypes.touch:
		case SteeringTypes.mouse:
			MouseMovement();
			break;
		}

		// Cancels gravity in proportion to throttle, reaching full cancellation at two thirds of
		// max. With max 30, throttle 20 cancels all of it and throttle 10 cancels half.
		rigidbody.AddForce(-Physics.gravity * Mathf.Clamp01(throtle * 1.5f/ maxThrotle));

		// Below about 59% of max (1/1.7) while airborne, the nose-down push scales with the
		// shortfall. With max 30 and throttle 9, 9 × 1.7 / 30 = 0.51, so the factor is 0.49.
		if(!grounded && Mathf.Clamp01(throtle * 1.7f/ maxThrotle) < 1){
			rigidbody.AddForceAtPosition(-Vector3.up * (1- Mathf.Clamp01(throtle * 1.7f/ maxThrotle)) * (SingletonBehaviour<TouchSteering>.instance.steering ?  falseGravityPower * 0.2f : falseGravityPower), rigidbody.position + transform.forward * falseGravityPosOffset);
		}
	}

	private void KeyboardInput()
	{
		horizontal = -Input.GetAxis("Horizontal") * horizontalRotForce;
		vertical = Input.GetAxis("Vertical") * verticalRotForce;
	}


	float horizontal;
	float vertical;
	/// <summary>
	/// Input on an axis rolls (horizontal) or pitches (vertical) the plane by torque. With no input
	/// on an axis, one component of the rotation quaternion is replaced by the same component of a
	/// step toward a target orientation.
	/// </summary>
	private void KeyboardMovement()
	{
		if(horizontal != 0){
			rigidbody.AddRelativeTorque(Vector3.forward * horizontal * Time.fixedDeltaTime * rotationSpeed);
		}else{
			rotation = rigidbody.rotation;
			rotation.z = Quaternion.RotateTowards(rigidbody.rotation, Quaternion.Euler(transform.up.ProjectOntoPlane(Vector3.up)), Time.fixedDeltaTime * 33).z;
			rigidbody.MoveRotation(rotation);
		}

		if(vertical != 0){
			rigidbody.AddRelativeTorque(Vector3.right * vertical * Time.fixedDeltaTime * rotationSpeed);
		}else{
			rotation = rigidbody.rotation;
			rotation.x = Quaternion.RotateTowards(rigidbody.rotation, Quaternion.Euler(transform.forward.ProjectOntoPlane(Vector3.forward)), Time.fixedDeltaTime * 33).x;
			rigidbody.MoveRotation(rotation);
		}

	}

	/// <summary>
	/// Slerps toward looking at the heading point, rolled by −offset.x × zRotMultiplier so that
	/// turns also bank.
	/// </summary>
	private void MouseMovement()
	{
		rigidbody.MoveRotation(Quaternion.Slerp(rigidbody.rotation, 
		                                        Quaternion.LookRotation(virtualHeadingPoint - rigidbody.position, Vector3.up) * Quaternion.Euler(0, 0, -headingPointOffset.x * zRotMultiplier),
		                                        Time.deltaTime * rotationSpeed));
	}

	void OnCollisionEnter(Collision collision){
		// Only a hit on the obstacle layer, or any hit while tilted more than 27° from upright,
		// destroys the plane, so an upright touchdown survives.
		if(collision.gameObject.layer == TagManager.obstacleLayer || Vector3.Angle(Vector3.up, transform.up) > 27f){
			// Disabling the component stops Update and FixedUpdate from steering the wreck.
			enabled = false;
			rigidbody.AddExplosionForce(100, transform.position - Vector3.down, 15f);
			if(explosionPrefab != null){
				GameObject ex = Instantiate(explosionPrefab, transform.position, Quaternion.identity) as GameObject;
				ex.AddComponent<ParticleDestroyer>();
				if(ex.GetComponent<AudioSource>() != null){
					ex.GetComponent<AudioSource>().mute = SingletonBehaviour<GameManager>.instance.settings.muteFX;	
					ex.GetComponent<AudioSource>().Play();
				}
			}

			Explode();

			// ShowContinue(false) is called here and again 1.5 seconds later through
			// DelayedContinue.
			SingletonBehaviour<GameManager>.instance.ShowContinue(false);

		}

	}

	void OnTriggerStay(Collider other){
		// The flag is set only for collider-type areas, but OnTriggerExit clears it for any type.
		if(other.tag == TagManager.parkingArea && SingletonBehaviour<ParkingArea>.instance.parkingAreaType == ParkingArea.ParkingAreaTypes.collider){
			SingletonBehaviour<ParkingArea>.instance.playerInParkingArea = true;
		}
	}
	void OnTriggerExit(Collider other){
		if(other.tag == TagManager.parkingArea){
			SingletonBehaviour<ParkingArea>.instance.playerInParkingArea = false;
		}
	}

    void OnTriggerEnter(Collider other) {
        if (other.tag == TagManager.checkpoint) {
            // The checkpoint is hidden only when ParkingArea accepts it.
            if (SingletonBehaviour<ParkingArea>.instance.TryToCheckPoint(other.transform))
                other.gameObject.SetActive(false);
        } else if (other.tag == TagManager.parkingArea && SingletonBehaviour<ParkingArea>.instance.parkingAreaType == ParkingArea.ParkingAreaTypes.passThrough &&
            SingletonBehaviour<ParkingArea>.instance.canPark) {
            // Flying through a pass-through parking area while canPark is true wins the game at
            // once.
            SingletonBehaviour<GameManager>.instance.GameOver(true);
            SingletonBehaviour<VehicleManager>.instance.playerCamera.SwitchToGameOverCamera(CamSmoothFollow.GameOverCameraTypes.passThrough);
        }
    }

    void DelayedWin() {
        SingletonBehaviour<GameManager>.instance.GameOver(true);
    }

    /// <summary>
    /// Sets every trail's time to −1 for one frame, which clears the line that would otherwise join
    /// the crash site to the respawn point. It then restores the saved times in the same order.
    /// </summary>
    IEnumerator ResetTrails(){
		var tempTimes = new List<float>();
		var allTrails = GetComponentsInChildren<TrailRenderer>();
		foreach(var t in allTrails){
			tempTimes.Add(t.time);
			t.time = -1;
		}

		yield return new WaitForEndOfFrame();
		int i = 0;
		foreach(var t in allTrails){
			t.time = tempTimes[i++];
		}
	}

	/// <summary>
	/// Reactivates and refuels the plane, steps back one checkpoint, and places the plane
	/// respawnOffset units behind that checkpoint facing its forward. Velocities are zeroed, the
	/// heading point is set 30 units ahead, the throttle is set to max, and leftover debris is
	/// removed.
	/// </summary>
	public override void ResumeFromContinue(){
		gameObject.SetActive(true);
		enabled = true;

		fuelRunOut = false;
		fuel = 1;
		currentFuelTime = fuelTime;
		if(trails){
			StartCoroutine(ResetTrails());
		}
		SingletonBehaviour<TouchSteering>.instance.headingPointOffset = Vector3.zero;
		rigidbody.velocity = Vector3.zero;
		rigidbody.angularVelocity = Vector3.zero;
		SingletonBehaviour<ParkingArea>.instance.BackOneCheckpoint();
		rigidbody.MovePosition(SingletonBehaviour<ParkingArea>.instance.CurrentCheckpoint().position - SingletonBehaviour<ParkingArea>.instance.CurrentCheckpoint().forward * respawnOffset);
		// Copying the position to the transform makes the move take effect at once, before the
		// next physics step.
		transform.position = rigidbody.position;
		transform.forward = SingletonBehaviour<ParkingArea>.instance.CurrentCheckpoint().forward;
        virtualHeadingPoint = transform.position + Quaternion.LookRotation(transform.forward, Vector3.up) * headingPointOffset +  transform.forward * 30;
		forwardOffset = transform.forward * 30;
        SingletonBehaviour<VehicleManager>.instance.playerCamera.ResetCameraPosition();
        throtle = maxThrotle;
		SingletonBehaviour<TouchSteering>.instance.SetMotorPositionToPlane();
		engineSound.mute = SingletonBehaviour<GameManager>.instance.settings.muteFX;
		if(destroyed != null){
			Destroy(destroyed);
		}
	}

    GameObject destroyed;

	/// <summary>
	/// Hides the plane, shakes the camera, and spawns debris whose pieces get random forces. It
	/// then schedules the continue prompt.
	/// </summary>
	void Explode(){
		enabled = false;
		gameObject.SetActive(false);
		engineSound.mute = true;

		SingletonBehaviour<VehicleManager>.instance.playerCamera.Shake();
		if(destroyedPrefab != null){
			destroyed = Instantiate(destroyedPrefab, transform.position, transform.rotation) as GameObject;

			var debirs = destroyed.GetComponentsInChildren<Rigidbody>();
			foreach(var d in debirs){
				Vector3 random = Random.onUnitSphere;
				// A non-positive y sends the pieces sideways or downward, never upward.
				random.y = -Mathf.Abs(random.y);
				d.AddRelativeForce(random * Random.Range(500, 800));
				d.AddRelativeTorque(0,0, Random.Range(180, 360));
			}
		}

		Invoke("DelayedContinue", 1.5f);
	}

	void DelayedContinue(){
		SingletonBehaviour<GameManager>.instance.ShowContinue(false);
	}

	/// <summary>
	/// Compares the speed from the last physics step with minParkingSpeed.
	/// </summary>
	public override bool MostlyStopped(){
		return speed <= minParkingSpeed;
	}
}
