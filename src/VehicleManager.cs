using UnityEngine;

/// <summary>
/// Kept across scene loads; the first instance wins and any later copy removes itself in Awake.
/// </summary>
public class VehicleManager : SingletonBehaviour<VehicleManager>
{
	public enum VehicleTypes
	{
		cars, 		
		boats, 		
		choppers,	
		planes		
	}
	
	// the only instance of this object
	private static bool objCreated;
	
	public VehicleTypes vehicleType;
	public GameObject[] vehiclePrefabs;
	
	public BaseVehicle currentVehicle; // our level prefab will be looking for this
	public Transform spawnPoint; // set from level script
	public CamSmoothFollow playerCamera; // reference to our main camera
	
	// used to get access to car control for the joystick class
	[HideInInspector]
	public CarControl CurrentCarControl;
	
	// true when the vehicle component sits below the spawned prefab's root
	private bool bigTruck;
	
	void Awake()
	{
		// if no instance has been created yet
		if(!objCreated){
			DontDestroyOnLoad(gameObject);
			objCreated = true;
			
			// setup our camera
			playerCamera = Camera.main.GetComponent<CamSmoothFollow>();
			// Subscribed only by the surviving instance, so the vehicle is removed once per game
			// end.
			GameManager.OnGameEnd += OnGameEnd;
			
			// need to start driving simulation manually
			if(vehicleType == VehicleTypes.cars)
				gameObject.AddComponent<CarMain>();
		}
		// otherwise, kill this object
		else {
			// Later copies are destroyed at once, so they never subscribe to OnGameEnd or add a
			// second CarMain.
			DestroyImmediate(gameObject);
		}
	}
	
	// we will be called by  our level script and spawn a new vehicle prefab for the player
	public void StartGame()
	{
		// grab the new spawn point
		spawnPoint = GameObject.FindGameObjectWithTag(TagManager.spawnArea).transform;
		
		// delete current vehicle
		if(currentVehicle != null) {
			// big truck is prefab based, not vehicle based, so need to delete the parent
			if(bigTruck)
				DestroyImmediate(currentVehicle.transform.parent.gameObject);
			else
				DestroyImmediate(currentVehicle.gameObject);
		}
		
		// spawn new vehicle
		GameObject n = Instantiate(vehiclePrefabs[GameManager.instance.selectedCar], spawnPoint.transform.position, spawnPoint.transform.rotation) as GameObject;
		// Returns null when the prefab root has no BaseVehicle; the child search below covers that
		// case.
		currentVehicle = n.GetComponent<BaseVehicle>();
		
		// Big truck doesn't have the BaseVehicle component directly on it,
		// so here we check if first search came back null and put the base vehicle
		// from the model if needed, and set bigTruck global to true for use in camera switching
		if(!currentVehicle) {
			currentVehicle = n.GetComponentInChildren<BaseVehicle>();
			// Remembered so both removal paths destroy the spawned root (the vehicle's parent),
			// not just the child holding BaseVehicle.
			bigTruck = true;
		} else {
			bigTruck = false;
		}
		
		// grab car control reference
		CurrentCarControl = currentVehicle.GetComponent<CarControl>();
		
		// and reset the camera to follow the same
		playerCamera.target = currentVehicle.transform;
		// Null when the vehicle has no direct child named "Front".
		playerCamera.vehicleFront = currentVehicle.transform.Find("Front");
		
		// setup base for planes
		if(vehicleType == VehicleTypes.planes) {
			// Fuel, throttle and parking type come from the current level, so a level without
			// PlaneLevelSetup leaves them unset.
			PlaneLevelSetup ls = GameManager.instance.gameLevels[GameManager.instance.currentLevel].GetComponent<PlaneLevelSetup>();
			if(ls != null) {
				PlaneControl pc = currentVehicle.GetComponent<PlaneControl>();
				pc.fuelTime = ls.fuelTime;
				pc.SetStartThrotle(ls.planeStarThrotle);
				ParkingArea.instance.parkingAreaType = ls.parkingAreaType;
			} else {	
				Debug.LogWarning("Vehicle Manager: expected level setup :(");
			}
			
			// setup camera - all planes, so no need to modify our level prefabs
			PlaneCamera pca = currentVehicle.GetComponent<PlaneCamera>();
			
			if(pca != null) {
				playerCamera.distance = pca.distance;
				playerCamera.height = pca.height;
				playerCamera.targetHeightRatio = pca.heightRatio;
	
			} else {
				playerCamera.ResetToDefaults();
			}
		}
		
		// setup base for boats
		if(vehicleType == VehicleTypes.boats) {
			// setup camera - boat camera script, need to change level prefabs
			BoatCamera bca = n.GetComponent<BoatCamera>(); // use reference to our new instance
			
			if(bca != null) {
				playerCamera.distance = bca.distance;
				playerCamera.height = bca.height;
				playerCamera.targetHeightRatio = bca.heightRatio;
				playerCamera.topCameraOffset = bca.topCameraOffset;
	
			} else {
				Debug.LogWarning("Missing boat camera script, leaving default setup");
				playerCamera.ResetToDefaults();
			}
		}
		
		// setup base for cars
		if(vehicleType == VehicleTypes.cars) {
			// setup camera - car camera script, need to change level prefabs
			CarCameras cca = currentVehicle.GetComponent<CarCameras>();
			
			if(cca != null) {
				playerCamera.distance = cca.viewDistance;
				playerCamera.height = cca.viewHeight;
				playerCamera.targetHeightRatio = cca.targetHeightRatio;
				playerCamera.topCameraOffset = cca.topCameraOffset;
			} else {
				Debug.LogWarning("Missing car camera script, leaving default setup");
				playerCamera.ResetToDefaults();
			}
		}
		
		// setup base for choppers
		if(vehicleType == VehicleTypes.choppers) {
			// Read from the spawned root n, like boats; planes and cars read from the BaseVehicle
			// object, which differs when it sits on a child.
			ChopperCamera cc = n.GetComponent<ChopperCamera>();
			ChopperLevelSetup ls = GameManager.instance.gameLevels[GameManager.instance.currentLevel].GetComponent<ChopperLevelSetup>();
			
			if(ls != null) {
				ParkingArea.instance.parkingAreaType =	 ls.parkingAreaType;
			}
			
			if(cc != null) {
				playerCamera.distance = cc.distance;
				playerCamera.height = cc.height;
				playerCamera.targetHeightRatio = cc.heightRatio;
				playerCamera.topCameraOffset = cc.topCameraOffset;
			} else {
				Debug.LogWarning("Missing chopper camera script, leaving default setup");
				playerCamera.ResetToDefaults();
			}
		}
	
	}

	/// <summary>
	/// Destroy is deferred to the end of the frame, unlike the immediate removal in StartGame.
	/// </summary>
	void OnGameEnd(bool win)
	{
		// big truck is prefab based, not vehicle based, so need to delete the parent
		if(bigTruck)
			Destroy(currentVehicle.transform.parent.gameObject);
		else
			Destroy(currentVehicle.gameObject);
		
		// Cleared so the next StartGame does not try to destroy this vehicle again.
		currentVehicle = null;
	}
}
