// Stand-in for the Unity engine (UnityEngine): only the members that the game's scripts call, and
// Engine, the host's hook that runs one frame at a time. Nothing is drawn, heard or simulated: there
// is no renderer, camera, speaker or physics here.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;

namespace UnityEngine {
	/// <summary>
	/// The host's side of the engine: one RunFrame is one frame, as Unity runs it.
	/// </summary>
	public static class Engine {
		static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
		internal static readonly List<Object> destroyQueue = new List<Object>();
		internal static readonly List<Tuple<MonoBehaviour, string, float>> invokes = new List<Tuple<MonoBehaviour, string, float>>();
		internal static float clock;

		internal static void Register(MonoBehaviour behaviour) {
			behaviours.Add(behaviour);
			// Awake runs here as soon as the behaviour is added, even on an inactive object; Unity
			// waits until the object becomes active.
			Call(behaviour, "Awake");
		}

		/// <summary>
		/// Start where due, every Update, due Invokes, then the deferred Destroys.
		/// </summary>
		public static void RunFrame() {
			clock += Time.deltaTime;
			foreach (var behaviour in behaviours.ToArray()) {
				if (behaviour.running && !behaviour.started) {
					behaviour.started = true;
					Call(behaviour, "Start");
				}
			}
			foreach (var behaviour in behaviours.ToArray()) {
				if (behaviour.running) {
					Call(behaviour, "Update");
				}
			}
			foreach (var invoke in invokes.ToArray()) {
				if (invoke.Item3 <= clock) {
					invokes.Remove(invoke);
					if (invoke.Item1) {
						Call(invoke.Item1, invoke.Item2);
					}
				}
			}
			foreach (var obj in destroyQueue.ToArray()) {
				Object.DestroyImmediate(obj);
			}
			destroyQueue.Clear();
			behaviours.RemoveAll(b => !b);
		}

		/// <summary>
		/// Destroys every object, as when a new scene is loaded.
		/// </summary>
		public static void Clear() {
			foreach (var behaviour in behaviours) {
				Object.DestroyImmediate(behaviour.gameObject);
			}
			behaviours.Clear();
			invokes.Clear();
			destroyQueue.Clear();
		}

		static void Call(MonoBehaviour behaviour, string methodName) {
			var method = behaviour.GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
			try {
				method?.Invoke(behaviour, null);
			} catch (TargetInvocationException e) {
				ExceptionDispatchInfo.Capture(e.InnerException).Throw();
			}
		}
	}

	public class Object {
		public string name;
		internal bool destroyed;

		/// <summary>
		/// Only this conversion treats a destroyed object as missing. Because == is not overloaded
		/// here, a destroyed object still compares unequal to null, unlike Unity, where it equals
		/// null.
		/// </summary>
		public static implicit operator bool(Object obj) {
			return !ReferenceEquals(obj, null) && !obj.destroyed;
		}

		/// <summary>
		/// Destroys a GameObject at the end of the frame.
		/// </summary>
		public static void Destroy(Object obj) {
			if (obj) {
				Engine.destroyQueue.Add(obj);
			}
		}

		/// <summary>
		/// Only a GameObject is destroyed here, and a component passed on its own is left
		/// untouched; Unity removes that component from its object.
		/// </summary>
		public static void DestroyImmediate(Object obj) {
			var gameObject = obj as GameObject;
			if (gameObject == null || gameObject.destroyed) {
				return;
			}
			foreach (Transform child in gameObject.transform) {
				DestroyImmediate(child.gameObject);
			}
			gameObject.transform.parent = null;
			gameObject.destroyed = true;
			foreach (var component in gameObject.components) {
				component.destroyed = true;
			}
		}

		/// <summary>
		/// Copies a GameObject with copies of its components.
		/// </summary>
		public static T Instantiate<T>(T original) where T : Object {
			var source = original as GameObject;
			var copy = new GameObject(source.name + "(Clone)");
			copy.SetActive(source.activeSelf);
			foreach (var component in source.components) {
				// The original's Transform and children are not copied, so the copy starts at the
				// origin with no parent or children. Its fields still point where the original's
				// did. Unity clones the whole hierarchy with its position and points references to
				// the copies.
				if (!(component is Transform)) {
					copy.Attach((Component)component.Copy());
				}
			}
			return copy as T;
		}
	}

	public sealed class GameObject : Object {
		internal readonly List<Component> components = new List<Component>();
		public Transform transform { get; }
		public bool activeSelf { get; private set; } = true;
		public bool activeInHierarchy { get { return activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); } }
		public GameObject gameObject { get { return this; } }

		public GameObject(string name = "New Game Object") {
			this.name = name;
			transform = (Transform)Attach(new Transform());
		}

		public void SetActive(bool value) {
			// No OnEnable or OnDisable is called here, unlike Unity.
			activeSelf = value;
		}

		public T GetComponent<T>() {
			return components.OfType<T>().FirstOrDefault();
		}

		public T AddComponent<T>() where T : Component {
			return (T)AddComponent(typeof(T));
		}

		public Component AddComponent(Type type) {
			return Attach((Component)Activator.CreateInstance(type));
		}

		internal Component Attach(Component component) {
			component.gameObject = this;
			component.destroyed = false;
			components.Add(component);
			if (component is MonoBehaviour) {
				Engine.Register((MonoBehaviour)component);
			}
			return component;
		}
	}

	public class Component : Object {
		public GameObject gameObject { get; internal set; }
		public Transform transform { get { return gameObject.transform; } }

		public T GetComponent<T>() {
			return gameObject.GetComponent<T>();
		}

		internal object Copy() {
			return MemberwiseClone();
		}
	}

	public class MonoBehaviour : Component {
		internal bool started;
		/// <summary>
		/// There is no enabled flag here, whereas Unity also skips Start and Update for disabled
		/// behaviours.
		/// </summary>
		internal bool running { get { return this && gameObject.activeInHierarchy; } }

		/// <summary>
		/// Calls the named method of this behaviour after the delay, in seconds.
		/// </summary>
		public void Invoke(string methodName, float time) {
			Engine.invokes.Add(Tuple.Create(this, methodName, Engine.clock + time));
		}
	}

	public class Transform : Component, IEnumerable {
		Transform parentTransform;
		readonly List<Transform> children = new List<Transform>();
		public Vector3 localPosition;
		public Vector3 localEulerAngles;
		public Vector3 localScale = Vector3.one;

		/// <summary>
		/// A new parent keeps the world position, as in Unity.
		/// </summary>
		public Transform parent {
			get { return parentTransform; }
			set {
				var worldPosition = position;
				parentTransform?.children.Remove(this);
				parentTransform = value;
				parentTransform?.children.Add(this);
				position = worldPosition;
			}
		}

		public Vector3 position {
			// The world position adds up only the parents' offsets and ignores their scale and
			// rotation, which Unity applies.
			get { return parentTransform == null ? localPosition : parentTransform.position + localPosition; }
			set { localPosition = parentTransform == null ? value : value - parentTransform.position; }
		}

		public Transform Find(string name) {
			return children.Find(child => child.gameObject.name == name);
		}

		public IEnumerator GetEnumerator() {
			return children.ToArray().GetEnumerator();
		}
	}

	public struct Vector2 {
		public float x, y;

		public Vector2(float x, float y) {
			this.x = x;
			this.y = y;
		}
	}

	public struct Vector3 {
		public float x, y, z;
		public static Vector3 zero { get { return new Vector3(0, 0, 0); } }
		public static Vector3 one { get { return new Vector3(1, 1, 1); } }

		public Vector3(float x, float y, float z = 0) {
			this.x = x;
			this.y = y;
			this.z = z;
		}

		public static Vector3 operator +(Vector3 a, Vector3 b) { return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z); }
		public static Vector3 operator -(Vector3 a, Vector3 b) { return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z); }
		public static Vector3 operator *(Vector3 a, float d) { return new Vector3(a.x*d, a.y*d, a.z*d); }
		public static implicit operator Vector3(Vector2 v) { return new Vector3(v.x, v.y, 0); }

		public override string ToString() {
			return "(" + x + ", " + y + ", " + z + ")";
		}
	}

	public struct Color {
		public float r, g, b, a;
		public static Color white { get { return new Color(1, 1, 1, 1); } }
		public static Color red { get { return new Color(1, 0, 0, 1); } }

		public Color(float r, float g, float b, float a = 1) {
			this.r = r;
			this.g = g;
			this.b = b;
			this.a = a;
		}

		public override string ToString() {
			return "RGBA(" + r + ", " + g + ", " + b + ", " + a + ")";
		}
	}

	public struct Bounds {
		public Vector3 center, size;
		public Vector3 min { get { return center - size*0.5f; } }
		public Vector3 max { get { return center + size*0.5f; } }

		public Bounds(Vector3 center, Vector3 size) {
			this.center = center;
			this.size = size;
		}

		public bool Intersects(Bounds other) {
			return min.x <= other.max.x && max.x >= other.min.x && min.y <= other.max.y && max.y >= other.min.y && min.z <= other.max.z && max.z >= other.min.z;
		}
	}

	public static class Mathf {
		public static int Min(int a, int b) { return Math.Min(a, b); }
		public static float Abs(float f) { return Math.Abs(f); }
		public static float Floor(float f) { return (float)Math.Floor(f); }
		public static int FloorToInt(float f) { return (int)Math.Floor(f); }
		public static float Clamp(float value, float min, float max) { return Math.Clamp(value, min, max); }
	}

	public static class Random {
		static readonly System.Random random = new System.Random();

		/// <summary>
		/// A float from min to max, both inclusive.
		/// </summary>
		public static float Range(float min, float max) {
			return min + (max - min)*(float)(random.Next()/(double)(int.MaxValue - 1));
		}

		/// <summary>
		/// An int from min to max, max exclusive.
		/// </summary>
		public static int Range(int min, int max) {
			return random.Next(min, max);
		}
	}

	/// <summary>
	/// Kept in a file in the working directory.
	/// </summary>
	public static class PlayerPrefs {
		const string fileName = "PlayerPrefs.txt";
		static Dictionary<string, int> prefs;

		static Dictionary<string, int> Prefs {
			get {
				if (prefs == null) {
					prefs = new Dictionary<string, int>();
					if (File.Exists(fileName)) {
						foreach (var line in File.ReadAllLines(fileName)) {
							var pair = line.Split('=');
							prefs[pair[0]] = int.Parse(pair[1]);
						}
					}
				}
				return prefs;
			}
		}

		public static int GetInt(string key, int defaultValue) {
			int value;
			return Prefs.TryGetValue(key, out value) ? value : defaultValue;
		}

		public static void SetInt(string key, int value) {
			Prefs[key] = value;
		}

		public static void Save() {
			File.WriteAllLines(fileName, Prefs.Select(pair => pair.Key + "=" + pair.Value));
		}
	}

	public static class Debug {
		public static void Log(object message) {
			Console.WriteLine(message);
		}

		public static void DrawLine(Vector3 start, Vector3 end, Color color) {
			Console.WriteLine("DrawLine " + start + " " + end + " " + color);
		}
	}

	/// <summary>
	/// Loads files from the Resources folder beside the program; a path names a file without its
	/// extension, and text files load as TextAssets.
	/// </summary>
	public static class Resources {
		public static Object Load(string path, Type systemTypeInstance) {
			var folder = Path.Combine(AppContext.BaseDirectory, "Resources", Path.GetDirectoryName(path));
			if (!Directory.Exists(folder)) {
				return null;
			}
			var file = Directory.GetFiles(folder, Path.GetFileName(path) + ".*").FirstOrDefault();
			// Any matching file loads as a TextAsset, whatever type is asked for.
			return file == null ? null : new TextAsset { text = File.ReadAllText(file) };
		}
	}

	public class TextAsset : Object {
		public string text;
	}

	public class BoxCollider : Component {
		public Vector3 center, size;
	}

	public class MeshFilter : Component {
		public Mesh mesh;
	}

	public class Mesh : Object {
		public Vector3[] vertices = new Vector3[0];
		public Color[] colors = new Color[0];
	}

	public class Renderer : Component {
		public string sortingLayerName;
	}

	public static class Time {
		/// <summary>
		/// The value is fixed at 1/60 s and writable here; Unity measures it each frame and only
		/// lets it be read.
		/// </summary>
		public static float deltaTime = 1f/60f;
	}

	/// <summary>
	/// Set by the host (the example or a test): the keys held, by name, and the mouse.
	/// </summary>
	public static class Input {
		public static readonly HashSet<string> keysHeld = new HashSet<string>();
		public static bool mouseHeld;
		public static Vector3 mousePosition;

		public static bool GetKey(string name) {
			return keysHeld.Contains(name);
		}

		public static bool GetMouseButton(int button) {
			return button == 0 && mouseHeld;
		}
	}
}
