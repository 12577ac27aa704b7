// Stand-in for the Unity engine, which can't be had here. It is not Unity: it holds only the members
// that the scripts in src/ call, written from those calls, and does their work for real (vector math,
// objects and messages, coroutines, frames, input). Engine, at the end, is the host's side of it.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public struct Vector3
	{
		public float x, y, z;
		public Vector3 (float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
		public static Vector3 operator + (Vector3 a, Vector3 b) => new Vector3 (a.x + b.x, a.y + b.y, a.z + b.z);
		public static Vector3 operator - (Vector3 a, Vector3 b) => new Vector3 (a.x - b.x, a.y - b.y, a.z - b.z);
		public static Vector3 operator * (Vector3 a, float d) => new Vector3 (a.x * d, a.y * d, a.z * d);
		public float magnitude => MathF.Sqrt (x * x + y * y + z * z);
		public static float Distance (Vector3 a, Vector3 b) => (a - b).magnitude;
		/// <summary>The angle between two directions, in degrees; 0 where either is zero.</summary>
		public static float Angle (Vector3 from, Vector3 to)
		{
			float m = from.magnitude * to.magnitude;
			if (m < 1e-15f) return 0;
			return MathF.Acos (Math.Clamp ((from.x * to.x + from.y * to.y + from.z * to.z) / m, -1f, 1f)) * 180f / MathF.PI;
		}
		public override string ToString () => $"({x:0.00}, {y:0.00}, {z:0.00})";
	}

	public struct Quaternion
	{
		public float x, y, z, w;
		public Quaternion (float x, float y, float z, float w) { this.x = x; this.y = y; this.z = z; this.w = w; }
		public static Quaternion identity => new Quaternion (0, 0, 0, 1);
		public static Quaternion operator * (Quaternion a, Quaternion b) => new Quaternion (
			a.w * b.x + a.x * b.w + a.y * b.z - a.z * b.y,
			a.w * b.y - a.x * b.z + a.y * b.w + a.z * b.x,
			a.w * b.z + a.x * b.y - a.y * b.x + a.z * b.w,
			a.w * b.w - a.x * b.x - a.y * b.y - a.z * b.z);
		public static Vector3 operator * (Quaternion q, Vector3 v)
		{
			var r = q * new Quaternion (v.x, v.y, v.z, 0) * Inverse (q);
			return new Vector3 (r.x, r.y, r.z);
		}
		public static Quaternion Inverse (Quaternion q) => new Quaternion (-q.x, -q.y, -q.z, q.w);
		/// <summary>Faces forward with no roll: a turn about y (yaw), then about x (pitch).</summary>
		public static Quaternion LookRotation (Vector3 forward)
		{
			float yaw = MathF.Atan2 (forward.x, forward.z) / 2;
			float pitch = -MathF.Atan2 (forward.y, MathF.Sqrt (forward.x * forward.x + forward.z * forward.z)) / 2;
			return new Quaternion (0, MathF.Sin (yaw), 0, MathF.Cos (yaw)) * new Quaternion (MathF.Sin (pitch), 0, 0, MathF.Cos (pitch));
		}
		public static Quaternion Slerp (Quaternion a, Quaternion b, float t)
		{
			t = Math.Clamp (t, 0f, 1f);
			float dot = a.x * b.x + a.y * b.y + a.z * b.z + a.w * b.w;
			if (dot < 0) { dot = -dot; b = new Quaternion (-b.x, -b.y, -b.z, -b.w); }
			float wa = 1 - t, wb = t;
			if (dot < 0.9995f) {
				float angle = MathF.Acos (dot), sin = MathF.Sin (angle);
				wa = MathF.Sin ((1 - t) * angle) / sin;
				wb = MathF.Sin (t * angle) / sin;
			}
			var q = new Quaternion (wa * a.x + wb * b.x, wa * a.y + wb * b.y, wa * a.z + wb * b.z, wa * a.w + wb * b.w);
			float n = MathF.Sqrt (q.x * q.x + q.y * q.y + q.z * q.z + q.w * q.w);
			return new Quaternion (q.x / n, q.y / n, q.z / n, q.w / n);
		}
	}

	public class Object
	{
		/// <summary>Copies a template, with its components and children, into the live scene.</summary>
		public static GameObject Instantiate (GameObject original, Vector3 position, Quaternion rotation)
		{
			var copy = original.Copy (null);
			copy.transform.position = position;
			copy.transform.rotation = rotation;
			return copy;
		}
		/// <summary>Removes the object and its children at the end of the frame.</summary>
		public static void Destroy (GameObject obj) => Engine.doomed.Add (obj);
	}

	public class GameObject : Object
	{
		public string name;
		public string tag = "Untagged";
		public readonly Transform transform;
		readonly List<Component> components = new List<Component> ();

		/// <summary>A new object is live at once, as in a scene.</summary>
		public GameObject (string name)
		{
			this.name = name;
			transform = new Transform { gameObject = this };
			Engine.objects.Add (this);
		}
		public T AddComponent<T> () where T : Component, new ()
		{
			var c = new T { gameObject = this };
			components.Add (c);
			return c;
		}
		public T GetComponent<T> () => components.OfType<T> ().FirstOrDefault ();
		internal IEnumerable<MonoBehaviour> Scripts => components.OfType<MonoBehaviour> ();
		/// <summary>The first live object of that name, or null.</summary>
		public static GameObject Find (string name) => Engine.objects.Find (o => o.name == name);
		/// <summary>Calls the method of that name, public or private, on each script of the object,
		/// with value as its one argument where it takes one; no script taking it does nothing.</summary>
		public void SendMessage (string methodName, object value = null)
		{
			foreach (var s in Scripts.ToList ())
				Engine.Call (s, methodName, value);
		}
		internal GameObject Copy (Transform parent)
		{
			var copy = new GameObject (name) { tag = tag };
			copy.components.AddRange (components.Select (c => c.CopyTo (copy)));
			copy.transform.parent = parent;
			copy.transform.localPosition = transform.localPosition;
			copy.transform.localRotation = transform.localRotation;
			copy.transform.localScale = transform.localScale;
			foreach (Transform child in transform)
				child.gameObject.Copy (copy.transform);
			return copy;
		}
	}

	public class Component : Object
	{
		public GameObject gameObject { get; internal set; }
		public Transform transform => gameObject.transform;
		public T GetComponent<T> () => gameObject.GetComponent<T> ();
		internal Component CopyTo (GameObject owner)
		{
			var c = (Component)MemberwiseClone ();
			c.gameObject = owner;
			return c;
		}
	}

	public class Behaviour : Component
	{
		public bool enabled = true;
	}

	public class MonoBehaviour : Behaviour
	{
		/// <summary>Runs the routine to its first yield; it goes on once its wait has passed in game time.</summary>
		public void StartCoroutine (IEnumerator routine) => Engine.Resume (this, routine);
	}

	/// <summary>Position and rotation are kept relative to the parent, so children move and turn with it.</summary>
	public class Transform : Component, IEnumerable
	{
		public Vector3 localPosition, localScale = new Vector3 (1, 1, 1);
		public Quaternion localRotation = Quaternion.identity;
		Transform parentTransform;
		readonly List<Transform> children = new List<Transform> ();

		public Vector3 position {
			get => parentTransform == null ? localPosition : parentTransform.position + parentTransform.rotation * localPosition;
			set => localPosition = parentTransform == null ? value : Quaternion.Inverse (parentTransform.rotation) * (value - parentTransform.position);
		}
		public Quaternion rotation {
			get => parentTransform == null ? localRotation : parentTransform.rotation * localRotation;
			set => localRotation = parentTransform == null ? value : Quaternion.Inverse (parentTransform.rotation) * value;
		}
		public Vector3 forward => rotation * new Vector3 (0, 0, 1);
		public Vector3 up => rotation * new Vector3 (0, 1, 0);
		public Vector3 right => rotation * new Vector3 (1, 0, 0);
		/// <summary>Setting it puts the object under the new parent where it stands.</summary>
		public Transform parent {
			get => parentTransform;
			set {
				var p = position;
				var r = rotation;
				parentTransform?.children.Remove (this);
				parentTransform = value;
				value?.children.Add (this);
				position = p;
				rotation = r;
			}
		}
		public IEnumerator GetEnumerator () => children.ToList ().GetEnumerator ();
	}

	public class Rigidbody : Component
	{
		public Vector3 velocity;
	}

	public class Collider : Component
	{
		public bool enabled = true;
	}

	public class Renderer : Component
	{
		public bool enabled = true;
	}

	public class Animator : Behaviour
	{
		public readonly Dictionary<string, float> floats = new Dictionary<string, float> ();
		public void SetFloat (string name, float value) => floats[name] = value;
		public float GetFloat (string name) => floats.GetValueOrDefault (name);
	}

	public class AudioClip : Object
	{
	}

	public class AudioSource : Behaviour
	{
		float level = 1;
		double started;
		public bool isPlaying;
		public float volume { get => level; set => level = Math.Clamp (value, 0f, 1f); }
		/// <summary>How far the sound has played, in seconds: Play starts it again from 0.</summary>
		public float time => isPlaying ? (float)(Engine.time - started) : 0;
		public void Play () { isPlaying = true; started = Engine.time; }
	}

	public class Collision
	{
		public readonly GameObject gameObject;
		public Collision (GameObject other) => gameObject = other;
	}

	public class WaitForSeconds
	{
		internal readonly float seconds;
		public WaitForSeconds (float seconds) => this.seconds = seconds;
	}

	public static class Time
	{
		/// <summary>The length of the frame in Update, and of one physics step (0.02 s) elsewhere.</summary>
		public static float deltaTime { get; internal set; } = Engine.step;
	}

	public static class Debug
	{
		public static void Log (object message) => Console.Error.WriteLine (message);
	}

	public static class Cursor
	{
		public static bool visible = true;
	}

	/// <summary>Keys, buttons ("ActA", the HoloPlay "ONE"...) and "mouse0" are held by the host, one frame at a time.</summary>
	public static class Input
	{
		static HashSet<string> held = new HashSet<string> (), before = new HashSet<string> ();
		internal static void Hold (params string[] names)
		{
			before = held;
			held = new HashSet<string> (names);
		}
		public static bool GetKey (string name) => held.Contains (name);
		public static bool GetKeyDown (string name) => held.Contains (name) && !before.Contains (name);
		public static bool GetButton (string buttonName) => held.Contains (buttonName);
		public static bool GetMouseButton (int button) => held.Contains ("mouse" + button);
		/// <summary>There is no mouse here.</summary>
		public static float GetAxis (string axisName) => 0;
	}

	/// <summary>The host's side: it plays frames as the engine's loop does, and clears the world.</summary>
	public static class Engine
	{
		public static readonly List<GameObject> objects = new List<GameObject> ();
		internal static readonly List<GameObject> doomed = new List<GameObject> ();
		static readonly HashSet<MonoBehaviour> started = new HashSet<MonoBehaviour> ();
		static readonly List<(MonoBehaviour owner, IEnumerator routine, double due)> routines = new List<(MonoBehaviour, IEnumerator, double)> ();
		internal const float step = 0.02f;
		internal static double time;
		static double physics;

		/// <summary>A template, as a prefab is: not live, and it runs only once copied.</summary>
		public static GameObject Prefab (string name)
		{
			var g = new GameObject (name);
			objects.Remove (g);
			return g;
		}

		/// <summary>One frame of one physics step's length with these keys and buttons held.</summary>
		public static void Frame (params string[] held) => Frame (step, held);

		/// <summary>One frame of that many seconds: Awake and Start of the new scripts, each physics step
		/// that the frames have passed (FixedUpdate, then velocities move objects), Update, the coroutines
		/// due, the destroys. A short frame may pass no physics step.</summary>
		public static void Frame (float seconds, params string[] held)
		{
			Input.Hold (held);
			var fresh = Scripts ().Where (started.Add).ToList ();
			fresh.ForEach (s => Call (s, "Awake"));
			fresh.ForEach (s => Call (s, "Start"));
			for (; physics + step <= time + seconds + 1e-6; physics += step) {
				Each ("FixedUpdate");
				foreach (var o in objects) {
					var body = o.GetComponent<Rigidbody> ();
					if (body != null)
						o.transform.position += body.velocity * step;
				}
			}
			Time.deltaTime = seconds;
			Each ("Update");
			Time.deltaTime = step;
			time += seconds;
			foreach (var r in routines.Where (r => r.due <= time + 1e-6).ToList ()) {
				routines.Remove (r);
				if (objects.Contains (r.owner.gameObject))
					Resume (r.owner, r.routine);
			}
			doomed.ForEach (Remove);
			doomed.Clear ();
		}

		public static void Clear ()
		{
			objects.Clear ();
			doomed.Clear ();
			started.Clear ();
			routines.Clear ();
			time = physics = 0;
			Input.Hold ();
			Input.Hold ();
			Cursor.visible = true;
		}

		static IEnumerable<MonoBehaviour> Scripts () => objects.ToList ().SelectMany (o => o.Scripts);

		static void Each (string message)
		{
			foreach (var s in Scripts ().Where (started.Contains).ToList ())
				Call (s, message);
		}

		internal static void Call (MonoBehaviour script, string message, object value = null)
		{
			var m = script.GetType ().GetMethod (message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
			m?.Invoke (script, m.GetParameters ().Length == 0 ? null : new[] { value });
		}

		internal static void Resume (MonoBehaviour owner, IEnumerator routine)
		{
			if (routine.MoveNext ())
				routines.Add ((owner, routine, time + ((routine.Current as WaitForSeconds)?.seconds ?? 0)));
		}

		static void Remove (GameObject o)
		{
			foreach (Transform child in o.transform)
				Remove (child.gameObject);
			o.transform.parent = null;
			objects.Remove (o);
		}
	}
}

namespace UnityEngine.UI
{
	public class Text : Behaviour
	{
		public string text;
	}
}

namespace UnityEngine.SceneManagement
{
	public struct Scene
	{
		public string name;
	}

	/// <summary>Scene files are not stored here: loading one makes it the active scene, and live objects stay.</summary>
	public static class SceneManager
	{
		static Scene active;
		public static void LoadScene (string sceneName) => active.name = sceneName;
		public static Scene GetActiveScene () => active;
	}
}
