// Stands in for UnityEngine.SceneManagement.SceneManager and Scene. Scenes are built in code by builders
// the host registers (RegisterScene); loading drops every object not kept by DontDestroyOnLoad and runs
// the builder inside Engine.Build.
using System;
using System.Collections.Generic;

namespace UnityEngine.SceneManagement
{
	public struct Scene
	{
		internal string m_Name;

		public string name { get { return m_Name ?? ""; } }
	}

	public static class SceneManager
	{
		static readonly Dictionary<string, Action> s_Builders = new Dictionary<string, Action>();
		internal static string s_Pending;
		static Scene s_Active;

		/// <summary>Host helper: the code that builds the scene's objects.</summary>
		public static void RegisterScene(string name, Action build)
		{
			s_Builders[name] = build;
		}

		/// <summary>The scene loaded last ("" before any).</summary>
		public static Scene GetActiveScene() { return s_Active; }

		/// <summary>Outside a frame the scene loads at once; inside a frame, at the end of that frame.</summary>
		public static void LoadScene(string sceneName)
		{
			if (sceneName == null || !s_Builders.ContainsKey(sceneName))
			{
				Debug.LogError("Scene '" + sceneName + "' couldn't be loaded because it has not been added to the build settings");
				return;
			}
			s_Pending = sceneName;
			if (!Engine.s_InFrame && Engine.s_BuildDepth == 0) LoadPending();
		}

		internal static void LoadPending()
		{
			string name = s_Pending;
			if (name == null) return;
			s_Pending = null;
			Engine.DestroySceneObjects();
			s_Active = new Scene { m_Name = name };
			Time.s_LevelLoadTime = Time.s_Time;
			Engine.Build(s_Builders[name]);
		}

		internal static void Reset()
		{
			s_Pending = null;
			s_Active = new Scene();
		}
	}
}
