// Stand-in for Unity's UnityEngine.Object, ScriptableObject and the inspector attributes: the engine is not rebuilt here.
using System;

namespace UnityEngine
{
	public class Object
	{
		[NonSerialized] string objectName;
		[NonSerialized] internal bool destroyed;

		public virtual string name { get { return objectName; } set { objectName = value; } }

		public static implicit operator bool (Object o)
		{
			return !ReferenceEquals (o, null) && !o.destroyed;
		}

		public static T Instantiate<T> (T original) where T : Object
		{
			return (T)StandIn.Clone (original);
		}

		public static void Destroy (Object obj)
		{
			StandIn.Destroy (obj);
		}

		public static void DontDestroyOnLoad (Object target)
		{
			GameObject go = target is Component ? ((Component)target).gameObject : target as GameObject;
			if (go != null) {
				go.dontDestroyOnLoad = true;
			}
		}

		internal virtual Object CloneAsset ()
		{
			Object copy = (Object)MemberwiseClone ();
			copy.name = name + "(Clone)";
			return copy;
		}
	}

	public class ScriptableObject : Object
	{
		public static T CreateInstance<T> () where T : ScriptableObject, new()
		{
			// No Awake or OnEnable runs on the new object; Unity calls both when it creates a
			// ScriptableObject.
			return new T ();
		}
	}

	[AttributeUsage (AttributeTargets.Field)]
	public class HideInInspector : Attribute
	{
	}

	[AttributeUsage (AttributeTargets.Class, AllowMultiple = true)]
	public class RequireComponent : Attribute
	{
		public Type requiredComponent;

		public RequireComponent (Type requiredComponent)
		{
			this.requiredComponent = requiredComponent;
		}
	}
}
