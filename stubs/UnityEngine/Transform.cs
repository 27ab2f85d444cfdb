// Stand-in for UnityEngine.Transform: the hierarchy and local and world position, rotation and scale.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Transform : Component
	{
		[NonSerialized] internal Transform m_parent;
		[NonSerialized] internal List<Transform> m_children = new List<Transform>();
		[NonSerialized] internal Vector3 m_localPosition;
		[NonSerialized] internal Quaternion m_localRotation = Quaternion.identity;
		[NonSerialized] internal Vector3 m_localScale = Vector3.one;

		public Vector3 localPosition { get { return m_localPosition; } set { m_localPosition = value; } }
		public Quaternion localRotation { get { return m_localRotation; } set { m_localRotation = value; } }
		public Vector3 localScale { get { return m_localScale; } set { m_localScale = value; } }

		public Vector3 position
		{
			get { return m_parent == null ? m_localPosition : m_parent.TransformPoint(m_localPosition); }
			set { m_localPosition = m_parent == null ? value : m_parent.InverseTransformPoint(value); }
		}
		public Quaternion rotation
		{
			get { return m_parent == null ? m_localRotation : m_parent.rotation * m_localRotation; }
			set { m_localRotation = m_parent == null ? value : Quaternion.Inverse(m_parent.rotation) * value; }
		}
		public Vector3 eulerAngles { get { return rotation.eulerAngles; } set { rotation = Quaternion.Euler(value); } }
		internal Vector3 lossyScale { get { return m_parent == null ? m_localScale : Vector3.Scale(m_parent.lossyScale, m_localScale); } }

		// Keeps the world position, rotation and scale, as Unity does.
		public Transform parent
		{
			get { return m_parent; }
			set
			{
				for (Transform t = value; t != null; t = t.m_parent)
					if (ReferenceEquals(t, this)) return;
				Vector3 pos = position;
				Quaternion rot = rotation;
				Vector3 scale = lossyScale;
				if (m_parent != null) m_parent.m_children.RemoveAll(c => ReferenceEquals(c, this));
				m_parent = value;
				if (value != null) value.m_children.Add(this);
				position = pos;
				rotation = rot;
				m_localScale = value == null ? scale : Vector3.Divide(scale, value.lossyScale);
				Engine.RefreshTree(gameObject);
			}
		}

		public Transform root { get { return Root(); } }
		/// <summary>
		/// An index out of range throws the list's ArgumentOutOfRangeException here; Unity throws a
		/// UnityException saying the child is out of bounds.
		/// </summary>
		public Transform GetChild(int index) { return m_children[index]; }
		public int GetChildCount() { return m_children.Count; }

		public void Rotate(Vector3 eulerAngles) { m_localRotation = m_localRotation * Quaternion.Euler(eulerAngles); }
		public void RotateAround(Vector3 point, Vector3 axis, float angle)
		{
			Quaternion q = Quaternion.AngleAxis(angle, axis);
			position = point + q * (position - point);
			rotation = q * rotation;
		}
		public void Translate(Vector3 translation) { position = position + rotation * translation; }

		internal Vector3 TransformPoint(Vector3 p) { return position + rotation * Vector3.Scale(lossyScale, p); }
		internal Vector3 InverseTransformPoint(Vector3 p) { return Vector3.Divide(Quaternion.Inverse(rotation) * (p - position), lossyScale); }
		internal Transform Root() { return m_parent == null ? this : m_parent.Root(); }
	}
}
