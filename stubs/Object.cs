// Stands in for UnityEngine.Object: names, instance ids, Instantiate, Destroy, DontDestroyOnLoad and the
// engine's rule that a destroyed object compares equal to null and is false in `if (obj)`.
using System;

namespace UnityEngine
{
	public class Object
	{
		static int s_NextId;

		internal string m_Name = "";
		internal bool m_Destroyed;
		int m_InstanceId = ++s_NextId;

		public string name
		{
			get { Component c = this as Component; return c != null && !ReferenceEquals(c.m_GameObject, null) ? c.m_GameObject.m_Name : m_Name; }
			set { Component c = this as Component; if (c != null && !ReferenceEquals(c.m_GameObject, null)) c.m_GameObject.m_Name = value; else m_Name = value; }
		}

		public override string ToString() { return name + " (" + GetType().FullName + ")"; }

		public override bool Equals(object other) { return other is Object o ? this == o : (other == null && IsNull(this)); }

		public override int GetHashCode() { return m_InstanceId; }

		static bool IsNull(Object o) { return ReferenceEquals(o, null) || o.m_Destroyed; }

		public static bool operator ==(Object a, Object b)
		{
			bool aIsNull = IsNull(a), bIsNull = IsNull(b);
			if (aIsNull || bIsNull) return aIsNull && bIsNull;
			return ReferenceEquals(a, b);
		}

		public static bool operator !=(Object a, Object b) { return !(a == b); }

		public static implicit operator bool(Object o) { return !IsNull(o); }

		// ---- Instantiate ----

		public static Object Instantiate(Object original)
		{
			return Cloner.Instantiate(original, false, Vector3.zero, Quaternion.identity);
		}

		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
		{
			return (T)Cloner.Instantiate(original, true, position, rotation);
		}

		// ---- Destroy ----

		/// <summary>Destroys the object at the end of the current frame.</summary>
		public static void Destroy(Object obj) { Destroy(obj, 0f); }

		/// <summary>Destroys the object t seconds (scaled game time) from now, at the end of a frame.</summary>
		public static void Destroy(Object obj, float t)
		{
			if (IsNull(obj)) return;
			Engine.QueueDestroy(obj, t);
		}

		/// <summary>Keeps the root of the object's hierarchy alive across SceneManager.LoadScene.</summary>
		public static void DontDestroyOnLoad(Object target)
		{
			GameObject go = target as GameObject;
			if (ReferenceEquals(go, null) && target is Component c) go = c.m_GameObject;
			if (IsNull(go)) return;
			go.transform.root.gameObject.m_DontDestroyOnLoad = true;
		}
	}
}
