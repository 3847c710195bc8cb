// Stands in for UnityEngine.MonoBehaviour (script base with coroutines) and the coroutine types
// Coroutine, WaitForSeconds and WaitForEndOfFrame. The engine finds the message
// methods (Awake, OnEnable, Start, Update, LateUpdate, OnGUI, OnDisable, OnDestroy) by name.
using System.Collections;

namespace UnityEngine
{
	public class MonoBehaviour : Behaviour
	{
		internal bool m_Awoken;
		internal bool m_EnabledState;	// OnEnable delivered and OnDisable not yet
		internal bool m_Started;

		public Coroutine StartCoroutine(IEnumerator routine)
		{
			if (routine == null) { Debug.LogError("StartCoroutine: routine is null"); return null; }
			if (!gameObject.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the the game object '" + name + "' is inactive!");
				return null;
			}
			return Engine.StartCoroutine(this, routine);
		}
	}

	/// <summary>A running coroutine; yielding it waits until it has finished.</summary>
	public sealed class Coroutine
	{
		internal IEnumerator m_Routine;
		internal MonoBehaviour m_Owner;
		internal bool m_Done;
		internal int m_WaitKind;		// 0 next frame, 1 scaled time, 2 end of frame, 3 other coroutine
		internal int m_Frame;			// earliest frame to resume in
		internal float m_Until;
		internal Coroutine m_WaitOn;

		internal Coroutine() { }
	}

	/// <summary>Waits the given number of seconds of scaled game time.</summary>
	public sealed class WaitForSeconds
	{
		internal float m_Seconds;

		public WaitForSeconds(float seconds) { m_Seconds = seconds; }
	}

	/// <summary>Resumes after the frame's OnGUI, before its destroys.</summary>
	public sealed class WaitForEndOfFrame
	{
	}
}
