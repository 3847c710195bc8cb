// Stands in for UnityEngine.Component and UnityEngine.Behaviour: the parts a GameObject is made of, their
// lookups on the owning object and, for behaviours, the `enabled` switch that drives OnEnable/OnDisable.
namespace UnityEngine
{
	public class Component : Object
	{
		internal GameObject m_GameObject;

		public GameObject gameObject { get { return m_GameObject; } }

		public Transform transform { get { return m_GameObject.transform; } }

		public T GetComponent<T>() { return m_GameObject.GetComponent<T>(); }

		public T GetComponentInChildren<T>(bool includeInactive = false) { return m_GameObject.GetComponentInChildren<T>(includeInactive); }

		public T[] GetComponentsInChildren<T>(bool includeInactive = false) { return m_GameObject.GetComponentsInChildren<T>(includeInactive); }

		/// <summary>
		/// Host helper (not Unity API): called on every component of a GameObject whose activeInHierarchy
		/// changes through SetActive or re-parenting (not on creation or destruction). `active` is the new value.
		/// </summary>
		public virtual void EngineActiveChanged(bool active) { }
	}

	public class Behaviour : Component
	{
		internal bool m_Enabled = true;

		public bool enabled
		{
			get { return m_Enabled; }
			set
			{
				if (m_Enabled == value) return;
				m_Enabled = value;
				if (this is MonoBehaviour mb) Engine.UpdateEnabledState(mb);
			}
		}
	}
}
