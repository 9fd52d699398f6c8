// Stand-in for Unity's UnityEngine.Transform and RectTransform: hierarchy and positions (no rotation).
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Transform : Component, IEnumerable
	{
		[NonSerialized] internal Transform parentTransform;
		[NonSerialized] internal List<Transform> children = new List<Transform> ();

		public Vector3 localPosition { get; set; }

		public Vector3 localScale { get; set; } = Vector3.one;

		public Vector3 position {
			// The world position here only adds up local positions along the chain; Unity also
			// applies each parent's rotation and scale.
			get { return parentTransform == null ? localPosition : parentTransform.position + localPosition; }
			set { localPosition = parentTransform == null ? value : value - parentTransform.position; }
		}

		public Transform parent { get { return parentTransform; } set { SetParent (value); } }

		public int childCount { get { return children.Count; } }

		public Transform GetChild (int index)
		{
			return children [index];
		}

		public void SetParent (Transform parent)
		{
			Vector3 worldPosition = position;
			bool was = go.activeInHierarchy;
			if (parentTransform != null) {
				parentTransform.children.Remove (this);
			}
			parentTransform = parent;
			if (parent != null) {
				parent.children.Add (this);
			}
			position = worldPosition;
			StandIn.ActivationChanged (go, was);
		}

		public IEnumerator GetEnumerator ()
		{
			return children.GetEnumerator ();
		}
	}

	public class RectTransform : Transform
	{
		public enum Axis { Horizontal, Vertical }

		public Vector2 anchoredPosition { get; set; }

		public Vector2 sizeDelta { get; set; }

		public void SetSizeWithCurrentAnchors (Axis axis, float size)
		{
			Vector2 delta = sizeDelta;
			if (axis == Axis.Horizontal) {
				delta.x = size;
			} else {
				delta.y = size;
			}
			sizeDelta = delta;
		}
	}
}
