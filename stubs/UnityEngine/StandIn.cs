// Stand-in only (not a Unity API): the host's part of the engine. It runs frames (Start, FixedUpdate, Update,
// Invoke, LateUpdate, deferred Destroy and scene loads), registers scene builders and resources, presses keys and
// touches for Input, keeps the log, and resets everything between tests.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public static class StandIn
	{
		internal static List<GameObject> objects = new List<GameObject> ();
		internal static Dictionary<string, Object> resources = new Dictionary<string, Object> ();
		internal static HashSet<KeyCode> keysHeld = new HashSet<KeyCode> ();
		internal static HashSet<KeyCode> keysDown = new HashSet<KeyCode> ();
		internal static HashSet<KeyCode> keysUp = new HashSet<KeyCode> ();
		internal static HashSet<int> mouseDown = new HashSet<int> ();
		internal static Touch[] touches = new Touch[0];

		static HashSet<KeyCode> pendingDown = new HashSet<KeyCode> ();
		static HashSet<KeyCode> pendingUp = new HashSet<KeyCode> ();
		static HashSet<int> pendingMouse = new HashSet<int> ();
		static List<Touch> pendingTouches = new List<Touch> ();
		static List<Object> toDestroy = new List<Object> ();
		static List<KeyValuePair<string, Action>> scenes = new List<KeyValuePair<string, Action>> ();
		static Action sceneToLoad;
		static Dictionary<string, MethodInfo> methods = new Dictionary<string, MethodInfo> ();

		/// <summary>What Debug printed since the last Reset, as "Level: message".</summary>
		public static List<string> Logs = new List<string> ();

		/// <summary>The number of frames run since the last Reset.</summary>
		public static int FrameCount { get; private set; }

		/// <summary>Destroys every object (as unloading all scenes does) and clears the engine's state.</summary>
		public static void Reset ()
		{
			foreach (GameObject go in objects.ToArray ()) {
				if (go.transform.parent == null) {
					DestroyNow (go);
				}
			}
			objects.Clear ();
			resources.Clear ();
			keysHeld.Clear ();
			pendingDown.Clear ();
			pendingUp.Clear ();
			pendingMouse.Clear ();
			pendingTouches.Clear ();
			toDestroy.Clear ();
			scenes.Clear ();
			sceneToLoad = null;
			Logs.Clear ();
			PlayerPrefs.DeleteAll ();
			Time.timeScale = 1;
			Time.time = 0;
			FrameCount = 0;
		}

		// ---- the host's calls ----

		public static void RegisterScene (int index, string name, Action build)
		{
			while (scenes.Count <= index) {
				scenes.Add (new KeyValuePair<string, Action> (null, null));
			}
			scenes [index] = new KeyValuePair<string, Action> (name, build);
		}

		/// <summary>Registers an object for Resources.Load; a GameObject becomes a prefab asset, outside the scene.</summary>
		public static void RegisterResource (string path, Object asset)
		{
			GameObject prefab = asset as GameObject;
			if (prefab != null) {
				AsPrefab (prefab);
			}
			resources [path] = asset;
		}

		/// <summary>Takes a GameObject out of the scene, as a prefab asset: it gets no messages, its clones do.</summary>
		public static GameObject AsPrefab (GameObject prefab)
		{
			bool was = prefab.activeInHierarchy;
			prefab.isAsset = true;
			ActivationChanged (prefab, was);
			return prefab;
		}

		public static void PressKey (KeyCode key)
		{
			keysHeld.Add (key);
			pendingDown.Add (key);
		}

		public static void ReleaseKey (KeyCode key)
		{
			keysHeld.Remove (key);
			pendingUp.Add (key);
		}

		public static void Click (int button = 0)
		{
			pendingMouse.Add (button);
		}

		public static void Tap ()
		{
			// Each tap reaches Input for the next frame only, as one touch in the Began phase;
			// Unity's touches go on through the Moved, Stationary and Ended phases over later
			// frames.
			pendingTouches.Add (new Touch { phase = TouchPhase.Began });
		}

		public static void Frames (int count, float deltaTime = 1f / 60)
		{
			for (int i = 0; i < count; i++) {
				Frame (deltaTime);
			}
		}

		/// <summary>Runs frames until the given (unscaled) seconds have passed.</summary>
		public static void Run (float seconds, float deltaTime = 1f / 60)
		{
			Frames ((int)Math.Ceiling (seconds / deltaTime), deltaTime);
		}

		public static void Frame (float deltaTime = 1f / 60)
		{
			FrameCount++;
			Time.unscaledDeltaTime = deltaTime;
			Time.deltaTime = deltaTime * Time.timeScale;
			Time.time += Time.deltaTime;
			Swap (keysDown, pendingDown);
			Swap (keysUp, pendingUp);
			mouseDown.Clear ();
			mouseDown.UnionWith (pendingMouse);
			pendingMouse.Clear ();
			touches = pendingTouches.ToArray ();
			pendingTouches.Clear ();

			List<MonoBehaviour> running = Running ();
			foreach (MonoBehaviour behaviour in running) {
				if (!behaviour.started && IsRunning (behaviour)) {
					behaviour.started = true;
					Call (behaviour, "Start", null);
				}
			}
			// FixedUpdate runs exactly once per frame, before Update, whatever Time.fixedDeltaTime
			// holds; Unity runs it zero or more times per frame to keep a fixed step, for example
			// twice in a 0.04 s frame with the default 0.02 s step.
			Send (running, "FixedUpdate");
			Send (running, "Update");
			foreach (MonoBehaviour behaviour in running) {
				RunInvocations (behaviour);
			}
			Send (running, "LateUpdate");

			while (toDestroy.Count > 0) {
				Object obj = toDestroy [0];
				toDestroy.RemoveAt (0);
				DestroyNow (obj);
			}
			if (sceneToLoad != null) {
				Action build = sceneToLoad;
				sceneToLoad = null;
				foreach (GameObject go in objects.ToArray ()) {
					if (go.transform.parent == null && !go.dontDestroyOnLoad && !go.isAsset) {
						DestroyNow (go);
					}
				}
				build ();
			}
		}

		// ---- the engine's inside ----

		internal static void Write (string level, object message)
		{
			string line = level + ": " + message;
			Logs.Add (line);
			Console.WriteLine (line);
		}

		internal static void LoadScene (string name)
		{
			int index = scenes.FindIndex (s => s.Key == name);
			if (index < 0) {
				Debug.LogErrorFormat ("Scene '{0}' couldn't be loaded because it has not been added to the build settings", name);
				return;
			}
			LoadScene (index);
		}

		internal static void LoadScene (int index)
		{
			if (index < 0 || index >= scenes.Count || scenes [index].Value == null) {
				Debug.LogErrorFormat ("Scene with build index {0} couldn't be loaded", index);
				return;
			}
			sceneToLoad = scenes [index].Value;
		}

		static void Swap (HashSet<KeyCode> now, HashSet<KeyCode> pending)
		{
			now.Clear ();
			now.UnionWith (pending);
			pending.Clear ();
		}

		static List<MonoBehaviour> Running ()
		{
			List<MonoBehaviour> running = new List<MonoBehaviour> ();
			foreach (GameObject go in objects.ToArray ()) {
				if (go.activeInHierarchy) {
					foreach (Component component in go.components) {
						if (component is MonoBehaviour) {
							running.Add ((MonoBehaviour)component);
						}
					}
				}
			}
			return running;
		}

		static bool IsRunning (MonoBehaviour behaviour)
		{
			return behaviour && behaviour.enabled && behaviour.awoken && behaviour.gameObject.activeInHierarchy;
		}

		static void Send (List<MonoBehaviour> running, string message)
		{
			foreach (MonoBehaviour behaviour in running) {
				if (behaviour.started && IsRunning (behaviour)) {
					Call (behaviour, message, null);
				}
			}
		}

		static void RunInvocations (MonoBehaviour behaviour)
		{
			if (!behaviour || !behaviour.gameObject.activeInHierarchy) {
				return;
			}
			foreach (MonoBehaviour.Invocation invocation in behaviour.invocations.ToArray ()) {
				invocation.time -= Time.deltaTime;
				if (invocation.time <= 0 && behaviour.invocations.Contains (invocation)) {
					if (invocation.repeatRate < 0) {
						behaviour.invocations.Remove (invocation);
					} else {
						invocation.time += invocation.repeatRate;
					}
					Call (behaviour, invocation.methodName, null);
				}
			}
		}

		/// <summary>Calls a message method by name (private and inherited ones too); false when there is none.</summary>
		internal static bool Call (MonoBehaviour behaviour, string methodName, object value)
		{
			MethodInfo method = Find (behaviour.GetType (), methodName, value != null);
			if (method == null) {
				return false;
			}
			try {
				method.Invoke (behaviour, method.GetParameters ().Length == 0 ? null : new object[] { value });
			} catch (TargetInvocationException e) {
				Write ("Exception", e.InnerException);
			}
			return true;
		}

		static MethodInfo Find (Type type, string methodName, bool withValue)
		{
			string key = type.FullName + ":" + methodName + ":" + withValue;
			MethodInfo found;
			if (methods.TryGetValue (key, out found)) {
				return found;
			}
			for (Type t = type; t != null && t != typeof(MonoBehaviour) && found == null; t = t.BaseType) {
				foreach (MethodInfo method in t.GetMethods (BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
					int count = method.GetParameters ().Length;
					if (method.Name == methodName && (count == 0 || (withValue && count == 1))) {
						if (found == null || count == 1) {
							found = method;
						}
					}
				}
			}
			methods [key] = found;
			return found;
		}

		internal static void Awaken (Component component)
		{
			MonoBehaviour behaviour = component as MonoBehaviour;
			if (behaviour == null) {
				return;
			}
			if (!behaviour.awoken) {
				behaviour.awoken = true;
				Call (behaviour, "Awake", null);
			}
			if (behaviour && behaviour.enabled && behaviour.gameObject.activeInHierarchy) {
				Call (behaviour, "OnEnable", null);
			}
		}

		internal static void EnabledChanged (Behaviour behaviour)
		{
			MonoBehaviour mono = behaviour as MonoBehaviour;
			if (mono == null || !mono.awoken || !mono.gameObject.activeInHierarchy) {
				return;
			}
			Call (mono, mono.enabled ? "OnEnable" : "OnDisable", null);
		}

		/// <summary>Runs Awake/OnEnable or OnDisable through a hierarchy whose active state in the scene changed.</summary>
		internal static void ActivationChanged (GameObject go, bool was)
		{
			bool now = go.activeInHierarchy;
			if (was != now) {
				Propagate (go, now, true);
			}
		}

		// The object whose state changed is reached even when it just turned itself off; its children only when active.
		static void Propagate (GameObject go, bool now, bool changed = false)
		{
			if (!go.activeSelf && !changed) {
				return;
			}
			foreach (Component component in go.components.ToArray ()) {
				MonoBehaviour behaviour = component as MonoBehaviour;
				if (behaviour == null || !behaviour) {
					continue;
				}
				if (now) {
					Awaken (behaviour);
				} else if (behaviour.awoken && behaviour.enabled) {
					Call (behaviour, "OnDisable", null);
				}
			}
			foreach (Transform child in go.transform.children.ToArray ()) {
				Propagate (child.gameObject, now);
			}
		}

		internal static void Destroy (Object obj)
		{
			if (obj && !toDestroy.Contains (obj)) {
				toDestroy.Add (obj);
			}
		}

		static void DestroyNow (Object obj)
		{
			if (!obj) {
				return;
			}
			GameObject go = obj as GameObject;
			Component component = obj as Component;
			if (go != null) {
				if (go.activeInHierarchy) {
					Propagate (go, false);
				}
				Dispose (go);
				if (go.transform.parentTransform != null) {
					go.transform.parentTransform.children.Remove (go.transform);
				}
			} else if (component != null && !(component is Transform)) {
				MonoBehaviour behaviour = component as MonoBehaviour;
				if (behaviour != null && behaviour.awoken && behaviour.enabled && component.gameObject.activeInHierarchy) {
					Call (behaviour, "OnDisable", null);
				}
				if (behaviour != null && behaviour.awoken) {
					Call (behaviour, "OnDestroy", null);
				}
				component.gameObject.components.Remove (component);
				component.destroyed = true;
			} else {
				obj.destroyed = true;
			}
		}

		// Every OnDestroy of the hierarchy runs while its objects still live, then they are all gone.
		static void Dispose (GameObject go)
		{
			foreach (Component component in go.components.ToArray ()) {
				MonoBehaviour behaviour = component as MonoBehaviour;
				if (behaviour != null && behaviour.awoken) {
					Call (behaviour, "OnDestroy", null);
				}
			}
			foreach (Transform child in go.transform.children.ToArray ()) {
				Dispose (child.gameObject);
			}
			foreach (Component component in go.components) {
				component.destroyed = true;
			}
			go.destroyed = true;
			objects.Remove (go);
		}

		// ---- Instantiate ----

		internal static Object Clone (Object original)
		{
			GameObject go = original as GameObject;
			Component component = original as Component;
			if (go == null && component == null) {
				return original.CloneAsset ();
			}
			GameObject source = go ?? component.gameObject;
			Dictionary<Object, Object> map = new Dictionary<Object, Object> ();
			GameObject copy = CloneHierarchy (source, map);
			copy.name = source.name + "(Clone)";
			foreach (KeyValuePair<Object, Object> pair in map) {
				if (pair.Key is Component) {
					CopyFields (pair.Key, pair.Value, map);
				}
			}
			copy.transform.position = source.transform.position;
			copy.active = source.activeSelf;
			ActivationChanged (copy, false);
			return map [original];
		}

		static GameObject CloneHierarchy (GameObject source, Dictionary<Object, Object> map)
		{
			GameObject copy = new GameObject (source.name);
			copy.active = false;
			map [source] = copy;
			foreach (Component component in source.components) {
				Component cloned;
				if (component is RectTransform) {
					cloned = copy.ToRectTransform ();
				} else if (component is Transform) {
					cloned = copy.transform;
				} else {
					cloned = copy.Attach ((Component)Activator.CreateInstance (component.GetType ()));
				}
				map [component] = cloned;
			}
			foreach (Transform child in source.transform.children) {
				GameObject childCopy = CloneHierarchy (child.gameObject, map);
				childCopy.transform.parentTransform = copy.transform;
				copy.transform.children.Add (childCopy.transform);
				childCopy.active = child.gameObject.activeSelf;
			}
			return copy;
		}

		// Copies what Unity serializes: public fields of the game's scripts, all fields of the engine's own
		// components; references into the cloned hierarchy point at the clones.
		static void CopyFields (Object from, Object to, Dictionary<Object, Object> map)
		{
			for (Type t = from.GetType (); t != typeof(Object); t = t.BaseType) {
				bool engine = t.Namespace != null && (t.Namespace.StartsWith ("UnityEngine") || t.Namespace == "TMPro");
#pragma warning disable SYSLIB0050 // [NonSerialized] marks what Unity does not serialize
				foreach (FieldInfo field in t.GetFields (BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
					// Private fields are copied only on engine types; Unity also copies a script's
					// private fields marked SerializeField, which here keep whatever the clone's
					// constructor gave them.
					if ((field.Attributes & FieldAttributes.NotSerialized) != 0 || field.IsInitOnly || typeof(Delegate).IsAssignableFrom (field.FieldType) || !(field.IsPublic || engine)) {
						continue;
					}
					field.SetValue (to, Remap (field.GetValue (from), map));
				}
#pragma warning restore SYSLIB0050
			}
		}

		static object Remap (object value, Dictionary<Object, Object> map)
		{
			Object obj = value as Object;
			Object mapped;
			if (obj != null) {
				return map.TryGetValue (obj, out mapped) ? mapped : obj;
			}
			Array array = value as Array;
			if (array != null) {
				Array copy = (Array)array.Clone ();
				for (int i = 0; i < copy.Length; i++) {
					copy.SetValue (Remap (copy.GetValue (i), map), i);
				}
				return copy;
			}
			IList list = value as IList;
			if (list != null && value.GetType ().IsGenericType) {
				IList copy = (IList)Activator.CreateInstance (value.GetType ());
				foreach (object item in list) {
					copy.Add (Remap (item, map));
				}
				return copy;
			}
			// Anything else, such as a Dictionary or an object of a plain class, is handed over as
			// the same reference, so the clone shares it with the original; Unity copies
			// serializable plain classes by value and does not serialize dictionaries at all, so a
			// clone there keeps its own.
			return value;
		}
	}
}
