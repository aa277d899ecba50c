using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// On each level's parking area, a trigger in the level's root beside its checkpoints. The levels
/// share one scene, so the active level's area makes itself the instance when it is enabled.
/// </summary>
public class ParkingArea : SingletonBehaviour<ParkingArea> {

	public enum ParkingAreaTypes { collider, passThrough }

	public ParkingAreaTypes parkingAreaType;
	public bool playerInParkingArea;
	public bool canPark;
	public float parkingTime = 3.0f;	// seconds stopped inside to park

	private List<Transform> checkpoints = new List<Transform>();
	private int checkpointsTaken;
	private Transform spawnArea;
	private Map map;
	private float progress;

	void Awake () {
		GameManager.OnGameStart += OnGameStart;
	}

	void OnEnable () {
		_instance = this;
	}

	// An inactive level's area stops being the instance, so the active one is found again.
	void OnDisable () {
		if (_instance == this)
			_instance = null;
	}

	void OnDestroy () {
		GameManager.OnGameStart -= OnGameStart;
	}

	void OnGameStart () {
		if (!gameObject.activeInHierarchy)
			return;

		checkpoints.Clear();
		foreach (Transform child in transform.root.GetComponentsInChildren<Transform>(true)) {
			if (child.tag == TagManager.checkpoint) {
				child.gameObject.SetActive(true);
				checkpoints.Add(child);
			} else if (child.tag == TagManager.spawnArea) {
				spawnArea = child;
			}
		}
		checkpoints.Sort((Transform x, Transform y) => { return string.Compare(x.name, y.name); });
		checkpointsTaken = 0;
		playerInParkingArea = false;
		progress = 0;

		map = (Map)FindObjectOfType(typeof(Map));
		map.SetCheckpoints(checkpoints);
		map.UpdateParkingAreaPosition(transform.position);
		SingletonBehaviour<GUIController>.instance.UpdateCheckpointAmount(0, checkpoints.Count);
		canPark = checkpoints.Count == 0;
		if (canPark)
			map.ShowParkingArea();
		else
			map.HideParkingArea();
	}

	public bool TryToCheckPoint (Transform checkpoint) {
		if (checkpointsTaken == checkpoints.Count || checkpoints[checkpointsTaken] != checkpoint)
			return false;

		map.RemoveCheckpoint(checkpointsTaken);
		checkpointsTaken++;
		SingletonBehaviour<GUIController>.instance.UpdateCheckpointAmount(checkpointsTaken, checkpoints.Count);
		if (checkpointsTaken == checkpoints.Count) {
			canPark = true;
			map.ShowParkingArea();
			if (SingletonBehaviour<GameManager>.instance.currentLevel == 0)
				SingletonBehaviour<GUIController>.instance.panelTutorial.GetComponent<TutorialController>().ShowParking();
		}
		return true;
	}

	// The last checkpoint taken is to be taken again: shown again, on the map too.
	public void BackOneCheckpoint () {
		if (checkpointsTaken == 0)
			return;

		checkpointsTaken--;
		checkpoints[checkpointsTaken].gameObject.SetActive(true);
		map.SetCheckpoints(checkpoints);
		for (int i = 0; i < checkpointsTaken; i++)
			map.RemoveCheckpoint(i);
		SingletonBehaviour<GUIController>.instance.UpdateCheckpointAmount(checkpointsTaken, checkpoints.Count);
		canPark = false;
		map.HideParkingArea();
	}

	// The next checkpoint to take (the last one once all are taken), or the spawn area where the
	// level has none.
	public Transform CurrentCheckpoint () {
		if (checkpoints.Count == 0)
			return spawnArea;
		return checkpoints[checkpointsTaken < checkpoints.Count ? checkpointsTaken : checkpoints.Count - 1];
	}

	void Update () {
		if (parkingAreaType != ParkingAreaTypes.collider || !playerInParkingArea || !canPark || SingletonBehaviour<GameManager>.instance.gameEnded)
			return;

		BaseVehicle vehicle = SingletonBehaviour<VehicleManager>.instance.currentVehicle;
		bool stopped = vehicle.MostlyStopped();
		if (stopped)
			progress = Mathf.Clamp01(progress + Time.deltaTime / parkingTime);
		SingletonBehaviour<GUIController>.instance.UpdateProgressBar(progress, vehicle.speed, !stopped);
		if (progress >= 1)
			SingletonBehaviour<GameManager>.instance.GameOver(true);
	}

	void OnTriggerStay (Collider other) {
		if (IsPlayer(other))
			playerInParkingArea = true;
	}

	void OnTriggerExit (Collider other) {
		if (!IsPlayer(other))
			return;
		playerInParkingArea = false;
		progress = 0;
		SingletonBehaviour<GUIController>.instance.DisableProgressBar();
	}

	bool IsPlayer (Collider other) {
		BaseVehicle vehicle = SingletonBehaviour<VehicleManager>.instance.currentVehicle;
		// No vehicle once the game has ended.
		if (vehicle == null)
			return false;
		return (other.attachedRigidbody != null && other.attachedRigidbody.transform == vehicle.transform) || other.transform.root == vehicle.transform;
	}
}
