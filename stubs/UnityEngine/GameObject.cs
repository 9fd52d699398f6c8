// Stand-in for Unity's UnityEngine.GameObject: components, activation and messages, driven by StandIn.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public sealed class GameObject : Object
	{
		[NonSerialized] internal List<Component> components = new List<Component> ();
		[NonSerialized] internal bool active = true;
		[NonSerialized] internal bool dontDestroyOnLoad;
		[NonSerialized] internal bool isAsset;

		public GameObject () : this ("New Game Object")
		{
		}

		public GameObject (string name)
		{
			this.name = name;
			Attach (new Transform ());
			StandIn.objects.Add (this);
		}

		public Transform transform { get { return (Transform)components [0]; } }

		public GameObject gameObject { get { return this; } }

		public bool activeSelf { get { return active; } }

		public bool activeInHierarchy {
			get {
				if (!active || destroyed || isAsset) {
					return false;
				}
				Transform parent = transform.parent;
				return parent == null || parent.gameObject.activeInHierarchy;
			}
		}

		public void SetActive (bool value)
		{
			if (active == value) {
				return;
			}
			bool was = activeInHierarchy;
			active = value;
			StandIn.ActivationChanged (this, was);
		}

		public T AddComponent<T> () where T : Component
		{
			return (T)AddComponent (typeof(T));
		}

		public Component AddComponent (Type type)
		{
			if (type == typeof(RectTransform)) {
				return ToRectTransform ();
			}
			foreach (RequireComponent require in type.GetCustomAttributes<RequireComponent> (true)) {
				if (GetComponent (require.requiredComponent) == null) {
					AddComponent (require.requiredComponent);
				}
			}
			Component component = Attach ((Component)Activator.CreateInstance (type));
			if (activeInHierarchy) {
				StandIn.Awaken (component);
			}
			return component;
		}

		internal Component Attach (Component component)
		{
			component.go = this;
			components.Add (component);
			return component;
		}

		internal RectTransform ToRectTransform ()
		{
			Transform old = transform;
			if (old is RectTransform) {
				return (RectTransform)old;
			}
			RectTransform rect = new RectTransform ();
			rect.go = this;
			rect.localPosition = old.localPosition;
			rect.localScale = old.localScale;
			rect.parentTransform = old.parentTransform;
			rect.children = old.children;
			foreach (Transform child in old.children) {
				child.parentTransform = rect;
			}
			if (old.parentTransform != null) {
				List<Transform> siblings = old.parentTransform.children;
				siblings [siblings.IndexOf (old)] = rect;
			}
			components [0] = rect;
			return rect;
		}

		public Component GetComponent (Type type)
		{
			foreach (Component component in components) {
				if (type.IsInstanceOfType (component) && component) {
					return component;
				}
			}
			return null;
		}

		public T GetComponent<T> ()
		{
			object component = GetComponent (typeof(T));
			return component == null ? default(T) : (T)component;
		}

		public T GetComponentInChildren<T> ()
		{
			if (!activeInHierarchy) {
				return default(T);
			}
			T found = GetComponent<T> ();
			if (found != null) {
				return found;
			}
			foreach (Transform child in transform.children) {
				found = child.gameObject.GetComponentInChildren<T> ();
				if (found != null) {
					return found;
				}
			}
			return default(T);
		}

		/// <summary>
		/// This walks up through inactive objects too; Unity's GetComponentInParent by default
		/// skips components on inactive GameObjects.
		/// </summary>
		public T GetComponentInParent<T> ()
		{
			for (Transform t = transform; t != null; t = t.parent) {
				T found = t.gameObject.GetComponent<T> ();
				if (found != null) {
					return found;
				}
			}
			return default(T);
		}

		public void SendMessage (string methodName)
		{
			SendMessage (methodName, null, SendMessageOptions.RequireReceiver);
		}

		public void SendMessage (string methodName, object value)
		{
			SendMessage (methodName, value, SendMessageOptions.RequireReceiver);
		}

		public void SendMessage (string methodName, object value, SendMessageOptions options)
		{
			if (!Receive (methodName, value) && options == SendMessageOptions.RequireReceiver) {
				Debug.LogErrorFormat ("SendMessage {0} has no receiver!", methodName);
			}
		}

		public void SendMessageUpwards (string methodName, SendMessageOptions options)
		{
			bool received = false;
			for (Transform t = transform; t != null; t = t.parent) {
				received |= t.gameObject.Receive (methodName, null);
			}
			if (!received && options == SendMessageOptions.RequireReceiver) {
				Debug.LogErrorFormat ("SendMessage {0} has no receiver!", methodName);
			}
		}

		bool Receive (string methodName, object value)
		{
			bool received = false;
			if (!activeInHierarchy) {
				return false;
			}
			foreach (Component component in components.ToArray ()) {
				MonoBehaviour behaviour = component as MonoBehaviour;
				if (behaviour && StandIn.Call (behaviour, methodName, value)) {
					received = true;
				}
			}
			return received;
		}
	}
}
