using System;
using System.IO;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Starts a test as a new launch of the game: an empty world, fresh menu choices and saved
/// values, and the example's scenes registered. Frames then run as the example runs them.
/// </summary>
public static class Play
{
	public static void Fresh()
	{
		Engine.Reset();
		Time.timeScale = 1f;
		PlayerPrefs.filePath = Path.Combine(Path.GetTempPath(), "beachvolley-tests-prefs.txt");
		PlayerPrefs.DeleteAll();
		foreach (Type t in new[] { typeof(ManagerVolleyGame), typeof(ManagerMenu), typeof(ManagerTournament), typeof(ManagerLanguages) })
		{
			t.GetField("singleInstance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
		}
		ManagerGesture.activeIconsNum = 0;
		Application.productName = "Volley Example";
		Scenes.Register();
	}

	/// <summary>Loads the named scene as the player opens it.</summary>
	public static void Open(string scene)
	{
		SceneManager.LoadScene(scene);
	}

	public static void Frames(int count)
	{
		for (int i = 0; i < count; i++) Engine.Frame();
	}

	/// <summary>Runs frames until done() holds; false when maxFrames ran out first.</summary>
	public static bool Until(Func<bool> done, int maxFrames)
	{
		for (int i = 0; i < maxFrames; i++)
		{
			if (done()) return true;
			Engine.Frame();
		}
		return done();
	}

	/// <summary>Holds a key for a few frames, as a typed key in the example does.</summary>
	public static void Tap(KeyCode key, int frames = 6)
	{
		Input.PressKey(key);
		Frames(frames);
		Input.ReleaseKey(key);
		Engine.Frame();
	}
}
