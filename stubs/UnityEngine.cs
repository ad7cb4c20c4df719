// Stand-in for the Unity engine: only the members that src/ calls, and the player loop (Player)
// that the host drives. Nothing is drawn or heard; time is simulated frame by frame.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.Json;

namespace UnityEngine
{
	public class Object
	{
		/// <summary>Clones a game object with its components; the clone joins the running scene.</summary>
		public static Object Instantiate(Object original)
		{
			GameObject source = original as GameObject ?? ((Component) original).gameObject;
			GameObject copy = new GameObject(source.name + "(Clone)", false);
			Object result = copy;
			foreach (Component part in source.components) {
				Component clone = part.CloneTo(copy);
				if (part == original) {
					result = clone;
				}
			}
			copy.SetActive(source.activeSelf);
			Player.Wake(copy);
			return result;
		}
	}

	public class GameObject : Object
	{
		public string name;
		internal readonly List<Component> components = new List<Component>();
		internal bool inScene = true;
		bool active = true;

		public GameObject(string name) : this(name, true) { }

		internal GameObject(string name, bool withTransform)
		{
			this.name = name;
			Player.scene.Add(this);
			if (withTransform) {
				AddComponent<Transform>();
			}
		}

		public bool activeSelf => active;
		public Transform transform => GetComponent<Transform>();

		/// <summary>Finds an active object of the loaded scene by name.</summary>
		public static GameObject Find(string name) => Player.scene.FirstOrDefault(o => o.active && o.name == name);

		public T GetComponent<T>() where T : class => components.OfType<T>().FirstOrDefault();

		public T AddComponent<T>() where T : Component => (T) AddComponent(typeof(T));

		public Component AddComponent(Type type)
		{
			Component component = (Component) Activator.CreateInstance(type);
			component.gameObject = this;
			components.Add(component);
			if (component is Behaviour behaviour) {
				Player.Wake(this, behaviour);
			}
			return component;
		}

		public void SetActive(bool value)
		{
			if (active == value) {
				return;
			}
			active = value;
			foreach (Behaviour behaviour in components.OfType<Behaviour>().ToArray()) {
				if (value) {
					Player.Wake(this, behaviour);
				} else if (behaviour.awoken && behaviour.enabled) {
					Player.Send(behaviour, "OnDisable");
				}
			}
		}
	}

	public class Component : Object
	{
		public GameObject gameObject { get; internal set; }
		public Transform transform => gameObject.transform;

		public T GetComponent<T>() where T : class => gameObject.GetComponent<T>();

		internal Component CloneTo(GameObject owner)
		{
			// MemberwiseClone leaves arrays, lists and other reference fields shared between the
			// original and the clone, whereas Unity's Instantiate gives the clone its own copies
			// of serialized arrays and lists.
			Component clone = (Component) MemberwiseClone();
			clone.gameObject = owner;
			if (clone is Behaviour behaviour) {
				behaviour.awoken = behaviour.started = false;
			}
			owner.components.Add(clone);
			return clone;
		}
	}

	public class Behaviour : Component
	{
		bool isEnabled = true;
		internal bool awoken, started;

		/// <summary>Calls OnEnable or OnDisable on a change; a disabled behaviour gets no Update.</summary>
		public bool enabled {
			get => isEnabled;
			set {
				if (isEnabled == value) {
					return;
				}
				isEnabled = value;
				if (awoken && gameObject.activeSelf && gameObject.inScene) {
					Player.Send(this, value ? "OnEnable" : "OnDisable");
				}
			}
		}

		internal bool Live => isEnabled && awoken && gameObject.activeSelf && gameObject.inScene;
	}

	public class MonoBehaviour : Behaviour
	{
		public void StartCoroutine(IEnumerator routine) => Player.Step(new Player.Routine { owner = this, body = routine });

		public void StartCoroutine(string methodName) => StartCoroutine((IEnumerator) Player.Method(GetType(), methodName).Invoke(this, null));

		public void InvokeRepeating(string methodName, float time, float repeatRate) =>
			Player.invokes.Add(new Player.Repeat { owner = this, method = methodName, at = Time.time + time, rate = repeatRate });

		public void CancelInvoke() => Player.invokes.RemoveAll(i => i.owner == this);
	}

	public class Transform : Component
	{
		public Vector3 position;
		public Quaternion rotation;

		/// <summary>No parent hierarchy: the local position is the position.</summary>
		public Vector3 localPosition { get => position; set => position = value; }

		/// <summary>In Self space the step turns with the rotation about y, the only turn that src/ makes.</summary>
		public void Translate(float x, float y, float z, Space relativeTo = Space.Self)
		{
			double yaw = relativeTo == Space.Self ? rotation.eulerAngles.y * Math.PI / 180 : 0, cos = Math.Cos(yaw), sin = Math.Sin(yaw);
			position = new Vector3(position.x + (float) (x * cos + z * sin), position.y + y, position.z + (float) (z * cos - x * sin));
		}

		/// <summary>
		/// Each Euler angle is summed and reduced with %, which keeps the sign, so 350 + 20 gives
		/// 10 and -30 stays -30; Unity composes the turn as a quaternion and reports angles from 0
		/// to 360.
		/// </summary>
		public void Rotate(Vector3 eulers) =>
			rotation.eulerAngles = new Vector3((rotation.eulerAngles.x + eulers.x) % 360, (rotation.eulerAngles.y + eulers.y) % 360, (rotation.eulerAngles.z + eulers.z) % 360);
	}

	public class AudioSource : Behaviour
	{
		public void Play() => Console.WriteLine("(sound of " + gameObject.name + ")");
	}

	public struct Vector3
	{
		public float x, y, z;

		public Vector3(float x, float y, float z)
		{
			this.x = x;
			this.y = y;
			this.z = z;
		}

		public static implicit operator Vector3(Vector2 v) => new Vector3(v.x, v.y, 0);
	}

	public struct Vector2
	{
		public float x, y;

		public Vector2(float x, float y)
		{
			this.x = x;
			this.y = y;
		}
	}

	public struct Quaternion
	{
		public Vector3 eulerAngles;
	}

	public struct Color
	{
		public float r, g, b, a;

		public Color(float r, float g, float b, float a)
		{
			this.r = r;
			this.g = g;
			this.b = b;
			this.a = a;
		}

		public override string ToString() => $"RGBA({r:0.##}, {g:0.##}, {b:0.##}, {a:0.##})";
	}

	public static class Time
	{
		public static float deltaTime, time, timeScale = 1;
	}

	public class WaitForSeconds
	{
		public readonly float seconds;

		public WaitForSeconds(float seconds) => this.seconds = seconds;
	}

	public enum KeyCode { Escape, F9 }

	public enum Space { World, Self }

	public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

	public struct Touch
	{
		public TouchPhase phase;
		public Vector2 position;
	}

	/// <summary>
	/// The host sets the touches and the accelerometer, and presses keys for one frame. A held touch
	/// is Stationary after its first frame; an ended one is lifted.
	/// </summary>
	public static class Input
	{
		public static Touch[] touches = new Touch[0];
		public static Vector3 acceleration;
		public static readonly HashSet<KeyCode> keysDown = new HashSet<KeyCode>();

		public static int touchCount => touches.Length;

		public static bool GetKeyDown(KeyCode key) => keysDown.Contains(key);
	}

	public static class Screen
	{
		public static int width = 1024, height = 768, sleepTimeout = SleepTimeout.SystemSetting;
		public static float dpi;
	}

	public static class SleepTimeout
	{
		public const int NeverSleep = -1;
		public const int SystemSetting = -2;
	}

	public static class Application
	{
		public static string loadedLevelName { get; internal set; }

		/// <summary>The level is loaded at the end of the frame.</summary>
		public static void LoadLevel(string name) => Player.pendingLevel = name;

		public static void Quit()
		{
			PlayerPrefs.Save();
			Player.quit = true;
		}

		/// <summary>There is no renderer: the screenshot is a blank image.</summary>
		public static void CaptureScreenshot(string filename) => File.WriteAllBytes(filename, Convert.FromBase64String(
			"iVBORw0KGgoAAAANSUhEUgAAAAEAAAABCAYAAAAfFcSJAAAAC0lEQVR4nGNgAAIAAAUAAXpeqz8AAAAASUVORK5CYII="));
	}

	/// <summary>Kept in a file of the working directory, read at the first use after a start.</summary>
	public static class PlayerPrefs
	{
		const string file = "PlayerPrefs.json";
		static Dictionary<string, string> values;

		static Dictionary<string, string> Values => values ??= File.Exists(file)
			? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(file))
			: new Dictionary<string, string>();

		public static void SetString(string key, string value) => Values[key] = value;

		public static string GetString(string key) => Values.TryGetValue(key, out string value) ? value : "";

		public static bool HasKey(string key) => Values.ContainsKey(key);

		public static void DeleteAll() => Values.Clear();

		public static void Save() => File.WriteAllText(file, JsonSerializer.Serialize(Values));

		internal static void Reload() => values = null;
	}

	public static class Debug
	{
		public static void Log(object message) => Console.WriteLine(message);
	}

	public static class Mathf
	{
		public static float Clamp(float value, float min, float max) => Math.Max(min, Math.Min(max, value));

		public static float Lerp(float a, float b, float t) => a + (b - a) * Clamp(t, 0, 1);
	}

	public static class Random
	{
		static readonly System.Random random = new System.Random();

		public static int Range(int min, int max) => random.Next(min, max);
	}

	/// <summary>
	/// The player loop, the engine's part: builds a level by name, sends the messages, and runs
	/// frames of 1/60 s (game time scaled by Time.timeScale).
	/// </summary>
	public static class Player
	{
		public const float frameTime = 1f / 60;
		public static readonly List<GameObject> scene = new List<GameObject>();
		public static readonly Dictionary<string, Action> levels = new Dictionary<string, Action>();
		public static bool quit;
		static int frameCount;
		internal static string pendingLevel;
		internal static readonly List<Routine> routines = new List<Routine>();
		internal static readonly List<Repeat> invokes = new List<Repeat>();
		static bool building;
		static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();

		internal class Routine
		{
			public MonoBehaviour owner;
			public IEnumerator body;
			public float at;
			public int frame;
		}

		internal class Repeat
		{
			public MonoBehaviour owner;
			public string method;
			public float at, rate;
		}

		/// <summary>Starts the player afresh at a level, as a new run of the game would.</summary>
		public static void Start(string level)
		{
			Time.time = 0;
			Time.timeScale = 1;
			Input.touches = new Touch[0];
			Input.acceleration = new Vector3();
			quit = false;
			PlayerPrefs.Reload();
			pendingLevel = level;
			Load();
		}

		/// <summary>A prefab original: not in the scene, so it gets no messages.</summary>
		public static GameObject Prefab(string name)
		{
			GameObject prefab = new GameObject(name);
			prefab.inScene = false;
			scene.Remove(prefab);
			return prefab;
		}

		public static void Wait(float seconds)
		{
			for (int i = 0; i < Math.Round(seconds / frameTime) && !quit; i++) {
				Frame();
			}
		}

		public static void Frame()
		{
			frameCount++;
			Time.deltaTime = frameTime * Time.timeScale;
			Time.time += Time.deltaTime;
			foreach (Behaviour behaviour in Live()) {
				if (!behaviour.started) {
					behaviour.started = true;
					Send(behaviour, "Start");
				}
			}
			// FixedUpdate runs exactly once per frame here, just before Update, whereas Unity runs
			// it zero or more times per frame on its own fixed timestep.
			foreach (string message in new[] { "FixedUpdate", "Update" }) {
				foreach (Behaviour behaviour in Live()) {
					if (behaviour.Live && behaviour.started) {
						Send(behaviour, message);
					}
				}
			}
			foreach (Routine routine in routines.ToArray()) {
				if (!routine.owner.gameObject.inScene || !routine.owner.gameObject.activeSelf) {
					routines.Remove(routine);
				} else if (Time.time >= routine.at && frameCount >= routine.frame) {
					routines.Remove(routine);
					Step(routine);
				}
			}
			foreach (Repeat repeat in invokes.ToArray()) {
				if (!repeat.owner.gameObject.inScene) {
					invokes.Remove(repeat);
				} else if (Time.time >= repeat.at) {
					repeat.at += repeat.rate;
					Send(repeat.owner, repeat.method);
				}
			}
			Input.keysDown.Clear();
			Input.touches = Input.touches.Where(t => t.phase < TouchPhase.Ended).Select(t => new Touch { position = t.position, phase = TouchPhase.Stationary }).ToArray();
			if (pendingLevel != null) {
				Load();
			}
		}

		static Behaviour[] Live() => scene.SelectMany(o => o.components).OfType<Behaviour>().Where(b => b.Live).ToArray();

		static void Load()
		{
			// Unloading sends only OnDisable, and OnDestroy is never sent here; Unity also sends
			// OnDestroy to the behaviours of the old scene.
			foreach (Behaviour behaviour in Live()) {
				Send(behaviour, "OnDisable");
			}
			scene.ForEach(o => o.inScene = false);
			scene.Clear();
			routines.Clear();
			invokes.Clear();
			Application.loadedLevelName = pendingLevel;
			pendingLevel = null;
			building = true;
			levels[Application.loadedLevelName]();
			building = false;
			foreach (GameObject gameObject in scene.ToArray()) {
				Wake(gameObject);
			}
		}

		internal static void Wake(GameObject gameObject)
		{
			foreach (Behaviour behaviour in gameObject.components.OfType<Behaviour>().ToArray()) {
				Wake(gameObject, behaviour);
			}
		}

		/// <summary>Awake once, when the object is first active in the scene; OnEnable while enabled.</summary>
		internal static void Wake(GameObject gameObject, Behaviour behaviour)
		{
			if (building || !gameObject.inScene || !gameObject.activeSelf) {
				return;
			}
			if (!behaviour.awoken) {
				behaviour.awoken = true;
				Send(behaviour, "Awake");
			}
			if (behaviour.enabled) {
				Send(behaviour, "OnEnable");
			}
		}

		internal static MethodInfo Method(Type type, string name)
		{
			if (!methods.TryGetValue((type, name), out MethodInfo method)) {
				for (Type t = type; method == null && t != null; t = t.BaseType) {
					method = t.GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, Type.EmptyTypes);
				}
				methods[(type, name)] = method;
			}
			return method;
		}

		/// <summary>Calls a message if the behaviour has it; an exception is logged, as the engine does.</summary>
		internal static void Send(Behaviour behaviour, string message)
		{
			try {
				Method(behaviour.GetType(), message)?.Invoke(behaviour, null);
			} catch (TargetInvocationException e) {
				Console.WriteLine(e.InnerException.GetType().Name + ": " + e.InnerException.Message);
			}
		}

		/// <summary>Runs a coroutine to its next yield: null waits a frame, WaitForSeconds that much game time.</summary>
		internal static void Step(Routine routine)
		{
			try {
				if (!routine.body.MoveNext()) {
					return;
				}
			} catch (Exception e) {
				Console.WriteLine(e.GetType().Name + ": " + e.Message);
				return;
			}
			// Any yield other than WaitForSeconds, a nested IEnumerator included, waits a single
			// frame; Unity runs a yielded IEnumerator as a nested coroutine and resumes only after
			// it ends.
			routine.at = Time.time + ((routine.body.Current as WaitForSeconds)?.seconds ?? 0);
			routine.frame = frameCount + 1;
			routines.Add(routine);
		}
	}
}
