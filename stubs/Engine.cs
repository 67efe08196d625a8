// Unity engine stand-in: Unity can't run here, so this plain engine takes its place. It holds only
// the members the game's scripts call, and Engine, the least a host needs to drive it. Frames of a
// fixed 0.02 s, coroutines, plain gravity, boxes that trigger where they overlap in the camera's
// plane, an orthographic camera, and GUI calls recorded as text. No renderer.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using N = System.Numerics;

namespace UnityEngine
{
	public struct Vector3
	{
		public float x, y, z;

		public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }

		public static Vector3 up => new Vector3(0, 1, 0);
		public static Vector3 down => new Vector3(0, -1, 0);
		public static Vector3 right => new Vector3(1, 0, 0);
		public static Vector3 forward => new Vector3(0, 0, 1);
		public static Vector3 back => new Vector3(0, 0, -1);

		public static Vector3 operator *(Vector3 v, float f) => new Vector3(v.x * f, v.y * f, v.z * f);
		public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
		public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);

		internal N.Vector3 n => new N.Vector3(x, y, z);
		internal static Vector3 From(N.Vector3 v) => new Vector3(v.X, v.Y, v.Z);
	}

	public struct Quaternion
	{
		internal N.Quaternion q;

		public static Quaternion identity => new Quaternion { q = N.Quaternion.Identity };

		// Unity's order: z, then x, then y, in degrees.
		internal static Quaternion Euler(Vector3 e) =>
			new Quaternion { q = N.Quaternion.CreateFromYawPitchRoll(e.y * Rad, e.x * Rad, e.z * Rad) };

		internal static Quaternion LookRotation(Vector3 forward, Vector3 up)
		{
			N.Vector3 z = N.Vector3.Normalize(forward.n), x = N.Vector3.Normalize(N.Vector3.Cross(up.n, z)), y = N.Vector3.Cross(z, x);
			return new Quaternion { q = N.Quaternion.CreateFromRotationMatrix(new N.Matrix4x4(x.X, x.Y, x.Z, 0, y.X, y.Y, y.Z, 0, z.X, z.Y, z.Z, 0, 0, 0, 0, 1)) };
		}

		public Vector3 eulerAngles
		{
			get
			{
				float x = q.X, y = q.Y, z = q.Z, w = q.W;
				return new Vector3(Degrees(MathF.Asin(Math.Clamp(2 * (w * x - y * z), -1, 1))),
					Degrees(MathF.Atan2(2 * (w * y + x * z), 1 - 2 * (x * x + y * y))),
					Degrees(MathF.Atan2(2 * (w * z + x * y), 1 - 2 * (x * x + z * z))));
			}
		}

		public static Quaternion operator *(Quaternion a, Quaternion b) => new Quaternion { q = a.q * b.q };
		public static Vector3 operator *(Quaternion a, Vector3 v) => Vector3.From(N.Vector3.Transform(v.n, a.q));

		const float Rad = MathF.PI / 180;
		static float Degrees(float radians) => (radians / Rad % 360 + 360) % 360;
	}

	public struct Color
	{
		public float r, g, b;

		public static Color red => new Color { r = 1 };
		public static Color green => new Color { g = 1 };
		public static Color white => new Color { r = 1, g = 1, b = 1 };
	}

	public struct Rect
	{
		public float x, y, width, height;

		public Rect(float x, float y, float width, float height) { this.x = x; this.y = y; this.width = width; this.height = height; }
	}

	public enum TextAnchor { UpperLeft, UpperCenter }

	public enum KeyCode { None, Space, UpArrow, DownArrow, LeftArrow, RightArrow, L, S }

	public class GUIStyleState
	{
		public Color textColor;
	}

	public class GUIStyle
	{
		public GUIStyleState normal = new GUIStyleState();
		public int fontSize;
		public TextAnchor alignment;
	}

	public class GUISkin { }

	public class WaitForSeconds
	{
		internal float seconds;

		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	// A running coroutine: it waits for a number of frames, or for another coroutine to end.
	public class Coroutine
	{
		internal MonoBehaviour owner;
		internal IEnumerator routine;
		internal Coroutine awaited;
		internal int resumeFrame;
		internal bool done;

		internal bool Ready => !done && Time.frameCount >= resumeFrame && (awaited == null || awaited.done);

		internal void Step()
		{
			try
			{
				done = !routine.MoveNext();
			}
			catch (Exception e)
			{
				Debug.Log(e);
				done = true;
			}
			if (done)
				return;
			awaited = routine.Current as Coroutine;
			// Waits are rounded to whole 0.02 s frames, where Unity resumes once the measured time
			// has passed.
			resumeFrame = Time.frameCount + (routine.Current is WaitForSeconds w ? (int)MathF.Round(w.seconds / Time.deltaTime) : awaited == null ? 1 : 0);
		}
	}

	public class Object
	{
		public string name;

		// Copies a prefab with its children and components into the scene; references the copied
		// parts hold to the original's parts point at the copy's.
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
		{
			var copies = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
			GameObject copy = Copy(original as GameObject ?? ((Component)original).gameObject, copies);
			foreach (Component part in copies.Values.OfType<Component>())
				for (Type type = part.GetType(); type != typeof(Component); type = type.BaseType)
					foreach (FieldInfo field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
						if (field.GetValue(part) is object value && copies.TryGetValue(value, out object own))
							field.SetValue(part, own);
			copy.transform.position = position;
			copy.transform.rotation = rotation;
			Engine.Add(copy);
			return (Object)copies[original];
		}

		static GameObject Copy(GameObject original, Dictionary<object, object> copies)
		{
			var copy = new GameObject(original.name + "(Clone)") { tag = original.tag };
			copies[original] = copy;
			copies[original.transform] = copy.transform;
			copy.transform.localPosition = original.transform.localPosition;
			copy.transform.localRotation = original.transform.localRotation;
			foreach (Component part in original.components.Where(c => c is not Transform))
			{
				var clone = (Component)part.MemberwiseClone();
				clone.gameObject = copy;
				if (clone is Renderer renderer)
					renderer.material = new Material { mainTexture = renderer.material.mainTexture };
				copy.components.Add(clone);
				copies[part] = clone;
			}
			foreach (Transform child in original.transform.children)
				Copy(child.gameObject, copies).transform.parent = copy.transform;
			return copy;
		}

		// The object and its children leave the scene at the end of the frame.
		public static void Destroy(Object obj)
		{
			// Takes whole objects only: a Component passed here throws, where Unity would remove
			// just that component.
			var gameObject = (GameObject)obj;
			Engine.doomed.Add(gameObject);
			foreach (Transform child in gameObject.transform.children)
				Destroy(child.gameObject);
		}
	}

	public class Component : Object
	{
		public GameObject gameObject { get; internal set; }
		public Transform transform => gameObject.transform;
		/// <summary>
		/// Read-only here; Unity's Component.tag can also be set.
		/// </summary>
		public string tag => gameObject.tag;
		public Rigidbody rigidbody => gameObject.rigidbody;
		public Collider collider => gameObject.collider;
		public Renderer renderer => gameObject.renderer;

		public Component GetComponent(Type type) => gameObject.GetComponent(type);
	}

	public class GameObject : Object
	{
		public string tag = "Untagged";
		public Transform transform;
		internal List<Component> components = new List<Component>();

		public GameObject(string name)
		{
			this.name = name;
			transform = AddComponent<Transform>();
		}

		public Rigidbody rigidbody => (Rigidbody)GetComponent(typeof(Rigidbody));
		public Collider collider => (Collider)GetComponent(typeof(Collider));
		public Renderer renderer => (Renderer)GetComponent(typeof(Renderer));

		public T AddComponent<T>() where T : Component, new()
		{
			var part = new T { gameObject = this };
			components.Add(part);
			return part;
		}

		public Component GetComponent(Type type) => components.FirstOrDefault(type.IsInstanceOfType);

		public static GameObject Find(string name) => Engine.scene.FirstOrDefault(g => g.name == name);
		public static GameObject FindGameObjectWithTag(string tag) => Engine.scene.FirstOrDefault(g => g.tag == tag);
		public static GameObject[] FindGameObjectsWithTag(string tag) => Engine.scene.Where(g => g.tag == tag).ToArray();
	}

	// Position and rotation are kept relative to the parent, if any.
	public class Transform : Component
	{
		Transform parentTransform;
		internal List<Transform> children = new List<Transform>();
		internal Vector3 localPosition;
		internal Quaternion localRotation = Quaternion.identity;

		public Transform parent
		{
			get => parentTransform;
			// Unlike Unity, setting null throws, and a former parent keeps this child in its list.
			set { parentTransform = value; value.children.Add(this); }
		}

		public Vector3 position
		{
			get => parent == null ? localPosition : parent.position + parent.rotation * localPosition;
			// Sets the local value even under a parent, where Unity's setter takes a world
			// position; rotation below does the same.
			set => localPosition = value;
		}

		public Quaternion rotation
		{
			get => parent == null ? localRotation : parent.rotation * localRotation;
			set => localRotation = value;
		}

		public Vector3 eulerAngles
		{
			get => rotation.eulerAngles;
			set => rotation = Quaternion.Euler(value);
		}

		public void Translate(Vector3 translation) => position = position + rotation * translation;
		public void Rotate(Vector3 eulers) => rotation = rotation * Quaternion.Euler(eulers);
		public void LookAt(Transform target, Vector3 worldUp) => rotation = Quaternion.LookRotation(target.position - position, worldUp);
		public Transform Find(string name) => children.FirstOrDefault(c => c.gameObject.name == name);
	}

	public class Rigidbody : Component
	{
		public bool useGravity = true;
		public float drag;
		public Vector3 velocity;

		public void AddRelativeForce(Vector3 force) => velocity = velocity + transform.rotation * force * Time.deltaTime;
	}

	// A box of size around the object's position.
	public class Collider : Component
	{
		/// <summary>
		/// Unity's Collider has no size (BoxCollider has one). Here any two overlapping colliders
		/// trigger, with no isTrigger or Rigidbody needed, and depth is ignored.
		/// </summary>
		public Vector3 size = new Vector3(1, 1, 1);
	}

	public class Texture2D : Object
	{
		public Texture2D(int width, int height) { }
	}

	public class Material
	{
		public Texture2D mainTexture;
	}

	public class Renderer : Component
	{
		public Material material = new Material();
	}

	// Orthographic, 20 units high around its x and y, as wide as the screen's aspect makes it.
	public class Camera : Component
	{
		public static Camera main => (Camera)GameObject.FindGameObjectWithTag("MainCamera")?.GetComponent(typeof(Camera));

		float width => 20f * Screen.width / Screen.height;

		public Vector3 ScreenToWorldPoint(Vector3 point) => new Vector3(transform.position.x + (point.x / Screen.width - 0.5f) * width,
			transform.position.y + (point.y / Screen.height - 0.5f) * 20, transform.position.z + point.z);

		internal bool Sees(Vector3 point) => Math.Abs(point.x - transform.position.x) <= width / 2 && Math.Abs(point.y - transform.position.y) <= 10;
	}

	public class MonoBehaviour : Component
	{
		public Coroutine StartCoroutine(IEnumerator routine)
		{
			var coroutine = new Coroutine { owner = this, routine = routine };
			Engine.coroutines.Add(coroutine);
			coroutine.Step();
			return coroutine;
		}
	}

	public static class Time
	{
		/// <summary>
		/// Fixed here, where Unity's deltaTime is the measured length of the last frame.
		/// </summary>
		public static float deltaTime => 0.02f;
		public static float time => frameCount * deltaTime;
		internal static int frameCount;
	}

	public static class Screen
	{
		/// <summary>
		/// Fixed at 1024 by 768, which makes the camera about 26.7 units wide.
		/// </summary>
		public static int width => 1024;
		public static int height => 768;
	}

	// Keys are set by the host: held this frame, and pressed (down) this frame.
	public static class Input
	{
		public static HashSet<KeyCode> held = new HashSet<KeyCode>();
		public static HashSet<KeyCode> down = new HashSet<KeyCode>();

		public static bool GetKey(KeyCode key) => held.Contains(key);
		public static bool GetKeyDown(KeyCode key) => down.Contains(key);

		/// <summary>
		/// Jumps straight to -1, 0 or 1 without Unity's smoothing, and any name other than
		/// Horizontal reads the up and down arrows.
		/// </summary>
		public static float GetAxis(string axisName) => axisName == "Horizontal" ? Axis(KeyCode.RightArrow, KeyCode.LeftArrow) : Axis(KeyCode.UpArrow, KeyCode.DownArrow);

		static float Axis(KeyCode plus, KeyCode minus) => (GetKey(plus) ? 1 : 0) - (GetKey(minus) ? 1 : 0);
	}

	// The frame's Label, Button and TextField calls are recorded in order as the screen. A button
	// is clicked once for each click the host queued on its text; a text field takes what the host typed.
	public static class GUI
	{
		public static GUISkin skin { get; set; }
		public static List<string> screen = new List<string>();
		public static List<string> clicks = new List<string>();
		public static string typed;

		public static void Label(Rect position, string text) => screen.Add(text);
		public static void Label(Rect position, string text, GUIStyle style) => screen.Add(text);

		public static bool Button(Rect position, string text)
		{
			screen.Add("[" + text + "]");
			return clicks.Remove(text);
		}

		public static string TextField(Rect position, string text, int maxLength)
		{
			if (typed != null)
				text = typed.Length > maxLength ? typed.Substring(0, maxLength) : typed;
			typed = null;
			screen.Add("<" + text + ">");
			return text;
		}
	}

	public static class Application
	{
		internal static int? levelToLoad;

		public static void LoadLevel(int index) => levelToLoad = index;
	}

	public static class PlayerPrefs
	{
		static Dictionary<string, object> prefs = new Dictionary<string, object>();

		public static string GetString(string key) => prefs.TryGetValue(key, out object value) ? (string)value : "";
		public static void SetString(string key, string value) => prefs[key] = value;
		public static int GetInt(string key) => prefs.TryGetValue(key, out object value) ? (int)value : 0;
		public static void SetInt(string key, int value) => prefs[key] = value;
		public static void DeleteAll() => prefs.Clear();
	}

	public static class Random
	{
		static System.Random generator = new System.Random();

		public static int Range(int min, int max) => generator.Next(min, max);
		public static float Range(float min, float max) => min + (float)generator.NextDouble() * (max - min);
	}

	public static class Debug
	{
		public static void Log(object message) => Console.WriteLine(message);
	}

	// The host's side: the scene's objects, the scenes it builds, and the frame.
	public static class Engine
	{
		public static List<GameObject> scene = new List<GameObject>();
		public static Action<int> buildScene;
		internal static List<Coroutine> coroutines = new List<Coroutine>();
		internal static HashSet<GameObject> doomed = new HashSet<GameObject>();
		static HashSet<MonoBehaviour> started = new HashSet<MonoBehaviour>();
		static HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();
		static Dictionary<Renderer, bool> visible = new Dictionary<Renderer, bool>();

		public static void Add(GameObject gameObject)
		{
			scene.Add(gameObject);
			foreach (Transform child in gameObject.transform.children)
				Add(child.gameObject);
		}

		/// <summary>
		/// Unity moves bodies and sends triggers before Update. This frame runs Start, Update and
		/// coroutines first and physics after them.
		/// </summary>
		public static void Frame()
		{
			Time.frameCount++;
			foreach (MonoBehaviour behaviour in Behaviours())
				if (started.Add(behaviour) && Send(behaviour, "Start") is IEnumerator routine)
					behaviour.StartCoroutine(routine);
			foreach (MonoBehaviour behaviour in Behaviours().Where(started.Contains))
				Send(behaviour, "Update");
			foreach (Coroutine coroutine in coroutines.ToList())
				if (coroutine.Ready)
					coroutine.Step();
			coroutines.RemoveAll(c => c.done);
			Physics();
			GUI.screen.Clear();
			foreach (MonoBehaviour behaviour in Behaviours().Where(started.Contains))
				Send(behaviour, "OnGUI");
			scene.RemoveAll(doomed.Contains);
			coroutines.RemoveAll(c => doomed.Contains(c.owner.gameObject));
			doomed.Clear();
			if (Application.levelToLoad is int level)
				Load(level);
		}

		// The scene's objects go, and the host's scene comes.
		public static void Load(int level)
		{
			scene.Clear();
			coroutines.Clear();
			started.Clear();
			visible.Clear();
			Application.levelToLoad = null;
			buildScene(level);
		}

		static void Physics()
		{
			foreach (Rigidbody body in scene.Select(g => g.rigidbody).Where(b => b != null))
			{
				if (body.useGravity)
					body.velocity = body.velocity + new Vector3(0, -9.81f, 0) * Time.deltaTime;
				body.velocity = body.velocity * (1 - body.drag * Time.deltaTime);
				body.transform.position = body.transform.position + body.velocity * Time.deltaTime;
			}
			var boxes = scene.Select(g => g.collider).Where(c => c != null).ToList();
			var now = new HashSet<(Collider, Collider)>();
			for (int i = 0; i < boxes.Count; i++)
				for (int j = i + 1; j < boxes.Count; j++)
					if (Overlap(boxes[i], boxes[j]) && now.Add((boxes[i], boxes[j])) && !touching.Contains((boxes[i], boxes[j])))
					{
						SendAll(boxes[i].gameObject, "OnTriggerEnter", boxes[j]);
						SendAll(boxes[j].gameObject, "OnTriggerEnter", boxes[i]);
					}
			touching = now;
			Camera camera = Camera.main;
			foreach (Renderer renderer in scene.Select(g => g.renderer).Where(r => r != null).ToList())
			{
				bool sees = camera != null && camera.Sees(renderer.transform.position);
				if (visible.TryGetValue(renderer, out bool was) && was && !sees)
					SendAll(renderer.gameObject, "OnBecameInvisible");
				visible[renderer] = sees;
			}
		}

		static bool Overlap(Collider a, Collider b)
		{
			Vector3 p = a.transform.position, q = b.transform.position;
			return Math.Abs(p.x - q.x) * 2 < a.size.x + b.size.x && Math.Abs(p.y - q.y) * 2 < a.size.y + b.size.y;
		}

		static List<MonoBehaviour> Behaviours() => scene.SelectMany(g => g.components.OfType<MonoBehaviour>()).ToList();

		static void SendAll(GameObject gameObject, string message, params object[] args)
		{
			foreach (MonoBehaviour behaviour in gameObject.components.OfType<MonoBehaviour>().ToList())
				Send(behaviour, message, args);
		}

		// Calls a script's message, if it has one; an exception is logged and the frame goes on.
		static object Send(MonoBehaviour behaviour, string message, params object[] args)
		{
			MethodInfo method = behaviour.GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
			try
			{
				return method?.Invoke(behaviour, args);
			}
			catch (TargetInvocationException e)
			{
				Debug.Log(e.InnerException);
				return null;
			}
		}
	}
}
