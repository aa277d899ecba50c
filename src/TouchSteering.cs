using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Turns the touches and the tilt into the values the vehicles read each frame. The half of the
/// screen on the player's hand holds the pedals (upper half gas, lower half brake) or a plane's
/// throttle lever; a finger on the other half steers by its drag from where it went down.
/// </summary>
public class TouchSteering : SingletonBehaviour<TouchSteering> {

	public MotorElementSetup[] controls;

	public float steerValue;			// -1..1
	public float gasValue;				// 0..1
	public float breakValue;			// 0..1
	public float motorValue;			// the plane's throttle lever, -1..1
	public Vector3 headingPointOffset;	// the plane's stick, x and y -1..1
	public bool steering;				// a finger is on the stick
	public bool turnLeft;
	public bool turnRight;
	public float buttonSteerSpeed = 5.0f;	// how fast button steering follows the buttons

	private enum FingerRoles { pedals, steering }
	private Dictionary<int, FingerRoles> fingerRoles = new Dictionary<int, FingerRoles>();
	private Vector2 steerStart;

	void Awake () {
		GameManager.OnGameStart += OnGameStart;
	}

	void OnDestroy () {
		GameManager.OnGameStart -= OnGameStart;
	}

	// The layout is only rebuilt during play, so the handedness is applied at every game start.
	void OnGameStart () {
		if (SingletonBehaviour<GameManager>.instance.settings.rightHanded)
			ChangeToRightHanded();
		else
			ChangeToLeftHanded();
		steerValue = 0;
		gasValue = 0;
		breakValue = 0;
		headingPointOffset = Vector3.zero;
		steering = false;
		turnLeft = false;
		turnRight = false;
		fingerRoles.Clear();
	}

	void Update () {
		GameManager.Settings settings = SingletonBehaviour<GameManager>.instance.settings;
		bool plane = SingletonBehaviour<VehicleManager>.instance.vehicleType == VehicleManager.VehicleTypes.planes;
		Vector3 drag = Vector3.zero;
		gasValue = 0;
		breakValue = 0;
		steering = false;

		foreach (Touch touch in Input.touches) {
			if (touch.phase == TouchPhase.Began) {
				bool rightHalf = touch.position.x > Screen.width / 2f;
				fingerRoles[touch.fingerId] = rightHalf == settings.rightHanded ? FingerRoles.pedals : FingerRoles.steering;
				if (fingerRoles[touch.fingerId] == FingerRoles.steering)
					steerStart = touch.position;
			}
			FingerRoles role;
			if (!fingerRoles.TryGetValue(touch.fingerId, out role))
				continue;
			if (touch.phase == TouchPhase.Ended) {
				fingerRoles.Remove(touch.fingerId);
				continue;
			}

			if (role == FingerRoles.steering) {
				steering = true;
				drag = touch.position - steerStart;
			} else if (plane) {
				// The lever follows the finger's height and stays where it lifts.
				motorValue = Mathf.Clamp(touch.position.y / Screen.height * 2 - 1, -1, 1);
			} else if (touch.position.y > Screen.height / 2f) {
				gasValue = 1;
			} else {
				breakValue = 1;
			}
		}

		headingPointOffset = new Vector3(Mathf.Clamp(drag.x / (Screen.width * 0.25f), -1, 1), Mathf.Clamp(drag.y / (Screen.height * 0.25f), -1, 1), 0);

		// 5 leaves the steering as it is; 0 still steers, at a sixth.
		float sensitivity = (settings.sensitivity + 1) / 6f;
		if (settings.wheelSteering) {
			steerValue = Mathf.Clamp(headingPointOffset.x * sensitivity, -1, 1);
		} else if (settings.buttonSteering) {
			float target = (turnRight ? 1 : 0) - (turnLeft ? 1 : 0);
			steerValue = Mathf.Lerp(steerValue, target, Time.deltaTime * buttonSteerSpeed * sensitivity);
		} else if (settings.tiltSteering) {
			steerValue = Mathf.Clamp(Input.acceleration.x * 2 * sensitivity, -1, 1);
		}
	}

	// The inverse of PlaneControl's desiredThrotle formula.
	public void SetMotorPositionToPlane () {
		PlaneControl plane = SingletonBehaviour<VehicleManager>.instance.currentVehicle.GetComponent<PlaneControl>();
		float middle = (plane.minThrotle + plane.maxThrotle) / 2f;
		motorValue = (plane.throtle - middle) / (middle - plane.minThrotle);
	}

	public void ChangeToRightHanded () {
		foreach (MotorElementSetup control in controls)
			control.ChangeToRight();
	}

	public void ChangeToLeftHanded () {
		foreach (MotorElementSetup control in controls)
			control.ChangeToLeft();
	}

	public void TurnCameraLeft (bool pressed) {
		SingletonBehaviour<VehicleManager>.instance.playerCamera.turnDirection = pressed ? -1 : 0;
	}

	public void TurnCameraRight (bool pressed) {
		SingletonBehaviour<VehicleManager>.instance.playerCamera.turnDirection = pressed ? 1 : 0;
	}

	public void TopCamera () {
		SingletonBehaviour<VehicleManager>.instance.playerCamera.cameraMode = CamSmoothFollow.CameraModes.top;
	}

	public void CarFrontCamera () {
		SingletonBehaviour<VehicleManager>.instance.playerCamera.cameraMode = CamSmoothFollow.CameraModes.front;
	}

	public void TurnCameraAuto () {
		SingletonBehaviour<VehicleManager>.instance.playerCamera.cameraMode = CamSmoothFollow.CameraModes.follow;
		SingletonBehaviour<VehicleManager>.instance.playerCamera.orbitAngle = 0;
	}
}
