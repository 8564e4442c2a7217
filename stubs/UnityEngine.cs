// Stand-in for the Unity engine: its objects and components, the frame loop that sends their
// messages, and the few engine services that the game calls.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public class Object
	{
		internal bool destroyed;
		public string name { get; set; }

		public static Object Instantiate(Object original)
		{
			// Only a GameObject can be copied, and its components are cloned shallowly; child
			// objects are not copied, unlike Unity, which copies the whole hierarchy.
			GameObject source = (GameObject)original;
			GameObject copy = new GameObject(source.name + "(Clone)") { tag = source.tag, activeSelf = source.activeSelf };
			copy.transform.localPosition = source.transform.localPosition;
			copy.transform.eulerAngles = source.transform.eulerAngles;
			foreach (Component component in source.components.ToArray())
				copy.Add((Component)component.MemberwiseClone());
			return copy;
		}

		public static void Destroy(Object obj)
		{
			// Destruction happens at once here, unlike Unity, which destroys at the end of the
			// frame; objects parented to a destroyed GameObject stay in the scene, where Unity
			// destroys them too.
			GameObject gameObject = obj as GameObject;
			if (gameObject != null)
			{
				Engine.objects.Remove(gameObject);
				foreach (Component component in gameObject.components.ToArray())
					Destroy(component);
			}
			else
			{
				Component component = (Component)obj;
				component.gameObject.components.Remove(component);
				(component as MonoBehaviour)?.Send("OnDestroy");
			}
			obj.destroyed = true;
		}

		public static Object FindObjectOfType(Type type)
		{
			return Engine.objects.Where(o => o.activeInHierarchy).SelectMany(o => o.components).FirstOrDefault(type.IsInstanceOfType);
		}

		// A destroyed object equals null, as in the engine.
		public static bool operator ==(Object a, Object b)
		{
			bool aNull = (object)a == null || a.destroyed, bNull = (object)b == null || b.destroyed;
			return aNull || bNull ? aNull && bNull : ReferenceEquals(a, b);
		}

		public static bool operator !=(Object a, Object b)
		{
			return !(a == b);
		}
	}

	public class GameObject : Object
	{
		internal List<Component> components = new List<Component>();
		public Transform transform;
		public string tag = "Untagged";
		public bool activeSelf { get; internal set; } = true;

		public GameObject(string name = "GameObject")
		{
			this.name = name;
			transform = new Transform { gameObject = this };
			Engine.objects.Add(this);
		}

		internal bool activeInHierarchy
		{
			get { return activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
		}

		public void SetActive(bool value)
		{
			// No OnEnable or OnDisable is sent, unlike Unity.
			activeSelf = value;
		}

		public T AddComponent<T>() where T : Component, new()
		{
			return (T)Add(new T());
		}

		internal Component Add(Component component)
		{
			component.gameObject = this;
			components.Add(component);
			MonoBehaviour behaviour = component as MonoBehaviour;
			if (behaviour != null)
			{
				behaviour.coroutines = new List<Coroutine>();
				behaviour.started = false;
				// Awake runs at once even on an inactive GameObject, unlike Unity, which waits
				// until the object is first active.
				behaviour.Send("Awake");
			}
			return component;
		}

		public T GetComponent<T>()
		{
			return components.OfType<T>().FirstOrDefault();
		}

		public static GameObject FindGameObjectWithTag(string tag)
		{
			return Engine.objects.FirstOrDefault(o => o.tag == tag && o.activeInHierarchy);
		}

		public void SendMessage(string methodName, object value = null)
		{
			// A method name that no behaviour has is ignored here, whereas Unity's default reports
			// an error.
			foreach (MonoBehaviour behaviour in components.OfType<MonoBehaviour>().ToArray())
				behaviour.Send(methodName, value);
		}
	}

	public class Component : Object
	{
		public GameObject gameObject { get; internal set; }
		public Transform transform { get { return gameObject.transform; } }

		public T GetComponent<T>()
		{
			return gameObject.GetComponent<T>();
		}

		public T GetComponentInParent<T>()
		{
			for (Transform t = transform; t != null; t = t.parent)
			{
				T found = t.gameObject.GetComponent<T>();
				if (found != null)
					return found;
			}
			return default(T);
		}
	}

	public class Transform : Component
	{
		/// <summary>
		/// Assigning parent keeps the local position, so the world position moves; Unity's parent
		/// setter keeps the world position.
		/// </summary>
		public Transform parent;
		public Vector3 localPosition, eulerAngles;

		public Vector3 position
		{
			// Rotation and scale of parents are ignored, unlike Unity.
			get { return parent == null ? localPosition : parent.position + localPosition; }
			set { localPosition = parent == null ? value : value - parent.position; }
		}
	}

	public class Behaviour : Component
	{
	}

	public class MonoBehaviour : Behaviour
	{
		internal List<Coroutine> coroutines = new List<Coroutine>();
		internal bool started;

		internal void Send(string method, object value = null)
		{
			MethodInfo info = GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
			info?.Invoke(this, info.GetParameters().Length == 0 ? null : new[] { value });
		}

		public Coroutine StartCoroutine(IEnumerator routine)
		{
			return Run(new Coroutine { routine = routine });
		}

		public Coroutine StartCoroutine(string methodName)
		{
			IEnumerator routine = (IEnumerator)GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).Invoke(this, null);
			return Run(new Coroutine { routine = routine, name = methodName });
		}

		public void StopCoroutine(string methodName)
		{
			coroutines.RemoveAll(c => c.name == methodName);
		}

		// Runs to the first yield now, as the engine does.
		Coroutine Run(Coroutine coroutine)
		{
			if (coroutine.routine.MoveNext())
				coroutines.Add(coroutine);
			return coroutine;
		}

		internal void Resume(bool endOfFrame)
		{
			foreach (Coroutine coroutine in coroutines.ToArray())
			{
				object wait = coroutine.routine.Current;
				// Deactivating an object only pauses its coroutines here, because Each skips it,
				// whereas Unity stops them; a yielded coroutine or other nested routine is waited
				// out for just one frame, where Unity waits until it finishes.
				if (wait is WaitForEndOfFrame != endOfFrame || destroyed || !coroutines.Contains(coroutine))
					continue;
				WaitForSeconds seconds = wait as WaitForSeconds;
				if (seconds != null && (seconds.left -= Time.deltaTime) > 0)
					continue;
				if (!coroutine.routine.MoveNext())
					coroutines.Remove(coroutine);
			}
		}
	}

	public class Coroutine
	{
		internal IEnumerator routine;
		internal string name;
	}

	public class WaitForSeconds
	{
		internal float left;

		public WaitForSeconds(float seconds)
		{
			left = seconds;
		}
	}

	public class WaitForEndOfFrame
	{
	}

	// The frame loop: the host registers the scene builder that LoadLevel calls, and plays frames.
	public static class Engine
	{
		internal static List<GameObject> objects = new List<GameObject>();
		internal static bool loading;
		public static Action sceneBuilder;

		// Plays frames of 0.02 s, 50 a second.
		public static void Play(float seconds)
		{
			for (int frame = 0; frame < Math.Round(seconds * 50); frame++)
			{
				Time.deltaTime = 0.02f * Time.timeScale;
				Each(b =>
				{
					if (!b.started)
					{
						b.started = true;
						b.Send("Start");
					}
				});
				Each(b => b.Send("FixedUpdate"));
				Each(b => b.Send("Update"));
				Each(b => b.Resume(false));
				Each(b => b.Send("LateUpdate"));
				Each(b => b.Resume(true));
				if (loading)
				{
					loading = false;
					foreach (GameObject o in objects.ToArray())
						Object.Destroy(o);
					sceneBuilder();
				}
			}
		}

		static void Each(Action<MonoBehaviour> message)
		{
			foreach (MonoBehaviour behaviour in objects.Where(o => o.activeInHierarchy).SelectMany(o => o.components).OfType<MonoBehaviour>().ToArray())
				if (!behaviour.destroyed && behaviour.gameObject.activeInHierarchy)
					message(behaviour);
		}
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

		public static Vector3 operator +(Vector3 a, Vector3 b)
		{
			return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
		}

		public static Vector3 operator -(Vector3 a, Vector3 b)
		{
			return a + b * -1;
		}

		public static Vector3 operator *(Vector3 a, float d)
		{
			return new Vector3(a.x * d, a.y * d, a.z * d);
		}

		public static Vector3 Lerp(Vector3 a, Vector3 b, float t)
		{
			return a + (b - a) * Math.Clamp(t, 0f, 1f);
		}

		public static float Distance(Vector3 a, Vector3 b)
		{
			Vector3 d = a - b;
			return (float)Math.Sqrt(d.x * d.x + d.y * d.y + d.z * d.z);
		}

		public override string ToString()
		{
			return string.Format("({0:0.##}, {1:0.##}, {2:0.##})", x, y, z);
		}
	}

	public static class Random
	{
		static System.Random random = new System.Random();

		public static float Range(float min, float max)
		{
			return min + (max - min) * random.Next() / (int.MaxValue - 1f);
		}

		public static int Range(int min, int max)
		{
			return random.Next(min, max);
		}
	}

	public static class Time
	{
		public static float deltaTime { get; internal set; }
		public static float timeScale = 1;
	}

	public static class Debug
	{
		public static void Log(object message)
		{
			Console.WriteLine(message);
		}
	}

	// Kept in a file, so that values outlive the program.
	public static class PlayerPrefs
	{
		static Dictionary<string, string> values;
		static string path { get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt"); } }

		static Dictionary<string, string> Values()
		{
			return values ?? (values = File.Exists(path) ? File.ReadAllLines(path).Select(l => l.Split('\t')).ToDictionary(p => p[0], p => p[1]) : new Dictionary<string, string>());
		}

		static void Set(string key, string value)
		{
			Values()[key] = value;
			Save();
		}

		static void Save()
		{
			File.WriteAllLines(path, values.Select(p => p.Key + "\t" + p.Value));
		}

		public static string GetString(string key)
		{
			return Values().TryGetValue(key, out string value) ? value : "";
		}

		public static void SetString(string key, string value)
		{
			Set(key, value);
		}

		public static int GetInt(string key, int defaultValue = 0)
		{
			return Values().TryGetValue(key, out string value) ? int.Parse(value) : defaultValue;
		}

		public static void SetInt(string key, int value)
		{
			Set(key, value.ToString());
		}

		public static void DeleteKey(string key)
		{
			Values().Remove(key);
			Save();
		}

		public static void DeleteAll()
		{
			Values().Clear();
			Save();
		}
	}

	public static class Screen
	{
		public static int sleepTimeout;
	}

	public static class SleepTimeout
	{
		public const int NeverSleep = -1;
	}

	public enum NetworkReachability
	{
		NotReachable,
		ReachableViaLocalAreaNetwork
	}

	public static class Application
	{
		public static bool isEditor;
		public static NetworkReachability internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
		public static int loadedLevel;
		public static string persistentDataPath { get { return Directory.CreateDirectory("save").FullName; } }

		// Takes effect at the end of the frame.
		public static void LoadLevel(int index)
		{
			// The index is only recorded, and every load rebuilds through the same sceneBuilder,
			// unlike Unity, which loads the scene with that index.
			Debug.Log("Loading level " + index);
			loadedLevel = index;
			Engine.loading = true;
		}
	}

	public class Camera : Behaviour
	{
		/// <summary>
		/// Throws when no active object is tagged MainCamera, where Unity returns null.
		/// </summary>
		public static Camera main { get { return GameObject.FindGameObjectWithTag("MainCamera").GetComponent<Camera>(); } }
	}

	public class Animator : Behaviour
	{
	}

	public class Rigidbody : Component
	{
	}

	public class SpringJoint : Component
	{
		public Vector3 connectedAnchor;
		public Rigidbody connectedBody;
	}

	public class LineRenderer : Component
	{
		public bool enabled = true;
		Vector3 start, end;

		public void SetPosition(int index, Vector3 position)
		{
			if (index == 0)
				start = position;
			else
				end = position;
		}

		public Vector3 GetPosition(int index)
		{
			return index == 0 ? start : end;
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
}
