using UnityEngine;
using System;

/// <summary>
/// The game's flow: starts levels, offers continues, ends games and keeps the progress in
/// PlayerPrefs, written at once whenever it changes.
/// </summary>
public class GameManager : SingletonBehaviour<GameManager> {

	public enum GameModes { normal, fun, kids, baby }

	[Serializable]
	public class Settings {
		public int sensitivity = 5;
		public bool muteMusic;
		public bool muteFX;
		public bool wheelSteering = true;
		public bool buttonSteering;
		public bool tiltSteering;
		public bool rightHanded = true;
	}

	public Settings settings = new Settings();

	public static event Action OnGameStart;
	public static event Action<bool> OnGameEnd;
	public static event Action OnShowContinue;
	public static event Action OnResumeFromContinue;

	public bool inGame;
	public bool gameEnded;
	public bool win;
	public bool everythingSet;
	public int selectedCar;
	public int currentLevel;
	public int crashProtectionsFromMode;
	public bool crashProtectionBought;

	// By car, then level; a time of 0 means no best time yet.
	public int[][] levelsUnlocked;
	public int[][] levelScores;
	public int[][] levelStars;
	public float[][] levelTimes;

	public float[] targetTimes;
	public GameObject[] gameLevels;	// one root per level, level 0 the tutorial
	public AudioSource music;

	private GameModes _selectedMode;
	private bool _removeAds;
	private bool continueShown;

	public int levels {
		get { return gameLevels.Length; }
	}

	// A mode's crash protections are loaded as soon as it is selected, so a pack bought in the
	// menus adds to the right count.
	public GameModes selectedMode {
		get { return _selectedMode; }
		set {
			_selectedMode = value;
			LoadProtections();
		}
	}

	public bool removeAds {
		get { return _removeAds; }
		set {
			_removeAds = value;
			PlayerPrefs.SetInt("RemoveAds", value ? 1 : 0);
		}
	}

	void Awake () {
		int cars = VehicleManager.instance.vehiclePrefabs.Length;
		levelsUnlocked = new int[cars][];
		levelScores = new int[cars][];
		levelStars = new int[cars][];
		levelTimes = new float[cars][];
		for (int car = 0; car < cars; car++) {
			levelsUnlocked[car] = new int[levels];
			levelScores[car] = new int[levels];
			levelStars[car] = new int[levels];
			levelTimes[car] = new float[levels];
			for (int level = 0; level < levels; level++) {
				// Levels 0 and 1 start unlocked.
				levelsUnlocked[car][level] = PlayerPrefs.GetInt(Key("Unlocked", car, level), level < 2 ? 1 : 0);
				levelScores[car][level] = PlayerPrefs.GetInt(Key("Score", car, level), 0);
				levelStars[car][level] = PlayerPrefs.GetInt(Key("Stars", car, level), 0);
				levelTimes[car][level] = PlayerPrefs.GetFloat(Key("Time", car, level), 0);
			}
		}
		_removeAds = PlayerPrefs.GetInt("RemoveAds", 0) == 1;
		LoadProtections();
		everythingSet = true;
	}

	string Key (string name, int car, int level) {
		return name + "_" + car + "_" + level;
	}

	// The fun mode starts with 15 protections and kids with 20, as the shop promises.
	void LoadProtections () {
		int first = selectedMode == GameModes.fun ? 15 : selectedMode == GameModes.kids ? 20 : 0;
		crashProtectionsFromMode = PlayerPrefs.GetInt("ProtectionFromMode" + selectedMode, first);
	}

	public void StartGame () {
		Time.timeScale = 1;
		for (int i = 0; i < gameLevels.Length; i++)
			gameLevels[i].SetActive(i == currentLevel);
		inGame = true;
		gameEnded = false;
		win = false;
		continueShown = false;
		LoadProtections();
		VehicleManager.instance.StartGame();
		if (OnGameStart != null)
			OnGameStart();
	}

	public void Pause () {
		Time.timeScale = 0;
		VehicleManager.instance.currentVehicle.SoundOff();
	}

	public void Resume () {
		Time.timeScale = 1;
		VehicleManager.instance.currentVehicle.SoundOn();
	}

	// Called on a crash, and every frame while a plane is out of fuel: one offer at a time.
	public void ShowContinue (bool fuelRunOut) {
		if (gameEnded || continueShown)
			return;
		continueShown = true;
		if (OnShowContinue != null)
			OnShowContinue();
	}

	public void ResumeFromContinue () {
		continueShown = false;
		BaseVehicle vehicle = VehicleManager.instance.currentVehicle;
		if (vehicle.respawnAfterContinue) {
			Transform place = vehicle.respawnPlace == CollisionRespawn.RespawnTypes.spawnArea ? VehicleManager.instance.spawnPoint : ParkingArea.instance.CurrentCheckpoint();
			vehicle.transform.position = place.position;
			vehicle.transform.rotation = place.rotation;
			vehicle.respawnAfterContinue = false;
		}
		PlayerPrefs.SetInt("ProtectionFromMode" + selectedMode, crashProtectionsFromMode);
		if (OnResumeFromContinue != null)
			OnResumeFromContinue();
	}

	public void GameOver (bool win) {
		if (gameEnded)
			return;
		gameEnded = true;
		this.win = win;
		// Level 0, the tutorial, keeps no result: a car's stars count the ten levels after it (N/30).
		if (win && currentLevel > 0) {
			Timer timer = GUIController.instance.timer;
			int car = selectedCar;
			int level = currentLevel;
			if (timer.score > levelStars[car][level])
				levelStars[car][level] = timer.score;
			if (timer.score > levelScores[car][level])
				levelScores[car][level] = timer.score;
			if (levelTimes[car][level] == 0 || timer.guiTime < levelTimes[car][level])
				levelTimes[car][level] = timer.guiTime;
			PlayerPrefs.SetInt(Key("Stars", car, level), levelStars[car][level]);
			PlayerPrefs.SetInt(Key("Score", car, level), levelScores[car][level]);
			PlayerPrefs.SetFloat(Key("Time", car, level), levelTimes[car][level]);
			if (level + 1 < levels)
				Unlock(car, level + 1);
		}
		if (OnGameEnd != null)
			OnGameEnd(win);
	}

	void Unlock (int car, int level) {
		levelsUnlocked[car][level] = 1;
		PlayerPrefs.SetInt(Key("Unlocked", car, level), 1);
	}

	public bool IsModeUnlocked (GameModes mode) {
		return mode == GameModes.normal || PlayerPrefs.GetInt("ModeUnlocked" + mode, 0) == 1;
	}

	public void UnlockMode (GameModes mode) {
		PlayerPrefs.SetInt("ModeUnlocked" + mode, 1);
	}

	public void UnlockAllLevels () {
		for (int car = 0; car < levelsUnlocked.Length; car++)
			for (int level = 0; level < levels; level++)
				Unlock(car, level);
	}

	public void MusicToggle () {
		music.mute = settings.muteMusic;
	}
}
