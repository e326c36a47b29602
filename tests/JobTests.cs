/*
 * Drives the game through a host that replays player commands, one test per feature, and checks
 * the scene objects, the saved stats and the printed console output afterwards. Start resets the
 * shared static state, points the game at a new save folder and runs "start" before any other
 * command. InLevel extends that to a running level 1. Run swaps the console writer so each call
 * returns only what that batch printed. Find, Shown, Texture, Text and the Car, Speed and
 * CameraAngle properties look objects up by name on every call, so they still work after a scene
 * load replaces the objects.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using Assets.Scripts;
using UnityEngine;
using Xunit;

// Each job as a player reaches it: the example's scenes, driven by its commands, frame by frame.
public class JobTests
{
	// A first start on a fresh folder, then the commands.
	static string Start (params string[] commands)
	{
		// Engine and Application state is static and shared by every test, so quit, touches, axes
		// and platform are reset here before each test drives the game.
		SavedGameTests.FreshFolder ();
		Engine.quit = false;
		Engine.touches = new Touch[0];
		Engine.axes.Clear ();
		Application.platform = RuntimePlatform.Android;
		// "start" goes first so Host.Start runs before any command is replayed.
		return Run (new[] { "start" }.Concat (commands).ToArray ());
	}

	static string InLevel (params string[] commands)
	{
		// These taps open the level grid, pick level 1 and dismiss the start screen, leaving level
		// 1 running.
		return Start (new[] { "tap play", "tap 1", "tap tapToStartScreen" }.Concat (commands).ToArray ());
	}

	// What the game printed while the commands ran.
	static string Run (params string[] commands)
	{
		// Console.Out is replaced only for this batch; the finally block puts the old writer back
		// even if a command throws, so later output is not lost.
		TextWriter console = Console.Out;
		StringWriter output = new StringWriter ();
		Console.SetOut (output);
		try {
			// The command "start" calls Host.Start; every other string goes to Host.Run unchanged.
			foreach (string command in commands)
				if (command == "start")
					Host.Start ();
				else
					Host.Run (command);
		} finally {
			Console.SetOut (console);
		}
		return output.ToString ();
	}

	/// <summary>
	/// Parking needs both car colliders inside both trigger zones, so the tests always send park
	/// and parkRear together.
	/// </summary>
	const string park = "enter FrontCarCollider FrontCollider";
	const string parkRear = "enter RearCarCollider RearCollider";

	static GameObject Find (string name)
	{
		// This yields null when no object has the name, which the checkpoint test relies on;
		// Shown, Texture and Text then throw instead of failing cleanly.
		return Engine.objects.Find (o => o.name == name);
	}

	static bool Shown (string name)
	{
		// activeInHierarchy is used, so an object counts as hidden when any of its parents is
		// inactive.
		return Find (name).activeInHierarchy;
	}

	static string Texture (string name)
	{
		// After a paid purchase the removeAds texture is null, so that test reads guiTexture
		// directly instead of calling this helper.
		return Find (name).guiTexture.texture.name;
	}

	static string Text (string name)
	{
		return Find (name).guiText.text;
	}

	static CarScript Car { get { return Find ("Car").GetComponent<CarScript> (); } }

	static float Speed { get { return Find ("Car").rigidbody.velocity.magnitude; } }

	static float CameraAngle { get { return Find ("CameraTarget").transform.localEulerAngles.y; } }

	[Fact]
	public void TheMenuStartsWithBillingTheSavedGameAndSizedButtons ()
	{
		string output = Start ();
		Assert.Contains ("IABAndroid: billing set up", output);
		Assert.True (File.Exists (Path.Combine (Application.persistentDataPath, "CarParking.dat")));
		// The casts to int drop any fraction before the pixel sizes are compared.
		Assert.Equal (199, (int)Find ("play").guiTexture.pixelInset.width);
		Assert.Equal (128, (int)Find ("removeAds").guiTexture.pixelInset.height);
	}

	[Fact]
	public void PlayShowsTheLevelGridAndBackReturns ()
	{
		Start ("tap play");
		Assert.True (Shown ("levels") && Shown ("backButton"));
		Assert.False (Shown ("play") || Shown ("mainMenuGUI") || Shown ("removeAds"));
		Run ("tap backButton");
		Assert.True (Shown ("play") && Shown ("mainMenuGUI") && Shown ("removeAds"));
		Assert.False (Shown ("levels") || Shown ("backButton"));
	}

	[Fact]
	public void OnlyAGreenLevelButtonLoadsItsScene ()
	{
		Start ("tap play", "tap 2");
		// On a fresh save only level 1 is green, so the earlier tap on 2 leaves loadedLevel at 0.
		Assert.True (Find ("1").guiTexture.color == Color.green);
		Assert.False (Find ("2").guiTexture.color == Color.green);
		Assert.Equal (0, Application.loadedLevel);
		Run ("tap 1");
		Assert.Equal ("Level1", Application.loadedLevelName);
	}

	[Fact]
	public void RateAndMoreGamesOpenTheirPages ()
	{
		string output = Start ("tap rate", "tap moreGames");
		Assert.Contains ("OpenURL https://play.google.com/store/apps/details?id=", output);
		Assert.Contains ("OpenURL https://play.google.com/store/apps/developer?id=", output);
	}

	[Fact]
	public void RemoveAdsUnpaidIsRefusedAndTheAdsStayOn ()
	{
		string output = Start ("tap removeAds");
		Assert.Contains ("IABAndroid: purchase of remove_ads refused, unpaid", output);
		Assert.Equal ("removeAds", Texture ("removeAds"));
		output = Run ("tap play", "tap 1", "tap tapToStartScreen", park, parkRear);
		Assert.Contains ("interstitial shown", output);
		Assert.False (FileManager.getInstance ().fetchStats ().isInappDone);
	}

	[Fact]
	public void RemoveAdsPaidIsSavedAndTurnsTheAdsOffAfterAMenuRestart ()
	{
		// The paid delegate is swapped only for this purchase and restored in finally, so later
		// tests still see an unpaid store.
		IABAndroid.paid = product => product == "remove_ads";
		try {
			Start ("tap removeAds");
		} finally {
			IABAndroid.paid = product => false;
		}
		Assert.Null (Find ("removeAds").guiTexture.texture);
		Assert.True (FileManager.getInstance ().fetchStats ().isInappDone);
		// Going back to the main menu and waiting one frame restarts the menu with the saved
		// purchase, and it still shows no removeAds texture.
		string output = Run ("tap play", "tap 1", "tap tapToStartScreen", park, parkRear, "tap mainMenuButton", "wait 0.02");
		Assert.DoesNotContain ("interstitial shown", output);
		Assert.Null (Find ("removeAds").guiTexture.texture);
	}

	[Fact]
	public void EscapeInTheMenuQuits ()
	{
		Start ("key escape");
		Assert.True (Engine.quit);
	}

	[Fact]
	public void TheAdPluginStartsPausesResumesAndGoesWithTheMenu ()
	{
		string output = Start ("pause", "resume", "tap play", "tap 1");
		// (?s) lets '.' cross line breaks, so the pattern checks the four plugin messages appear
		// in this order.
		Assert.Matches ("(?s)Chartboost: init .*Chartboost: paused.*Chartboost: resumed.*Chartboost: destroyed", output);
	}

	[Fact]
	public void ALevelWaitsFrozenForATapOrQThenTheHudShowsAndTimeRuns ()
	{
		Start ("tap play", "tap 1", "wait 1");
		// A level that has not been started keeps timeSinceLevelLoad at 0 even after a one-second
		// wait.
		Assert.Equal (0, Time.timeSinceLevelLoad);
		Assert.False (Shown ("timeElapsed") || Shown ("accelerator"));
		Run ("key q", "wait 1");
		Assert.Equal (1, Time.timeScale);
		// The range from 1 to 1.1 allows for frame steps overshooting the one-second wait.
		Assert.InRange (Time.timeSinceLevelLoad, 1, 1.1f);
		Assert.True (Shown ("timeElapsed") && Shown ("PauseButton") && Shown ("changeCamera") && Shown ("accelerator") && Shown ("steering"));
		Assert.False (Shown ("tapToStartScreen"));
	}

	[Fact]
	public void TheTimerReadsMinutesAndSeconds ()
	{
		InLevel ("wait 65");
		// 65 seconds shows as "1 : 5", minutes then seconds, with no zero padding.
		Assert.Equal ("1 : 5", Text ("timeElapsed"));
	}

	[Fact]
	public void TheAcceleratorDrivesTheWheelsAndTheSteeringWheelTurnsTheFrontOnes ()
	{
		InLevel ();
		// The ":x:y" suffix offsets the touch from the named object, as the tap-beside test also
		// uses; here -50 along x gives a steer angle of -7.5. The torque 600 / 4.31 is about
		// 139.21 in gear 0.
		Host.Touch (TouchPhase.Began, "accelerator", "steering:-50:0");
		Assert.Equal (600 / 4.31f, Car.RearLeftWheel.motorTorque, 3);
		Assert.Equal (-7.5f, Car.FrontRightWheel.steerAngle, 3);
		Host.Touch (TouchPhase.Ended, "accelerator", "steering:-50:0");
		// One frame after the touches end, the torque and the steer angle are back to 0.
		Run ("wait 0.02");
		Assert.Equal (0, Car.RearLeftWheel.motorTorque);
		Assert.Equal (0, Car.FrontRightWheel.steerAngle);
	}

	[Fact]
	public void TheGearboxShiftsUpAndDownByTheWheelsRpm ()
	{
		InLevel ();
		// Wheel rpm of 1000 moves the gear up to 1, and the torque becomes 600 / 2.71, about
		// 221.40; rpm of 300 moves it back down to 0.
		Car.FrontLeftWheel.rpm = Car.FrontRightWheel.rpm = 1000;
		Run ("wait 0.02");
		Assert.Equal (1, Car.CurrentGear);
		Host.Touch (TouchPhase.Stationary, "accelerator");
		Assert.Equal (600 / 2.71f, Car.RearLeftWheel.motorTorque, 3);
		Car.FrontLeftWheel.rpm = Car.FrontRightWheel.rpm = 300;
		Run ("wait 0.02");
		Assert.Equal (0, Car.CurrentGear);
	}

	[Fact]
	public void TheBrakeSlowsStopsBelowSpeedOneAndLightsTheRearWhileHeld ()
	{
		InLevel ("speed 5");
		Host.Touch (TouchPhase.Began, "brake");
		Assert.True (Car.rearLightLeft.activeSelf && Car.rearLightRight.activeSelf);
		// A single brake touch only slows the car from 5 to between 4 and 4.9.
		Assert.InRange (Speed, 4, 4.9f);
		// Holding the brake for a second brings the car below speed one, where it stops at 0; the
		// rear lights go off once the hold ends.
		Run ("hold 1 brake");
		Assert.Equal (0, Speed);
		Assert.False (Car.rearLightLeft.activeSelf || Car.rearLightRight.activeSelf);
	}

	[Fact]
	public void TheGearLeverSwapsToReverseWithTheRearCameraAndBack ()
	{
		InLevel ("tap gearHead", "wait 0.02");
		Assert.Equal ("gearHeadReverse", Texture ("gearHead"));
		Assert.Equal (180, CameraAngle, 1);
		Host.Touch (TouchPhase.Stationary, "accelerator");
		// In reverse the torque is negative and goes to the front wheels: -600 / 4.31.
		Assert.Equal (-600 / 4.31f, Car.FrontLeftWheel.motorTorque, 3);
		Run ("tap gearHead", "wait 0.02");
		Assert.Equal ("gearHead", Texture ("gearHead"));
		Assert.Equal (0, CameraAngle, 1);
	}

	[Fact]
	public void TheEnginePitchFollowsTheSpeedAndTheSkidSoundItsFlag ()
	{
		InLevel ("speed 10");
		// The test expects a pitch of 0.5 at speed 10 and a pitch of 1 at speed 40.
		Assert.Equal (0.5f, Car.audio.pitch, 3);
		Run ("speed 40");
		Assert.Equal (1, Car.audio.pitch);
		// The skid source is a private field, so reflection is the only way to reach it.
		AudioSource skid = (AudioSource)typeof(CarScript).GetField ("skidSoundSource", BindingFlags.NonPublic | BindingFlags.Instance).GetValue (Car);
		Communicator.instance.playSkidSound = true;
		Run ("wait 0.02");
		Assert.True (skid.isPlaying);
		Communicator.instance.playSkidSound = false;
		Run ("wait 0.02");
		Assert.False (skid.isPlaying);
	}

	[Fact]
	public void TheCameraButtonTurnsRightThenLeftThenWrapsToForward ()
	{
		InLevel ("tap changeCamera");
		// Each tap turns the camera: 0 to 90, then to 270, then back to 0.
		Assert.Equal (90, CameraAngle, 1);
		Run ("tap changeCamera");
		Assert.Equal (270, CameraAngle, 1);
		Run ("tap changeCamera");
		Assert.Equal (0, CameraAngle, 1);
	}

	[Fact]
	public void PauseFreezesTimeUntilATouchResumes ()
	{
		InLevel ("tap PauseButton");
		float paused = Time.timeSinceLevelLoad;
		Run ("wait 1");
		Assert.Equal (paused, Time.timeSinceLevelLoad);
		Assert.True (Shown ("Paused"));
		Run ("tap Paused");
		Assert.Equal (1, Time.timeScale);
		Assert.False (Shown ("Paused"));
	}

	[Fact]
	public void TheOnScreenRestartReloadsAndEscapeGoesToTheMenu ()
	{
		// The restart reloads level 1, resetting timeSinceLevelLoad to 0 and showing the start
		// screen again.
		InLevel ("wait 1", "tap restartOnScreenButton", "wait 1");
		Assert.Equal (1, Application.loadedLevel);
		Assert.Equal (0, Time.timeSinceLevelLoad);
		Assert.True (Shown ("tapToStartScreen"));
		Run ("tap tapToStartScreen", "key escape");
		Assert.Equal (0, Application.loadedLevel);
	}

	[Fact]
	public void ParkingBelowSpeedOneCompletesTheLevelUnlocksTheNextAndSaves ()
	{
		// A wheel leaving the front trigger does not cancel parking, unlike the car collider
		// leaving it in the next test; the level ends only after braking below speed one.
		string output = InLevel ("speed 5", park, parkRear, "exit FrontLeftWheel FrontCollider");
		Assert.False (Shown ("missionEndScreen"));
		output += Run ("hold 0.5 brake");
		Assert.Equal ("Complete", Text ("missionEndText"));
		Assert.Equal ("star3", Texture ("missionStars"));
		Assert.True (Shown ("missionEndScreen") && Shown ("nextLevelButton"));
		Assert.False (Shown ("accelerator"));
		Assert.Equal (0, Car.audio.volume);
		Assert.Contains ("interstitial shown", output);
		// Finishing level 1 sets levelCompleted to 2, and its three stars are stored at index 1.
		Assert.Equal (2, PlayerPrefs.GetInt ("levelCompleted"));
		Assert.Equal (3, FileManager.getInstance ().fetchStats ().numberOfStars [1]);
	}

	[Fact]
	public void LeavingATriggerBeforeStoppingDoesNotPark ()
	{
		InLevel ("speed 5", park, parkRear, "exit FrontCarCollider FrontCollider", "hold 0.5 brake");
		Assert.False (Shown ("missionEndScreen"));
	}

	[Theory]
	[InlineData ("5", "star3", "Complete")]
	[InlineData ("25", "star2", "Complete")]
	[InlineData ("45", "star1", "Complete")]
	[InlineData ("65", "star0", "Too Slow")]
	public void TheStarsGoByTheTimeParked (string seconds, string stars, string text)
	{
		// Without a speed command the car is already still, so parking ends the level at once, and
		// the waited time picks the stars: 5 s gives star3, 25 s star2, 45 s star1 and 65 s star0
		// with "Too Slow".
		InLevel ("wait " + seconds, park, parkRear);
		Assert.Equal (stars, Texture ("missionStars"));
		Assert.Equal (text, Text ("missionEndText"));
	}

	[Fact]
	public void ThreeCrashesShowTheDamageAndEndInCrashedWithNoNextLevel ()
	{
		// Each hit follows a wait of 1.1 s so it falls outside the one-second window in which hits
		// are ignored.
		InLevel ("wait 1.1", "hit Car Wall");
		Assert.True (Shown ("damage_1"));
		Assert.False (Shown ("damage_2") || Shown ("missionEndScreen"));
		string output = Run ("wait 1.1", "hit Car Wall", "wait 1.1", "hit Car Wall");
		Assert.True (Shown ("damage_2") && Shown ("damage_3"));
		Assert.Equal ("Crashed", Text ("missionEndText"));
		Assert.Equal ("star0", Texture ("missionStars"));
		Assert.False (Shown ("nextLevelButton"));
		Assert.Contains ("interstitial shown", output);
		// A fresh save starts with failCount 1, so one crash ending raises it to 2.
		Assert.Equal (2, FileManager.getInstance ().fetchStats ().failCount);
		// The next-level button is hidden after a crash, so tapping it leaves level 1 loaded.
		Run ("tap nextLevelButton");
		Assert.Equal (1, Application.loadedLevel);
	}

	[Fact]
	public void HitsWithinASecondOfACrashDoNotCount ()
	{
		// A hit 0.5 s after a crash is ignored; 0.7 s later, 1.2 s after the crash, the next hit
		// counts.
		InLevel ("wait 1.1", "hit Car Wall", "wait 0.5", "hit Car Wall");
		Assert.Equal (1, Communicator.instance.crashCount);
		Run ("wait 0.7", "hit Car Wall");
		Assert.Equal (2, Communicator.instance.crashCount);
	}

	[Fact]
	public void TheEndScreenRestartsGoesToTheMenuOrOnAndLevel35WrapsToOne ()
	{
		InLevel (park, parkRear, "tap restartButton", "tap tapToStartScreen", park, parkRear, "tap nextLevelButton");
		Assert.Equal (2, Application.loadedLevel);
		Run ("tap tapToStartScreen", park, parkRear, "tap mainMenuButton");
		Assert.Equal (0, Application.loadedLevel);
		// Setting levelCompleted to 35 makes button 35 green, and "next" from level 35 loads level
		// 1.
		PlayerPrefs.SetInt ("levelCompleted", 35);
		Run ("tap play", "tap 35", "tap tapToStartScreen", park, parkRear, "tap nextLevelButton");
		Assert.Equal (1, Application.loadedLevel);
	}

	[Fact]
	public void ACheckpointHandsOnToTheNextAndTheArrowTurnsTowardTheActiveOne ()
	{
		InLevel ("wait 1");
		// At the start the arrow points along +x toward the first checkpoint; once Checkpoint1 is
		// entered it is removed and the arrow turns toward -x and Checkpoint2.
		Assert.True (Find ("Arrow").transform.forward.x > 0.9f);
		Run ("enter FrontCarCollider Checkpoint1", "wait 1");
		Assert.Null (Find ("Checkpoint1"));
		Assert.True (Shown ("Checkpoint2"));
		Assert.True (Find ("Arrow").transform.forward.x < -0.9f);
	}

	[Fact]
	public void TheKeyboardDrivesInTheEditor ()
	{
		InLevel ();
		// Keyboard driving needs both the editor platform and useKeyboard; a Horizontal axis of -1
		// gives a steer angle of -30, and a Vertical axis of 1 gives a rear torque of 600 / 4.31.
		Application.platform = RuntimePlatform.WindowsEditor;
		Car.useKeyboard = true;
		Engine.axes ["Horizontal"] = -1;
		Engine.axes ["Vertical"] = 1;
		Run ("wait 0.02");
		Assert.Equal (-30, Car.FrontLeftWheel.steerAngle);
		Assert.Equal (600 / 4.31f, Car.RearRightWheel.motorTorque, 3);
	}

	[Fact]
	public void ShowGameEndMenuShowsTheEndScreenForFailureAndSuccess ()
	{
		InLevel ();
		GameController game = Find ("GameController").GetComponent<GameController> ();
		game.ShowGameEndMenu (false);
		// Called directly with false the screen reads "Failed", not "Crashed" or "Too Slow".
		Assert.Equal ("Failed", Text ("missionEndText"));
		Assert.True (Shown ("missionEndScreen") && Shown ("missionStars") && Shown ("restartButton") && Shown ("mainMenuButton"));
		game.ShowGameEndMenu (true);
		Assert.Equal ("Complete", Text ("missionEndText"));
		Assert.True (Shown ("nextLevelButton"));
	}

	[Fact]
	public void ATapBesideEveryMenuButtonDoesNothing ()
	{
		// Each tap lands 70 units off its button on y, so no page opens, no purchase starts and
		// the menu stays.
		string output = Start ("tap play:0:-70", "tap rate:0:-70", "tap moreGames:0:-70", "tap removeAds:0:-70");
		Assert.DoesNotContain ("OpenURL", output);
		Assert.DoesNotContain ("purchase", output);
		Assert.True (Shown ("play"));
		Assert.False (Shown ("levels"));
	}
}
