// Stands in for the engine's legacy animation component (UnityEngine.Animation, AnimationState):
// no skeleton is posed and no clip runs; each state keeps its name and speed.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	[System.Serializable]
	public class AnimationState
	{
		public string name;
		public float speed = 1f;
	}

	/// <summary>
	/// States are made on demand by name, so any clip name works. Nothing plays, so playing, fading,
	/// stopping and rewinding change no state.
	/// </summary>
	public class Animation : MonoBehaviour, IEnumerable
	{
		[SerializeField] List<AnimationState> m_States = new List<AnimationState>();

		public AnimationState this[string name]
		{
			get
			{
				foreach (AnimationState s in m_States)
				{
					if (s.name == name)
						return s;
				}
				AnimationState state = new AnimationState { name = name };
				m_States.Add(state);
				return state;
			}
		}

		public IEnumerator GetEnumerator()
		{
			return new List<AnimationState>(m_States).GetEnumerator();
		}

		/// <summary>Plays the default (first) clip; false when there is none.</summary>
		public bool Play()
		{
			return m_States.Count > 0;
		}

		public void CrossFade(string name)
		{
		}

		public void Stop()
		{
		}

		public void Rewind(string name)
		{
		}
	}
}
