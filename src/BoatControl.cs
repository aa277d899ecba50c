using UnityEngine;

public class BoatControl : BaseVehicle {

    public Transform engineSpume;		    /// Spume particle
    private float rpmPitch;
	private FloatableWater waterSurface;	/// A reference to boat floating system.
	public float mass = 3000;				/// Mass of boat. (unit : Kg)
	public float engineForce = 10000;		/// Engine power. (untit : N or kg·m/s^2)
	public float rudder = 40;				/// A coefficient for turning torque.
	public float propellerTurningAngle = 20;/// Rotation of propeller. (unit : degree)
	public Vector3 drag = new Vector3(6, 4, 0.2f);	/// A coefficient of linear drag.
	public float angularDrag = 0.8f;		/// A coefficient of angular drag.
	public float cogY = -0.5f;				/// Center of mass position. (unit : meter)
	public Vector3 size = new Vector3(3, 3, 10);	/// Size of the boat. (unit : meter)
	public float volume = 9000;				/// Submerged volume of the boat
	[Range(0,1)]
	public float volumeMultiplier = 1f;		/// Volume multiplier for sounds

    public float waterLevelOffset = 0;		/// Offset factor for sea level calculation
    private float motor;					/// Current input for motor
	private float steer;					/// Current input for steering

	public Transform centerOfMass;			/// Position of center of mass
	public Transform propellerPosition;		/// If you want to move propeller position, please attach empty object for it.

	/// <summary>
	/// The first boat to wake becomes the current vehicle unless one is already set.
	/// </summary>
	void Awake()
	{
		engineSound.volume = 0;
		if (SingletonBehaviour<VehicleManager>.instance.currentVehicle == null)
			SingletonBehaviour<VehicleManager>.instance.currentVehicle = this;
	}

	// Use this for initialization
	void Start () {
		// Any existing rigidbody is replaced so mass, drag and centre of mass always come from
		// these fields.
		if (rigidbody)
			DestroyImmediate(rigidbody);

		gameObject.AddComponent<Rigidbody> ();
		rigidbody.mass = mass;
		rigidbody.angularDrag = angularDrag;
		rigidbody.centerOfMass = new Vector3(centerOfMass.localPosition.x,cogY,centerOfMass.localPosition.z);
		rigidbody.interpolation = RigidbodyInterpolation.Interpolate;

		engineSound.mute = SingletonBehaviour<GameManager>.instance.settings.muteFX;
		engineSound.loop = true;
		engineSound.Play ();

		if (GetComponentInChildren<Collider>() == null)	{
			Debug.Log ("The Boat needs a collider to float on the water!");
		}

        
    }
	
	void FixedUpdate () {

        // waterSurface is set by OnTriggerStay and cleared at the end of each step, so no forces
        // apply once the boat leaves the water trigger.
        if(waterSurface == null) return;

        motor = Mathf.Clamp(SingletonBehaviour<TouchSteering>.instance.gasValue, -1, 1) - Mathf.Clamp(SingletonBehaviour<TouchSteering>.instance.breakValue, -1, 1);

		// This condition is true for any speed, so steering input is always read.
		if(motor != 0 || speed > 3f || speed < 3){
			
			steer = Mathf.Clamp(SingletonBehaviour<TouchSteering>.instance.steerValue, -1, 1);
		}
		
		// Water drag & buoyance
        float waterLevel = waterSurface.collider.bounds.max.y + waterLevelOffset;	// Get the sea level

        float relY = transform.position.y - waterLevel;	// Submerged depth
		// Example: size.y 3, boat centre 0.5 m below the surface gives (0.5+1.5)/3 = 0.67; clamped
		// to 0..1.
		float submergedRatio = Mathf.Clamp01((-relY + size.y*0.5f)/size.y);	// The ratio of submerged height if it's 1, the boat fully submerged.
		
		// Calculation of wave position offset
		Vector3 buoyancyPosition = transform.TransformPoint(-new Vector3(transform.right.y*size.x*0.5f,0,transform.forward.y*size.z*0.5f)); // Bounce points

        buoyancyPosition.x += waterSurface.waveXMotion1 * Mathf.Sin(waterSurface.waveFreq1 * Time.time) + waterSurface.waveXMotion2 * Mathf.Sin(waterSurface.waveFreq2 * Time.time) + waterSurface.waveXMotion3 * Mathf.Sin(waterSurface.waveFreq3 * Time.time);
        buoyancyPosition.z += waterSurface.waveYMotion1 * Mathf.Sin(waterSurface.waveFreq1 * Time.time) + waterSurface.waveYMotion2 * Mathf.Sin(waterSurface.waveFreq2 * Time.time) + waterSurface.waveYMotion3 * Mathf.Sin(waterSurface.waveFreq3 * Time.time);
		
		// Buoyance
		rigidbody.AddForceAtPosition(-(volume*submergedRatio)*Physics.gravity,buoyancyPosition);
		
		// Engine Force
		Vector3 propellerLocalPos = Vector3.zero;
		if(propellerPosition != null){
			propellerLocalPos = propellerPosition.localPosition;
		}else{
			propellerLocalPos = new Vector3(0,-size.y*0.5f,-size.z*0.5f);
		}
		
		Vector3 propellerPos = transform.TransformPoint(propellerLocalPos);
		
		// Thrust and spume apply only while the propeller is below the water level.
		if(propellerPos.y < waterLevel){
			
			float _insideAngle = steer*propellerTurningAngle*Mathf.Deg2Rad;				// Propeller angle
			Vector3 _insideForward = transform.forward*Mathf.Cos(_insideAngle) - transform.right*Mathf.Sin(_insideAngle);	// Propeller forward 
			
			float factor = 1; // Strong turning when moving backward
			
			// Negative -> moving backward
			// Positive -> moving forward
			if(Mathf.Sign(Vector3.Dot(rigidbody.velocity,transform.forward)) != Mathf.Sign(motor) || Mathf.Approximately(motor,0) == true){
				// Triple thrust when motor opposes the current direction or is zero, so reversing
				// and stopping bite harder.
				factor = 3;
			}
		
			// Add forces
			rigidbody.AddForceAtPosition(_insideForward*engineForce*motor*0.25f*factor,propellerPos);
		
            // Set particles
            if (engineSpume != null) {
                engineSpume.rotation = Quaternion.LookRotation(-transform.forward*Mathf.Sign(motor));
                engineSpume.particleSystem.emissionRate = Mathf.Abs(motor) * 100;
                engineSpume.particleSystem.startSpeed = (rigidbody.velocity*0.5f*motor).magnitude;
                engineSpume.particleSystem.Play();
            }
        }
		
		// Calcuate linear Drag
		Vector3 localVelocity = transform.InverseTransformDirection(rigidbody.velocity);
		Vector3 localDrag = -Vector3.Scale(localVelocity, drag);
		
		// Calcuate Pitch and Roll
		float halfHeight = Mathf.Abs(transform.forward.y) * size.z*0.5f + Mathf.Abs(transform.up.y) * size.y*0.5f;
		Vector3 forcePoint = new Vector3(transform.position.x,waterLevel-halfHeight,transform.position.z);
		
		// Drag grows with speed and with submersion: at full submersion the factor is
		// waterDragFactor, at zero it is 1.
		rigidbody.AddForceAtPosition((transform.TransformDirection(localDrag))*rigidbody.velocity.magnitude*(1 + (submergedRatio*(waterSurface.waterDragFactor-1))),forcePoint);

        rigidbody.AddForce(transform.TransformDirection(localDrag) * 500f);

		// Rudder
		float vz = Vector3.Dot(rigidbody.velocity, transform.forward);
        speed = vz;
		
		// Steering is inverted when moving backward so the stern swings like a real rudder.
		if(speed < 0){
			steer = -steer;
		}
		
		// Forward speed is clamped to 2.5..100 so the boat still turns when slow or reversing;
		// cogY is negative, so the -60 keeps the sign positive.
		rigidbody.AddTorque(transform.up*Mathf.Clamp(vz,2.5f,100f)*rudder*steer * cogY * -60f);
        
		engineSound.volume = 0.3f + Mathf.Abs(motor) * volumeMultiplier;
		// Pitch eases toward throttle slowly; at 0.4 per second it takes several seconds to
		// settle.
		rpmPitch = Mathf.Lerp (rpmPitch, Mathf.Abs (motor), Time.deltaTime*0.4f);
		engineSound.pitch = 0.3f + 0.7f * rpmPitch;
		waterSurface = null;
	}

	public override bool MostlyStopped ()
	{
		return Mathf.Abs(Vector3.Dot(rigidbody.velocity, transform.forward)) <= minParkingSpeed;
	}

	public override void ResumeFromContinue ()
	{
	}

	// Get the water component when collided.
	void OnTriggerStay(Collider coll){
		if(coll.GetComponent<FloatableWater>() != null){
			waterSurface = coll.GetComponent<FloatableWater>();
		}
	}

    void OnTriggerEnter(Collider other) {
        if (other.tag == TagManager.checkpoint) {
            if (SingletonBehaviour<ParkingArea>.instance.TryToCheckPoint(other.transform)) {
                other.gameObject.SetActive(false);
            }
        }
    }

    void OnCollisionEnter(Collision collision){
        if (collision.gameObject.layer == TagManager.obstacleLayer){
            if(collision.gameObject.GetComponent<CollisionRespawn>() != null){
                respawnAfterContinue = true;
                respawnPlace = collision.gameObject.GetComponent<CollisionRespawn>().respawnType;
            }

            if (!SingletonBehaviour<GameManager>.instance.settings.muteFX) crashSound.Play();

            if (SingletonBehaviour<GameManager>.instance.selectedMode != GameManager.GameModes.baby) SingletonBehaviour<GameManager>.instance.ShowContinue(false);
        }
    }
}
