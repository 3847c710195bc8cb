// Stands in for the engine's UI controls (UnityEngine.UI.Button, Toggle, ToggleGroup, Slider).
// No pointer input reaches them: the host clicks through onClick.Invoke() or by setting isOn/value.
using System;
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine.UI
{
	public class Button : MonoBehaviour
	{
		[Serializable]
		public class ButtonClickedEvent : UnityEvent
		{
		}

		public ButtonClickedEvent onClick = new ButtonClickedEvent();
	}

	public class Toggle : MonoBehaviour
	{
		[Serializable]
		public class ToggleEvent : UnityEvent<bool>
		{
		}

		public ToggleEvent onValueChanged = new ToggleEvent();

		[SerializeField] bool m_IsOn;
		[SerializeField] ToggleGroup m_Group;

		void OnEnable()
		{
			if (m_Group != null)
				m_Group.RegisterToggle(this);
		}

		public ToggleGroup group
		{
			get { return m_Group; }
			set
			{
				if (m_Group != null)
					m_Group.UnregisterToggle(this);
				m_Group = value;
				if (m_Group != null)
				{
					m_Group.RegisterToggle(this);
					if (m_IsOn)
						m_Group.NotifyToggleOn(this);
				}
			}
		}

		/// <summary>
		/// Setting it invokes onValueChanged when it changes. In a group, turning one on turns the others
		/// off, and the last one on stays on unless the group allows switching off.
		/// </summary>
		public bool isOn
		{
			get { return m_IsOn; }
			set
			{
				if (value == m_IsOn)
					return;
				if (!value && m_Group != null && !m_Group.allowSwitchOff && !m_Group.AnyOtherToggleOn(this))
					return;
				m_IsOn = value;
				if (m_IsOn && m_Group != null)
					m_Group.NotifyToggleOn(this);
				onValueChanged.Invoke(m_IsOn);
			}
		}
	}

	public class ToggleGroup : MonoBehaviour
	{
		public bool allowSwitchOff;

		readonly List<Toggle> m_Toggles = new List<Toggle>();

		public void RegisterToggle(Toggle toggle)
		{
			if (!m_Toggles.Contains(toggle))
				m_Toggles.Add(toggle);
		}

		public void UnregisterToggle(Toggle toggle)
		{
			m_Toggles.Remove(toggle);
		}

		/// <summary>Turns every other toggle of the group off (all of them for null).</summary>
		public void NotifyToggleOn(Toggle toggle)
		{
			bool allow = allowSwitchOff;
			allowSwitchOff = true;
			foreach (Toggle t in m_Toggles.ToArray())
			{
				if (t != toggle)
					t.isOn = false;
			}
			allowSwitchOff = allow;
		}

		internal bool AnyOtherToggleOn(Toggle toggle)
		{
			return m_Toggles.Exists(t => t != toggle && t.isOn);
		}

		public void SetAllTogglesOff()
		{
			NotifyToggleOn(null);
		}
	}

	public class Slider : MonoBehaviour
	{
		[SerializeField] float m_MinValue;
		[SerializeField] float m_MaxValue = 1f;
		[SerializeField] float m_Value;

		public float maxValue
		{
			get { return m_MaxValue; }
			set { m_MaxValue = value; this.value = m_Value; }
		}

		/// <summary>Clamped to minValue..maxValue.</summary>
		public float value
		{
			get { return m_Value; }
			set { m_Value = Math.Clamp(value, Math.Min(m_MinValue, m_MaxValue), Math.Max(m_MinValue, m_MaxValue)); }
		}
	}
}
