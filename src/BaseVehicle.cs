using UnityEngine;

/// <summary>
/// Base of BoatControl and PlaneControl, and the car's own vehicle component as it is.
/// </summary>
public class BaseVehicle : MonoBehaviour {

	public AudioSource engineSound;
	public AudioSource crashSound;
	public float speed;
	public float minParkingSpeed = 1f;

	// Set from an obstacle's CollisionRespawn; GameManager puts the vehicle back there after a continue.
	public bool respawnAfterContinue;
	public CollisionRespawn.RespawnTypes respawnPlace;

	public virtual bool MostlyStopped () {
		return rigidbody.velocity.magnitude <= minParkingSpeed;
	}

	public virtual void ResumeFromContinue () {
	}

	public void SoundOff () {
		engineSound.mute = true;
	}

	public void SoundOn () {
		engineSound.mute = SingletonBehaviour<GameManager>.instance.settings.muteFX;
	}

	public void Stop () {
		rigidbody.velocity = Vector3.zero;
		rigidbody.angularVelocity = Vector3.zero;
	}

	// The car has no trigger or crash handler of its own: it takes checkpoints here, and an obstacle
	// offers the continue, as BoatControl does.
	void OnTriggerEnter (Collider other) {
		if (other.tag == TagManager.checkpoint) {
			if (SingletonBehaviour<ParkingArea>.instance.TryToCheckPoint(other.transform))
				other.gameObject.SetActive(false);
		}
	}

	void OnCollisionEnter (Collision collision) {
		if (collision.gameObject.layer != TagManager.obstacleLayer)
			return;
		CollisionRespawn respawn = collision.gameObject.GetComponent<CollisionRespawn>();
		if (respawn != null) {
			respawnAfterContinue = true;
			respawnPlace = respawn.respawnType;
		}
		if (!SingletonBehaviour<GameManager>.instance.settings.muteFX)
			crashSound.Play();
		if (SingletonBehaviour<GameManager>.instance.selectedMode != GameManager.GameModes.baby)
			SingletonBehaviour<GameManager>.instance.ShowContinue(false);
	}
}
