// Stands in for the engine's legacy animation component (UnityEngine.Animation, AnimationState):
// no skeleton is posed; each state keeps its clock, speed, weight and playing flag as the engine would.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	[System.Serializable]
	public class AnimationState
	{
		public string name;
		public float speed = 1f;
		public float time;
		public float length = 1f;
		public bool enabled;
		public float weight;

		// CrossFade target: the weight moves towards fadeTarget at fadeRate per second; a state faded
		// to zero stops.
		internal float fadeTarget = 1f;
		internal float fadeRate;
	}

	/// <summary>
	/// States are made on demand by name, so any clip name works. Playing states advance by
	/// Time.deltaTime * speed each frame and stop (and rewind) at their end.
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

		/// <summary>Plays the default (first) clip.</summary>
		public bool Play()
		{
			if (m_States.Count == 0)
				return false;
			return Play(m_States[0].name);
		}

		/// <summary>Plays the named clip and stops the others; a clip already playing goes on from its time.</summary>
		public bool Play(string name)
		{
			AnimationState state = this[name];
			foreach (AnimationState s in m_States)
			{
				if (s != state)
					StopState(s);
			}
			state.enabled = true;
			state.weight = 1f;
			state.fadeTarget = 1f;
			state.fadeRate = 0f;
			return true;
		}

		/// <summary>Fades the named clip in and the others out over fadeLength (0.3) seconds.</summary>
		public void CrossFade(string name)
		{
			const float fadeLength = 0.3f;
			AnimationState state = this[name];
			foreach (AnimationState s in m_States)
			{
				if (s == state || !s.enabled)
					continue;
				s.fadeTarget = 0f;
				s.fadeRate = 1f / fadeLength;
			}
			state.enabled = true;
			state.fadeTarget = 1f;
			state.fadeRate = 1f / fadeLength;
		}

		public void Stop()
		{
			foreach (AnimationState s in m_States)
				StopState(s);
		}

		public void Rewind(string name)
		{
			this[name].time = 0f;
		}

		static void StopState(AnimationState s)
		{
			s.enabled = false;
			s.weight = 0f;
			s.time = 0f;
			s.fadeRate = 0f;
		}

		void Update()
		{
			float dt = Time.deltaTime;
			foreach (AnimationState s in m_States)
			{
				if (!s.enabled)
					continue;

				if (s.fadeRate > 0f)
				{
					float step = s.fadeRate * dt;
					s.weight = s.weight < s.fadeTarget ? System.Math.Min(s.weight + step, s.fadeTarget) : System.Math.Max(s.weight - step, s.fadeTarget);
					if (s.weight == s.fadeTarget)
					{
						s.fadeRate = 0f;
						if (s.fadeTarget <= 0f)
						{
							StopState(s);
							continue;
						}
					}
				}

				s.time += dt * s.speed;
				if (s.length > 0f && (s.time >= s.length || s.time < 0f))
					StopState(s);
			}
		}
	}
}
