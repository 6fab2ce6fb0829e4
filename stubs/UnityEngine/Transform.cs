// Stand-in for the Unity engine's Transform: a local pose that composes through the parents into a world pose.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class Transform : Component
	{
		internal List<Transform> children = new List<Transform>();
		Transform parentTransform;

		public Vector3 localPosition { get; set; }
		public Quaternion localRotation { get; set; } = Quaternion.identity;
		public Vector3 localScale { get; set; } = Vector3.one;

		public Transform parent
		{
			get => parentTransform;
			set => SetParent(value);
		}

		Vector3 lossyScale => parent == null ? localScale : Vector3.Scale(parent.lossyScale, localScale);

		public Vector3 position
		{
			get => parent == null ? localPosition : parent.position + parent.rotation * Vector3.Scale(parent.lossyScale, localPosition);
			set
			{
				if (parent == null) { localPosition = value; return; }
				Vector3 local = Quaternion.Inverse(parent.rotation) * (value - parent.position);
				Vector3 scale = parent.lossyScale;
				localPosition = new Vector3(local.x / scale.x, local.y / scale.y, local.z / scale.z);
			}
		}

		public Quaternion rotation
		{
			get => parent == null ? localRotation : parent.rotation * localRotation;
			set => localRotation = parent == null ? value : Quaternion.Inverse(parent.rotation) * value;
		}

		public Vector3 eulerAngles
		{
			get => rotation.ToEuler();
			set => rotation = Quaternion.Euler(value);
		}

		public Vector3 localEulerAngles
		{
			get => localRotation.ToEuler();
			set => localRotation = Quaternion.Euler(value);
		}

		internal Vector3 forward => rotation * Vector3.forward;

		/// <summary>Changes the parent and keeps the world pose.</summary>
		public void SetParent(Transform newParent)
		{
			Vector3 pos = position, scale = lossyScale;
			Quaternion rot = rotation;
			bool was = gameObject.activeInHierarchy;
			SetParentLocal(newParent);
			position = pos;
			rotation = rot;
			Vector3 parentScale = parent == null ? Vector3.one : parent.lossyScale;
			localScale = new Vector3(scale.x / parentScale.x, scale.y / parentScale.y, scale.z / parentScale.z);
			if (was != gameObject.activeInHierarchy)
				Engine.ActivationChanged(gameObject, !was);
		}

		/// <summary>Changes the parent and keeps the local pose.</summary>
		internal void SetParentLocal(Transform newParent)
		{
			parentTransform?.children.Remove(this);
			parentTransform = newParent;
			newParent?.children.Add(this);
		}

		internal void CopyPose(Transform from)
		{
			localPosition = from.localPosition;
			localRotation = from.localRotation;
			localScale = from.localScale;
		}

		public int childCount => children.Count;

		/// <summary>
		/// An index out of range throws ArgumentOutOfRangeException here; Unity throws a
		/// UnityException.
		/// </summary>
		public Transform GetChild(int index) => children[index];

		/// <summary>A descendant by a path of names relative to this transform, inactive ones included.</summary>
		public Transform Find(string path)
		{
			Transform t = this;
			foreach (string name in path.Split('/'))
			{
				t = t.children.FirstOrDefault(c => c.gameObject.name == name);
				if (t == null) return null;
			}
			return t;
		}

		public Transform FindChild(string path) => Find(path);
	}
}
