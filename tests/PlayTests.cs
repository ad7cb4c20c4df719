/*
 * Drive whole scenes through a scripted player: Run takes commands such as click, wait, key,
 * touch, tilt, slide, shoot and quit, and after a scene change its output is expected to begin
 * with "level" and the scene name. Active, Text and Get look up scene objects by name, while
 * StartToMenu and StartRound bring the game to the menu or into a round. The tests cover menu
 * flow, options that must survive a restart, shop prices and purchases, round scoring and timing,
 * touch and tilt input, traffic lanes, and screenshots.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class MenuTests : GameTest
{
	[Fact]
	public void StartLoadsSettingsThenTheMenuAndLoaderLoadsTheLevel()
	{
		// Saved before Start, so the sensitivity value can only come from loading settings at
		// startup.
		SaveHelper.SaveFloat(SaveConstants.sensitivity, 0.8f);
		PlayerPrefs.Save();
		Program.Start();
		Assert.Equal(0.8f, Globals.sensitivity);
		// Init is expected 2.4 seconds in, and the menu 0.2 seconds after that.
		Assert.StartsWith("level Init", Run("wait 2.4"));
		Assert.StartsWith("level Menu", Run("wait 0.2"));

		// With no level name the loader falls back to the menu; with a name it loads that level.
		GameManager.levelToLoad = null;
		Application.LoadLevel("Loader");
		Assert.StartsWith("level Menu", Run("wait 0.1"));
		GameManager.levelToLoad = "Game2";
		Application.LoadLevel("Loader");
		Assert.StartsWith("level Game2", Run("wait 0.1"));
		// Rounds keep the screen awake, and going back to the menu restores the system setting.
		Assert.Equal(SleepTimeout.NeverSleep, Screen.sleepTimeout);
		Run("click menuPressed", "wait 0.1");
		Assert.Equal(SleepTimeout.SystemSetting, Screen.sleepTimeout);
	}

	[Fact]
	public void PlayOpensLevelsLevel2IsLockedEscapeClosesOrAsksToExit()
	{
		StartToMenu();
		Run("click playPressed");
		Assert.True(Active("levelDialog") && !Active("menuElements"));
		// Level 2 is locked, so clicking it leaves the game in Menu.
		Assert.StartsWith("level Menu", Run("click level2Pressed", "wait 0.1"));

		// The first Escape closes the level dialog; a second Escape on the bare menu asks to exit,
		// and yes sets Player.quit.
		Run("key Escape");
		Assert.True(!Active("levelDialog") && Active("menuElements"));
		Run("key Escape");
		Assert.True(Active("confirmExitDialog"));
		Run("click exitYesPressed");
		Assert.True(Player.quit);

		StartToMenu();
		// Level 1 passes through Loader before Game is loaded.
		Assert.StartsWith("level Loader", Run("click playPressed", "click level1Pressed"));
		Assert.StartsWith("level Game", Run("wait 0.1"));
	}

	[Fact]
	public void OptionsSaveControlModeAndSensitivityForTheNextStart()
	{
		StartToMenu();
		// Each click toggles TOUCH and TILT, so the third click leaves TILT; the slider then sets
		// 0.3, and back and quit end the run.
		Run("click optionsPressed", "click controlMethodPressed");
		Assert.Equal(("TILT", Globals.ControlMode.TILT), (Text("controlModeLabel"), Globals.controlMode));
		Run("click controlMethodPressed");
		Assert.Equal(Globals.ControlMode.TOUCH, Globals.controlMode);
		Run("click controlMethodPressed", "slide 0.3", "click optionsBackPressed", "quit");
		// Cleared so the checks after restarting can only pass from the saved values.
		Globals.controlMode = Globals.ControlMode.TOUCH;
		Globals.sensitivity = 0;

		StartToMenu();
		Assert.Equal((Globals.ControlMode.TILT, 0.3f, "TILT", 0.3f),
			(Globals.controlMode, Globals.sensitivity, Text("controlModeLabel"), Get<UISlider>("sensitivitySlider").value));
	}

	[Fact]
	public void SignInSwapsTheGoogleButtonsAndScoresShowTheLeaderboard()
	{
		// Signed out first, so the sign-in button starts visible.
		PlayGameServices.signOut();
		StartToMenu();
		Run("click optionsPressed", "click googleSignInPressed");
		Assert.True(Active("googleSignOutButton") && !Active("googleSignInButton"));
		Run("click googleSignOutPressed");
		Assert.True(!Active("googleSignOutButton") && Active("googleSignInButton"));

		// While signed out, Scores signs in and swaps the buttons; a second click shows the
		// leaderboard.
		Run("click scoresPressed");
		Assert.True(PlayGameServices.isSignedIn() && Active("googleSignOutButton"));
		Printed();
		Run("click scoresPressed");
		Assert.Contains("[Play Games] leaderboard " + Globals.leaderBoardID, Printed());
	}
}

public class ShopTests : GameTest
{
	[Fact]
	public void UpgradesCostMoreEachLevelAndStopAtFour()
	{
		StartToMenu();
		// 3000 − 250 = 2750 after one fire-rate upgrade, and the shown next cost is 500; four
		// clip-size upgrades take 2750 down to 250, which matches 250 + 500 + 750 + 1000.
		Globals.totalMoney = 3000;
		Run("click upgradeFireRatePressed");
		Assert.Equal(("500", 2750), (Text("fireRateCostText"), Globals.totalMoney));
		for (int i = 0; i < 4; i++) {
			Run("click upgradeClipSizePressed");
		}
		Assert.Equal(250, Globals.totalMoney);
		// At level four the buy button hides; bought levels are expected to be green and unbought
		// ones grey.
		Assert.False(Active("clipSizeBuyButton"));
		Assert.Equal(new Color(0.4f, 0.97f, 0f, 1f), Get<UISprite>("clipSizeUpgrades4").color);
		Assert.Equal(new Color(0.5f, 0.5f, 0.5f, 1f), Get<UISprite>("fireRateUpgrades2").color);

		// Coins are topped up before each purchase; the saved total of 0 later shows that level 2
		// took all 7500.
		Globals.totalMoney = 7500;
		Run("click buySemiAutoPressed");
		Assert.True(Globals.hasSemiAuto && Active("checkSprite") && !Active("semiAutoBuyButton"));
		Globals.totalMoney = 7500;
		Run("click buyLevel2Pressed", "click playPressed", "click level2Pressed", "wait 0.1");
		Assert.StartsWith("level Game2", Run("wait 0.1"));
		// Reloading from saved data proves the upgrades and the level 2 unlock were written.
		SaveManager.LoadUpgrades();
		Assert.Equal((0, 4, true), (Globals.totalMoney, Globals.clipSizeLevel, Globals.hasLevel2));
	}

	[Fact]
	public void TooFewCoinsOpensBuyCoinsWhoseBackReturnsWhereItCameFrom()
	{
		StartToMenu();
		// With no coins an upgrade opens Buy Coins in place of the shop, and back returns to the
		// dialog it came from.
		Run("click shopPressed", "click upgradeClipSizePressed");
		Assert.True(Active("buyCoinsDialog") && !Active("shopDialog"));
		Run("click plusCoinBackPressed");
		Assert.True(Active("shopDialog"));

		Run("click shopBackPressed", "click playPressed", "click buyLevel2Pressed");
		Assert.True(Active("buyCoinsDialog"));
		Run("click plusCoinBackPressed");
		Assert.True(Active("levelDialog") && !Active("shopDialog"));
	}

	[Fact]
	public void PurchasesAreAnsweredUnpaidAndRestoreCreditsThePurchasedList()
	{
		StartToMenu();
		Printed();
		// Each of the four purchases is expected to print a line ending in "not paid" and to
		// credit nothing.
		Run("click buy1xPressed", "click buy3xPressed", "click buyRemoveAdsPressed", "click buyNoKickPressed");
		Assert.Equal(4, Printed().Split('\n').Count(l => l.EndsWith("not paid")));
		Assert.Equal((0, false, false), (Globals.totalMoney, Globals.hasRemoveAds, Globals.hasNoKick));

		// Restoring removeads and nokick sets both flags, hides the banner and swaps the buy
		// buttons for check marks.
		IAP.androidPurchasedItems.Add(new GooglePurchase { productId = TPIAPManager.removeadsStr });
		IAP.androidPurchasedItems.Add(new GooglePurchase { productId = TPIAPManager.nokickStr });
		try {
			Run("click restorePurchasesPressed");
		} finally {
			IAP.androidPurchasedItems.Clear();
		}
		Assert.True(Globals.hasRemoveAds && Globals.hasNoKick && !AdMobAndroid.bannerShown);
		Assert.True(!Active("buyRemoveAdsButton") && !Active("noKickBuyButton") && Active("checkSpriteNoKick"));
	}

	[Fact]
	public void WatchingAVideoGrantsCoinsAndDisablesTheButtonsUntilTheNextVideo()
	{
		StartToMenu();
		// A video grants 50 coins and disables both video buttons for about three seconds.
		Run("click watchVideoPressed");
		Assert.Equal((50, "50", false), (Globals.totalMoney, Text("totalMoneyText"), Get<UIButton>("watchVideoButton").isEnabled));
		Assert.False(Active("freeButton"));
		Run("wait 3.1");
		Assert.True(Get<UIButton>("watchVideoButton").isEnabled && Active("freeButton"));
	}
}

public class RoundTests : GameTest
{
	[Fact]
	public void TimeOutBanksCoinsContinueCostsRisingGemsAndSkipEndsTheRound()
	{
		// Two shots give 300 points and 3 coins; at the 60-second timeout the coins are banked and
		// continuing costs 1 gem.
		StartRound();
		Run("shoot", "shoot");
		Assert.Equal(("300", "3"), (Text("score_text"), Text("coins_text")));
		Run("wait 60");
		Assert.True(Active("continueDialog"));
		Assert.Equal((3, "1"), (Globals.totalMoney, Text("continueCostLabel")));

		Globals.totalGems = 3;
		Run("click continueGamePressed");
		Assert.True(!Active("continueDialog") && Globals.totalGems == 2);
		// Continue costs rise 1, 2, 3: three gems pay for two continues and leave 0 with a cost of
		// 3.
		Run("wait 61", "click continueGamePressed", "wait 61");
		Assert.Equal((0, "3"), (Globals.totalGems, Text("continueCostLabel")));
		Printed();
		// Without gems, continue asks the store for gems, gets no payment and keeps the dialog
		// open.
		Run("click continueGamePressed");
		Assert.Contains("[Store] gems1x: not paid", Printed());
		Assert.True(Active("continueDialog"));

		// Skip ends the round: the best score 300 is saved, and the free video adds 50 to the
		// banked 3, giving 53.
		Run("click skipPressed");
		Assert.True(Active("gameOverMenu") && Active("buttonFreeCoins"));
		SaveManager.LoadScore();
		Assert.Equal((300, "300"), (Globals.yourBest, Text("final_score_text")));
		Run("click freeVideoPressed");
		Assert.Equal((53, false), (Globals.totalMoney, Active("buttonFreeCoins")));
		PlayGameServices.showLeaderboard(Globals.leaderBoardID);
		Assert.Contains("300", Printed());
	}

	[Fact]
	public void KillsScoreWithComboAndTheAmbulanceAddsTime()
	{
		StartRound();
		TrafficMoverC car = DrivingCars().First();
		// A killed car is disabled and parked at z −2000, with no combo shown.
		car.killTraffic();
		Assert.True(!car.enabled && car.getPosZ() == -2000 && !Active("comboPanel"));
		Run("shoot");
		Assert.Equal(("300", "3", "2x"), (Text("score_text"), Text("coins_text"), Text("comboText")));
		Assert.True(Active("comboPanel"));

		Run("wait 3");
		// Runs up to 2400 frames until an ambulance is driving.
		for (int i = 0; i < 2400 && !DrivingCars().Any(c => c.isAmbulance); i++) {
			Player.Frame();
		}
		float timeLeft = float.Parse(Text("time_text"));
		// With double coins, the ambulance shot moves the score from 300 to 800 and the coins from
		// 3 to 13, and adds about 5 seconds.
		Globals.hasDoubleCoins = true;
		Run("shoot ambulance");
		Globals.hasDoubleCoins = false;
		Assert.Equal(("800", "13", "+5 SEC"), (Text("score_text"), Text("coins_text"), Text("WowText_Time")));
		Assert.Equal(timeLeft + 5, float.Parse(Text("time_text")), 0.15);

		// After 3 seconds the combo resets to 1x, so the next shot adds 100.
		Run("wait 3", "shoot");
		Assert.Equal(("900", "1x"), (Text("score_text"), Text("comboText")));
	}

	[Fact]
	public void PauseResumeRestartAndMenu()
	{
		StartRound();
		Run("click pausePressed");
		// Pausing sets the time scale to about 0 and resuming sets it back to 1; Escape toggles
		// the pause menu too.
		Assert.True(Active("pauseMenu") && Time.timeScale < 0.001f);
		Run("click resumePressed");
		Assert.True(!Active("pauseMenu") && Time.timeScale == 1);
		Run("key Escape");
		Assert.True(Active("pauseMenu"));
		Run("key Escape");
		Assert.False(Active("pauseMenu"));

		Assert.StartsWith("level Loader", Run("click restartPressed"));
		Assert.StartsWith("level Game", Run("wait 0.1"));
		Assert.StartsWith("level Loader", Run("click menuPressed"));
		Assert.StartsWith("level Menu", Run("wait 0.1"));
	}

	[Fact]
	public void TouchOnTheLeftIsTheJoystickOnTheRightFireAndTiltUsesTheAccelerometer()
	{
		StartRound();
		InGameInputManager input = Get<InGameInputManager>("InputManager");
		// A touch at x 100 counts as the joystick and puts its border at (−412, −84).
		Run("touch 100 300 Began", "wait 0.05");
		Assert.True(input.screenJoystickTouched && !input.screenFireTouched && Active("joystick"));
		Assert.Equal((-412f, -84f), (Get<Transform>("joystickBorder").localPosition.x, Get<Transform>("joystickBorder").localPosition.y));
		// Moving the joystick touch right while a second touch begins at x 900 fires and tilts
		// right.
		Run("touch 130 300 Moved 900 300 Began");
		Assert.True(input.screenFireTouched && input.horizontalTilt > 0.3f);
		// A touch command with no arguments releases both touches and hides the joystick.
		Run("touch", "wait 0.05");
		Assert.False(input.screenJoystickTouched || input.screenFireTouched || Active("joystick"));

		Globals.controlMode = Globals.ControlMode.TILT;
		// In tilt mode, an accelerometer x of 0.5 is expected to give 1.6.
		Run("tilt 0.5 0");
		Globals.controlMode = Globals.ControlMode.TOUCH;
		Assert.Equal(1.6f, input.horizontalTilt, 3);
	}

	[Fact]
	public void TrafficDrivesInFourLanesWithoutOverlapAndCarsAreUsedAgain()
	{
		StartToMenu();
		Globals.hasLevel2 = true;
		Assert.StartsWith("level Game2", Run("click level2Pressed", "wait 20"));
		TrafficMoverC[] cars = DrivingCars();
		float[] before = cars.Select(c => c.getPosZ()).ToArray();
		Player.Frame();
		for (int i = 0; i < cars.Length; i++) {
			int lane = cars[i].getLaneNo();
			// Lanes 0 to 3 sit at x −15, −5, 5 and 15.
			Assert.Equal(new[] { -15f, -5, 5, 15 }[lane], cars[i].transform.position.x);
			// Per frame a car moves (35 − 5·(lane+1))/60; lanes 0 and 1 move toward −z, e.g. 30/60
			// = 0.5 for lane 0, and lane 3 moves 15/60 toward +z. Parked cars below −1000 are
			// skipped.
			Assert.True(cars[i].getPosZ() < -1000 || System.Math.Abs((35 - 5 * (lane + 1)) / 60f * (lane < 2 ? -1 : 1) - (cars[i].getPosZ() - before[i])) < 0.001);
			// Cars sharing a lane stay more than 20 apart.
			Assert.All(cars.Where(c => c != cars[i] && c.getLaneNo() == lane), c => Assert.True(System.Math.Abs(c.getPosZ() - cars[i].getPosZ()) > 20));
		}

		TrafficMoverC car = cars[0];
		// Pushed past the end of its road, at 801 going +z or 49 otherwise, the car is parked on
		// the next frame and reused within 3600 frames.
		car.setPosZ(car.getDirection() == 1 ? 801 : 49);
		Player.Frame();
		Assert.True(!car.enabled && car.getPosZ() == -2000);
		for (int i = 0; i < 3600 && !car.enabled; i++) {
			Player.Frame();
		}
		Assert.True(car.enabled && car.getPosZ() > -1000);
	}

	[Fact]
	public void F9WritesTheNextFreeScreenshotName()
	{
		StartToMenu();
		// With screenshot1.png taken, F9 writes screenshot2.png, whose first byte 0x89 starts the
		// PNG signature.
		File.WriteAllText("screenshot1.png", "");
		Run("key F9");
		Assert.True(File.Exists("screenshot2.png"));
		Assert.Equal(0x89, File.ReadAllBytes("screenshot2.png")[0]);
	}
}
