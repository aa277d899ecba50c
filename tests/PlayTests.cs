/*
 * Plays levels for each vehicle type, then pins down the rules behind them. It covers spawning and
 * camera framing, the level banner, the timer and its stars, driving, floating and flying,
 * checkpoints and parking, winning and saving, crashes with the continue offer, fuel, and the
 * extra time each mode gives. Several tests place the vehicle with Put, or set game manager, level
 * or timer fields directly, to reach a case without driving to it. On level 1, checkpoints lie at
 * z 30, 60 and 90 and the obstacle at x 15, z 38 to 42.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;
using Types = VehicleManager.VehicleTypes;
using Modes = GameManager.GameModes;

/// <summary>Jobs 9-17, playing a level, then the rules they rest on.</summary>
public class PlayTests : GameTest
{
	static BaseVehicle Vehicle { get { return VehicleManager.instance.currentVehicle; } }
	static Timer Timer { get { return GUIController.instance.timer; } }
	static string Checkpoints { get { return Get<UILabel>("Label - checkpoints").text; } }

	/// <summary>
	/// Places the vehicle and gives it a velocity without driving, so a test can set up a crash or
	/// a stop in a given area.
	/// </summary>
	static void Put(Vector3 position, Vector3 velocity)
	{
		Vehicle.transform.position = position;
		Vehicle.rigidbody.velocity = velocity;
	}

	[Theory]
	[InlineData(Types.cars, 8, 3)]
	[InlineData(Types.boats, 17, 8)]
	[InlineData(Types.planes, 17, 8)]
	[InlineData(Types.choppers, 15, 6)]
	public void TheVehicleSpawnsAtTheSpawnAreaWithItsCameraFraming(Types type, float distance, float height)
	{
		Start(type);
		Run("tap Car 0", "tap Level 01");
		// The name drops the type's trailing s: boats gives "Player boat 0(Clone)" and choppers
		// gives "Player chopper 0(Clone)". Cars get camera distance 8 and height 3, and the other
		// types 15 to 17 and 6 to 8.
		Assert.Equal("Player " + type.ToString().TrimEnd('s') + " 0(Clone)", Vehicle.name);
		Assert.Equal(Find("Spawn area").transform.position, Vehicle.transform.position);
		Assert.Equal(distance, VehicleManager.instance.playerCamera.distance);
		Assert.Equal(height, VehicleManager.instance.playerCamera.height);
	}

	[Fact]
	public void StartingALevelShowsTheBannerResetsTheTimerWakesTheMapAndPassesAnAdPoint()
	{
		Start();
		// Starting level 01 passes ad point 0. At 70 frames, about 2.3 s, the banner is still up,
		// level root 1 shows and the map is enabled.
		Assert.Contains("no ad shown for ad point 0", Run("tap Car 0", "tap Level 01", "frames 70"));
		Assert.Equal("关卡 01", Get<UILabel>("Label - big level").text);
		Assert.True(Shown("Level banner"));
		Assert.True(Shown("Level root 1"));
		Assert.True(Get<Map>("Map").enabled);
		Run("frames 10");	// 2.7 s
		Assert.False(Shown("Level banner"));
		// Starting the tutorial level resets the timer to 0.
		Run("send GUI LoadMainMenu", "tap Car 0", "tap Level 00");
		Assert.Equal(0, Timer.guiTime);
		Assert.True(Shown("Tutorial welcome"));
	}

	[Fact]
	public void TheTimerShowsMinutesAndSecondsAndTheThirdStarGoesAtTheTargetTime()
	{
		Start();
		// Level 1's target is 35 s; 1040 frames are 34.7 s, 1965 frames 65.5 s.
		Run("tap Car 0", "tap Level 01", "frames 1040");
		// At 34.7 s, still under the 35 s target, the third star is on.
		Assert.True(Timer.star3.enabled);
		Run("frames 925");
		// At 65.5 s the label reads 01:05. The third star is gone but the second remains, for a
		// score of 2.
		Assert.Equal("01:05 Sec", Get<UILabel>("Label - timer").text);
		Assert.False(Timer.star3.enabled);
		Assert.True(Timer.star2.enabled);
		Assert.Equal(2, Timer.score);
	}

	[Fact]
	public void PedalsAndTheWheelDriveTheCarAndItReversesAfterAStop()
	{
		Start();
		// Touch 1 dragged from x 300 to x 500 turns the wheel right, so the car moves sideways as
		// well as forward.
		Run("tap Car 0", "tap Level 01", "touch 0 1100 600", "frames 30", "touch 1 300 300", "frames 1", "touch 1 500 300", "frames 30");
		Assert.True(Vehicle.transform.position.z > 5);
		Assert.True(Vehicle.transform.position.x > 1);
		// Lifting the wheel and braking for 90 frames ends with the car going backwards faster
		// than 1 unit a second.
		Run("lift 1", "touch 0 1100 100", "frames 90");
		Assert.True(Vector3.Dot(Vehicle.rigidbody.velocity, Vehicle.transform.forward) < -1);
	}

	[Fact]
	public void GasBrakeAndSteeringPushAndTurnTheFloatingBoat()
	{
		Start(Types.boats);
		Run("tap Car 0", "tap Level 01", "touch 0 1100 600", "frames 90");
		Transform boat = Vehicle.transform;
		// After ninety frames of gas, the boat floats between height 0 and 1 while it moves ahead.
		Assert.InRange(boat.position.y, 0, 1);
		Assert.True(boat.position.z > 2);
		Run("touch 1 300 300", "frames 1", "touch 1 500 300", "frames 30");
		// Turning the wheel right swings the boat's heading towards +x.
		Assert.True(boat.forward.x > 0.2f);
		Run("lift 1", "touch 0 1100 100", "frames 90");
		Assert.True(Vehicle.speed < 0);

		// A boat built with a rigidbody of its own has it replaced by one with the boat's mass.
		Start(Types.boats);
		Find("Player boat 0").AddComponent<Rigidbody>();
		Run("tap Car 0", "tap Level 01", "frames 1");
		Assert.Equal(3000, Vehicle.rigidbody.mass);
	}

	[Fact]
	public void ThePlaneFliesByLeverAndStickAndAfterACrashAContinuePutsItBackBeforeTheLastCheckpoint()
	{
		Start(Types.planes);
		// Fun mode is chosen so that the continue resumes the game, which it does not do in normal
		// mode.
		Game.selectedMode = Modes.fun;
		Run("tap Car 0", "tap Level 01", "touch 0 1100 360", "frames 60");
		PlaneControl plane = Vehicle.GetComponent<PlaneControl>();
		// The lever at mid height sets throttle between 15 and 29, and by 60 frames checkpoint 1
		// is taken.
		Assert.InRange(plane.throtle, 15, 29);
		Assert.Equal("01/03", Checkpoints);
		Run("touch 1 300 360", "frames 1", "touch 1 500 360", "frames 45");
		Assert.True(plane.transform.position.x > 1);
		Assert.Equal("02/03", Checkpoints);
		// Into the obstacle; the continue takes back checkpoint 2 (z = 60) and puts the plane 50 m before it.
		Put(new Vector3(15, 15, 37), Vector3.forward);
		Run("lift 1", "frames 1");
		// The crash hides the plane and brings up the continue offer.
		Assert.False(plane.gameObject.activeSelf);
		Assert.True(Shown("panelContinue"));
		Run("send GUI UseContinue1");
		Assert.True(plane.gameObject.activeSelf);
		// The continue refills the fuel to 1 and drops the checkpoint count from 2 to 1.
		Assert.Equal(1, plane.fuel);
		Assert.Equal("01/03", Checkpoints);
		Assert.Equal(new Vector3(0, 11, 10), plane.transform.position);
		// It flies on towards checkpoint 2, not back round to its heading before the crash.
		Run("frames 40");
		Assert.True(Mathf.Abs(plane.transform.position.x) < 1, "off course at " + plane.transform.position);
	}

	[Fact]
	public void APlaneLeftAloneFliesStraightWhateverStepsRunBeforeItsFirstUpdate()
	{
		// Waiting 0, 1 or 2 frames before choosing the level must not let the plane drift more
		// than 0.5 off course within 30 frames.
		for(int wait = 0; wait < 3; wait++)
		{
			Start(Types.planes);
			Run("frames " + wait, "tap Car 0", "tap Level 01", "frames 30");
			Assert.True(Mathf.Abs(Vehicle.transform.position.x) < 0.5f, "off course at " + Vehicle.transform.position);
		}
	}

	[Fact]
	public void CheckpointsCountHideWithTheirMarkersAndTheLastOpensParking()
	{
		Start();
		// Without includeInactive, only shown markers count, so the number falls as checkpoints
		// are passed.
		Func<int> markers = () => Find("Map").GetComponentsInChildren<Transform>().Count(t => t.name == "Map checkpoint(Clone)");
		Run("tap Car 0", "tap Level 01", "frames 1");
		Assert.Equal(3, markers());
		// 100 frames of driving pass checkpoint 1, which is hidden both in the level and on the
		// map. Parking stays closed until all three are passed.
		Run("touch 0 1100 600", "frames 100");
		Assert.Equal("01/03", Checkpoints);
		Assert.False(Find("Level root 1").transform.Find("Checkpoint 1").gameObject.activeSelf);
		Assert.Equal(2, markers());
		Assert.False(Shown("Parking pointer"));
		Run("frames 100");
		Assert.Equal("03/03", Checkpoints);
		Assert.Equal(0, markers());
		Assert.True(Shown("Parking pointer"));
	}

	[Fact]
	public void StoppedInsideTheParkingAreaTheBarFillsAndTheLevelIsWon()
	{
		Start();
		// The car waits 30 frames, drives 205, brakes 50 and stands 45. At that point the progress
		// bar is partly full and the game is not over, and 75 more frames win it.
		Run("tap Car 0", "tap Level 01", "frames 30", "touch 0 1100 600", "frames 205", "touch 0 1100 100", "frames 50", "lift 0", "frames 45");
		Assert.True(Shown("Progress bar"));
		Assert.InRange(Get<UISprite>("Progress fill").fillAmount, 0.1f, 0.9f);
		Assert.False(Game.gameEnded);
		Run("frames 75");
		Assert.True(Game.win);
	}

	[Fact]
	public void APlaneWinsOnEnteringAPassThroughArea()
	{
		Start(Types.planes);
		// Left alone, the plane has not won at 90 frames and has entered the win area by 150.
		Run("tap Car 0", "tap Level 01", "frames 90");
		Assert.False(Game.gameEnded);
		Run("frames 60");
		Assert.True(Game.win);
	}

	[Fact]
	public void AWinSavesTheBestResultUnlocksTheNextLevelAndShowsTheSummaryAndALossTheFailedOne()
	{
		Start();
		// The first win comes at 75 frames, about 2.5 s, and saves that time. The retry's win
		// after 160 frames, about 5.3 s, is slower, so the saved time stays near 2.5 while the
		// summary shows 00:05 for this run and 00:02 as best. The PlayerPrefs keys end in car,
		// then level.
		Run("tap Car 0", "tap Level 01", "frames 75");
		Game.GameOver(true);
		Run("send GUI Retry", "frames 160");
		Game.GameOver(true);
		Assert.InRange(PlayerPrefs.GetFloat("Time_0_1"), 2.4f, 2.6f);
		Assert.Equal(3, PlayerPrefs.GetInt("Stars_0_1"));
		Assert.Equal(3, PlayerPrefs.GetInt("Score_0_1"));
		Assert.Equal(1, PlayerPrefs.GetInt("Unlocked_0_2"));
		Assert.True(Shown("panelSummary"));
		Assert.Equal("00:05", Get<UILabel>("Label - time").text);
		Assert.Equal("00:02", Get<UILabel>("Label - best time").text);
		Assert.Equal("任务完成！", Get<UILabel>("Label - well done").text);
		// Level 10 shows a different well-done text from level 1.
		Game.UnlockAllLevels();
		Run("send GUI LoadMainMenu", "tap Car 0", "tap Level 10");
		Game.GameOver(true);
		Assert.Equal("恭喜通关！", Get<UILabel>("Label - well done").text);
		// Cancelling the continue after a retry shows the failed summary and clears win.
		Run("send GUI Retry", "send GUI CancelContinue");
		Assert.True(Shown("panelSummaryFailed"));
		Assert.False(Game.win);
	}

	[Fact]
	public void ABoatHittingTheObstacleStopsTimeAndAFreeContinuePutsItBackAtTheSpawnArea()
	{
		Start(Types.boats);
		Game.selectedMode = Modes.kids;
		Run("tap Car 0", "tap Level 01", "frames 10");
		// Just before the obstacle (x = 15, z = 38..42), heading for it.
		Put(new Vector3(15, 0.5f, 32), new Vector3(0, 0, 10));
		Run("frames 10");
		// The timer is read ten frames after the push. It holds still while the offer is up and
		// runs on after the kids-mode continue puts the boat back at the spawn area.
		float time = Timer.guiTime;
		Run("frames 10");
		Assert.True(Shown("panelContinue"));
		Assert.Equal(time, Timer.guiTime);
		Run("send GUI UseContinue1");
		Assert.Equal(Find("Spawn area").transform.position, Vehicle.transform.position);
		Run("frames 10");
		Assert.True(Shown("panelGame"));
		Assert.True(Timer.guiTime > time);
	}

	// ---- rules

	[Fact]
	public void EachModeMovesTheStarThresholdsByItsExtraTime()
	{
		// Extra seconds are listed for each mode number, 0 to 3.
		float[] extra = { 0, 30, 60, 1000 };
		for(int m = 0; m < 4; m++)
		{
			Start();
			Game.selectedMode = (Modes)m;
			Run("tap Car 0", "tap Level 01", "frames 1");
			UISprite[] stars = { Timer.star3, Timer.star2, Timer.star1 };
			for(int k = 0; k < 3; k++)
			{
				// Each star goes at the 35 s target plus the mode's extra plus 45 s per star. With
				// no extra, star 3 is on at 34.95 s and off at 35, star 2 goes at 80 and star 1 at
				// 125, leaving scores 2, 1 and 0. With 30 s extra the three points are 65, 110 and
				// 155.
				Timer.guiTime = 35 + extra[m] + 45 * k - 0.05f;
				Run("frames 1");
				Assert.True(stars[k].enabled);
				Timer.guiTime += 0.05f;
				Run("frames 1");
				Assert.False(stars[k].enabled);
				Assert.Equal(2 - k, Timer.score);
			}
		}
	}

	[Theory]
	[InlineData(Modes.kids, "UseContinue1", true, 20)]
	[InlineData(Modes.fun, "UseContinue1", true, 14)]
	[InlineData(Modes.normal, "UseContinue1", false, 0)]
	[InlineData(Modes.normal, "UseContinue", false, 0)]
	[InlineData(Modes.fun, "CancelContinue", false, 15)]
	public void TheContinueOfferResumesOrEndsTheGame(Modes mode, string method, bool resumes, int protectionsLeft)
	{
		Start();
		Game.selectedMode = mode;
		Run("tap Car 0", "tap Level 01", "frames 1");
		// The car hits the obstacle (x = 15, z = 38..42), whose continue puts it back at the spawn area.
		Put(new Vector3(15, 0, 32), new Vector3(0, 0, 10));
		// At 10 units a second the car reaches the obstacle within twenty frames, and the offer
		// stops time.
		Run("frames 20");
		Assert.Equal(0, Time.timeScale);
		// In kids and fun mode, UseContinue1 resumes the game and uses one protection: fun goes
		// from 15 to 14, as the cancel case keeping 15 shows. Normal mode has no protections and
		// ends whichever method is sent.
		Run("send GUI " + method, "frames 1");
		Assert.Equal(resumes, Shown("panelGame"));
		Assert.Equal(!resumes, Shown("panelSummaryFailed"));
		Assert.Equal(protectionsLeft, Game.crashProtectionsFromMode);
		if(resumes)
			Assert.True(Vector3.Distance(Find("Spawn area").transform.position, Vehicle.transform.position) < 1);
	}

	[Fact]
	public void PlaneFuelRunsOutIntoTheOfferButNotInAColliderParkingAreaAndAContinueRefillsIt()
	{
		Start(Types.planes);
		Game.UnlockAllLevels();
		Game.selectedMode = Modes.fun;
		// A 1 s tank on level 2 is about half used after 15 frames and empty by 35. Inside the
		// parking area an empty tank brings no offer, but moved to z 50 the plane gets the offer
		// within 2 frames.
		Find("Level root 2").GetComponent<PlaneLevelSetup>().fuelTime = 1;
		Run("tap Car 0", "tap Level 02");
		PlaneControl plane = Vehicle.GetComponent<PlaneControl>();
		Put(new Vector3(0, 10, 120), Vector3.zero);	// in the parking area
		Run("frames 15");
		Assert.InRange(plane.fuel, 0.45f, 0.6f);
		Run("frames 20");
		Assert.Equal(0, plane.fuel);
		Assert.False(Shown("panelContinue"));
		Put(new Vector3(0, 10, 50), Vector3.zero);
		Run("frames 2");
		Assert.True(Shown("panelContinue"));
		// The continue refills the tank, which is again about half used after 15 more frames.
		Run("send GUI UseContinue1", "frames 15");
		Assert.InRange(plane.fuel, 0.45f, 0.6f);
		Assert.False(Shown("panelContinue"));

		// Beyond the map's range 7 % of the tank a second burns on top of the time: 1 s of 60 leaves 91 %.
		Start(Types.planes);
		// A range of 1 puts the plane beyond range from its first frame.
		Game.GetComponent<MaxRangeBlocker>().maxRange = 1;
		Run("tap Car 0", "tap Level 01", "frames 31");
		Assert.InRange(Vehicle.GetComponent<PlaneControl>().fuel, 0.9f, 0.92f);
	}

	[Fact]
	public void CheckpointsOutOfOrderAreRefusedAndParkingOpensOnlyAfterTheLast()
	{
		Start();
		Run("tap Car 0", "tap Level 01");
		Transform level = Find("Level root 1").transform;
		// TryToCheckPoint accepts checkpoints only in order. Taking 2 before 1 is refused, and
		// taking 1 a second time is refused. Parking opens only with the third.
		Func<int, bool> take = k => ParkingArea.instance.TryToCheckPoint(level.Find("Checkpoint " + k));
		Assert.False(take(2));
		Assert.Equal("00/03", Checkpoints);
		Assert.True(take(1));
		Assert.False(take(1));
		Assert.True(take(2));
		Assert.Equal("02/03", Checkpoints);
		Assert.False(ParkingArea.instance.canPark);
		Assert.True(take(3));
		Assert.Equal("03/03", Checkpoints);
		Assert.True(ParkingArea.instance.canPark);
		Assert.True(Shown("Parking pointer"));
	}
}
