// Stand-in for the Unity engine: only the members the game calls, with a plain frame loop
// (Engine) that the start in host/ drives. It is not Unity: no rendering, no real physics
// (bodies move by velocity, colliders are axis-aligned boxes), no rotation other than about z.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;

namespace UnityEngine.UI
{
}

namespace UnityEngine
{
	// The loop: messages by name, activation, coroutines, bodies and triggers.
	public static class Engine
	{
		public static List<MonoBehaviour> Behaviours = new List<MonoBehaviour> ();
		public static List<Collider2D> Colliders = new List<Collider2D> ();
		internal static List<Rigidbody2D> Bodies = new List<Rigidbody2D> ();
		static List<Coroutine> Coroutines = new List<Coroutine> ();
		static Dictionary<(Type, string), MethodInfo> Methods = new Dictionary<(Type, string), MethodInfo> ();
		static bool Loaded;

		class Coroutine
		{
			public IEnumerator Routine;
			public float Resume_Time;
		}

		public static void Reset ()
		{
			Behaviours.Clear (); Colliders.Clear (); Bodies.Clear (); Coroutines.Clear ();
			Loaded = false;
			Time.time = 0; Time.deltaTime = 0; Time.timeScale = 1;
			Input.mousePosition = Vector3.zero; Input.Mouse_Down = Input.Mouse_Up = Input.Escape_Held = false;
			Application.Quit_Called = false;
			PlayerPrefs.Prefs = null;
		}

		// Loads the scene: Awake and OnEnable for every behaviour that is active in the hierarchy.
		public static void Load ()
		{
			Loaded = true;
			foreach (MonoBehaviour behaviour in Behaviours.ToArray ())
				if (behaviour.gameObject.activeInHierarchy)
					Wake (behaviour);
		}

		internal static void Wake (MonoBehaviour behaviour)
		{
			if (!Loaded)
				return;
			if (!behaviour.Awoken)
			{
				behaviour.Awoken = true;
				Call (behaviour, "Awake");
			}
			if (behaviour.enabled)
				Call (behaviour, "OnEnable");
		}

		internal static void Activated (GameObject gameObject)
		{
			foreach (Component component in gameObject.Components.ToArray ())
				if (component is MonoBehaviour behaviour)
					Wake (behaviour);
			foreach (Transform child in gameObject.transform.Children.ToArray ())
				if (child.gameObject.activeSelf)
					Activated (child.gameObject);
		}

		internal static void Register (Component component)
		{
			if (component is MonoBehaviour behaviour)
			{
				Behaviours.Add (behaviour);
				if (component.gameObject.activeInHierarchy)
					Wake (behaviour);
			}
			if (component is Collider2D collider)
				Colliders.Add (collider);
			if (component is Rigidbody2D body)
				Bodies.Add (body);
		}

		internal static void Unregister (Component component)
		{
			Behaviours.Remove (component as MonoBehaviour);
			Colliders.Remove (component as Collider2D);
			Bodies.Remove (component as Rigidbody2D);
		}

		// Calls a message by name, as Unity does, when the behaviour's class has it.
		internal static void Call (MonoBehaviour behaviour, string message, params object[] args)
		{
			Type type = behaviour.GetType ();
			if (!Methods.TryGetValue ((type, message), out MethodInfo method))
				Methods [(type, message)] = method = type.GetMethod (message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
			if (method == null)
				return;
			object result = Catch (() => method.Invoke (behaviour, args));
			if (result is IEnumerator routine)
				Start_Coroutine (routine);
		}

		// Sends a message to every behaviour that is awake and active, as the host's events do.
		public static void Send (string message, params object[] args)
		{
			foreach (MonoBehaviour behaviour in Behaviours.ToArray ())
				if (behaviour.Awoken && behaviour.gameObject.activeInHierarchy)
					Call (behaviour, message, args);
		}

		// Like Unity, an exception in a script is logged and the loop goes on.
		static object Catch (Func<object> action)
		{
			try
			{
				return action ();
			}
			catch (Exception e)
			{
				Console.Error.WriteLine ("Exception: " + (e.InnerException ?? e));
				return null;
			}
		}

		internal static void Start_Coroutine (IEnumerator routine)
		{
			Coroutine coroutine = new Coroutine { Routine = routine };
			if (Step (coroutine))
				Coroutines.Add (coroutine);
		}

		static bool Step (Coroutine coroutine)
		{
			if (!(bool)(Catch (() => coroutine.Routine.MoveNext ()) ?? false))
				return false;
			WaitForSeconds wait = coroutine.Routine.Current as WaitForSeconds;
			coroutine.Resume_Time = wait == null ? 0 : Time.time + wait.Seconds;
			return true;
		}

		// One frame: bodies and triggers, then Start and Update, then the waiting coroutines.
		public static void Frame (float seconds)
		{
			Time.deltaTime = seconds * Time.timeScale;
			Time.time += Time.deltaTime;

			foreach (Rigidbody2D body in Bodies.ToArray ())
				if (!body.isKinematic && body.gameObject.activeInHierarchy)
					Move (body);
				else
					body.Touching.Clear ();

			foreach (MonoBehaviour behaviour in Behaviours.ToArray ())
			{
				if (!behaviour.enabled || !behaviour.gameObject.activeInHierarchy || !behaviour.Awoken)
					continue;
				if (!behaviour.Started)
				{
					behaviour.Started = true;
					Call (behaviour, "Start");
				}
				Call (behaviour, "Update");
			}

			// A coroutine started during this frame's Update is already in the list, so one that
			// yields null steps again in the same frame, where Unity resumes it next frame;
			// coroutines here also keep running after their behaviour's object is deactivated,
			// which stops them in Unity.
			foreach (Coroutine coroutine in Coroutines.ToArray ())
				if (Time.time >= coroutine.Resume_Time - 0.0001f && !Step (coroutine))
					Coroutines.Remove (coroutine);
		}

		static void Move (Rigidbody2D body)
		{
			body.transform.position += (Vector3)(body.velocity * Time.deltaTime);
			Collider2D own = body.GetComponent<Collider2D> ();
			foreach (Collider2D other in Colliders.ToArray ())
			{
				if (other == own || !other.Active)
					continue;
				bool touching = own.Overlaps (other);
				// Only behaviours on the moving body get OnTriggerEnter2D here, for any overlap;
				// Unity sends it to both objects, and only when one collider is a trigger.
				if (touching && body.Touching.Add (other))
				{
					foreach (Component component in body.gameObject.Components.ToArray ())
						if (component is MonoBehaviour behaviour)
							Call (behaviour, "OnTriggerEnter2D", other);
				}
				else if (!touching)
					body.Touching.Remove (other);
			}
		}
	}

	public class Object
	{
		public virtual string name { get; set; }

		public static GameObject Instantiate (GameObject original, Transform parent)
		{
			GameObject copy = new GameObject (original.name + "(Clone)");
			copy.activeSelf = original.activeSelf;
			copy.transform.parent = parent;
			copy.transform.localPosition = original.transform.localPosition;
			copy.transform.localEulerAngles = original.transform.localEulerAngles;
			copy.transform.localScale = original.transform.localScale;
			// Each component is copied field by field, its woken and started flags included, and
			// its references still point where the original's did; Unity remaps references within
			// the copied hierarchy and calls Awake on each active copy.
			foreach (Component component in original.Components)
				if (!(component is Transform))
					copy.Attach (component.Copy ());
			foreach (Transform child in original.transform.Children)
				Instantiate (child.gameObject, copy.transform);
			return copy;
		}

		public static void Destroy (GameObject gameObject)
		{
			// Takes effect at once and sends no OnDisable or OnDestroy; Unity destroys the object
			// after the current Update loop and calls OnDestroy.
			gameObject.transform.parent = null;
			foreach (Transform child in gameObject.transform.Children.ToArray ())
				Destroy (child.gameObject);
			foreach (Component component in gameObject.Components)
				Engine.Unregister (component);
		}
	}

	public class GameObject : Object
	{
		internal List<Component> Components = new List<Component> ();
		public Transform transform;
		public bool activeSelf { get; internal set; } = true;

		public GameObject (string name)
		{
			this.name = name;
			transform = AddComponent<Transform> ();
		}

		public bool activeInHierarchy
		{
			get { return activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
		}

		public T AddComponent<T> () where T : Component, new()
		{
			return (T)Attach (new T ());
		}

		internal Component Attach (Component component)
		{
			component.gameObject = this;
			Components.Add (component);
			Engine.Register (component);
			return component;
		}

		public T GetComponent<T> () where T : class
		{
			foreach (Component component in Components)
				if (component is T found)
					return found;
			return null;
		}

		public void SetActive (bool value)
		{
			// Only activation sends messages here; deactivating sends no OnDisable, which Unity
			// would call.
			bool was_Active = activeInHierarchy;
			activeSelf = value;
			if (!was_Active && activeInHierarchy)
				Engine.Activated (this);
		}
	}

	public class Component : Object
	{
		public GameObject gameObject;

		public Transform transform
		{
			get { return gameObject.transform; }
		}

		public override string name
		{
			get { return gameObject.name; }
			set { gameObject.name = value; }
		}

		public T GetComponent<T> () where T : class
		{
			return gameObject.GetComponent<T> ();
		}

		internal Component Copy ()
		{
			return (Component)MemberwiseClone ();
		}
	}

	public class Behaviour : Component
	{
		/// <summary>
		/// A plain field: setting it sends neither OnEnable nor OnDisable, which Unity sends for an
		/// object that is active.
		/// </summary>
		public bool enabled = true;
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool Awoken;
		internal bool Started;

		public void StartCoroutine (string methodName)
		{
			Engine.Call (this, methodName);
		}

		public void StartCoroutine (IEnumerator routine)
		{
			Engine.Start_Coroutine (routine);
		}
	}

	// Only rotation about z. Setting parent keeps the local values (Unity keeps the world ones).
	public class Transform : Component
	{
		internal List<Transform> Children = new List<Transform> ();
		Transform Parent;
		public Vector3 localPosition;
		public Vector3 localEulerAngles;
		public Vector3 localScale = Vector3.one;

		public Transform parent
		{
			get { return Parent; }
			set
			{
				Parent?.Children.Remove (this);
				Parent = value;
				Parent?.Children.Add (this);
			}
		}

		public int childCount
		{
			get { return Children.Count; }
		}

		public Transform GetChild (int index)
		{
			return Children [index];
		}

		public float Angle
		{
			get { return localEulerAngles.z + (Parent == null ? 0 : Parent.Angle); }
		}

		public Vector3 lossyScale
		{
			get { return Parent == null ? localScale : Vector3.Scale (localScale, Parent.lossyScale); }
		}

		public Vector3 position
		{
			get { return Parent == null ? localPosition : Parent.position + Rotate (Vector3.Scale (localPosition, Parent.lossyScale), Parent.Angle); }
			set
			{
				Vector3 scale = Parent == null ? Vector3.one : Parent.lossyScale;
				Vector3 local = Parent == null ? value : Rotate (value - Parent.position, -Parent.Angle);
				localPosition = new Vector3 (local.x / scale.x, local.y / scale.y, local.z / scale.z);
			}
		}

		public Vector3 TransformDirection (Vector3 direction)
		{
			return Rotate (direction, Angle);
		}

		static Vector3 Rotate (Vector3 v, float degrees)
		{
			float radians = degrees * Mathf.Deg2Rad;
			return new Vector3 (v.x * (float)Math.Cos (radians) - v.y * (float)Math.Sin (radians), v.x * (float)Math.Sin (radians) + v.y * (float)Math.Cos (radians), v.z);
		}
	}

	public struct Vector2
	{
		public float x, y;

		public Vector2 (float x, float y)
		{
			this.x = x; this.y = y;
		}

		public static Vector2 zero { get { return new Vector2 (0, 0); } }
		public static Vector2 one { get { return new Vector2 (1, 1); } }
		public static Vector2 operator * (Vector2 a, float d) { return new Vector2 (a.x * d, a.y * d); }
		public static implicit operator Vector3 (Vector2 v) { return new Vector3 (v.x, v.y, 0); }
		public static implicit operator Vector2 (Vector3 v) { return new Vector2 (v.x, v.y); }
	}

	public struct Vector3
	{
		public float x, y, z;

		public Vector3 (float x, float y, float z = 0)
		{
			this.x = x; this.y = y; this.z = z;
		}

		public static Vector3 zero { get { return new Vector3 (0, 0, 0); } }
		public static Vector3 one { get { return new Vector3 (1, 1, 1); } }
		public static Vector3 up { get { return new Vector3 (0, 1, 0); } }
		public static Vector3 left { get { return new Vector3 (-1, 0, 0); } }
		public static Vector3 right { get { return new Vector3 (1, 0, 0); } }
		public static Vector3 back { get { return new Vector3 (0, 0, -1); } }
		public static Vector3 operator + (Vector3 a, Vector3 b) { return new Vector3 (a.x + b.x, a.y + b.y, a.z + b.z); }
		public static Vector3 operator - (Vector3 a, Vector3 b) { return new Vector3 (a.x - b.x, a.y - b.y, a.z - b.z); }
		public static Vector3 operator * (Vector3 a, float d) { return new Vector3 (a.x * d, a.y * d, a.z * d); }
		public static Vector3 operator / (Vector3 a, float d) { return new Vector3 (a.x / d, a.y / d, a.z / d); }
		public static Vector3 Scale (Vector3 a, Vector3 b) { return new Vector3 (a.x * b.x, a.y * b.y, a.z * b.z); }
		public static Vector3 Lerp (Vector3 a, Vector3 b, float t) { return a + (b - a) * t; }

		public static float Distance (Vector3 a, Vector3 b)
		{
			Vector3 d = a - b;
			return (float)Math.Sqrt (d.x * d.x + d.y * d.y + d.z * d.z);
		}
	}

	public struct Color
	{
		public float r, g, b, a;

		public Color (float r, float g, float b, float a = 1)
		{
			this.r = r; this.g = g; this.b = b; this.a = a;
		}
	}

	// Only passed on to the notification stand-in, which does not read it.
	public struct Color32
	{
		public Color32 (byte r, byte g, byte b, byte a)
		{
		}
	}

	// An orthographic camera looking along +z.
	public class Camera : Behaviour
	{
		/// <summary>
		/// Unity's default orthographic size is 5.
		/// </summary>
		public float orthographicSize = 1;

		public Vector3 ScreenToWorldPoint (Vector3 position)
		{
			float height = orthographicSize * 2;
			return new Vector3 (transform.position.x + (position.x / Screen.width - 0.5f) * height * Screen.width / Screen.height,
				transform.position.y + (position.y / Screen.height - 0.5f) * height, 0);
		}
	}

	public class Rigidbody2D : Component
	{
		internal HashSet<Collider2D> Touching = new HashSet<Collider2D> ();
		/// <summary>
		/// Unity creates a Rigidbody2D dynamic, under gravity; here a body starts kinematic, and a
		/// moving one has no gravity.
		/// </summary>
		public bool isKinematic = true;
		public Vector2 velocity;
	}

	public abstract class Collider2D : Behaviour
	{
		internal bool Active
		{
			get { return enabled && gameObject.activeInHierarchy; }
		}

		internal abstract bool Contains (Vector3 point);
		internal abstract bool Overlaps (Collider2D other);
	}

	public class BoxCollider2D : Collider2D
	{
		public Vector2 size = Vector2.one;

		Vector3 Half
		{
			get
			{
				Vector3 half = Vector3.Scale (size, transform.lossyScale) * 0.5f;
				return new Vector3 (Math.Abs (half.x), Math.Abs (half.y));
			}
		}

		internal override bool Contains (Vector3 point)
		{
			Vector3 d = point - transform.position;
			return Math.Abs (d.x) <= Half.x && Math.Abs (d.y) <= Half.y;
		}

		internal override bool Overlaps (Collider2D other)
		{
			BoxCollider2D box = (BoxCollider2D)other;
			Vector3 d = box.transform.position - transform.position;
			return Math.Abs (d.x) <= Half.x + box.Half.x && Math.Abs (d.y) <= Half.y + box.Half.y;
		}
	}

	public struct RaycastHit2D
	{
		public Collider2D collider;
		public Vector2 point;

		public Transform transform
		{
			get { return collider?.transform; }
		}
	}

	public static class Physics2D
	{
		// With a zero direction: the active collider under the point that is nearest the camera.
		public static RaycastHit2D Raycast (Vector2 origin, Vector2 direction)
		{
			// The direction argument is ignored; Unity casts along it.
			RaycastHit2D hit = new RaycastHit2D { point = origin };
			foreach (Collider2D collider in Engine.Colliders)
				if (collider.Active && collider.Contains (origin) && (hit.collider == null || collider.transform.position.z < hit.collider.transform.position.z))
					hit.collider = collider;
			return hit;
		}
	}

	public class ParticleSystem : Component
	{
		public Color startColor;

		/// <summary>
		/// Emits nothing here, unlike Unity.
		/// </summary>
		public void Play ()
		{
		}
	}

	public class AudioSource : Component
	{
		/// <summary>
		/// Makes no sound here, unlike Unity.
		/// </summary>
		public void Play ()
		{
		}
	}

	public static class AudioListener
	{
		public static float volume = 1;
	}

	public class AnimationCurve
	{
		public float Evaluate (float time)
		{
			// Returns the time itself, so every curve acts as the straight line through (0, 0) and
			// (1, 1); Unity evaluates the curve's keys.
			return time;
		}
	}

	public class Sprite : Object
	{
	}

	public class SpriteRenderer : Component
	{
		public Sprite sprite;
	}

	public class Texture : Object
	{
		public int width, height;

		// The size from a PNG file's header; null when the file is not a PNG.
		internal static Texture From_Png (byte[] data)
		{
			if (data.Length < 24 || data [1] != 'P' || data [2] != 'N' || data [3] != 'G')
				return null;
			return new Texture { width = data [16] << 24 | data [17] << 16 | data [18] << 8 | data [19], height = data [20] << 24 | data [21] << 16 | data [22] << 8 | data [23] };
		}
	}

	public static class Resources
	{
		// A PNG of that name in the Resources folder beside the program.
		public static Object Load (string path)
		{
			string file = Path.Combine (AppContext.BaseDirectory, "Resources", path + ".png");
			return File.Exists (file) ? Texture.From_Png (File.ReadAllBytes (file)) : null;
		}
	}

	// Only file:// URLs; the file is read at once and the coroutine goes on next frame.
	public class WWW
	{
		public string error;
		public Texture texture;

		public WWW (string url)
		{
			string file = url.StartsWith ("file://") ? url.Substring (7) : url;
			texture = File.Exists (file) ? Texture.From_Png (File.ReadAllBytes (file)) : null;
			if (texture == null)
				error = "Cannot read " + url;
		}
	}

	public enum RuntimePlatform { Android }

	public enum NetworkReachability { NotReachable, ReachableViaLocalAreaNetwork }

	public enum KeyCode { Escape }

	public static class Application
	{
		public static int targetFrameRate;
		public static RuntimePlatform platform = RuntimePlatform.Android;
		public static NetworkReachability internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
		public static string persistentDataPath = ".";
		public static bool Quit_Called;

		public static void OpenURL (string url)
		{
			Console.WriteLine ("OpenURL " + url);
		}

		public static void Quit ()
		{
			// Unity ends the application; here the call is printed and flagged, and the host stops
			// reading commands.
			Console.WriteLine ("Quit");
			Quit_Called = true;
		}
	}

	public static class SleepTimeout
	{
		public const int NeverSleep = -1;
	}

	public static class Screen
	{
		public static int width = 720, height = 1280;
		public static int sleepTimeout;
	}

	// Kept in persistentDataPath/PlayerPrefs.txt, one "key=value" a line, written at each change.
	public static class PlayerPrefs
	{
		internal static Dictionary<string, string> Prefs;

		static string File_Path
		{
			get { return Path.Combine (Application.persistentDataPath, "PlayerPrefs.txt"); }
		}

		static Dictionary<string, string> Load ()
		{
			if (Prefs == null)
			{
				Prefs = new Dictionary<string, string> ();
				if (File.Exists (File_Path))
					foreach (string line in File.ReadAllLines (File_Path))
						if (line.Contains ('='))
							Prefs [line.Substring (0, line.IndexOf ('='))] = line.Substring (line.IndexOf ('=') + 1);
			}
			return Prefs;
		}

		public static int GetInt (string key)
		{
			int.TryParse (GetString (key), out int value);
			return value;
		}

		public static string GetString (string key)
		{
			return Load ().TryGetValue (key, out string value) ? value : string.Empty;
		}

		public static void SetInt (string key, int value)
		{
			// Written to disk at every change; Unity writes on PlayerPrefs.Save or when quitting.
			Load () [key] = value.ToString ();
			List<string> lines = new List<string> ();
			foreach (KeyValuePair<string, string> pair in Prefs)
				lines.Add (pair.Key + "=" + pair.Value);
			File.WriteAllLines (File_Path, lines);
		}
	}

	public static class Social
	{
		public static SocialPlatforms.ISocialPlatform Active;

		public static SocialPlatforms.ILocalUser localUser
		{
			get { return Active.localUser; }
		}

		public static void ReportScore (long score, string board, Action<bool> callback)
		{
			Active.ReportScore (score, board, callback);
		}

		public static void ReportProgress (string achievementID, double progress, Action<bool> callback)
		{
			Active.ReportProgress (achievementID, progress, callback);
		}
	}

	public static class Time
	{
		public static float time, deltaTime, timeScale = 1;
	}

	public class WaitForSeconds
	{
		internal float Seconds;

		public WaitForSeconds (float seconds)
		{
			Seconds = seconds;
		}
	}

	// Set by the host for one frame at a time.
	public static class Input
	{
		public static Vector3 mousePosition;
		public static bool Mouse_Down, Mouse_Up, Escape_Held;

		/// <summary>
		/// The button number and the key are ignored: Escape_Held answers for every key.
		/// </summary>
		public static bool GetMouseButtonDown (int button) { return Mouse_Down; }
		public static bool GetMouseButtonUp (int button) { return Mouse_Up; }
		public static bool GetKey (KeyCode key) { return Escape_Held; }
	}

	public static class Mathf
	{
		public const float Rad2Deg = 57.29578f, Deg2Rad = 0.01745329f;

		public static float Atan2 (float y, float x) { return (float)Math.Atan2 (y, x); }
		public static float Sin (float f) { return (float)Math.Sin (f); }
		public static float Asin (float f) { return (float)Math.Asin (f); }
		public static float Min (float a, float b) { return Math.Min (a, b); }
	}

	public static class Random
	{
		static System.Random Generator = new System.Random ();

		public static int Range (int min, int max) { return Generator.Next (min, max); }
		/// <summary>
		/// Max is excluded here; Unity's float Range includes it.
		/// </summary>
		public static float Range (float min, float max) { return min + (float)Generator.NextDouble () * (max - min); }
	}
}

namespace UnityEngine.SocialPlatforms
{
	public interface ILocalUser
	{
		bool authenticated { get; }
		void Authenticate (Action<bool> callback);
	}

	public interface ISocialPlatform
	{
		ILocalUser localUser { get; }
		void ReportScore (long score, string board, Action<bool> callback);
		void ReportProgress (string achievementID, double progress, Action<bool> callback);
	}
}
