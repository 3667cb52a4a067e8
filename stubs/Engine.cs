/*
 * Plain stand-in for the Unity engine (UnityEngine): the frame loop, time, input, GUI recording, scene
 * loading, Resources and Debug. The host (start/) builds the scenes and registers the assets, and calls
 * Engine.Frame once per frame.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public static class Engine
	{
		/// <summary>The time step per frame, in seconds.</summary>
		public static float step = 1 / 60f;
		/// <summary>Builds the objects of the scene with that index; set by the host.</summary>
		public static Action<int> Build;
		public static int scene = -1;
		/// <summary>The textures that the last OnGUI pass drew, with their rectangles.</summary>
		public static List<KeyValuePair<string, Rect>> drawn = new List<KeyValuePair<string, Rect>>();
		/// <summary>The number of frames an asynchronous load takes.</summary>
		public static int asyncFrames = 30;

		internal static List<GameObject> objects = new List<GameObject>();
		internal static List<Object> destroyQueue = new List<Object>();
		static List<(MonoBehaviour owner, IEnumerator routine, float until)> _routines = new List<(MonoBehaviour, IEnumerator, float)>();
		static HashSet<(SphereCollider, SphereCollider)> _contacts = new HashSet<(SphereCollider, SphereCollider)>();
		static int _load = -1, _loadFrames;

		/// <summary>Clears everything, ready to load scene 0 again.</summary>
		public static void Reset()
		{
			objects.Clear(); destroyQueue.Clear(); _routines.Clear(); _contacts.Clear(); drawn.Clear();
			Resources.assets.Clear(); Input.Clear(); AudioSource.played.Clear();
			Time.realtimeSinceStartup = 0; _load = -1; scene = -1;
		}

		/// <summary>Makes the object a prefab under path: it is taken out of the scene and copied by Instantiate.</summary>
		public static void Prefab(string path, GameObject go)
		{
			foreach (GameObject o in Tree(go)) objects.Remove(o);
			Resources.Add(path, go);
		}

		static IEnumerable<GameObject> Tree(GameObject go)
		{
			yield return go;
			foreach (Transform c in go.transform.children.ToList())
				foreach (GameObject o in Tree(c.gameObject)) yield return o;
		}

		internal static GameObject Clone(GameObject src, Transform parent)
		{
			GameObject go = (GameObject)src.GetType().GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(src, null);
			go.components = new List<Component>();
			go.keep = false;
			go.destroyed = false;
			if (parent == null) go.name = src.name + "(Clone)";
			foreach (Component c in src.components)
			{
				Component copy = c.Copy();
				copy.gameObject = go;
				go.components.Add(copy);
				if (copy is Transform) go.transform = (Transform)copy;
			}
			go.transform.parent = parent;
			objects.Add(go);
			foreach (Transform child in src.transform.children)
				Clone(child.gameObject, go.transform);
			return go;
		}

		/// <summary>Loads the scene at once (the host uses it for scene 0 at the start).</summary>
		public static void Load(int index)
		{
			foreach (GameObject o in objects.Where(o => !o.keep).ToList()) Remove(o);
			scene = index;
			Build(index);
		}

		internal static void Request(int index, int frames) { _load = index; _loadFrames = frames; }
		internal static bool loading { get { return _load >= 0; } }

		static void Remove(Object o)
		{
			if (o is GameObject)
			{
				foreach (GameObject g in Tree((GameObject)o).ToList()) { g.destroyed = true; objects.Remove(g); }
				GameObject go = (GameObject)o;
				if (go.transform.parent != null) go.transform.parent = null;
			}
			else if (o is Component)
			{
				o.destroyed = true;
				((Component)o).gameObject.components.Remove((Component)o);
			}
		}

		static void Flush()
		{
			List<Object> queue = destroyQueue.ToList();
			destroyQueue.Clear();
			foreach (Object o in queue) Remove(o);
		}

		static IEnumerable<MonoBehaviour> Live()
		{
			return objects.ToList().SelectMany(o => o.components.OfType<MonoBehaviour>().ToList()).Where(m => m.enabled && !m.gameObject.destroyed && m.gameObject.components.Contains(m));
		}

		static Dictionary<string, MethodInfo> _methods = new Dictionary<string, MethodInfo>();
		static void Send(MonoBehaviour m, string message, params object[] args)
		{
			string key = m.GetType().FullName + "." + message;
			MethodInfo mi;
			if (!_methods.TryGetValue(key, out mi))
			{
				mi = m.GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, args.Select(a => a.GetType() == typeof(SphereCollider) ? typeof(Collider) : a.GetType()).ToArray(), null);
				_methods[key] = mi;
			}
			// The return value is dropped, so a Start written as an IEnumerator does not run as a
			// coroutine as it would in Unity.
			if (mi != null) mi.Invoke(m, args);
		}

		internal static void Resume(MonoBehaviour owner, IEnumerator routine)
		{
			if (!routine.MoveNext()) return;
			WaitForSeconds w = routine.Current as WaitForSeconds;
			// Any yield other than WaitForSeconds waits zero seconds, so a routine started in
			// Update or earlier in the frame resumes in this frame's coroutine step, whereas Unity
			// would wait for the next frame.
			_routines.Add((owner, routine, Time.realtimeSinceStartup + (w == null ? 0 : w.seconds)));
		}

		/// <summary>One frame, in Unity's order.</summary>
		public static void Frame()
		{
			Time.deltaTime = step;
			Time.realtimeSinceStartup += step;
			Input.NextFrame();

			// Awake waits for the start of the next frame, just before Start, whereas Unity calls
			// it as soon as the object is created or its scene is loaded.
			foreach (MonoBehaviour m in Live().Where(m => !m.awoken).ToList()) { m.awoken = true; Send(m, "Awake"); }
			foreach (MonoBehaviour m in Live().Where(m => !m.started).ToList()) { m.started = true; Send(m, "Start"); }
			List<MonoBehaviour> live = Live().Where(m => m.started).ToList();

			// FixedUpdate runs exactly once per frame here, whereas Unity runs it on its own fixed
			// timestep, zero or more times a frame.
			foreach (MonoBehaviour m in live) Send(m, "FixedUpdate");
			Triggers();
			foreach (MonoBehaviour m in live.Where(Alive)) Send(m, "Update");
			foreach (NavMeshAgent a in objects.ToList().SelectMany(o => o.GetComponents<NavMeshAgent>())) a.Move();
			foreach (var r in _routines.Where(r => Time.realtimeSinceStartup >= r.until).ToList())
			{
				_routines.Remove(r);
				// A routine whose owner is disabled when it falls due is dropped for good, whereas
				// in Unity disabling the behaviour alone does not stop its coroutines.
				if (Alive(r.owner)) Resume(r.owner, r.routine);
			}
			foreach (MonoBehaviour m in live.Where(Alive)) Send(m, "LateUpdate");
			Flush();

			foreach (EventType t in new[] { EventType.Layout, EventType.Repaint })
			{
				Event.current.type = t;
				if (t == EventType.Repaint) drawn.Clear();
				foreach (MonoBehaviour m in Live().Where(m => m.started)) { GUI.color = Color.white; Send(m, "OnGUI"); }
			}
			Flush();

			if (_load >= 0 && --_loadFrames <= 0)
			{
				int index = _load;
				_load = -1;
				Load(index);
			}
		}

		static bool Alive(MonoBehaviour m) { return m.enabled && !m.gameObject.destroyed && m.gameObject.components.Contains(m); }

		// OnTriggerEnter is sent to both sides on the first frame that two sphere colliders overlap.
		static void Triggers()
		{
			// Any two sphere colliders trigger each other here, whereas Unity needs one of them to
			// be a trigger and a Rigidbody on one side.
			List<SphereCollider> all = objects.SelectMany(o => o.GetComponents<SphereCollider>()).ToList();
			HashSet<(SphereCollider, SphereCollider)> now = new HashSet<(SphereCollider, SphereCollider)>();
			List<KeyValuePair<SphereCollider, SphereCollider>> enter = new List<KeyValuePair<SphereCollider, SphereCollider>>();
			for (int i = 0; i < all.Count; i++)
				for (int j = i + 1; j < all.Count; j++)
				{
					SphereCollider a = all[i], b = all[j];
					float reach = a.radius * a.transform.lossyScale + b.radius * b.transform.lossyScale;
					Vector3 d = a.transform.position - b.transform.position;
					if (d.x * d.x + d.y * d.y + d.z * d.z >= reach * reach) continue;
					now.Add((a, b));
					if (!_contacts.Contains((a, b))) enter.Add(new KeyValuePair<SphereCollider, SphereCollider>(a, b));
				}
			_contacts = now;
			foreach (KeyValuePair<SphereCollider, SphereCollider> p in enter)
			{
				foreach (MonoBehaviour m in p.Key.GetComponents<MonoBehaviour>().Where(m => m.started && Alive(m))) Send(m, "OnTriggerEnter", p.Value);
				foreach (MonoBehaviour m in p.Value.GetComponents<MonoBehaviour>().Where(m => m.started && Alive(m))) Send(m, "OnTriggerEnter", p.Key);
			}
		}
	}

	public static class Time
	{
		/// <summary>Simulated clock: moves on by Engine.step per frame.</summary>
		public static float realtimeSinceStartup { get; internal set; }
		public static float deltaTime { get; internal set; }
	}

	/// <summary>
	/// Axes and buttons are set by the host per frame; GetButtonDown is true only on the first frame of a press.
	/// </summary>
	public static class Input
	{
		static Dictionary<string, float> _axes = new Dictionary<string, float>();
		static HashSet<string> _held = new HashSet<string>(), _prev = new HashSet<string>(), _down = new HashSet<string>();
		public static void SetAxis(string name, float value) { _axes[name] = value; }
		public static void SetButton(string name, bool held) { if (held) _held.Add(name); else _held.Remove(name); }
		internal static void Clear() { _axes.Clear(); _held.Clear(); _prev.Clear(); _down.Clear(); }
		internal static void NextFrame() { _down = new HashSet<string>(_held.Except(_prev)); _prev = new HashSet<string>(_held); }
		/// <summary>
		/// An axis that was never set reads 0 and values apply at once, whereas Unity smooths
		/// keyboard axes and throws for an axis not set up in its Input Manager.
		/// </summary>
		public static float GetAxis(string name) { float v; _axes.TryGetValue(name, out v); return v; }
		public static bool GetButton(string name) { return _prev.Contains(name); }
		public static bool GetButtonDown(string name) { return _down.Contains(name); }
	}

	public static class Screen
	{
		public static int width = 1920, height = 1080;
	}

	public enum EventType { Layout, Repaint }

	public class Event
	{
		public static Event current = new Event();
		public EventType type;
	}

	/// <summary>Draws nothing: notes the texture name and rectangle in the Repaint pass.</summary>
	public static class GUI
	{
		public static Color color = Color.white;
		public static void DrawTexture(Rect position, Texture image)
		{
			if (image == null) throw new ArgumentNullException("image");
			if (Event.current.type == EventType.Repaint) Engine.drawn.Add(new KeyValuePair<string, Rect>(image.name, position));
		}
	}

	public static class Graphics
	{
		public static void DrawTexture(Rect screenRect, Texture texture) { GUI.DrawTexture(screenRect, texture); }
	}

	public static class GUIUtility
	{
		// Without a renderer, rotating the GUI matrix has no effect.
		public static void RotateAroundPivot(float angle, Vector2 pivotPoint) { }
	}

	public static class Application
	{
		public static bool isLoadingLevel { get { return Engine.loading; } }
		public static void LoadLevel(int index) { Engine.Request(index, 0); }
		/// <summary>
		/// Returns nothing, unlike Unity, which returns an AsyncOperation; the scene is built after
		/// Engine.asyncFrames frames.
		/// </summary>
		public static void LoadLevelAsync(int index) { Engine.Request(index, Engine.asyncFrames); }
	}

	/// <summary>
	/// Assets that the host has registered; a TextAsset is read from Resources/&lt;path&gt;.txt beside the program.
	/// </summary>
	public static class Resources
	{
		internal static Dictionary<string, List<Object>> assets = new Dictionary<string, List<Object>>();
		public static void Add(string path, Object asset)
		{
			if (!assets.ContainsKey(path)) assets[path] = new List<Object>();
			assets[path].Add(asset);
		}
		public static Object Load(string path) { return Load<Object>(path); }
		public static T Load<T>(string path) where T : Object
		{
			List<Object> found;
			if (assets.TryGetValue(path, out found)) return found.OfType<T>().FirstOrDefault();
			string file = Path.Combine(AppContext.BaseDirectory, "Resources", path + ".txt");
			if (typeof(T).IsAssignableFrom(typeof(TextAsset)) && File.Exists(file)) return new TextAsset { name = Path.GetFileName(path), text = File.ReadAllText(file) } as T;
			return null;
		}
		public static T[] LoadAll<T>(string path) where T : Object
		{
			// Only assets registered below path + "/" match, so a path naming a single asset gives
			// an empty array, whereas Unity returns that asset.
			return assets.Where(a => a.Key.StartsWith(path + "/")).SelectMany(a => a.Value.OfType<T>()).ToArray();
		}
	}

	public static class Debug
	{
		public static void Log(object message) { Console.Error.WriteLine(message); }
		// No renderer: the line is not drawn.
		public static void DrawLine(Vector3 start, Vector3 end, Color color) { }
	}
}
