// Stands in for UnityEngine.Transform: the hierarchy (parent, children, Find) and local/world position
// and rotation, where world = parent's world * local (nothing is scaled).
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Transform : Component, IEnumerable
	{
		internal Transform m_Parent;
		internal readonly List<Transform> m_Children = new List<Transform>();
		Vector3 m_LocalPosition = Vector3.zero;
		Quaternion m_LocalRotation = Quaternion.identity;

		internal Transform() { }

		// ---- hierarchy ----

		/// <summary>Setting the parent keeps the world position and rotation.</summary>
		public Transform parent
		{
			get { return m_Parent; }
			set { SetParent(value, true); }
		}

		public Transform root
		{
			get { Transform t = this; while (!ReferenceEquals(t.m_Parent, null)) t = t.m_Parent; return t; }
		}

		public void SetParent(Transform p) { SetParent(p, true); }

		public void SetParent(Transform p, bool worldPositionStays)
		{
			if (ReferenceEquals(p, m_Parent)) return;
			for (Transform t = p; !ReferenceEquals(t, null); t = t.m_Parent)
			{
				if (ReferenceEquals(t, this)) { Debug.LogError("SetParent: '" + name + "' cannot be a child of itself"); return; }
			}
			Vector3 pos = position;
			Quaternion rot = rotation;
			Engine.ChangeHierarchy(m_GameObject, () =>
			{
				if (!ReferenceEquals(m_Parent, null)) m_Parent.m_Children.RemoveAll(x => ReferenceEquals(x, this));
				m_Parent = p;
				if (!ReferenceEquals(p, null)) p.m_Children.Add(this);
			});
			if (worldPositionStays)
			{
				position = pos;
				rotation = rot;
			}
		}

		internal void DetachFromParent()
		{
			if (!ReferenceEquals(m_Parent, null)) m_Parent.m_Children.RemoveAll(x => ReferenceEquals(x, this));
			m_Parent = null;
		}

		public int childCount { get { return m_Children.Count; } }

		public Transform GetChild(int index)
		{
			// This stub throws ArgumentOutOfRangeException, while Unity throws a UnityException
			// with this same message.
			if (index < 0 || index >= m_Children.Count) throw new ArgumentOutOfRangeException("index", "Transform child out of bounds");
			return m_Children[index];
		}

		/// <summary>Direct child by name, or a path of names "a/b"; inactive children are found too.</summary>
		public Transform Find(string n)
		{
			if (n == null) return null;
			Transform t = this;
			foreach (string part in n.Split('/'))
			{
				if (part.Length == 0) continue;
				Transform found = null;
				foreach (Transform c in t.m_Children)
				{
					if (!c.m_Destroyed && c.name == part) { found = c; break; }
				}
				if (found == null) return null;
				t = found;
			}
			return t;
		}

		public Transform FindChild(string n) { return Find(n); }

		/// <summary>Enumerates a snapshot of the direct children.</summary>
		public IEnumerator GetEnumerator() { return m_Children.ToArray().GetEnumerator(); }

		// ---- local ----

		public Vector3 localPosition { get { return m_LocalPosition; } set { m_LocalPosition = value; } }

		public Quaternion localRotation { get { return m_LocalRotation; } set { m_LocalRotation = value.NormalizedOrIdentity(); } }

		public Vector3 localEulerAngles
		{
			get { return m_LocalRotation.eulerAngles; }
			set { m_LocalRotation = Quaternion.Euler(value); }
		}

		// ---- world ----

		public Vector3 position
		{
			get { return ReferenceEquals(m_Parent, null) ? m_LocalPosition : m_Parent.TransformPoint(m_LocalPosition); }
			set { m_LocalPosition = ReferenceEquals(m_Parent, null) ? value : m_Parent.InverseTransformPoint(value); }
		}

		public Quaternion rotation
		{
			get { return ReferenceEquals(m_Parent, null) ? m_LocalRotation : m_Parent.rotation * m_LocalRotation; }
			set
			{
				Quaternion q = value.NormalizedOrIdentity();
				m_LocalRotation = ReferenceEquals(m_Parent, null) ? q : (Quaternion.Inverse(m_Parent.rotation) * q).NormalizedOrIdentity();
			}
		}

		public Vector3 eulerAngles { get { return rotation.eulerAngles; } }

		public Vector3 TransformPoint(Vector3 p)
		{
			// No scale is applied, unlike Unity, whose TransformPoint also multiplies by
			// localScale before rotating.
			Vector3 q = m_LocalPosition + m_LocalRotation * p;
			return ReferenceEquals(m_Parent, null) ? q : m_Parent.TransformPoint(q);
		}

		public Vector3 InverseTransformPoint(Vector3 p)
		{
			Vector3 q = ReferenceEquals(m_Parent, null) ? p : m_Parent.InverseTransformPoint(p);
			// Nothing is divided by scale, unlike Unity's InverseTransformPoint, which also undoes
			// localScale.
			return Quaternion.Inverse(m_LocalRotation) * (q - m_LocalPosition);
		}

		// ---- rotating ----

		public void Rotate(Vector3 eulers, Space relativeTo = Space.Self)
		{
			Quaternion q = Quaternion.Euler(eulers);
			if (relativeTo == Space.Self) localRotation = m_LocalRotation * q;
			else rotation = q * rotation;
		}

		public void Rotate(float xAngle, float yAngle, float zAngle, Space relativeTo = Space.Self)
		{
			Rotate(new Vector3(xAngle, yAngle, zAngle), relativeTo);
		}

		/// <summary>Turns so that forward points at worldPosition (up towards world up); nothing happens when it is this position.</summary>
		public void LookAt(Vector3 worldPosition)
		{
			Vector3 dir = worldPosition - position;
			if (dir.sqrMagnitude < 1e-10f) return;
			rotation = Quaternion.LookRotation(dir, Vector3.up);
		}
	}
}
