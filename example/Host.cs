// The host's part, which Unity would do on the phone: the scenes laid out as the scene files would
// lay them out, with the game's scripts and blank art, and the player's touches, keys and the
// physics events read as commands from standard input.
using System;
using System.Globalization;
using System.Linq;
using System.Threading;
using UnityEngine;

public static class Host
{
	/// <summary>
	/// Reads one command per line until input ends or Application.Quit sets Engine.quit; a failing
	/// command prints its error and the loop goes on to the next line.
	/// </summary>
	public static void Main ()
	{
		// With the invariant culture, float.Parse of command arguments and the "0.0" formats in
		// Show use a dot for decimals on any machine.
		Thread.CurrentThread.CurrentCulture = CultureInfo.InvariantCulture;
		Start ();
		string line;
		while (!Engine.quit && (line = Console.ReadLine ()) != null) {
			// When commands come from a file or pipe, each is echoed before its output so the
			// transcript reads in order; typed commands are already on screen.
			if (Console.IsInputRedirected)
				Console.WriteLine ("> " + line);
			try {
				Run (line);
			} catch (Exception e) {
				// Scripts run through reflection, which wraps their exceptions, so the innermost
				// exception is the one whose message is printed.
				Console.WriteLine (e.GetBaseException ().Message);
			}
		}
	}

	// Scene 0 is the menu and scenes 1 to 35 are the levels, as in the build settings.
	public static void Start ()
	{
		// Start can be called more than once; the scenes are registered only the first time, so
		// indexes stay 0 for the menu and 1 to 35 for the levels.
		if (Engine.scenes.Count == 0) {
			Engine.AddScene ("MainMenu", MainMenu);
			for (int i = 1; i <= 35; i++)
				Engine.AddScene ("Level" + i, Level);
		}
		// Outside a frame the load happens at once and builds the menu; the frame that follows
		// runs Start on its behaviours.
		Application.LoadLevel (0);
		Engine.Frame ();
	}

	public static void Run (string line)
	{
		// Words are split on spaces; a command missing an argument throws on indexing, and Main
		// prints that error.
		string[] words = line.Split (new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
		switch (words.Length == 0 ? "" : words [0]) {
		case "":
			break;
		// Two frames at the same spot: one where the touch begins and one where it ends.
		case "tap":
			Touch (TouchPhase.Began, words [1]);
			Touch (TouchPhase.Ended, words [1]);
			break;
		// "hold SECONDS SPOT..." touches every listed spot together: one Began frame, Frames-1
		// Stationary frames and one Ended frame. hold 0.1 gives 5 frames, so 1 + 4 + 1 = 6 frames
		// in all.
		case "hold":
			string[] spots = words.Skip (2).ToArray ();
			Touch (TouchPhase.Began, spots);
			for (int i = 1; i < Frames (words [1]); i++)
				Touch (TouchPhase.Stationary, spots);
			Touch (TouchPhase.Ended, spots);
			break;
		// The key counts as released for exactly one frame, since Frame clears keysUp when it
		// ends.
		case "key":
			Engine.keysUp.Add (words [1]);
			Engine.Frame ();
			break;
		// wait 1 runs 50 frames of 0.02 seconds each.
		case "wait":
			for (int i = 0; i < Frames (words [1]); i++)
				Engine.Frame ();
			break;
		// No physics runs, so the command sets the velocity itself, along the car's facing; with
		// no active Car, as on the menu, Active throws.
		case "speed":
			GameObject car = Active ("Car");
			car.rigidbody.velocity = car.transform.forward * float.Parse (words [1]);
			Engine.Frame ();
			break;
		// "enter A B", "exit A B" and "hit A B" name two active objects that touch.
		case "enter":
			Contact (words, "OnTriggerEnter");
			break;
		case "exit":
			Contact (words, "OnTriggerExit");
			break;
		case "hit":
			Contact (words, "OnCollisionEnter");
			break;
		case "pause":
		case "resume":
			// SendToAll reaches only behaviours that have started, on active objects; the
			// message's one argument is true for pause and false for resume.
			Engine.SendToAll ("OnApplicationPause", words [0] == "pause");
			Engine.Frame ();
			break;
		case "show":
			Show ();
			break;
		default:
			throw new ArgumentException ("commands: tap, hold, key, wait, speed, enter, exit, hit, pause, resume, show");
		}
	}

	// One frame with these touches, each on the named GUI element's centre or "NAME:DX:DY" pixels
	// from it; a frame that ends them lifts them.
	public static void Touch (TouchPhase phase, params string[] spots)
	{
		// Each spot becomes one touch of the same phase; the array replaces any earlier touches
		// and stays in place after the frame.
		Engine.touches = spots.Select (spot => new Touch { position = Spot (spot), phase = phase }).ToArray ();
		Engine.Frame ();
		// Once touches end they are cleared, so later frames see no touch.
		if (phase == TouchPhase.Ended)
			Engine.touches = new Touch[0];
	}

	/// <summary>
	/// Seconds become whole frames, rounded to even on a tie: 0.5 gives 25, and 0.01 gives 0.5,
	/// which rounds to 0.
	/// </summary>
	static int Frames (string seconds)
	{
		return Mathf.RoundToInt (float.Parse (seconds) / Engine.step);
	}

	// Where the element is drawn, shown or not: a tap there is what the scripts' hit tests see.
	static Vector2 Spot (string spot)
	{
		// "steering:50:0" splits into the name and offsets of 50 and 0 pixels; a bare name has no
		// offsets.
		string[] parts = spot.Split (':');
		// Searched in all objects, inactive ones too, unlike GameObject.Find.
		GameObject o = Engine.objects.Find (x => x.name == parts [0]);
		if (!o)
			throw new ArgumentException ("no " + parts [0]);
		// An object without a GUITexture, such as a GUIText, gives a zero-size rect at its
		// screen-fraction position, so its centre is that point. Steering at (0.05, 0.05) with a
		// 200-pixel inset on a 960 by 640 screen gives (48, 32, 200, 200), centre (148, 132);
		// "steering:50:0" is then (198, 132).
		Rect rect = o.guiTexture ? o.guiTexture.GetScreenRect () : new Rect (o.transform.position.x * Screen.width, o.transform.position.y * Screen.height, 0, 0);
		return new Vector2 (rect.x + rect.width / 2 + (parts.Length > 1 ? float.Parse (parts [1]) : 0), rect.y + rect.height / 2 + (parts.Length > 2 ? float.Parse (parts [2]) : 0));
	}

	static GameObject Active (string name)
	{
		// GameObject.Find skips inactive objects, so an inactive or missing name throws here.
		GameObject o = GameObject.Find (name);
		if (!o)
			throw new ArgumentException ("no active " + name);
		return o;
	}

	// Both objects get the message, each with the other's collider, as Unity sends it.
	static void Contact (string[] words, string message)
	{
		// Both names must be active; b is sent the message first, then a, and only then does the
		// frame run.
		GameObject a = Active (words [1]), b = Active (words [2]);
		Engine.Message (b, message, Other (a, message));
		Engine.Message (a, message, Other (b, message));
		Engine.Frame ();
	}

	static object Other (GameObject o, string message)
	{
		// Only the object's own first Collider, a WheelCollider included, is taken, not its
		// children's; with none it is null.
		Collider collider = o.GetComponent<Collider> ();
		// Collision messages take a Collision wrapping the collider, trigger messages the Collider
		// itself.
		return message == "OnCollisionEnter" ? (object)new Collision { collider = collider } : collider;
	}

	static void Show ()
	{
		Console.WriteLine ("scene " + Application.loadedLevel + " " + Application.loadedLevelName);
		foreach (GameObject o in Engine.objects.ToArray ()) {
			// Lists only active GUI elements, skipping any whose parent has a GUITexture; such a
			// child's text is printed on its parent's line, as with a level button's label.
			if (!o.activeInHierarchy || !(o.guiTexture || o.guiText) || (o.transform.parent && o.transform.parent.guiTexture))
				continue;
			// Takes the object's own GUIText, or else the first found down its children, depth
			// first.
			GUIText text = o.transform.GetComponentInChildren<GUIText> ();
			// "green" appears only when a script has set the colour to exactly Color.green; the
			// default colour is grey.
			Console.WriteLine ("  " + o.name + (o.guiTexture ? " [" + (o.guiTexture.texture ? o.guiTexture.texture.name : "no texture") + "]" : "")
				+ (text ? " \"" + text.text + "\"" : "") + (o.guiTexture && o.guiTexture.color == Color.green ? " green" : ""));
		}
		GameObject car = GameObject.Find ("Car");
		// No active Car, as on the menu, ends the report after the GUI lines.
		if (!car)
			return;
		CarScript driver = car.GetComponent<CarScript> ();
		Console.WriteLine ("  car: speed {0:0.0}, torque {1:0.0}, steer {2:0.0}, rear lights {3}", car.rigidbody.velocity.magnitude,
			driver.FrontLeftWheel.motorTorque, driver.FrontLeftWheel.steerAngle, driver.rearLightLeft.activeSelf ? "on" : "off");
		// CameraTarget and Arrow must be active too, or Active throws after the car line is
		// already printed.
		Console.WriteLine ("  camera target angles " + Active ("CameraTarget").transform.localEulerAngles + ", arrow points " + Active ("Arrow").transform.forward);
	}

	// An object at a spot; a GUI element's spot is a fraction of the screen.
	static GameObject Place (string name, float x, float y, bool active = true, GameObject parent = null)
	{
		// The parent is set before the active state so activeInHierarchy and its OnEnable or
		// OnDisable messages take the parent into account; the position set afterwards is local to
		// that parent.
		GameObject o = new GameObject (name);
		if (parent)
			o.transform.parent = parent.transform;
		o.SetActive (active);
		o.transform.localPosition = new Vector3 (x, y, 0);
		return o;
	}

	static T Add<T> (string name, float x, float y, bool active = true, GameObject parent = null) where T : Component, new()
	{
		// Each call makes a new object holding just this component; a GUITexture gets a blank
		// texture named after its object, which Show prints.
		T component = Place (name, x, y, active, parent).AddComponent<T> ();
		if (component is GUITexture)
			(component as GUITexture).texture = new Texture { name = name };
		return component;
	}

	static void MainMenu ()
	{
		MainMenuController menu = new GameObject ("MainMenu").AddComponent<MainMenuController> ();
		menu.background = Add<GUITexture> ("background", 0, 0);
		menu.mainMenuGUI = Add<GUITexture> ("mainMenuGUI", 0.02f, 0.1f);
		menu.play = Add<GUITexture> ("play", 0.4f, 0.6f);
		menu.rate = Add<GUITexture> ("rate", 0.25f, 0.2f);
		menu.moreGames = Add<GUITexture> ("moreGames", 0.55f, 0.2f);
		menu.removeAds = Add<GUITexture> ("removeAds", 0.85f, 0.8f);
		menu.backButton = Add<GUITexture> ("backButton", 0.02f, 0.88f, false);
		// The 35 level buttons hang under this inactive object, so they stay hidden until it is
		// activated.
		menu.levels = new GameObject ("levels");
		menu.levels.SetActive (false);
		for (int i = 1; i <= 35; i++) {
			// Seven buttons to a row, with integer division picking the row: button 9 has column 1
			// and row 1, so x = 0.25 and y = 0.57.
			GUITexture button = Add<GUITexture> (i.ToString (), 0.15f + (i - 1) % 7 * 0.1f, 0.7f - (i - 1) / 7 * 0.13f, true, menu.levels);
			button.gameObject.AddComponent<ResizeLevelScreens> ();
			GUIText label = Add<GUIText> ("label", 0, 0, true, button.gameObject);
			label.text = i.ToString ();
			label.pixelOffset = new Vector2 (i < 10 ? 10 : 6, 0);
		}
		new GameObject ("ChartBoost").AddComponent<InitializeChartBoost> ();
	}

	static void Level ()
	{
		GameController game = new GameObject ("GameController").AddComponent<GameController> ();
		// Engine.Load sets loadedLevel before it runs this build, so each of the 35 levels gets
		// its own number here.
		game.level = Application.loadedLevel;
		game.starTime_3 = 20;
		game.starTime_2 = 40;
		game.starTime_1 = 60;
		game.stars = new Texture[4];
		for (int i = 0; i < 4; i++)
			game.stars [i] = new Texture { name = "star" + i };
		game.tapToStartScreen = Add<GUITexture> ("tapToStartScreen", 0, 0);
		game.tapToStartText = Add<GUIText> ("tapToStartText", 0.5f, 0.5f);
		game.tapToStartText.text = "Tap to start";
		Add<GUIText> ("Level", 0.3f, 0.95f);
		game.timeElapsed = Add<GUIText> ("timeElapsed", 0.45f, 0.95f, false);
		game.restartOnScreenButton = Add<GUITexture> ("restartOnScreenButton", 0.02f, 0.88f, false);
		game.changeCamera = Add<GUITexture> ("changeCamera", 0.1f, 0.88f, false);
		Add<GUITexture> ("PauseButton", 0.18f, 0.88f);
		Add<GUIText> ("Paused", 0.5f, 0.5f).text = "Paused";
		game.damage_1 = Add<GUITexture> ("damage_1", 0.8f, 0.9f, false);
		game.damage_2 = Add<GUITexture> ("damage_2", 0.85f, 0.9f, false);
		game.damage_3 = Add<GUITexture> ("damage_3", 0.9f, 0.9f, false);
		game.missionEndScreen = Add<GUITexture> ("missionEndScreen", 0.23f, 0.1f, false);
		game.missionStars = Add<GUITexture> ("missionStars", 0.36f, 0.5f, false);
		game.missionEndText = Add<GUIText> ("missionEndText", 0.5f, 0.75f, false);
		game.missionEndText.text = "Complete";
		game.missionEndTime = Add<GUIText> ("missionEndTime", 0.5f, 0.42f, false);
		game.restartButton = Add<GUITexture> ("restartButton", 0.35f, 0.3f, false);
		game.mainMenuButton = Add<GUITexture> ("mainMenuButton", 0.47f, 0.3f, false);
		game.nextLevelButton = Add<GUITexture> ("nextLevelButton", 0.59f, 0.3f, false);

		// The car has no parent, so it stands at the origin; wheels, lights, colliders, camera
		// target and arrow are its children, placed relative to it.
		GameObject car = new GameObject ("Car");
		game.player = car;
		car.AddComponent<Rigidbody> ();
		car.AddComponent<AudioSource> ().clip = new AudioClip { name = "engine" };
		car.AddComponent<CrashDetector> ().hitSound = new AudioClip { name = "hit" };
		CarScript driver = car.AddComponent<CarScript> ();
		driver.FrontLeftWheel = Add<WheelCollider> ("FrontLeftWheel", -1, 0, true, car);
		driver.FrontRightWheel = Add<WheelCollider> ("FrontRightWheel", 1, 0, true, car);
		driver.RearLeftWheel = Add<WheelCollider> ("RearLeftWheel", -1, 0, true, car);
		driver.RearRightWheel = Add<WheelCollider> ("RearRightWheel", 1, 0, true, car);
		driver.GearRatio = new float[] { 4.31f, 2.71f, 1.88f };
		driver.turnMultiplier = 30;
		driver.COG = Place ("COG", 0, -0.5f, true, car);
		driver.rearLightLeft = Place ("rearLightLeft", -1, 0, false, car);
		driver.rearLightRight = Place ("rearLightRight", 1, 0, false, car);
		driver.skidSound = new AudioClip { name = "skid" };
		driver.gearHead = Add<GUITexture> ("gearHead", 0.7f, 0.05f, false);
		driver.gearHeadReverse = new Texture { name = "gearHeadReverse" };
		driver.brake = Add<GUITexture> ("brake", 0.55f, 0.05f, false);
		driver.accelerator = Add<GUITexture> ("accelerator", 0.85f, 0.05f, false);
		// The pixelInset gives the wheel a 200 by 200 pixel area for rotatingGuiTexture's hit test
		// and for Spot's centre.
		driver.steering = Add<GUITexture> ("steering", 0.05f, 0.05f, false).gameObject;
		driver.steering.guiTexture.pixelInset = new Rect (0, 0, 200, 200);
		driver.steering.AddComponent<rotatingGuiTexture> ();
		Add<Collider> ("FrontCarCollider", 0, 2, true, car);
		Add<Collider> ("RearCarCollider", 0, -2, true, car);
		game.cameraTarget = Place ("CameraTarget", 0, 1, true, car);
		Add<DirectionalArrowScript> ("Arrow", 0, 2, true, car).damping = 5;

		Add<Collider> ("FrontCollider", 0, 0).gameObject.AddComponent<DestinationCollisionDetection> ();
		Add<Collider> ("RearCollider", 0, 0).gameObject.AddComponent<DestinationCollisionDetection> ();
		// Checkpoint2 starts inactive, so Active, and with it enter or hit, can't reach it until
		// it is activated.
		CheckPoint first = Add<CheckPoint> ("Checkpoint1", 10, 0);
		first.nextCheckPoint = Add<CheckPoint> ("Checkpoint2", -10, 0, false).gameObject;
		first.gameObject.tag = first.nextCheckPoint.tag = "direction";
		// A Collider on each checkpoint gives Other something to hand on when a contact names it.
		first.gameObject.AddComponent<Collider> ();
		first.nextCheckPoint.AddComponent<Collider> ();
		// Sits between the car at the origin and Checkpoint1 at x = 10; it is reached only through
		// a command such as "hit Car Wall".
		Add<Collider> ("Wall", 5, 0).gameObject.tag = "Crasher";
	}
}
