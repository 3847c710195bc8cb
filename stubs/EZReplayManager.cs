// Stands in for the replay asset's EZReplayManager: records the transforms of marked objects while recording,
// plays them back from a frame and restores the live transforms when playback ends.
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// While recording, every `interval` seconds of real time (checked once a frame) it samples the world
/// position, rotation and activeSelf of each marked object and of all its children. Playback shows one
/// recorded sample per frame (the game sets the interval to its own frame time, so this is real speed),
/// after saving the live state, which is put back when playback stops or runs off the end.
/// getCurrentMode() is 0 while the game is live and 1 during playback.
/// </summary>
public static class EZReplayManager
{
	public static class Mode
	{
		/// <summary>The live game (no playback).</summary>
		public const int PLAY = 0;
		public const int PLAYBACK = 1;
	}

	struct Sample
	{
		public Transform transform;
		public Vector3 position;
		public Quaternion rotation;
		public bool active;

		public static Sample Of(Transform t)
		{
			return new Sample { transform = t, position = t.position, rotation = t.rotation, active = t.gameObject.activeSelf };
		}

		public void Apply()
		{
			if (transform == null)
				return;
			transform.position = position;
			transform.rotation = rotation;
			if (transform.gameObject.activeSelf != active)
				transform.gameObject.SetActive(active);
		}
	}

	/// <summary>Hidden per-frame driver on a DontDestroyOnLoad object named "EZReplayManager".</summary>
	class Driver : MonoBehaviour
	{
		void LateUpdate()
		{
			Tick();
		}
	}

	static readonly List<GameObject> marked = new List<GameObject>();
	static readonly List<List<Sample>> frames = new List<List<Sample>>();
	static List<Sample> liveState;
	static Driver driver;

	static float interval;
	static bool recording;
	static float sinceLastSample;

	static int mode;
	static int currentFrame;
	static bool paused;
	static int step;
	static bool exitOnFinished;

	static EZReplayManager()
	{
		Clear();
		Engine.OnReset += Clear;
	}

	static void Clear()
	{
		marked.Clear();
		frames.Clear();
		liveState = null;
		driver = null;
		interval = 1f / 30f;
		recording = false;
		sinceLastSample = 0f;
		mode = Mode.PLAY;
		currentFrame = 0;
		paused = false;
		step = 1;
		exitOnFinished = true;
	}

	static void EnsureDriver()
	{
		if (driver != null)
			return;
		GameObject go = new GameObject("EZReplayManager");
		Object.DontDestroyOnLoad(go);
		driver = go.AddComponent<Driver>();
	}

	public static int getCurrentMode()
	{
		return mode;
	}

	public static void setRecordingInterval(float seconds)
	{
		interval = seconds;
	}

	/// <summary>Adds the object (with its children) to the recorded set.</summary>
	public static void mark4Recording(GameObject go)
	{
		if (go != null && !marked.Contains(go))
			marked.Add(go);
		EnsureDriver();
	}

	/// <summary>Starts recording and restarts the sample timer; with clearPrevious the old recording is dropped.</summary>
	public static void record(bool clearPrevious)
	{
		EnsureDriver();
		if (mode == Mode.PLAYBACK)
			StopPlayback();
		if (clearPrevious)
			frames.Clear();
		recording = true;
		sinceLastSample = 0f;
	}

	/// <summary>Stops recording, or stops playback and restores the live transforms.</summary>
	public static void stop()
	{
		recording = false;
		if (mode == Mode.PLAYBACK)
			StopPlayback();
	}

	/// <summary>Plays the recording from the given frame (nothing happens when nothing was recorded).</summary>
	public static void play(int frame, bool playImmediately, bool backwards, bool exitOnFinished)
	{
		recording = false;
		if (frames.Count == 0)
			return;
		EnsureDriver();
		if (mode != Mode.PLAYBACK)
		{
			SaveLiveState();
			System.Console.WriteLine("[replay] playing back " + frames.Count + " recorded frames");
		}
		mode = Mode.PLAYBACK;
		paused = !playImmediately;
		step = backwards ? -1 : 1;
		EZReplayManager.exitOnFinished = exitOnFinished;
		seek(frame);
	}

	/// <summary>Jumps to a recorded frame (clamped to the recording) and shows it during playback.</summary>
	public static void seek(int frame)
	{
		if (frames.Count == 0)
			return;
		currentFrame = System.Math.Clamp(frame, 0, frames.Count - 1);
		if (mode == Mode.PLAYBACK)
			ShowFrame(currentFrame);
	}

	static List<Sample> TakeSample()
	{
		List<Sample> frame = new List<Sample>();
		foreach (GameObject go in marked)
		{
			if (go != null)
				AddTree(go.transform, frame);
		}
		return frame;
	}

	static void AddTree(Transform t, List<Sample> into)
	{
		into.Add(Sample.Of(t));
		for (int i = 0; i < t.childCount; i++)
			AddTree(t.GetChild(i), into);
	}

	static void SaveLiveState()
	{
		liveState = new List<Sample>();
		HashSet<Transform> seen = new HashSet<Transform>();
		foreach (List<Sample> frame in frames)
		{
			foreach (Sample s in frame)
			{
				if (s.transform != null && seen.Add(s.transform))
					liveState.Add(Sample.Of(s.transform));
			}
		}
	}

	static void ShowFrame(int index)
	{
		foreach (Sample s in frames[index])
			s.Apply();
	}

	static void StopPlayback()
	{
		if (liveState != null)
		{
			foreach (Sample s in liveState)
				s.Apply();
		}
		liveState = null;
		mode = Mode.PLAY;
		System.Console.WriteLine("[replay] back to the game");
	}

	static void Tick()
	{
		if (recording)
		{
			sinceLastSample += Engine.frameTime;
			if (sinceLastSample >= interval)
			{
				frames.Add(TakeSample());
				sinceLastSample -= interval;
			}
		}
		else if (mode == Mode.PLAYBACK && !paused)
		{
			int next = currentFrame + step;
			if (next < 0 || next >= frames.Count)
			{
				if (exitOnFinished)
					StopPlayback();
				return;
			}
			currentFrame = next;
			ShowFrame(currentFrame);
		}
	}
}
