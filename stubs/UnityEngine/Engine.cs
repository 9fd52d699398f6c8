// Stand-in for Unity's engine services: Time, Debug, Application, SystemInfo, Screen, Input, Resources, PlayerPrefs.
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Text.Json;

namespace UnityEngine
{
	public static class Time
	{
		public static float deltaTime { get; internal set; }

		public static float unscaledDeltaTime { get; internal set; }

		public static float fixedDeltaTime { get; set; } = 0.02f;

		public static float timeScale { get; set; } = 1;

		public static float time { get; internal set; }
	}

	public static class Debug
	{
		public static void Log (object message)
		{
			StandIn.Write ("Log", message);
		}

		public static void LogFormat (string format, params object[] args)
		{
			StandIn.Write ("Log", string.Format (format, args));
		}

		public static void LogWarning (object message)
		{
			StandIn.Write ("Warning", message);
		}

		public static void LogWarningFormat (string format, params object[] args)
		{
			StandIn.Write ("Warning", string.Format (format, args));
		}

		public static void LogError (object message)
		{
			StandIn.Write ("Error", message);
		}

		public static void LogErrorFormat (string format, params object[] args)
		{
			StandIn.Write ("Error", string.Format (format, args));
		}
	}

	public static class Application
	{
		/// <summary>
		/// Always false here, as in a player build; Unity returns true when the game runs in the
		/// editor.
		/// </summary>
		public static bool isEditor { get { return false; } }

		/// <summary>
		/// The folder of the running program; Unity's dataPath points at the game's own data folder
		/// instead.
		/// </summary>
		public static string dataPath { get { return AppContext.BaseDirectory; } }

		/// <summary>
		/// Setting it has no effect, since frames run only when the host calls StandIn.Frame; Unity
		/// caps the frame rate with it.
		/// </summary>
		public static int targetFrameRate { get; set; } = -1;

		public static ThreadPriority backgroundLoadingPriority { get; set; } = ThreadPriority.BelowNormal;
	}

	public static class SystemInfo
	{
		public static string deviceName { get { return Environment.MachineName; } }
	}

	public static class Screen
	{
		public static int sleepTimeout { get; set; }
	}

	public static class Input
	{
		public static bool GetKey (KeyCode key)
		{
			return StandIn.keysHeld.Contains (key);
		}

		public static bool GetKeyDown (KeyCode key)
		{
			return StandIn.keysDown.Contains (key);
		}

		public static bool GetKeyUp (KeyCode key)
		{
			return StandIn.keysUp.Contains (key);
		}

		public static bool GetMouseButtonDown (int button)
		{
			return StandIn.mouseDown.Contains (button);
		}

		public static int touchCount { get { return StandIn.touches.Length; } }

		public static Touch[] touches { get { return StandIn.touches; } }
	}

	public static class Resources
	{
		// Registered objects first, then files under src/Resources (copied to Resources/ beside the build):
		// a TextAsset from a file of any extension, a ScriptableObject from a JSON file of its public fields.
		public static T Load<T> (string path) where T : Object
		{
			Object loaded;
			if (!StandIn.resources.TryGetValue (path, out loaded)) {
				loaded = LoadFile (path, typeof(T));
				if (loaded != null) {
					StandIn.resources [path] = loaded;
				}
			}
			return loaded as T;
		}

		static Object LoadFile (string path, Type type)
		{
			string file = Path.Combine (AppContext.BaseDirectory, "Resources", path);
			string dir = Path.GetDirectoryName (file);
			if (!Directory.Exists (dir)) {
				return null;
			}
			string[] found = Directory.GetFiles (dir, Path.GetFileName (file) + ".*");
			if (found.Length == 0) {
				return null;
			}
			string text = File.ReadAllText (found [0]);
			Object asset = null;
			if (type.IsAssignableFrom (typeof(TextAsset))) {
				asset = new TextAsset (text);
			} else if (typeof(ScriptableObject).IsAssignableFrom (type)) {
				asset = (Object)Activator.CreateInstance (type);
				using (JsonDocument json = JsonDocument.Parse (text)) {
					foreach (JsonProperty property in json.RootElement.EnumerateObject ()) {
						FieldInfo field = type.GetField (property.Name);
						if (field != null) {
							field.SetValue (asset, property.Value.Deserialize (field.FieldType, new JsonSerializerOptions { IncludeFields = true }));
						}
					}
				}
			}
			if (asset != null) {
				asset.name = Path.GetFileName (file);
			}
			return asset;
		}
	}

	public static class PlayerPrefs
	{
		internal static Dictionary<string, object> values = new Dictionary<string, object> ();

		public static bool HasKey (string key)
		{
			return values.ContainsKey (key);
		}

		public static void DeleteKey (string key)
		{
			values.Remove (key);
		}

		public static void DeleteAll ()
		{
			values.Clear ();
		}

		/// <summary>
		/// Does nothing: values stay in memory until StandIn.Reset clears them, whereas Unity
		/// writes them to disk.
		/// </summary>
		public static void Save ()
		{
		}

		public static int GetInt (string key, int defaultValue = 0)
		{
			object value;
			return values.TryGetValue (key, out value) && value is int ? (int)value : defaultValue;
		}

		public static void SetInt (string key, int value)
		{
			values [key] = value;
		}

		public static string GetString (string key, string defaultValue = "")
		{
			object value;
			return values.TryGetValue (key, out value) && value is string ? (string)value : defaultValue;
		}

		public static void SetString (string key, string value)
		{
			values [key] = value;
		}
	}
}
