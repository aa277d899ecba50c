/*
 * Checks the menus through the same command interface: the loader's delay, the ride, mode and
 * level lists, settings, the shop and product effects, the back key on each screen, and progress
 * that survives reloading the game scene. Several tests write straight into the game manager's
 * progress arrays or unlock state before tapping, so each menu is checked against known values.
 * The levelStars, levelScores, levelsUnlocked and levelTimes arrays are indexed by car first, then
 * by level.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;
using Modes = GameManager.GameModes;

/// <summary>Jobs 2-8 and 28: the loader, the menus, the shop, the back key and the saved progress.</summary>
public class MenuTests : GameTest
{
	/// <summary>
	/// One frame after Escape lets the screen change take effect before the next check.
	/// </summary>
	void Back() { Run("key Escape", "frames 1"); }
	static Transform Child(string name, string path) { return Find(name).transform.Find(path); }
	static UISprite Sprite(string name, string path) { return Child(name, path).GetComponent<UISprite>(); }

	[Fact]
	public void LoaderWaitsTwoSecondsThenLoadsItsLevel()
	{
		Start();
		// Level 0 is the loader's target, then scene 2 loads. The loop steps single frames until
		// the loader object is gone or 5 s pass, so a loader that never finishes fails the range
		// check instead of hanging the test.
		Loader.levelToLoad = 0;
		Run("load 2", "frames 1");
		float from = Time.time;
		while(GameObject.Find("Loader") != null && Time.time < from + 5)
			Run("frames 1");
		// Start runs a frame after the load: then 2 s, to within a frame.
		Assert.InRange(Time.time - from, 2 + 1 / 30f, 2.1f);
		Assert.NotNull(GameObject.Find("Loading screen"));
	}

	[Fact]
	public void CarButtonsShowTheirStarsAndOpenTheLevels()
	{
		Start();
		// Three stars on level 1 and two on level 4 of car 1 add up to the "5/30" label, while car
		// 0 shows none.
		Game.levelStars[1][1] = 3;
		Game.levelStars[1][4] = 2;
		Run("tap Car 1");
		Assert.Equal(1, Game.selectedCar);
		Assert.True(Shown("panelLevels"));
		Back();
		Assert.Equal("5/30", Child("Car 1", "Label - stars").GetComponent<UILabel>().text);
		Assert.Equal("0/30", Child("Car 0", "Label - stars").GetComponent<UILabel>().text);
	}

	[Fact]
	public void ModesShowTheIntroOnceAndOnlyUnlockedOnesSelect()
	{
		Start();
		// The first entry shows the steering intro and the second goes on to the mode list, so the
		// intro appears only once.
		Run("send GUI EnterChooseMode");
		Assert.True(Shown("panelFirstSteering"));
		Run("send GUI EnterChooseMode", "frames 1");
		Assert.True(Shown("panelChooseMode"));
		// Normal mode is open from the start and fun is locked. Tapping fun offers the unlock,
		// buying fails, and normal stays selected.
		Assert.Equal("Lock-OPEN", Sprite("Mode normal", "Lock").spriteName);
		Assert.Equal("Lock", Sprite("Mode fun", "Lock").spriteName);
		Assert.Contains("Show Unlock dialog", Run("tap Mode fun"));
		Assert.Contains("mode_fun not bought", Run("send Mode fun BuyProduct"));
		Assert.False(Game.IsModeUnlocked(Modes.fun));
		Assert.Equal(Modes.normal, Game.selectedMode);
		Assert.True(Shown("panelChooseMode"));
		// After an unlock in code and one frame, the lock shows open, and tapping fun selects it
		// and opens the levels.
		Game.UnlockMode(Modes.fun);
		Run("frames 1", "tap Mode fun");
		Assert.Equal("Lock-OPEN", Sprite("Mode fun", "Lock").spriteName);
		Assert.Equal(Modes.fun, Game.selectedMode);
		Assert.True(Shown("panelLevels"));
	}

	[Fact]
	public void LevelListShowsProgressAndStartsOnlyUnlockedLevels()
	{
		Start();
		// Car 0's level 1 gets score and stars 2, and car 1's level 2 is unlocked with 3. Opening
		// car 1 first and then car 0 checks that car 0's list shows car 0's values.
		Game.levelScores[0][1] = Game.levelStars[0][1] = 2;
		Game.levelsUnlocked[1][2] = 1;
		Game.levelScores[1][2] = Game.levelStars[1][2] = 3;
		Run("tap Car 1", "key Escape", "frames 1", "tap Car 0");
		Assert.False(Child("Level 01", "Info/Lock").gameObject.activeSelf);
		Assert.True(Child("Level 01", "Info/Door").gameObject.activeSelf);
		Assert.Equal("2", Child("Level 01", "Info/Label - score").GetComponent<UILabel>().text);
		// Two stars enable the first two of the three star sprites.
		Assert.Equal(new[] { true, true, false }, Child("Level 01", "Info/Stars").GetComponentsInChildren<UISprite>().Select(s => s.enabled));
		// Car 0's level 2 stays locked: it has no door, a score of 0 and no stars, and tapping it
		// starts nothing.
		Assert.True(Child("Level 02", "Info/Lock").gameObject.activeSelf);
		Assert.False(Child("Level 02", "Info/Door").gameObject.activeSelf);
		Assert.Equal("0", Child("Level 02", "Info/Label - score").GetComponent<UILabel>().text);
		Assert.DoesNotContain(true, Child("Level 02", "Info/Stars").GetComponentsInChildren<UISprite>().Select(s => s.enabled));
		Run("tap Level 02");
		Assert.False(Game.inGame);
		Assert.True(Shown("panelLevels"));
		Run("tap Level 01");
		Assert.True(Game.inGame && Shown("panelGame"));
		Assert.Equal(1, Game.currentLevel);
	}

	[Fact]
	public void SettingsSwitchSteeringSoundHandAndSensitivity()
	{
		Start();
		// Button steering turns wheel and tilt off, the music and sfx taps mute both, and
		// left-handed clears rightHanded.
		Run("send GUI EnterSettings", "tap Settings buttons", "tap Settings music", "tap Settings sfx", "tap Settings leftHanded");
		GameManager.Settings s = Game.settings;
		Assert.Equal(new[] { false, true, false, true, true, false }, new[] { s.wheelSteering, s.buttonSteering, s.tiltSteering, s.muteMusic, s.muteFX, s.rightHanded });
		// The music source itself is muted, not only the setting.
		Assert.True(Game.music.mute);
		// wheel, buttons, tilt, music, sfx, rightHanded, leftHanded
		Assert.Equal(new[] { false, true, false, false, false, false, true }, Enum.GetNames(typeof(SettingsButtons.SettingsButtonTypes)).Select(b => Sprite("Settings " + b, "Sprite - on").enabled));
		// Six presses up and eleven down pin sensitivity at 10 and then at 0, the two ends the
		// checks expect.
		Run(Enumerable.Repeat("send GUI SensitivityUp", 6).ToArray());
		Assert.Equal(10, s.sensitivity);
		Run(Enumerable.Repeat("send GUI SensitivityDown", 11).ToArray());
		Assert.Equal(0, s.sensitivity);
		Run("send GUI LeaveSettings");
		Assert.True(Shown("panelChooseRide"));
		Assert.False(Shown("panelSettings"));
		// The lowest sensitivity still steers, if slowly.
		Run("tap Car 0", "tap Level 01", "hold Turn right", "frames 30");
		// Even at 0, thirty frames of holding right push steering past 0.3.
		Assert.True(TouchSteering.instance.steerValue > 0.3f);
	}

	[Fact]
	public void ShopBuysNothingFromAStoreThatDoesNotPay()
	{
		Start();
		Run("send GUI EnterShop");
		Assert.True(Shown("panelShop"));
		// Buying mode_all and a level unlock from a store that never completes a purchase changes
		// nothing: ads stay on, fun stays locked and car 0's level 2 stays locked.
		Run("send Shop modeAll BuyProduct", "send Shop unlockLevel BuyProduct");
		Assert.False(Game.removeAds || Game.IsModeUnlocked(Modes.fun));
		Assert.Equal(0, Game.levelsUnlocked[0][2]);
		Run("send GUI LeaveShop");
		Assert.True(Shown("panelChooseRide"));
		Assert.False(Shown("panelShop"));
	}

	// Android product ids, and an iOS one for remove ads.
	[Theory]
	[InlineData("mode_baby", "baby", true, 0, false)]
	[InlineData("mode_fun", "fun", true, 0, false)]
	[InlineData("mode_kids", "kids", true, 0, false)]
	[InlineData("remove_ads_mb_paid", "", true, 0, false)]
	[InlineData("protection", "", false, 5, false)]
	[InlineData("unlock_level", "", false, 0, true)]
	[InlineData("mode_all", "fun kids baby", true, 0, true)]
	[InlineData("no_such_item", "", false, 0, false)]
	public void ConsumeProductGivesTheItemsEffect(string id, string modes, bool noAds, int protections, bool allLevels)
	{
		Start();
		// Each id is checked on four effects: which of the mode names in the modes argument are
		// unlocked, remove ads, protections from mode, and whether every level of every car is
		// unlocked. An empty modes string matches no mode, and an unknown id changes nothing.
		ShopController.instance.ConsumeProduct(id);
		foreach(Modes mode in new[] { Modes.fun, Modes.kids, Modes.baby })
			Assert.Equal(modes.Contains(mode.ToString()), Game.IsModeUnlocked(mode));
		Assert.Equal(noAds, Game.removeAds);
		Assert.Equal(protections, Game.crashProtectionsFromMode);
		Assert.Equal(allLevels, Game.levelsUnlocked.All(car => car.All(level => level == 1)));
	}

	[Fact]
	public void BackKeyGoesWhereEachScreenSays()
	{
		Start();
		foreach(string screen in new[] { "Shop", "Settings" })
		{
			// Back from the shop and from settings returns to the ride choice with the screen
			// hidden.
			Run("send GUI Enter" + screen);
			Back();
			Assert.True(Shown("panelChooseRide"));
			Assert.False(Shown("panel" + screen));
		}
		// Two entries are needed to get past the steering intro.
		Run("send GUI EnterChooseMode", "send GUI EnterChooseMode");
		Back();
		Assert.True(Shown("panelChooseRide"));
		// Level 02 is locked, so tapping it stays in the level list. Back from there returns to
		// the ride choice, and back from the ride choice asks to quit.
		Run("tap Car 0", "tap Level 02");
		Back();
		Assert.True(Shown("panelChooseRide"));
		Back();
		Assert.True(EngineHost.quitRequested);

		Start();
		// In game, back pauses with timeScale 0 and back again resumes with timeScale 1. Back from
		// the level list opened during the pause returns to the pause.
		Run("tap Car 0", "tap Level 01", "frames 1");
		Back();
		Assert.True(Shown("panelPause"));
		Assert.Equal(0, Time.timeScale);
		Back();
		Assert.True(Shown("panelGame"));
		Assert.Equal(1, Time.timeScale);
		Run("send GUI Pause", "send GUI EnterLevels");
		Back();
		Assert.True(Shown("panelPause"));
		Back();
		// Back does not close the continue offer. After cancelling, back stays on the failed
		// summary, and so does back from the level list opened there. Nothing in game asks to
		// quit.
		Game.ShowContinue(false);
		Back();
		Assert.True(Shown("panelContinue"));
		Run("send GUI CancelContinue");
		Back();
		Assert.True(Shown("panelSummaryFailed"));
		Run("send GUI EnterLevels");
		Back();
		Assert.True(Shown("panelSummaryFailed"));
		Assert.False(EngineHost.quitRequested);
	}

	[Fact]
	public void ProgressIsSavedAndLoadedAgain()
	{
		Start();
		// Driving 205 frames, braking 50 and standing 120 in the parking area wins level 01 of car
		// 0.
		Run("tap Car 0", "tap Level 01", "frames 30", "touch 0 1100 600", "frames 205", "touch 0 1100 100", "frames 50", "lift 0", "frames 120");
		Assert.True(Game.win);
		Run("send GUI LoadMainMenu");
		// The best time is read before the reload so it can be compared afterwards.
		float time = Game.levelTimes[0][1];
		Game.UnlockMode(Modes.kids);
		ShopController.instance.ConsumeProduct(PluginsConfiguration.ShopItems.removeAds);
		ShopController.instance.ConsumeProduct(PluginsConfiguration.ShopItems.protection);
		// The game scene loads again: its new game manager holds only what PlayerPrefs kept.
		Run("load 1", "frames 2");
		// Three stars, score 3 and level 2 unlocked come back from the saved data, as do remove
		// ads, the kids mode and 5 protections.
		Assert.Equal(new[] { 3, 3, 1 }, new[] { Game.levelStars[0][1], Game.levelScores[0][1], Game.levelsUnlocked[0][2] });
		Assert.True(time > 0);
		Assert.Equal(time, Game.levelTimes[0][1]);
		Assert.True(Game.removeAds && Game.IsModeUnlocked(Modes.kids));
		Assert.Equal(5, Game.crashProtectionsFromMode);
		// The reloaded scene plays as the first: a slower win keeps the saved best time.
		Run("tap Car 0", "tap Level 01", "frames 60");
		// After 60 frames no checkpoint is counted yet, as on the first play.
		Assert.Equal("00/03", Find("Label - checkpoints").GetComponent<UILabel>().text);
		// The second run waits 30 frames longer before driving, so it wins more slowly. The best
		// time keeps the first value, and its label differs from the run's time.
		Run("touch 0 1100 600", "frames 205", "touch 0 1100 100", "frames 50", "lift 0", "frames 120");
		Assert.True(Game.win && Shown("panelSummary"));
		Assert.Equal(time, Game.levelTimes[0][1]);
		// The best-time label shows whole seconds in the form 00:ss.
		Assert.Equal("00:" + ((int)time).ToString("00"), Find("Label - best time").GetComponent<UILabel>().text);
		Assert.NotEqual(Find("Label - best time").GetComponent<UILabel>().text, Find("Label - time").GetComponent<UILabel>().text);
	}
}
