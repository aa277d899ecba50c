// Scene 1, the game, built in code as the scene file would hold it: the objects, their components
// and every field that the game's scripts read. The panels are active as built (GUIController hides
// them at its start); the levels and the prefabs are inactive. The scripts do everything else.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Types = VehicleManager.VehicleTypes;

public static class Scene
{
	/// <summary>
	/// Sets the number of target times, level roots and level buttons; level indices run 0 to 10.
	/// </summary>
	public const int Levels = 11;
	/// <summary>
	/// Every vehicle prefab and all of its children are moved onto this layer by SetLayer.
	/// </summary>
	public const int PlayerLayer = 18;
	/// <summary>
	/// Registered under the name "Obstacle" in Build, then given to each level's obstacle box.
	/// </summary>
	public const int ObstacleLayer = 9;

	/// <summary>
	/// Maps a name to the first object that Go made under it, including inactive ones that
	/// GameObject.Find cannot reach.
	/// </summary>
	static readonly Dictionary<string, GameObject> built = new Dictionary<string, GameObject>();
	/// <summary>
	/// Parent of every prefab; set in Build before Vehicle, Explosion and the map checkpoint use
	/// it.
	/// </summary>
	static Transform prefabs;

	/// <summary>The active object of that name, else the first one built under it (inactive too).</summary>
	public static GameObject Find(string name)
	{
		// GameObject.Find only returns active objects, so inactive ones come from the dictionary.
		GameObject go = GameObject.Find(name);
		if(go == null)
			built.TryGetValue(name, out go);
		return go;
	}

	/// <summary>
	/// Called when scene 1 loads; builds the managers first, then the camera and HUD that use them,
	/// and the GUI last.
	/// </summary>
	public static void Build(Types type)
	{
		// Each build starts a fresh name table, so Find returns no object recorded by an earlier
		// load.
		built.Clear();
		EngineHost.AddLayer("Obstacle", ObstacleLayer);

		// The prefabs are assets, not scene objects: they outlive a scene load.
		prefabs = Go("Prefabs", null).transform;
		// Set inactive before any child is added, so every prefab built under it stays inactive in
		// the hierarchy.
		prefabs.gameObject.SetActive(false);
		UnityEngine.Object.DontDestroyOnLoad(prefabs.gameObject);

		GameManager gm = Add<GameManager>("GameManager", null);
		gm.gameObject.AddComponent<MaxRangeBlocker>();
		gm.music = gm.gameObject.AddComponent<AudioSource>();
		// Target time rises 5 s per level: level 0 gets 30, level 3 gets 45, level 10 gets 80.
		gm.targetTimes = Enumerable.Range(0, Levels).Select(i => 30f + 5 * i).ToArray();
		// Each Level call builds one inactive level root for the chosen vehicle type.
		gm.gameLevels = Enumerable.Range(0, Levels).Select(i => Level(i, type)).ToArray();

		VehicleManager vm = Add<VehicleManager>("VehicleManager", null);
		// The main camera sits under the VehicleManager that takes it, so it is kept with it; a later
		// copy removes itself with its camera.
		GameObject cam = Go("Main Camera", vm.transform, new Vector3(0, 5, -12));
		// Camera.main finds the camera by this tag; Program's show command reads it.
		cam.tag = "MainCamera";
		// The same camera also serves as the GUI camera for the HUD and its elements.
		Camera camera = cam.AddComponent<Camera>();
		cam.AddComponent<CamSmoothFollow>();
		vm.vehicleType = type;
		// Prefab 0 is built at scale 1 and prefab 1 at 1.25.
		vm.vehiclePrefabs = new[] { Vehicle(type, 0), Vehicle(type, 1) };
		Add<AdsManager>("AdsManager", null);
		Add<ShopController>("ShopController", null);

		// The HUD is saved one unit before the camera, turned to face it (local +x is screen left).
		GUIPositionController hud = Add<GUIPositionController>("HUD", null);
		hud.guiCamera = camera;
		// The manager sits at the origin, so the camera is at (0, 5, -12) and the HUD at (0, 5,
		// -11).
		hud.transform.position = cam.transform.position + Vector3.forward;
		hud.transform.rotation = Quaternion.Euler(0, 180, 0);
		// Pedals start at x = -0.35 and the stick at 0.35; their left setups mirror these.
		Add<TouchSteering>("TouchSteering", null).controls = new[] { Motor("Pedals", hud.transform, -0.35f), Motor("Stick", hud.transform, 0.35f) };
		HudElementController corner = Add<HudElementController>("Speedometer", hud.transform);
		corner.guiCamera = camera;
		corner.IsScreenAligned = true;
		// The speedometer is pinned to the screen's right top corner.
		corner.AlignPosition = HudElementController.BorderPart.RightTop;
		GameObject board = Go("Board", hud.transform, new Vector3(0, 0.3f, 0));
		// The board carries a Renderer so it can serve as the fuel gauge's parent object.
		board.AddComponent<Renderer>();
		HudElementController pin = Add<HudElementController>("Fuel gauge", hud.transform);
		pin.guiCamera = camera;
		pin.ParentObject = board.transform;
		pin.IsHeightRelative = true;
		// The gauge is placed relative to the board, its height scaled by half.
		pin.HeightScale = 0.5f;

		Map map = Add<Map>("Map", null);
		// The checkpoint prefab lives under the inactive prefabs root.
		map.checkpointPrefab = Go("Map checkpoint", prefabs);
		map.parkingAreaPointer = Go("Parking pointer", map.transform).transform;
		map.playerPointer = Go("Player pointer", map.transform).transform;

		// Same z as each level's parking area, 4 units up, so the arrow hangs over it.
		Go("Parking arrow", null, new Vector3(0, 4, 120)).AddComponent<UpDownBehaviour>();
		Go("Buoy", null, new Vector3(8, 0, 50)).AddComponent<Bobbing>();

		// Built last, after the managers and the HUD exist.
		BuildGui();
	}

	// ---- helpers

	static GameObject Go(string name, Transform parent, Vector3 position = default(Vector3))
	{
		// Every object in this scene is made here, so each one enters the name table.
		var go = new GameObject(name);
		if(parent != null)
			go.transform.parent = parent;
		// Set after parenting, so the position is local to the parent; with no parent it is world
		// space.
		go.transform.localPosition = position;
		// The first object of a name wins: "Spawn area" maps to level 0's, and "Content" to the
		// first panel's.
		if(!built.ContainsKey(name))
			built[name] = go;
		return go;
	}

	static T Add<T>(string name, Transform parent) where T : Component
	{
		// A new object that carries only the given component.
		return Go(name, parent).AddComponent<T>();
	}

	static UILabel Label(string name, Transform parent, string text = "")
	{
		UILabel label = Add<UILabel>(name, parent);
		label.text = text;
		return label;
	}

	static UISprite Sprite(string name, Transform parent, string spriteName)
	{
		UISprite sprite = Add<UISprite>(name, parent);
		sprite.spriteName = spriteName;
		return sprite;
	}

	/// <summary>
	/// Returns stars 1 to 3 in order, as Timer's star1 to star3 take them.
	/// </summary>
	static UISprite[] Stars(Transform parent)
	{
		Transform stars = Go("Stars", parent).transform;
		return new[] { Sprite("Star 1", stars, "Star"), Sprite("Star 2", stars, "Star"), Sprite("Star 3", stars, "Star") };
	}

	static T Button<T>(string name, Transform parent) where T : Component
	{
		T button = Add<T>(name, parent);
		// Each button also gets a UIPlaySound on its own object.
		button.gameObject.AddComponent<UIPlaySound>();
		return button;
	}

	/// <summary>A panel under the UI root with its PanelAnimation; returns its "Content".</summary>
	static Transform Panel(Transform root, string name, out GameObject panel)
	{
		// The out parameter lets each caller store the panel straight into its GUIController
		// field.
		panel = Go(name, root);
		panel.AddComponent<PanelAnimation>();
		// The panel's children go under this "Content" object, not under the panel itself.
		return Go("Content", panel.transform).transform;
	}

	/// <summary>
	/// Each collider gets its own child object; the position is local to the parent.
	/// </summary>
	static BoxCollider Box(string name, Transform parent, Vector3 position, Vector3 size, bool trigger)
	{
		BoxCollider box = Add<BoxCollider>(name, parent);
		box.transform.localPosition = position;
		box.size = size;
		box.isTrigger = trigger;
		return box;
	}

	static MotorElementSetup Motor(string name, Transform hud, float x)
	{
		MotorElementSetup m = Add<MotorElementSetup>(name, hud);
		// Pedals: right setup (-0.35, -0.3, 0), left setup (0.35, -0.3, 0).
		m.rightSetup = new Vector3(x, -0.3f, 0);
		m.leftSetup = new Vector3(-x, -0.3f, 0);
		// Each element starts in its right setup.
		m.transform.localPosition = m.rightSetup;
		return m;
	}

	static void SetLayer(Transform t, int layer)
	{
		t.gameObject.layer = layer;
		// Recurses into every descendant, so it must run after all of the object's children are
		// added.
		foreach(Transform child in t)
			SetLayer(child, layer);
	}

	// ---- the levels: the course runs along +z from the spawn area at the origin

	static GameObject Level(int i, Types type)
	{
		bool boat = type == Types.boats, plane = type == Types.planes;
		// Planes spawn and fly through checkpoints at height 10; other vehicles use 0.5.
		float y = plane ? 10 : 0.5f;
		// Odd levels get passThrough, even ones collider; only plane parking areas and the plane
		// and chopper setups use it.
		var parking = i % 2 == 1 ? ParkingArea.ParkingAreaTypes.passThrough : ParkingArea.ParkingAreaTypes.collider;
		GameObject root = Go("Level root " + i, null);
		Transform t = root.transform;

		// Spawn area at the level root's origin; the root sits at the world origin, so local
		// equals world.
		Go("Spawn area", t, new Vector3(0, y, 0)).tag = TagManager.spawnArea;
		// Top of the ground: boats -20.5 + 0.5 = -20 under the water, others -0.5 + 0.5 = 0; it
		// spans z -100 to 300.
		Box("Ground", t, new Vector3(0, boat ? -20.5f : -0.5f, 100), new Vector3(300, 1, 400), false);
		if(boat)
			Box("Water", t, new Vector3(0, -5, 100), new Vector3(300, 10, 400), true).gameObject.AddComponent<FloatableWater>();
		// Even levels get 2 checkpoints and odd levels 3, at z 30, 60 and 90, all before the
		// parking area.
		for(int k = 1; k <= 2 + i % 2; k++)
			Box("Checkpoint " + k, t, new Vector3(0, y + 1, 30 * k), new Vector3(12, plane ? 20 : 4, 2), true).gameObject.tag = TagManager.checkpoint;

		// Planes get a 30 by 20 by 40 box centered 10 up; the others an 8 by 3 by 10 box.
		BoxCollider area = Box("Parking area", t, new Vector3(0, plane ? 10 : 1.5f, 120), plane ? new Vector3(30, 20, 40) : new Vector3(8, 3, 10), true);
		area.gameObject.tag = TagManager.parkingArea;
		area.gameObject.AddComponent<ParkingArea>().parkingAreaType = plane ? parking : ParkingArea.ParkingAreaTypes.collider;

		// The obstacle stands at x 15, z 40: boats from y -20 to 5, planes 0 to 30, cars 0 to 5.
		BoxCollider obstacle = Box("Obstacle", t, new Vector3(15, boat ? -7.5f : plane ? 15 : 2.5f, 40), new Vector3(4, boat ? 25 : plane ? 30 : 5, 4), false);
		// On this layer a collision with a player vehicle goes through BaseVehicle's crash
		// handling.
		obstacle.gameObject.layer = ObstacleLayer;
		// Only level 1's obstacle sends the vehicle back to the spawn area after a continue.
		if(i == 1)
			obstacle.gameObject.AddComponent<CollisionRespawn>().respawnType = CollisionRespawn.RespawnTypes.spawnArea;

		if(plane)
		{
			// Plane levels alone get this setup, with the values below.
			PlaneLevelSetup setup = root.AddComponent<PlaneLevelSetup>();
			setup.planeStarThrotle = 30;
			setup.fuelTime = 60;
			setup.parkingAreaType = parking;
		}
		if(type == Types.choppers)
			root.AddComponent<ChopperLevelSetup>().parkingAreaType = parking;
		// Only level 2 has traffic.
		if(i == 2)
			Traffic(t);
		// Stored inactive in gameLevels.
		root.SetActive(false);
		return root;
	}

	/// <summary>
	/// Road traffic: four intersections linked both ways in a loop (B-C a bend with equal legs, wide
	/// enough for the cars' own speed), two AI cars on the roads.
	/// </summary>
	static void Traffic(Transform level)
	{
		IntersectionsController roads = Add<IntersectionsController>("Traffic", level);
		// A (-110, 20), B (-20, 20), C (-80, 80), D (-110, 80); B to C moves -60 in x and +60 in
		// z, equal legs.
		Vector3[] at = { new Vector3(-110, 0, 20), new Vector3(-20, 0, 20), new Vector3(-80, 0, 80), new Vector3(-110, 0, 80) };
		var x = new Intersection[4];
		for(int k = 0; k < 4; k++)
		{
			// Named Intersection A to D in order.
			x[k] = Add<Intersection>("Intersection " + "ABCD"[k], roads.transform);
			x[k].transform.position = at[k];
			// Each list starts empty before Link fills it.
			x[k].setup = new List<IntersectionSetup>();
		}
		// The game's directions (PlayerPosition, CreateBends): top +x, bottom -x, left +z, right -z.
		Link(x[0], IntersectionSetup.IntersectionDirections.top, x[1], IntersectionSetup.IntersectionDirections.bottom, false);
		Link(x[1], IntersectionSetup.IntersectionDirections.left, x[2], IntersectionSetup.IntersectionDirections.right, true);
		Link(x[2], IntersectionSetup.IntersectionDirections.bottom, x[3], IntersectionSetup.IntersectionDirections.top, false);
		Link(x[3], IntersectionSetup.IntersectionDirections.right, x[0], IntersectionSetup.IntersectionDirections.left, false);

		// Car 1 starts at A, car 2 at C, raised 0.2.
		Vector3[] cars = { new Vector3(-110, 0.2f, 20), new Vector3(-80, 0.2f, 80) };
		for(int k = 0; k < 2; k++)
		{
			GameObject car = Go("Traffic car " + (k + 1), level, cars[k]);
			car.tag = "TrafficCar";
			Rigidbody body = car.AddComponent<Rigidbody>();
			// Kinematic and without gravity, so physics forces never move the body.
			body.isKinematic = true;
			body.useGravity = false;
			// The tagged root holds the car's body; the untagged sensor ahead is the trigger, so only
			// the car it belongs to reacts to what enters it.
			BoxCollider shape = car.AddComponent<BoxCollider>();
			shape.center = new Vector3(0, 0.8f, 0);
			// The 1.6 high box centered 0.8 up rests its bottom on the car's origin.
			shape.size = new Vector3(2, 1.6f, 4);
			// The sensor runs from z -1 to 7 in the car's space, mostly ahead of it.
			Box("Sensor", car.transform, new Vector3(0, 0.8f, 3), new Vector3(2, 1.6f, 8), true);
			car.AddComponent<CarAI>();
			Go("Wheel", car.transform, new Vector3(0, 0.3f, 1.2f)).AddComponent<CarAIWheel>();
			// Turned once its parts are in place, so they sit straight on it.
			car.transform.rotation = Quaternion.Euler(0, k == 0 ? 90 : 270, 0);
		}
	}

	static void Link(Intersection a, IntersectionSetup.IntersectionDirections toB, Intersection b, IntersectionSetup.IntersectionDirections toA, bool bend)
	{
		// Each link is added on both ends, with the same bend flag.
		a.setup.Add(new IntersectionSetup { direction = toB, intersection = b, bend = bend });
		b.setup.Add(new IntersectionSetup { direction = toA, intersection = a, bend = bend });
	}

	// ---- the player's vehicles: prefabs under the inactive root, on the player's layer

	static GameObject Vehicle(Types type, int k)
	{
		// Scale factor: 1 for prefab 0, 1.25 for prefab 1.
		float s = 1 + 0.25f * k;
		// TrimEnd drops the plural's s: "cars" gives "Player car 0".
		GameObject go = Go("Player " + type.ToString().TrimEnd('s') + " " + k, prefabs);
		Transform t = go.transform;
		BoxCollider box = go.AddComponent<BoxCollider>();
		BaseVehicle vehicle;
		switch(type)
		{
		case Types.boats:
			box.size = new Vector3(3, 2, 8) * s;
			BoatControl boat = go.AddComponent<BoatControl>();
			// Center of mass half a unit below the hull's origin.
			boat.centerOfMass = Go("Center of mass", t, new Vector3(0, -0.5f, 0)).transform;
			// The spume sits at the stern, 4 units back and 1 down.
			boat.engineSpume = Go("Spume", t, new Vector3(0, -1, -4)).AddComponent<ParticleSystem>().transform;
			go.AddComponent<BoatCamera>();
			vehicle = boat;
			break;
		case Types.planes:
			box.size = new Vector3(8, 1, 6) * s;
			PlaneControl plane = go.AddComponent<PlaneControl>();
			plane.wheelF = Go("Wheel front", t, new Vector3(0, -1, 2)).AddComponent<WheelCollider>();
			plane.wheelR = Go("Wheel rear", t, new Vector3(0, -1, -2)).AddComponent<WheelCollider>();
			// Both plane wheels get radius 0.5.
			plane.wheelF.radius = plane.wheelR.radius = 0.5f;
			plane.propellers = new[] { Go("Propeller", t, new Vector3(0, 0, 3.2f)).transform };
			plane.centerOfMass = Go("Center of mass", t).transform;
			// The first plane builds the explosion and the second reuses it from the name table.
			plane.explosionPrefab = built.ContainsKey("Explosion") ? built["Explosion"] : Explosion();
			plane.engineParticles = new ParticleSystem[0];
			go.AddComponent<PlaneCamera>();
			go.AddComponent<Rigidbody>();
			vehicle = plane;
			break;
		case Types.choppers:
			// Center not scaled: prefab 0's box bottom is at 0, prefab 1's at 1.25 - 1.5625 =
			// -0.3125.
			box.center = new Vector3(0, 1.25f, 0);
			box.size = new Vector3(3, 2.5f, 9) * s;
			// Choppers use the plain BaseVehicle together with the chopper framing values.
			vehicle = go.AddComponent<BaseVehicle>();
			ChopperCamera chopper = go.AddComponent<ChopperCamera>();
			// Prefab 1 gets distance 18.75 and height 7.5.
			chopper.distance = 15 * s;
			chopper.height = 6 * s;
			chopper.heightRatio = 0.5f;
			chopper.topCameraOffset = 30;
			go.AddComponent<Rigidbody>().mass = 1500;
			break;
		default:
			// Center and size both scale, so the box bottom stays at 0: 0.75s - 0.75s.
			box.center = new Vector3(0, 0.75f * s, 0);
			box.size = new Vector3(2, 1.5f, 4) * s;
			vehicle = go.AddComponent<BaseVehicle>();
			go.AddComponent<CarControl>();
			CarCameras cameras = go.AddComponent<CarCameras>();
			// Prefab 1 gets view distance 10 and height 3.75.
			cameras.viewDistance = 8 * s;
			cameras.viewHeight = 3 * s;
			cameras.targetHeightRatio = 0.5f;
			cameras.topCameraOffset = 20;
			go.AddComponent<Rigidbody>().mass = 1000;
			// Only cars get this child, which the camera's front view uses.
			Go("Front", t, new Vector3(0, 1.2f, 2.2f) * s);
			break;
		}
		vehicle.engineSound = Add<AudioSource>("Engine sound", t);
		vehicle.crashSound = Add<AudioSource>("Crash sound", t);
		// MostlyStopped holds once the speed is 0.5 or less, half the default.
		vehicle.minParkingSpeed = 0.5f;
		// Runs last, so the sound objects and other children join the layer too.
		SetLayer(t, PlayerLayer);
		return go;
	}

	static GameObject Explosion()
	{
		GameObject go = Go("Explosion", prefabs);
		go.AddComponent<ParticleSystem>();
		go.AddComponent<AudioSource>();
		return go;
	}

	// ---- the UI root and its panels

	static void BuildGui()
	{
		// Program's start loop waits until an object named GUI exists.
		GameObject root = Go("GUI", null);
		root.AddComponent<UIRoot>();
		GUIController gui = root.AddComponent<GUIController>();
		// c is reused for each panel's Content in turn.
		Transform ui = root.transform, c;

		c = Panel(ui, "panelChooseRide", out gui.panelChooseRide);
		for(int i = 0; i < 2; i++)
		{
			// Car indices 0 and 1 match the two vehicle prefabs.
			SelectCarButton car = Button<SelectCarButton>("Car " + i, c);
			car.carIndex = i;
			car.stars = Label("Label - stars", car.transform, "0/30");
		}
		Go("Ride model", c).AddComponent<RotateBoatsMenu>();

		c = Panel(ui, "panelChooseMode", out gui.panelChooseMode);
		foreach(GameManager.GameModes mode in Enum.GetValues(typeof(GameManager.GameModes)))
		{
			// One button per game mode, each with a Lock sprite whose LockMode holds the same
			// mode.
			SelectModeButton button = Button<SelectModeButton>("Mode " + mode, c);
			button.mode = mode;
			Sprite("Lock", button.transform, "Lock").gameObject.AddComponent<LockMode>().mode = mode;
		}

		// A button per level, named so that they sort in level order; a tap selects the level.
		c = Panel(ui, "panelLevels", out gui.panelLevels);
		gui.levelGrid = Go("Grid", c).transform;
		for(int i = 0; i < Levels; i++)
		{
			// Padded to "Level 00" through "Level 10": unpadded, "Level 10" would sort before
			// "Level 2".
			GameObject level = Go("Level " + i.ToString("00"), gui.levelGrid);
			UIButtonMessage message = level.AddComponent<UIButtonMessage>();
			message.target = root;
			// A tap sends SelectLevel to the GUI root, where GUIController sits.
			message.functionName = "SelectLevel";
			Sprite("Background", level.transform, "Button");
			Transform info = Go("Info", level.transform).transform;
			Label("Label - score", info, "0");
			Sprite("Lock", info, "Lock");
			Sprite("Door", info, "Door");
			Stars(info);
		}

		// Each settings button with its own sprite; the twins are the other options of its group.
		c = Panel(ui, "panelSettings", out gui.panelSettings);
		var types = (SettingsButtons.SettingsButtonTypes[])Enum.GetValues(typeof(SettingsButtons.SettingsButtonTypes));
		// Group of each button by enum order: first three are group 1, last two group 2, 0 means
		// no twins.
		int[] group = { 1, 1, 1, 0, 0, 2, 2 };
		SettingsButtons[] settings = types.Select(b => Add<SettingsButtons>("Settings " + b, c)).ToArray();
		for(int i = 0; i < settings.Length; i++)
		{
			settings[i].button = types[i];
			// Each button's own sprite is built first, so the twin lists below can refer to it.
			settings[i].buttonSprite = Sprite("Sprite - on", settings[i].transform, "On");
		}
		for(int i = 0; i < settings.Length; i++)
			settings[i].twinButtonsSprites = settings.Where((b, j) => j != i && group[i] > 0 && group[j] == group[i]).Select(b => b.buttonSprite).ToArray();

		// The pause panel has an empty Content.
		Panel(ui, "panelPause", out gui.panelPause);

		c = Panel(ui, "panelSummary", out gui.panelSummary);
		Transform summary = Go("summary", c).transform;
		Label("Label - well done", summary);
		gui.summaryBestTime = Label("Label - best time", summary);
		gui.summaryTime = Label("Label - time", summary);
		gui.summaryTargetTime = Label("Label - target time", summary);
		gui.summaryScore = Label("Label - score", summary);
		gui.summaryLevel = Label("Label - level", summary);
		gui.summaryStars = Stars(summary);
		// A single rank label.
		gui.worldRanks = new[] { Label("Label - rank", summary) };

		c = Panel(ui, "panelSummaryFailed", out gui.panelSummaryFailed);
		// These labels sit directly under Content, without a summary holder.
		gui.summaryFailedBestTime = Label("Label - best time", c);
		gui.summaryFailedTargetTime = Label("Label - target time", c);
		gui.summaryFailedLevel = Label("Label - level", c);

		c = Panel(ui, "panelGame", out gui.panelGame);
		Timer timer = Add<Timer>("Timer", c);
		// The timer label starts as "00:00 Sec".
		timer.timerMesh = Label("Label - timer", timer.transform, "00:00 Sec");
		UISprite[] stars = Stars(timer.transform);
		timer.star1 = stars[0];
		timer.star2 = stars[1];
		timer.star3 = stars[2];
		gui.bigLevel = Label("Label - big level", Go("Level banner", c).transform);
		gui.smallLevel = Label("Label - small level", c);
		gui.checkpointAmount = Label("Label - checkpoints", c, "00/00");
		gui.checkpointTimer = Go("Checkpoint timer", c);
		// The fill sprite is a child of the checkpoint timer object.
		gui.checkpointTimerAmount = Sprite("Checkpoint timer fill", gui.checkpointTimer.transform, "Fill");
		gui.progressBar = Go("Progress bar", c);
		Transform bar = gui.progressBar.transform;
		gui.progressBarValue = Sprite("Progress fill", bar, "Fill");
		gui.parkingSpeedLabel = Label("Label - speed", bar);
		gui.parkingEngineWarning = Label("Label - engine warning", bar, "Stop the engine");
		gui.parkingAcc = Label("Label - progress", bar, "0%");
		// One camera button per camera button type.
		foreach(CameraButtons.CameraButtonTypes b in Enum.GetValues(typeof(CameraButtons.CameraButtonTypes)))
			Add<CameraButtons>("Camera " + b, c).button = b;
		Add<TurnButtons>("Turn left", c).turnDirection = TurnButtons.TurnDirections.left;
		Add<TurnButtons>("Turn right", c).turnDirection = TurnButtons.TurnDirections.right;

		c = Panel(ui, "panelShop", out gui.panelShop);
		// One shop button per shop item.
		foreach(PluginsConfiguration.ShopItems item in Enum.GetValues(typeof(PluginsConfiguration.ShopItems)))
			Add<ShopButtons>("Shop " + item, c).product = item;

		Panel(ui, "panelUnlockLevel", out gui.panelUnlockLevel);
		Panel(ui, "panelAdNotAvailable", out gui.panelAdNotAvailable);
		c = Panel(ui, "panelContinue", out gui.panelContinue);
		gui.protectionsFromGameModeLabel = Label("Label - protections", c);
		Add<WatchVideo>("Watch video", c);
		Panel(ui, "panelBuyContinue", out gui.panelBuyContinue);

		// Pages that GUIController opens but never hides at its start: saved hidden.
		gui.panelsHelp = new GameObject[2];
		for(int i = 0; i < 2; i++)
		{
			// The label goes under the help page's Content.
			Label("Label - help", Panel(ui, "panelsHelp " + i, out gui.panelsHelp[i]), "Help page " + (i + 1));
			gui.panelsHelp[i].SetActive(false);
		}
		Panel(ui, "panelMoreGames", out gui.panelMoreGames);
		gui.panelMoreGames.SetActive(false);

		c = Panel(ui, "panelTutorial", out gui.panelTutorial);
		// The controller sits on the panel itself; its tutorial steps are under Content.
		TutorialController tutorial = gui.panelTutorial.AddComponent<TutorialController>();
		tutorial.tutorialWelcome = Go("Tutorial welcome", c);
		tutorial.tutorialGarbageStart = Go("Tutorial garbage start", c);
		tutorial.tutorialGarbage = Go("Tutorial garbage", c);
		tutorial.tutorialParking = Go("Tutorial parking", c);
		tutorial.tutorialParkingStart = Go("Tutorial parking start", c);
		tutorial.tutorialEnd = Go("Tutorial end", c);

		// The first-steering panel is built last and has an empty Content.
		Panel(ui, "panelFirstSteering", out gui.panelFirstSteering);
	}
}
