// Stand-in for the Unity engine (the engine is not rebuilt here): only the members that the
// game's scripts call, plus the few that the example host needs to do the engine's part.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;

namespace UnityEngine
{
	public class Object
	{
		public string name;
		// Set by DontDestroyOnLoad: the host keeps such objects when it loads another scene.
		public bool keepOnLoad;

		public static T Instantiate<T>(T original) where T : Object
		{
			return (T)(Object)Copy(original as GameObject);
		}

		static GameObject Copy(GameObject src)
		{
			GameObject go = new GameObject(src.name + "(Clone)");
			go.activeSelf = src.activeSelf;
			((RectTransform)go.transform).sizeDelta = ((RectTransform)src.transform).sizeDelta;
			go.transform.localPosition = src.transform.localPosition;
			foreach (Component c in src.components)
			{
				if (c is Transform) continue;
				Component copy = (Component)c.MemberwiseClone();
				copy.gameObject = go;
				go.components.Add(copy);
			}
			foreach (Transform child in src.transform.children)
			{
				// Only the copied root is renamed; its children keep their names, as in Unity.
				GameObject c = Copy(child.gameObject);
				c.name = child.gameObject.name;
				c.transform.SetParent(go.transform, false);
			}
			return go;
		}

		public static void Destroy(Object obj)
		{
			if (obj is Component c)
			{
				c.gameObject.components.Remove(c);
				return;
			}
			GameObject go = (GameObject)obj;
			go.transform.SetParent(null, false);
			go.Unregister();
		}

		public static T FindObjectOfType<T>() where T : Object
		{
			foreach (GameObject go in GameObject.all)
			{
				T c = go.activeInHierarchy ? go.GetComponent<T>() : null;
				if (c != null) return c;
			}
			return null;
		}

		public static void DontDestroyOnLoad(Object target)
		{
			target.keepOnLoad = true;
		}
	}

	public sealed class GameObject : Object
	{
		// Every live object of the loaded scenes, for Find and for the host.
		public static readonly List<GameObject> all = new List<GameObject>();
		internal readonly List<Component> components = new List<Component>();
		public Transform transform;
		public bool activeSelf = true;

		public GameObject() : this("GameObject") { }

		public GameObject(string name)
		{
			this.name = name;
			transform = new RectTransform();
			transform.gameObject = this;
			components.Add(transform);
			all.Add(this);
		}

		public GameObject gameObject { get { return this; } }

		public bool activeInHierarchy
		{
			get { return activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
		}

		public T GetComponent<T>()
		{
			return components.OfType<T>().FirstOrDefault();
		}

		public T[] GetComponents<T>()
		{
			return components.OfType<T>().ToArray();
		}

		public T AddComponent<T>() where T : Component, new()
		{
			return (T)AddComponent(typeof(T));
		}

		public Component AddComponent(Type type)
		{
			Component c = (Component)Activator.CreateInstance(type);
			c.gameObject = this;
			components.Add(c);
			return c;
		}

		public void SetActive(bool value)
		{
			activeSelf = value;
		}

		internal void Unregister()
		{
			all.Remove(this);
			foreach (Transform child in transform.children.ToList())
			{
				child.gameObject.Unregister();
			}
		}

		// A name, or a path such as "overlay3/inner/detail" from an object of the first name.
		public static GameObject Find(string name)
		{
			string[] parts = name.Split('/');
			foreach (GameObject go in all)
			{
				if (go.name != parts[0] || !go.activeInHierarchy) continue;
				Transform t = parts.Length == 1 ? go.transform : go.transform.Find(string.Join("/", parts.Skip(1)));
				if (t != null && t.gameObject.activeInHierarchy) return t.gameObject;
			}
			return null;
		}
	}

	public class Component : Object
	{
		public GameObject gameObject;

		public Transform transform { get { return gameObject.transform; } }

		public T GetComponent<T>()
		{
			return gameObject.GetComponent<T>();
		}
	}

	public class Behaviour : Component
	{
		public bool enabled = true;
	}

	public class MonoBehaviour : Behaviour
	{
	}

	public class Transform : Component
	{
		public Vector3 localPosition;
		public Transform parent;
		internal readonly List<Transform> children = new List<Transform>();

		public int childCount { get { return children.Count; } }

		public Transform GetChild(int index)
		{
			return children[index];
		}

		// World position: the local positions summed up the parents (no rotation or scale here).
		public Vector3 position
		{
			get
			{
				Vector3 p = parent == null ? new Vector3(0f, 0f, 0f) : parent.position;
				return new Vector3(p.x + localPosition.x, p.y + localPosition.y, p.z + localPosition.z);
			}
		}

		public Transform Find(string path)
		{
			Transform t = this;
			foreach (string part in path.Split('/'))
			{
				t = t.children.FirstOrDefault(c => c.gameObject.name == part);
				if (t == null) return null;
			}
			return t;
		}

		public void SetParent(Transform p, bool worldPositionStays)
		{
			if (parent != null) parent.children.Remove(this);
			parent = p;
			if (p != null) p.children.Add(this);
		}
	}

	public class RectTransform : Transform
	{
		public Vector2 sizeDelta;

		// Corners around the centre: bottom left, top left, top right, bottom right.
		public void GetWorldCorners(Vector3[] fourCornersArray)
		{
			Vector3 p = position;
			float w = sizeDelta.x / 2f, h = sizeDelta.y / 2f;
			fourCornersArray[0] = new Vector3(p.x - w, p.y - h, p.z);
			fourCornersArray[1] = new Vector3(p.x - w, p.y + h, p.z);
			fourCornersArray[2] = new Vector3(p.x + w, p.y + h, p.z);
			fourCornersArray[3] = new Vector3(p.x + w, p.y - h, p.z);
		}
	}

	public struct Vector2
	{
		public float x, y;
		public Vector2(float x, float y) { this.x = x; this.y = y; }
	}

	public struct Vector3
	{
		public float x, y, z;
		public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
		public override string ToString() { return "(" + x + ", " + y + ", " + z + ")"; }
	}

	public struct Color
	{
		public float r, g, b, a;
		public Color(float r, float g, float b) : this(r, g, b, 1f) { }
		public Color(float r, float g, float b, float a) { this.r = r; this.g = g; this.b = b; this.a = a; }
	}

	public class Sprite : Object { }

	public class AudioClip : Object { }

	public class Camera : Behaviour { }

	// No sound device here: a source only keeps its volume and what it was asked to play.
	public class AudioSource : Behaviour
	{
		public float volume = 1f;
		public bool isPlaying;
		public int shots;

		public void Play() { isPlaying = true; }

		public void PlayOneShot(AudioClip clip) { shots++; }
	}

	public class SerializeField : Attribute { }

	public static class Application
	{
		// The data folder: UNITY_DATA_PATH if set, else ./data under the working folder.
		public static string dataPath = Environment.GetEnvironmentVariable("UNITY_DATA_PATH")
			?? Path.Combine(Environment.CurrentDirectory, "data");
	}

	// Kept in dataPath/PlayerPrefs.json, so progress survives from one run to the next.
	public static class PlayerPrefs
	{
		static Dictionary<string, string> prefs;
		static string loadedFrom;

		static string file { get { return Path.Combine(Application.dataPath, "PlayerPrefs.json"); } }

		static Dictionary<string, string> Prefs
		{
			get
			{
				if (prefs == null || loadedFrom != file)
				{
					loadedFrom = file;
					prefs = File.Exists(file)
						? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(file))
						: new Dictionary<string, string>();
				}
				return prefs;
			}
		}

		public static bool HasKey(string key) { return Prefs.ContainsKey(key); }

		public static string GetString(string key) { return Prefs.TryGetValue(key, out string v) ? v : ""; }

		public static void SetString(string key, string value) { Prefs[key] = value; }

		public static void Save()
		{
			Directory.CreateDirectory(Application.dataPath);
			File.WriteAllText(file, JsonSerializer.Serialize(Prefs));
		}
	}

	// No renderer here: the capture is a blank one-pixel PNG.
	public static class ScreenCapture
	{
		public static void CaptureScreenshot(string filename)
		{
			Directory.CreateDirectory(Path.GetDirectoryName(filename));
			File.WriteAllBytes(filename, Convert.FromBase64String(
				"iVBORw0KGgoAAAANSUhEUgAAAAEAAAABCAYAAAAfFcSJAAAAC0lEQVR4nGNgAAIAAAUAAXpeqz8AAAAASUVORK5CYII="));
		}
	}

	public static class Random
	{
		static System.Random rng = new System.Random();

		public static void InitState(int seed) { rng = new System.Random(seed); }

		public static int Range(int min, int max) { return max > min ? rng.Next(min, max) : min; }

		public static float Range(float min, float max) { return min + (float)rng.NextDouble() * (max - min); }
	}

	public static class Mathf
	{
		public static int Abs(int value) { return Math.Abs(value); }

		public static float Abs(float f) { return Math.Abs(f); }
	}

	public static class Time
	{
		// Seconds of the current frame; the host sets it for each frame it runs.
		public static float deltaTime = 1f / 60f;
	}
}
