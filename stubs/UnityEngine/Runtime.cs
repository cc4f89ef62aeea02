// Stand-in for the Unity engine's runtime services (Time, Input, Screen, Cursor, PlayerPrefs,
// Application, Debug) and, in Host, the engine's own side: scenes, input and the frame step.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;

namespace UnityEngine
{
	public static class Time
	{
		public static float deltaTime { get; internal set; }
		public static float time { get; internal set; }
	}

	public enum TouchPhase { Began, Moved, Stationary, Ended }

	public struct Touch
	{
		public int fingerId;
		public Vector2 position;
		public TouchPhase phase;
	}

	public static class Input
	{
		internal static HashSet<string> held = new HashSet<string>();
		internal static HashSet<string> down = new HashSet<string>();
		internal static Dictionary<string, float> axes = new Dictionary<string, float>();

		public static Touch[] touches = new Touch[0];

		public static bool GetKey (string name) { return held.Contains(name); }

		public static bool GetKeyDown (string name) { return down.Contains(name); }

		public static float GetAxis (string axisName) { return axes.ContainsKey(axisName) ? axes[axisName] : 0; }
	}

	public static class Screen
	{
		public static bool lockCursor;
		public static int width = 800;
		public static int height = 480;
	}

	public static class Cursor
	{
		public static bool visible = true;
	}

	/// <summary>
	/// Saved settings; kept in a file when Host.UsePrefsFile names one, else in memory.
	/// </summary>
	public static class PlayerPrefs
	{
		internal static Dictionary<string, object> prefs = new Dictionary<string, object>();
		internal static string file;

		public static int GetInt (string key, int defaultValue = 0) { return Get(key, defaultValue); }
		public static float GetFloat (string key, float defaultValue = 0) { return Get(key, defaultValue); }
		public static string GetString (string key, string defaultValue = "") { return Get(key, defaultValue); }
		public static void SetInt (string key, int value) { Set(key, value); }
		public static void SetFloat (string key, float value) { Set(key, value); }
		public static void SetString (string key, string value) { Set(key, value); }

		static T Get<T> (string key, T defaultValue)
		{
			return prefs.ContainsKey(key) && prefs[key] is T ? (T)prefs[key] : defaultValue;
		}

		static void Set (string key, object value)
		{
			prefs[key] = value;
			if (file == null)
			{
				return;
			}
			List<string> lines = new List<string>();
			foreach (KeyValuePair<string, object> p in prefs)
			{
				string type = p.Value is int ? "int" : p.Value is float ? "float" : "string";
				lines.Add(type + "\t" + p.Key + "\t" + Convert.ToString(p.Value, CultureInfo.InvariantCulture));
			}
			File.WriteAllLines(file, lines);
		}

		internal static void Load (string path)
		{
			file = path;
			prefs.Clear();
			foreach (string line in File.Exists(path) ? File.ReadAllLines(path) : new string[0])
			{
				string[] p = line.Split('\t');
				prefs[p[1]] = p[0] == "int" ? int.Parse(p[2], CultureInfo.InvariantCulture) : p[0] == "float" ? float.Parse(p[2], CultureInfo.InvariantCulture) : (object)p[2];
			}
		}
	}

	public static class Application
	{
		public static int loadedLevel { get; internal set; }

		// The load happens at the end of the frame.
		public static void LoadLevel (string name)
		{
			Host.pendingLoad = name;
		}

		public static void LoadLevel (int index)
		{
			LoadLevel(Host.scenes[index].Key);
		}

		public static void Quit ()
		{
			Host.quit = true;
		}
	}

	public static class Debug
	{
		public static void Log (object message)
		{
			Console.Error.WriteLine(message);
		}

		public static void LogException (Exception exception)
		{
			Console.Error.WriteLine(exception);
		}
	}

	/// <summary>
	/// The engine's own side, not Unity API: scenes built by code, the input held, and the frame.
	/// </summary>
	public static class Host
	{
		internal static List<KeyValuePair<string, Action>> scenes = new List<KeyValuePair<string, Action>>();
		internal static List<GameObject> destroyQueue = new List<GameObject>();
		internal static string pendingLoad;

		static HashSet<string> keys = new HashSet<string>();
		static Dictionary<int, Vector2> fingers = new Dictionary<int, Vector2>();
		static Dictionary<int, Vector2> lastFingers = new Dictionary<int, Vector2>();

		public static bool quit;

		/// <summary>
		/// Scenes keep the order they are added in, which gives their level index.
		/// </summary>
		public static void AddScene (string name, Action build)
		{
			scenes.Add(new KeyValuePair<string, Action>(name, build));
		}

		public static string sceneName { get { return scenes[Application.loadedLevel].Key; } }

		public static void UsePrefsFile (string path)
		{
			PlayerPrefs.Load(path);
		}

		/// <summary>
		/// Empties the scene, saved settings, input and clock, for a fresh run.
		/// </summary>
		public static void Reset ()
		{
			foreach (GameObject g in GameObject.scene.ToArray())
			{
				Remove(g);
			}
			PlayerPrefs.file = null;
			PlayerPrefs.prefs.Clear();
			SetInput(new string[0], new Dictionary<string, float>(), new Dictionary<int, Vector2>());
			lastFingers.Clear();
			Input.held.Clear();
			Time.time = 0;
			quit = false;
			pendingLoad = null;
		}

		/// <summary>
		/// Keys held (by Unity's names), mouse axes and touches by finger id, from the next frame on.
		/// </summary>
		public static void SetInput (IEnumerable<string> heldKeys, Dictionary<string, float> axes, Dictionary<int, Vector2> touches)
		{
			keys = new HashSet<string>(heldKeys);
			Input.axes = axes;
			fingers = touches;
		}

		/// <summary>
		/// Destroys all but the objects kept across loads and builds the scene.
		/// </summary>
		public static void Load (string name)
		{
			int index = scenes.FindIndex(s => s.Key == name);
			if (index < 0)
			{
				Debug.Log("Level '" + name + "' is not in the build.");
				return;
			}
			foreach (GameObject g in GameObject.scene.ToArray())
			{
				if (g.transform.parent == null && !g.keepOnLoad)
				{
					Remove(g);
				}
			}
			Application.loadedLevel = index;
			scenes[index].Value();
		}

		/// <summary>
		/// One frame: Start once for each new script, then Update, then LateUpdate; then the
		/// destroys and a level load. A script's exception is logged and the frame goes on.
		/// </summary>
		public static void Step (float deltaTime = 1 / 60f)
		{
			Time.deltaTime = deltaTime;
			Time.time += deltaTime;
			Input.down = new HashSet<string>(keys);
			Input.down.ExceptWith(Input.held);
			Input.held = keys;
			List<Touch> touches = new List<Touch>();
			foreach (KeyValuePair<int, Vector2> f in fingers)
			{
				TouchPhase phase = !lastFingers.ContainsKey(f.Key) ? TouchPhase.Began : lastFingers[f.Key].x != f.Value.x || lastFingers[f.Key].y != f.Value.y ? TouchPhase.Moved : TouchPhase.Stationary;
				touches.Add(new Touch { fingerId = f.Key, position = f.Value, phase = phase });
			}
			foreach (KeyValuePair<int, Vector2> f in lastFingers)
			{
				if (!fingers.ContainsKey(f.Key))
				{
					touches.Add(new Touch { fingerId = f.Key, position = f.Value, phase = TouchPhase.Ended });
				}
			}
			lastFingers = new Dictionary<int, Vector2>(fingers);
			Input.touches = touches.ToArray();

			List<Behaviour> scripts = new List<Behaviour>();
			foreach (GameObject g in GameObject.scene.ToArray())
			{
				foreach (Component c in g.components)
				{
					if (c is Behaviour)
					{
						scripts.Add((Behaviour)c);
					}
				}
			}
			foreach (string method in new[] { "Start", "Update", "LateUpdate" })
			{
				foreach (Behaviour b in scripts)
				{
					if (b.gameObject.activeInHierarchy && b.enabled && b.started == (method != "Start"))
					{
						b.started = true;
						Call(b, method);
					}
				}
			}

			foreach (GameObject g in destroyQueue.ToArray())
			{
				Remove(g);
			}
			destroyQueue.Clear();
			if (pendingLoad != null)
			{
				string name = pendingLoad;
				pendingLoad = null;
				Load(name);
			}
		}

		static void Call (Behaviour b, string method)
		{
			MethodInfo m = b.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
			try
			{
				if (m != null)
				{
					m.Invoke(b, null);
				}
			}
			catch (TargetInvocationException e)
			{
				Debug.LogException(e.InnerException);
			}
		}

		static void Remove (GameObject g)
		{
			foreach (Transform child in g.transform.children.ToArray())
			{
				Remove(child.gameObject);
			}
			g.transform.SetParent(null);
			g.destroyed = true;
			foreach (Component c in g.components)
			{
				c.destroyed = true;
			}
			GameObject.scene.Remove(g);
		}
	}
}

// The scripts name these namespaces; nothing they use lives there.
namespace UnityEngine.SceneManagement
{
}

namespace UnityEngine.UI
{
}
