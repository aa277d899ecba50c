/*
 * Plays the game through GameTest's command interface. Each test starts the program, picks car 0
 * and a level, then steps frames while sending taps, touches and held buttons, and checks the
 * scene, the game manager, the camera and the vehicle between steps. Frame counts stand for time
 * at 30 frames a second. Touch 0 at x 1100 works as the pedals: y 600 drives forward and y 100
 * brakes, as the braking test shows.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class GameplayTests : GameTest
{
	/// <summary>
	/// Level 01 is the default level, and five frames pass before the test's own steps.
	/// </summary>
	void Play(string level = "Level 01")
	{
		Start();
		Run("tap Car 0", "tap " + level, "frames 5");
	}

	static Transform Vehicle { get { return VehicleManager.instance.currentVehicle.transform; } }
	static CarControl Car { get { return VehicleManager.instance.CurrentCarControl; } }
	/// <summary>
	/// The car's velocity along its own forward axis is positive when it drives ahead and negative
	/// when it reverses, and the braking test checks that sign.
	/// </summary>
	static float Speed { get { return Vector3.Dot(Car.rigidbody.velocity, Car.transform.forward); } }

	[Fact]
	public void PauseHelpPagesWrapAndThePauseMenuLeadsOn()
	{
		Play("Level 00");
		// From the first help page, "previous" lands on page 1 and "next" from there returns to
		// page 0, so the pages wrap both ways. The pause keeps timeScale at 0 throughout.
		Run("send GUI Pause", "send GUI OpenHelp", "send GUI HelpPreviousPage");
		Assert.Equal(0, Time.timeScale);
		Assert.True(Shown("panelsHelp 1"));
		Run("send GUI HelpNextPage");
		Assert.True(Shown("panelsHelp 0"));
		Assert.False(Shown("panelsHelp 1"));
		Run("send GUI CloseHelp");
		Assert.True(Shown("panelPause"));
		// Escape from the pause menu resumes play and puts timeScale back to 1.
		Run("key Escape", "frames 1");
		Assert.True(Shown("panelGame"));
		Assert.Equal(1, Time.timeScale);
		Run("send GUI NextLevel", "touch 0 1100 600", "frames 30", "lift 0");
		Assert.Equal(1, Game.currentLevel);
		// Going past level 1 is refused because the paid level unlock is not bought, so the
		// current level stays 1.
		Assert.Contains("unlock_levels_mb_paid not bought", Run("send GUI NextLevel"));
		Assert.Equal(1, Game.currentLevel);
		Run("send GUI Retry", "frames 1");
		// Retry puts the vehicle back at the start, with z under 0.1.
		Assert.True(Vehicle.position.z < 0.1f);
		// Aborting passes ad point 2, returns to the ride choice and leaves the game no longer
		// running.
		Assert.Contains("ad point 2", Run("send GUI AbortGame000"));
		Assert.True(Shown("panelChooseRide"));
		Assert.False(Game.inGame);
	}

	[Fact]
	public void CameraButtonsTurnWhileHeldAndSwitchViews()
	{
		Play();
		CamSmoothFollow cam = Get<CamSmoothFollow>("Main Camera");
		// Thirty frames of holding turn the orbit by 90 degrees. The thirty frames after release
		// leave it there, so turning stops with the button.
		Run("hold Camera turnLeft", "frames 30", "release Camera turnLeft", "frames 30");
		Assert.Equal(-90, cam.orbitAngle, 0);
		// The center view lifts the camera above 15 units within 60 frames.
		Run("tap Camera center", "frames 60");
		Assert.True(cam.transform.position.y > 15);
		Run("tap Camera front", "frames 1");
		Assert.Equal(CamSmoothFollow.CameraModes.front, cam.cameraMode);
		Near(Vehicle.Find("Front").position, cam.transform.position);
		// Auto returns to follow mode and resets the orbit angle to 0.
		Run("tap Camera auto");
		Assert.Equal(CamSmoothFollow.CameraModes.follow, cam.cameraMode);
		Assert.Equal(0, cam.orbitAngle);
		// For planes, a second front tap toggles back to follow. The camera component is fetched
		// again after the restart.
		Start(VehicleManager.VehicleTypes.planes);
		Run("tap Car 0", "tap Level 01", "tap Camera front");
		cam = Get<CamSmoothFollow>("Main Camera");
		Assert.Equal(CamSmoothFollow.CameraModes.front, cam.cameraMode);
		Run("tap Camera front");
		Assert.Equal(CamSmoothFollow.CameraModes.follow, cam.cameraMode);
	}

	[Fact]
	public void TurnButtonsSteerWhileHeld()
	{
		Start();
		// Button steering is chosen in settings before the level starts, so the Turn buttons
		// steer.
		Run("send GUI EnterSettings", "tap Settings buttons", "send GUI LeaveSettings", "tap Car 0", "tap Level 01");
		Run("touch 0 1100 600", "hold Turn right", "frames 60");
		// Sixty frames of holding push steering close to full right and move the car to x above 1.
		// Thirty frames after release bring steering back near zero.
		Assert.True(TouchSteering.instance.steerValue > 0.95f);
		Assert.True(Vehicle.position.x > 1);
		Run("release Turn right", "frames 30");
		Assert.True(TouchSteering.instance.steerValue < 0.05f);
	}

	[Fact]
	public void TutorialGuidesThroughLevelZeroBackToTheMenu()
	{
		Play("Level 00");
		Assert.True(Shown("Tutorial welcome"));
		Run("send panelTutorial ShowGarbageInfo");
		Assert.False(Shown("Tutorial welcome"));
		Assert.True(Shown("Tutorial garbage"));
		// Driving 150 frames after closing the garbage start brings on the parking step, and the
		// end step is not shown yet.
		Run("send panelTutorial ShowGarbageStart", "send panelTutorial CloseGarbageStart", "touch 0 1100 600", "frames 150");
		Assert.False(Shown("Tutorial garbage start"));
		Assert.True(Shown("Tutorial parking"));
		Assert.False(Shown("Tutorial end"));
		// After the parking start, the car waits 55 frames, brakes for 50 and stands for 120. That
		// ends the tutorial with its own end panel, not the summary.
		Run("send panelTutorial ShowParkingStart", "send panelTutorial CloseParkingStart", "frames 55", "touch 0 1100 100", "frames 50", "lift 0", "frames 120");
		Assert.True(Shown("Tutorial end"));
		Assert.False(Shown("panelSummary"));
		Run("send panelTutorial EndTutorial");
		Assert.True(Shown("panelChooseRide"));
		Assert.False(Game.inGame);
		// Finishing the tutorial leaves car 0 with no stars counted.
		Assert.Equal("0/30", Find("Car 0").transform.Find("Label - stars").GetComponent<UILabel>().text);
	}

	[Fact]
	public void MapMarksCheckpointsParkingAndPlayer()
	{
		Play();
		Transform map = Find("Map").transform, parking = Find("Parking pointer").transform;
		// Inactive markers are included so the same three objects can still be checked once they
		// are hidden. They sit at z 30, 60 and 90 on the map.
		GameObject[] marks = map.GetComponentsInChildren<Transform>(true).Where(t => t.name == "Map checkpoint(Clone)").Select(t => t.gameObject).ToArray();
		Assert.Equal(new[] { 30f, 60f, 90f }, marks.Select(m => m.transform.localPosition.z));
		// The parking pointer starts hidden at (0, 40, 120), and map marks are placed at height
		// 40.
		Assert.False(parking.gameObject.activeSelf);
		Near(new Vector3(0, 40, 120), parking.localPosition);
		Run("touch 0 1100 600", "frames 100");
		// After 100 frames of driving, only the first checkpoint is passed and only its marker is
		// hidden. The player pointer follows the vehicle's x and z at height 40.
		Assert.Equal(new[] { false, true, true }, marks.Select(m => m.activeSelf));
		Near(new Vector3(Vehicle.position.x, 40, Vehicle.position.z), Find("Player pointer").transform.localPosition);
		Run("frames 100");
		// By 200 frames all three checkpoints are passed, every marker is hidden and the parking
		// pointer shows.
		Assert.True(parking.gameObject.activeSelf);
		Assert.DoesNotContain(marks, m => m.activeSelf);
	}

	[Fact]
	public void HudStaysBeforeTheCameraWithItsElementsPlaced()
	{
		Play();
		Run("touch 0 1100 600", "frames 60");
		Transform cam = Find("Main Camera").transform, board = Find("Board").transform;
		Camera camera = cam.GetComponent<Camera>();
		// The HUD hangs under the camera one unit ahead of it. The speedometer sits at the view's
		// top-right corner at the near clip plane, and the fuel gauge sits half a unit above the
		// board.
		Assert.Same(cam, Find("HUD").transform.parent);
		Near(cam.position + cam.forward, Find("HUD").transform.position);
		Near(camera.ViewportToWorldPoint(new Vector3(1, 1, camera.nearClipPlane)), Find("Speedometer").transform.position);
		Near(board.position + board.up * 0.5f, Find("Fuel gauge").transform.position);
	}

	[Fact]
	public void AdPointsShowAdsButNotInTheTutorialNorAfterRemoveAds()
	{
		// A separate writer catches the start-up log, because Run returns only what its own
		// commands print, counted from the output length at the call.
		var log = new StringWriter();
		Console.SetOut(log);
		Program.Start(VehicleManager.VehicleTypes.cars);
		Assert.Contains("Analysis: device info not sent", log.ToString());
		Start();
		// Level 00 is the tutorial, which shows no ads.
		string tutorial = Run("tap Car 0", "tap Level 00");
		Assert.Contains("No ads in tutorial mode.", tutorial);
		Assert.DoesNotContain("no ad shown", tutorial);
		Run("send GUI LoadMainMenu", "tap Car 0");
		// Starting a level passes ad point 0, pausing passes ad point 3 and retrying passes ad
		// point 1, and none of them shows an ad here.
		Assert.Contains("no ad shown for ad point 0", Run("tap Level 01"));
		Assert.Contains("no ad shown for ad point 3", Run("send GUI Pause"));
		Assert.Contains("no ad shown for ad point 1", Run("send GUI Retry"));
		// Once remove ads is consumed, pausing, retrying and aborting no longer reach any ad
		// point.
		ShopController.instance.ConsumeProduct(PluginsConfiguration.ShopItems.removeAds);
		Assert.DoesNotContain("no ad shown", Run("send GUI Pause", "send GUI Retry", "send GUI AbortGame000"));
	}

	[Fact]
	public void ArrowBuoyAndRideModelMove()
	{
		Start();
		Transform arrow = Find("Parking arrow").transform, buoy = Find("Buoy").transform;
		// Sampling 108 frames covers 3.6 s of the arrow's bob and 150 frames covers 5 s of the
		// buoy's. The ranges put the arrow between 3 and 5 and the buoy within about 0.1 of 0.
		float[] arrowY = new float[108], buoyY = new float[150];
		for(int i = 0; i < 150; i++)
		{
			Run("frames 1");
			if(i < 108)
				arrowY[i] = arrow.position.y;
			buoyY[i] = buoy.position.y;
		}
		Assert.InRange(arrowY.Min(), 2.99f, 3.05f);
		Assert.InRange(arrowY.Max(), 4.95f, 5.01f);
		Assert.InRange(buoyY.Min(), -0.1f, -0.09f);
		Assert.InRange(buoyY.Max(), 0.09f, 0.1f);
		// The buoy moves only up and down and stays at x 8, z 50.
		Near(new Vector3(8, buoy.position.y, 50), buoy.position);
		Transform model = Find("Ride model").transform;
		Quaternion before = model.localRotation;
		// With timeScale at 0, the model still turns 45 degrees in 15 frames, so its turn runs on
		// unscaled time.
		Time.timeScale = 0;
		Run("frames 15");
		Assert.Equal(45, Quaternion.Angle(before, model.localRotation), 1);
	}

	[Fact]
	public void ControlsMoveToSavedPositionsAndWithHandedness()
	{
		Start();
		MotorElementSetup pedals = Get<MotorElementSetup>("Pedals");
		// The pedals are moved by hand. SaveLeftPosition keeps that spot, ChangeToRight moves them
		// to rightSetup, ChangeToLeft returns them to the saved spot, and SaveRightPosition writes
		// the current spot into rightSetup.
		pedals.transform.localPosition = new Vector3(0.5f, -0.2f, 0);
		Run("send Pedals SaveLeftPosition", "send Pedals ChangeToRight");
		Near(pedals.rightSetup, pedals.transform.localPosition);
		Run("send Pedals ChangeToLeft");
		Near(new Vector3(0.5f, -0.2f, 0), pedals.transform.localPosition);
		Run("send Pedals SaveRightPosition");
		Near(new Vector3(0.5f, -0.2f, 0), pedals.rightSetup);
		Start();
		// Choosing left-handed in the pause settings moves both the pedals and the stick to their
		// left setups. Choosing right-handed moves the stick back.
		Run("tap Car 0", "tap Level 01", "send GUI Pause", "send GUI EnterSettings", "tap Settings leftHanded");
		pedals = Get<MotorElementSetup>("Pedals");
		MotorElementSetup stick = Get<MotorElementSetup>("Stick");
		Near(pedals.leftSetup, pedals.transform.localPosition);
		Near(stick.leftSetup, stick.transform.localPosition);
		Run("tap Settings rightHanded");
		Near(stick.rightSetup, stick.transform.localPosition);
	}

	[Fact]
	public void BrakingReversesOnlyAfterStoppedForAWhile()
	{
		Play();
		Run("touch 0 1100 600", "frames 30");
		// While driving ahead the gear is 1. Braking for 30 frames stops the car with motor input
		// 0. Only after 15 more frames stopped does the gear turn to -1 and the car roll
		// backwards.
		Assert.Equal(1, Car.gearInput);
		Assert.True(Speed > 4);
		Run("touch 0 1100 100", "frames 30");
		Assert.Equal(0, Speed, 1);
		Assert.Equal(0, Car.motorInput);
		Run("frames 15");
		Assert.Equal(-1, Car.gearInput);
		Assert.True(Speed < -0.5f);
	}
}
