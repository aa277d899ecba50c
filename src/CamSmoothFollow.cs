using UnityEngine;

/// <summary>
/// The player camera, on the main camera: follows the target from behind, smoothed; a held turn
/// button circles the target; the top view looks down on it, the front view sits at its front.
/// </summary>
public class CamSmoothFollow : MonoBehaviour {

	public enum GameOverCameraTypes { passThrough }
	public enum CameraModes { follow, top, front }

	public Transform target;
	public Transform vehicleFront;	// null when the vehicle has no "Front" child
	public float distance = 10.0f;
	public float height = 5.0f;
	public float targetHeightRatio = 0.5f;
	public float topCameraOffset = 30.0f;
	public float smoothing = 3.0f;		// how fast the camera catches up, per second
	public float turnSpeed = 90.0f;		// degrees per second while a turn button is held
	public float shakeAmount = 0.5f;

	// Set through TouchSteering by the camera buttons.
	public CameraModes cameraMode;
	public int turnDirection;		// -1 left, 1 right, 0 none
	public float orbitAngle;		// degrees around the target, 0 straight behind it

	private bool gameOver;
	private float shakeTime;
	private Vector3 shakeOffset;
	private float defaultDistance;
	private float defaultHeight;
	private float defaultTargetHeightRatio;
	private float defaultTopCameraOffset;

	void Awake () {
		defaultDistance = distance;
		defaultHeight = height;
		defaultTargetHeightRatio = targetHeightRatio;
		defaultTopCameraOffset = topCameraOffset;
		GameManager.OnGameStart += OnGameStart;
	}

	void OnDestroy () {
		GameManager.OnGameStart -= OnGameStart;
	}

	// Each game starts in the follow view, straight behind the new vehicle.
	void OnGameStart () {
		cameraMode = CameraModes.follow;
		turnDirection = 0;
		orbitAngle = 0;
		gameOver = false;
		ResetCameraPosition();
	}

	public void ResetToDefaults () {
		distance = defaultDistance;
		height = defaultHeight;
		targetHeightRatio = defaultTargetHeightRatio;
		topCameraOffset = defaultTopCameraOffset;
	}

	public void ResetCameraPosition () {
		transform.position = FollowPosition();
		transform.rotation = Quaternion.LookRotation(LookPoint() - transform.position);
	}

	// Planes: the follow view and the front view in turn.
	public void ToggleCameraMode () {
		cameraMode = cameraMode == CameraModes.front ? CameraModes.follow : CameraModes.front;
	}

	// passThrough: stops following and watches the plane fly on.
	public void SwitchToGameOverCamera (GameOverCameraTypes type) {
		gameOver = true;
	}

	public void Shake () {
		shakeTime = 0.5f;
	}

	Vector3 LookPoint () {
		return target.position + Vector3.up * (height * targetHeightRatio);
	}

	Vector3 FollowPosition () {
		Vector3 back = -target.forward;
		back.y = 0;
		back = Quaternion.AngleAxis(orbitAngle, Vector3.up) * back.normalized;
		return target.position + back * distance + Vector3.up * height;
	}

	void LateUpdate () {
		if (target == null)
			return;

		transform.position -= shakeOffset;
		orbitAngle += turnDirection * turnSpeed * Time.deltaTime;

		if (gameOver) {
			transform.rotation = Quaternion.Slerp(transform.rotation, Quaternion.LookRotation(target.position - transform.position), Time.deltaTime * smoothing);
		} else if (cameraMode == CameraModes.front) {
			Transform front = vehicleFront != null ? vehicleFront : target;
			transform.position = front.position;
			transform.rotation = Quaternion.LookRotation(target.forward);
		} else {
			Vector3 position;
			Quaternion rotation;
			if (cameraMode == CameraModes.top) {
				position = target.position + Vector3.up * topCameraOffset;
				rotation = Quaternion.LookRotation(Vector3.down, target.forward);
			} else {
				position = FollowPosition();
				rotation = Quaternion.LookRotation(LookPoint() - position);
			}
			transform.position = Vector3.Lerp(transform.position, position, Time.deltaTime * smoothing);
			transform.rotation = Quaternion.Slerp(transform.rotation, rotation, Time.deltaTime * smoothing);
		}

		// The shake runs on unscaled time: a crash stops the game for the continue offer.
		shakeOffset = Vector3.zero;
		if (shakeTime > 0) {
			shakeTime -= Time.unscaledDeltaTime;
			shakeOffset = Random.insideUnitSphere * shakeAmount;
		}
		transform.position += shakeOffset;
	}
}
