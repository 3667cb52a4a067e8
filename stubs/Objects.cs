/*
 * Plain stand-in for the Unity engine (UnityEngine): objects, components and assets, with only the
 * members that the scripts in src/ call. No renderer: art is blank placeholders.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public enum HideFlags { None, HideInHierarchy }

	public class Object
	{
		public string name;
		public HideFlags hideFlags;
		internal bool destroyed;

		public static Object Instantiate(Object original)
		{
			return original is GameObject ? Engine.Clone((GameObject)original, null) : original;
		}
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
		{
			Object copy = Instantiate(original);
			if (copy is GameObject) { ((GameObject)copy).transform.position = position; ((GameObject)copy).transform.rotation = rotation; }
			return copy;
		}
		// As in Unity, the removal itself happens after the update loop.
		public static void Destroy(Object obj) { if (obj != null) Engine.destroyQueue.Add(obj); }
		public static void DontDestroyOnLoad(Object target) { ((GameObject)target).keep = true; }
	}

	public class GameObject : Object
	{
		public string tag = "Untagged";
		public int layer;
		public Transform transform;
		internal List<Component> components = new List<Component>();
		internal bool keep;

		public GameObject() : this("New Game Object") { }
		public GameObject(string name)
		{
			this.name = name;
			transform = AddComponent<Transform>();
			Engine.objects.Add(this);
		}
		public GameObject gameObject { get { return this; } }
		public T AddComponent<T>() where T : Component, new()
		{
			T c = new T();
			c.gameObject = this;
			components.Add(c);
			return c;
		}
		public T GetComponent<T>() { return components.OfType<T>().FirstOrDefault(); }
		public T[] GetComponents<T>() { return components.OfType<T>().ToArray(); }
		public T GetComponentInChildren<T>()
		{
			T c = GetComponent<T>();
			foreach (Transform child in transform.children)
				if (c == null) c = child.gameObject.GetComponentInChildren<T>();
			return c;
		}
		public static GameObject Find(string name) { return Engine.objects.FirstOrDefault(o => o.name == name); }
		public static GameObject[] FindGameObjectsWithTag(string tag) { return Engine.objects.Where(o => o.tag == tag).ToArray(); }
	}

	public class Component : Object
	{
		public GameObject gameObject;
		public Transform transform { get { return gameObject.transform; } }
		public new string name { get { return gameObject.name; } set { gameObject.name = value; } }
		public string tag { get { return gameObject.tag; } set { gameObject.tag = value; } }
		public T GetComponent<T>() { return gameObject.GetComponent<T>(); }
		public T[] GetComponents<T>() { return gameObject.GetComponents<T>(); }
		public T GetComponentInChildren<T>() { return gameObject.GetComponentInChildren<T>(); }
		internal virtual Component Copy() { return (Component)MemberwiseClone(); }
	}

	/// <summary>
	/// A child's world position is its parent's position plus localPosition; the parent's
	/// rotation and scale are not applied to the child's position.
	/// </summary>
	public class Transform : Component
	{
		public Vector3 localPosition;
		public Vector3 localScale = new Vector3(1, 1, 1);
		Vector3 _euler;
		Transform _parent;
		internal List<Transform> children = new List<Transform>();

		public Transform parent
		{
			get { return _parent; }
			set { if (_parent != null) _parent.children.Remove(this); _parent = value; if (value != null) value.children.Add(this); }
		}
		public Vector3 position
		{
			get { return _parent == null ? localPosition : _parent.position + localPosition; }
			set { localPosition = _parent == null ? value : value - _parent.position; }
		}
		// The angles read as 0 to 360, as in Unity.
		public Vector3 eulerAngles
		{
			get { return _euler; }
			set { _euler = new Vector3(Wrap(value.x), Wrap(value.y), Wrap(value.z)); }
		}
		public Quaternion rotation
		{
			get { Quaternion q = new Quaternion(); q.euler = _euler; return q; }
			set { eulerAngles = value.euler; }
		}
		public Vector3 forward { get { return rotation * new Vector3(0, 0, 1); } }
		internal float lossyScale
		{
			get { float s = System.Math.Max(System.Math.Abs(localScale.x), System.Math.Max(System.Math.Abs(localScale.y), System.Math.Abs(localScale.z))); return _parent == null ? s : s * _parent.lossyScale; }
		}
		static float Wrap(float a) { a %= 360f; return a < 0 ? a + 360f : a; }
		internal override Component Copy() { Transform t = (Transform)base.Copy(); t._parent = null; t.children = new List<Transform>(); return t; }
	}

	public class Behaviour : Component
	{
		public bool enabled = true;
	}

	public class WaitForSeconds
	{
		internal float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool awoken, started;
		// Runs the coroutine to its first yield at once, and on from there in the frame loop.
		public void StartCoroutine(IEnumerator routine) { Engine.Resume(this, routine); }
		internal override Component Copy() { MonoBehaviour m = (MonoBehaviour)base.Copy(); m.awoken = m.started = false; return m; }
	}

	public class Collider : Component { }

	public class SphereCollider : Collider
	{
		public float radius = 0.5f;
	}

	public class Material
	{
		public Color color = Color.white;
	}

	public class Renderer : Component
	{
		public bool enabled = true;
		public Material material = new Material();
		internal override Component Copy() { Renderer r = (Renderer)base.Copy(); r.material = new Material { color = material.color }; return r; }
	}

	public class SpriteRenderer : Renderer
	{
		public Sprite sprite;
		public Color color = Color.white;
	}

	public class Texture : Object
	{
		public int width, height;
	}

	public class Texture2D : Texture
	{
		public Texture2D(int width, int height) { this.width = width; this.height = height; }
	}

	public class RenderTexture : Texture { }

	public class Sprite : Object
	{
		public Rect rect;
		public Texture2D texture;
	}

	public class TextAsset : Object
	{
		public string text;
	}

	public class AudioClip : Object
	{
		public float length = 1;
	}

	/// <summary>
	/// Plays no sound: only keeps track of what is playing and when the clip is over.
	/// The host reads played to show which clips were started.
	/// </summary>
	public class AudioSource : Behaviour
	{
		public static List<string> played = new List<string>();
		public AudioClip clip;
		public float volume = 1;
		public bool loop;
		float _start = -1;
		public bool isPlaying { get { return clip != null && _start >= 0 && (loop || Time.realtimeSinceStartup < _start + clip.length); } }
		public void Play() { PlayDelayed(0); }
		public void PlayDelayed(float delay)
		{
			if (clip == null) return;
			_start = Time.realtimeSinceStartup + delay;
			played.Add(gameObject.name + ":" + clip.name);
		}
	}

	/// <summary>
	/// No animation: the parameters are kept in a table.
	/// </summary>
	public class Animator : Behaviour
	{
		public float speed = 1;
		Dictionary<string, int> _parameters = new Dictionary<string, int>();
		public void SetInteger(string name, int value) { _parameters[name] = value; }
		public int GetInteger(string name) { int v; _parameters.TryGetValue(name, out v); return v; }
		public void SetBool(string name, bool value) { _parameters[name] = value ? 1 : 0; }
		public bool GetBool(string name) { return GetInteger(name) != 0; }
		internal override Component Copy() { Animator a = (Animator)base.Copy(); a._parameters = new Dictionary<string, int>(_parameters); return a; }
	}

	/// <summary>
	/// Without a navigation mesh: moves the object in a straight line towards the target at speed per
	/// second, and turns it to face the way it moves, while the agent is enabled and not stopped.
	/// </summary>
	public class NavMeshAgent : Behaviour
	{
		public float speed = 3.5f;
		internal Vector3 destination;
		internal bool stopped, hasPath;
		public bool SetDestination(Vector3 target) { destination = target; hasPath = true; return true; }
		public void Stop() { stopped = true; }
		public void Resume() { stopped = false; }
		internal void Move()
		{
			if (!enabled || stopped || !hasPath) return;
			Vector3 gap = new Vector3(destination.x - transform.position.x, 0, destination.z - transform.position.z);
			float step = speed * Time.deltaTime;
			if (gap.magnitude < 1e-4f) return;
			transform.rotation = Quaternion.LookRotation(gap);
			transform.position = gap.magnitude <= step ? new Vector3(destination.x, transform.position.y, destination.z) : transform.position + gap.normalized * step;
		}
	}

	/// <summary>
	/// Orthographic camera; the screen is Screen.width x Screen.height pixels.
	/// </summary>
	public class Camera : Behaviour
	{
		public float orthographicSize = 5;
		public static Camera main { get { return Engine.objects.Where(o => o.tag == "MainCamera").Select(o => o.GetComponent<Camera>()).FirstOrDefault(c => c != null); } }
		public int pixelWidth { get { return Screen.width; } }
		public float aspect { get { return Screen.width / (float)Screen.height; } }
		public Vector3 ScreenToWorldPoint(Vector3 p)
		{
			float unit = 2 * orthographicSize / Screen.height;
			Quaternion q = transform.rotation;
			return transform.position + q * new Vector3(1, 0, 0) * ((p.x - Screen.width / 2f) * unit) + q * new Vector3(0, 1, 0) * ((p.y - Screen.height / 2f) * unit) + q * new Vector3(0, 0, 1) * p.z;
		}
	}
}
