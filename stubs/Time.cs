// Stands in for UnityEngine.Time. The engine stand-in advances it by Engine.frameTime per frame:
// game (scaled) time by frameTime * timeScale, real (unscaled) time by frameTime.
namespace UnityEngine
{
	public static class Time
	{
		internal static float s_Time;
		internal static float s_UnscaledTime;
		internal static float s_LevelLoadTime;
		internal static int s_FrameCount;
		static float s_TimeScale = 1f;

		public static float timeScale
		{
			get { return s_TimeScale; }
			set { s_TimeScale = value < 0f ? 0f : value; }
		}

		public static float deltaTime { get { return Engine.frameTime * s_TimeScale; } }

		public static float time { get { return s_Time; } }

		/// <summary>Simulated real time: the sum of frame times, not the wall clock.</summary>
		public static float realtimeSinceStartup { get { return s_UnscaledTime; } }

		public static float timeSinceLevelLoad { get { return s_Time - s_LevelLoadTime; } }

		internal static void Advance()
		{
			s_Time += Engine.frameTime * s_TimeScale;
			s_UnscaledTime += Engine.frameTime;
			s_FrameCount++;
		}

		internal static void Reset()
		{
			s_Time = 0f;
			s_UnscaledTime = 0f;
			s_LevelLoadTime = 0f;
			s_FrameCount = 0;
			s_TimeScale = 1f;
		}
	}
}
