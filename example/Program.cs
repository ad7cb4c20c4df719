// The host's part, which Unity plays on a device: builds each level's objects (the scenes are not
// files here), loads "Init" and runs frames. Typed commands stand for the player's hands.
using System;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text;
using UnityEngine;

/// <summary>
/// Main wires the levels, prints the first screen, then reads one command per line. Execute turns
/// each command into input, a click or a shot, runs one frame (wait runs many) and returns the
/// screen from Show.
/// </summary>
public static class Program
{
	const string Help = "commands: wait SECONDS | click METHOD | slide VALUE | key Escape|F9 | touch [X Y PHASE ...] | tilt X Y | shoot [ambulance] | quit";

	/// <summary>
	/// Field names that Add wires to inactive objects, so these dialogs, menus and the combo panel
	/// start hidden until the game activates them.
	/// </summary>
	static readonly string[] hidden = {
		"confirmExitDialog", "optionsDialog", "shopDialog", "buyCoinsDialog", "levelDialog",
		"gameOverMenu", "continueDialog", "pauseMenu", "comboPanel"
	};

	public static void Main()
	{
		Start();
		Console.WriteLine(Show());
		string line;
		// Stops when the game or the quit command sets Player.quit, or when input ends.
		while (!Player.quit && (line = Console.ReadLine()) != null) {
			Console.WriteLine(Execute(line));
		}
		// At the end of input the game is still quit, so PlayerPrefs are saved.
		if (!Player.quit) {
			Application.Quit();
		}
	}

	public static void Start()
	{
		// Each entry runs inside Player's Load while building is set, so the components added here
		// get Awake and OnEnable only once the whole level exists.
		Player.levels["Init"] = () => Add<Initializer>("Initializer");
		Player.levels["Loader"] = () => Add<Loader>("Loader");
		Player.levels["Menu"] = () => {
			Add<MenuManager>("MenuManager");
			Add<ShopManager>("ShopManager");
			Add<TPGPGManager>("MyGPGManager");
			Add<TakeScreenshot>("TakeScreenshot");
		};
		Player.levels["Game"] = () => BuildGame(new Transform[0]);
		// Game2 differs from Game only in handing the spawner two tank prefabs, each with a front
		// and back length of 15.
		Player.levels["Game2"] = () => BuildGame(new[] { Car("Tank1", 15, 15), Car("Tank2", 15, 15) });
		Player.Start("Init");
	}

	static void BuildGame(Transform[] tanks)
	{
		Add<GameManager>("GameManager");
		Add<InGameInputManager>("InputManager");
		foreach (string label in new[] { "WowText1", "WowText2", "WowText3", "WowText_Time", "WowText_Coins1", "WowText_Coins2", "WowText_Coins3" }) {
			Add<UILabel>(label);
		}
		for (int i = 1; i <= 3; i++) {
			Add<UIPanel>("WowPanel_Coins" + i);
		}
		Add<AudioSource>("Explosion_AudioSource");
		// The spawner is added directly, not through Add, so its fields are not wired by name;
		// they are set by hand below.
		RandomCarSpawnerC spawner = new GameObject("TrafficManager").AddComponent<RandomCarSpawnerC>();
		spawner.lanes = new float[] { -15, -5, 5, 15 };
		spawner.traffics = Enumerable.Range(1, 5).Select(i => Car("Car" + i, 10, 10)).ToArray();
		spawner.ambulance = Car("Ambulance", 12, 12);
		// Only the prefab is flagged; Instantiate copies fields with MemberwiseClone, so each
		// spawned ambulance carries the flag.
		spawner.ambulance.GetComponent<TrafficMoverC>().isAmbulance = true;
		spawner.tanks = tanks;
		Add<TakeScreenshot>("TakeScreenshot");
	}

	static Transform Car(string name, float frontLength, float backLength)
	{
		// Player.Prefab keeps the car out of the scene, so the original gets no messages and
		// neither Show nor shoot sees it.
		TrafficMoverC car = Player.Prefab(name).AddComponent<TrafficMoverC>();
		car.frontLength = frontLength;
		car.backLength = backLength;
		return car.transform;
	}

	/// <summary>Each public field that is still empty is wired to an object named after it.</summary>
	static T Add<T>(string name) where T : Component
	{
		T component = new GameObject(name).AddComponent<T>();
		foreach (FieldInfo field in typeof(T).GetFields()) {
			// An array field is judged by its element type, a plain field by its own type.
			Type type = field.FieldType.IsArray ? field.FieldType.GetElementType() : field.FieldType;
			// Skips fields the component already set, static fields, and any type other than
			// GameObject or a Component subclass, such as strings or numbers.
			if (field.GetValue(component) != null || field.IsStatic || (type != typeof(GameObject) && !type.IsSubclassOf(typeof(Component)))) {
				continue;
			}
			if (field.FieldType.IsArray) {
				// Array fields get four objects named after the field plus 1 to 4; a field
				// buttons, for example, gives buttons1 to buttons4, each with one component of the
				// element type.
				Array parts = Array.CreateInstance(type, 4);
				for (int i = 0; i < 4; i++) {
					parts.SetValue(new GameObject(field.Name + (i + 1)).AddComponent(type), i);
				}
				field.SetValue(component, parts);
			} else {
				GameObject part = new GameObject(field.Name);
				// An object whose field is listed in hidden is made inactive before its component
				// is added, so that behaviour stays asleep until the game activates it.
				part.SetActive(!hidden.Contains(field.Name));
				// A GameObject field takes the object itself; any other field takes a new
				// component of its type on it.
				field.SetValue(component, type == typeof(GameObject) ? part : part.AddComponent(type));
			}
		}
		return component;
	}

	public static string Execute(string line)
	{
		// Empty entries are dropped, so extra spaces are harmless and a blank line has no words.
		string[] w = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
		// Numbers are parsed in the invariant culture, so 0.5 is read the same way on every
		// machine.
		Func<int, float> number = i => float.Parse(w[i], CultureInfo.InvariantCulture);
		try {
			switch (w.Length == 0 ? "" : w[0]) {
				case "wait":
					// wait returns right after its frames, without the extra frame that the other
					// commands get.
					Player.Wait(number(1));
					return Show();
				case "click":
					if (!Click(w[1])) {
						return "nothing here answers " + w[1];
					}
					break;
				case "slide":
					// Sets the first active slider, then calls the handler under the name the game
					// spells it with; with no slider, the NullReferenceException leads to Help.
					Find<UISlider>().value = number(1);
					Click("sensitivtySliderChanged");
					break;
				case "key":
					// The key is down only for the next frame, because Frame clears keysDown at
					// its end; an unknown key name throws ArgumentException and gives Help.
					Input.keysDown.Add(Enum.Parse<KeyCode>(w[1]));
					break;
				case "touch":
					// Each touch takes three words, so touch 100 200 Began 300 400 Moved gives two
					// touches and touch alone lifts them all; leftover words are ignored.
					Input.touches = Enumerable.Range(0, (w.Length - 1) / 3).Select(i => new Touch {
						position = new Vector2(number(3 * i + 1), number(3 * i + 2)),
						phase = Enum.Parse<TouchPhase>(w[3 * i + 3])
					}).ToArray();
					break;
				case "tilt":
					Input.acceleration = new Vector3(number(1), number(2), 0);
					break;
				case "shoot":
					// Without the word ambulance this picks the first driving car that is not an
					// ambulance; with it, the first driving ambulance.
					TrafficMoverC car = Find<TrafficMoverC>(c => Driving(c) && c.isAmbulance == (w.Length > 1 && w[1] == "ambulance"));
					if (car == null) {
						return "no such car is driving";
					}
					SoundManagerC.playExplosion();
					car.killTraffic();
					break;
				// No frame runs after quit; Main's loop ends on Player.quit.
				case "quit":
					Application.Quit();
					return "bye";
				default:
					return Help;
			}
		} catch (Exception e) when (e is FormatException || e is IndexOutOfRangeException || e is ArgumentException || e is NullReferenceException) {
			return Help;
		}
		// One frame lets the game react to the input before the screen is printed.
		Player.Frame();
		return Show();
	}

	/// <summary>What an NGUI button does: calls the public method on the behaviour that has it.</summary>
	static bool Click(string method)
	{
		// Searches active objects in scene order; the first behaviour with a public method of that
		// name that takes no arguments wins.
		MonoBehaviour target = Find<MonoBehaviour>(b => b.GetType().GetMethod(method, Type.EmptyTypes) != null);
		if (target == null) {
			return false;
		}
		try {
			// An exception in the clicked method is printed, and the click still counts as
			// answered.
			target.GetType().GetMethod(method, Type.EmptyTypes).Invoke(target, null);
		} catch (TargetInvocationException e) {
			Console.WriteLine(e.InnerException.GetType().Name + ": " + e.InnerException.Message);
		}
		return true;
	}

	/// <summary>
	/// Only active objects are searched, in scene order; with no match given, the first component
	/// of T is taken, and null means none was found.
	/// </summary>
	static T Find<T>(Func<T, bool> match = null) where T : class =>
		Player.scene.Where(o => o.activeSelf).Select(o => o.GetComponent<T>()).FirstOrDefault(c => c != null && (match == null || match(c)));

	/// <summary>
	/// A car counts as driving while it is enabled and its z is above -1000.
	/// </summary>
	public static bool Driving(TrafficMoverC car) => car.enabled && car.getPosZ() > -1000;

	/// <summary>What the screen shows: the level, the active objects, the widgets' values and the driving cars.</summary>
	public static string Show()
	{
		StringBuilder objects = new StringBuilder("level " + Application.loadedLevelName + "\nobjects:"), widgets = new StringBuilder();
		foreach (GameObject o in Player.scene.Where(o => o.activeSelf)) {
			UILabel label = o.GetComponent<UILabel>();
			UISlider slider = o.GetComponent<UISlider>();
			UISprite sprite = o.GetComponent<UISprite>();
			UIButton button = o.GetComponent<UIButton>();
			TrafficMoverC car = o.GetComponent<TrafficMoverC>();
			InGameInputManager input = o.GetComponent<InGameInputManager>();
			// Each active object is shown once, as the first of these it has: a label with text,
			// slider, sprite, button, input manager or car; otherwise its name goes on the objects
			// line. A car that is not driving shows nowhere.
			if (label != null && label.text != null) {
				widgets.Append("\n" + o.name + ": " + label.text);
			} else if (slider != null) {
				widgets.Append("\n" + o.name + ": " + slider.value);
			} else if (sprite != null) {
				widgets.Append("\n" + o.name + ": " + sprite.color);
			} else if (button != null) {
				widgets.Append("\n" + o.name + ": " + (button.isEnabled ? "enabled" : "disabled"));
			} else if (input != null) {
				widgets.Append("\n" + o.name + ": tilt " + input.horizontalTilt.ToString("0.00", CultureInfo.InvariantCulture) + ", "
					+ input.verticalTilt.ToString("0.00", CultureInfo.InvariantCulture) + (input.screenFireTouched ? ", firing" : ""));
			} else if (car != null) {
				if (Driving(car)) {
					widgets.Append("\n" + o.name + ": lane " + car.getLaneNo() + ", z " + car.getPosZ().ToString("0.0"));
				}
			} else {
				objects.Append(" " + o.name);
			}
		}
		// The objects line comes first, then one line per widget.
		return objects.Append(widgets).ToString();
	}
}
