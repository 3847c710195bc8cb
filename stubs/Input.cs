// Stands in for UnityEngine.Input: keys, named buttons and the mouse as the host presses them. Named
// buttons come from InputButtons.txt next to the binaries (lines `Name=KeyCodeName`).
// Host calls (not Unity API): PressKey, ReleaseKey.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
	public static class Input
	{
		static readonly HashSet<KeyCode> s_Held = new HashSet<KeyCode>();		// host state now
		static readonly HashSet<KeyCode> s_Tapped = new HashSet<KeyCode>();		// pressed since the last frame began
		static HashSet<KeyCode> s_Current = new HashSet<KeyCode>();			// seen down this frame
		static HashSet<KeyCode> s_Previous = new HashSet<KeyCode>();			// seen down last frame
		static Dictionary<string, KeyCode> s_Buttons;

		// ---- host ----

		/// <summary>Holds the key down from the next frame on (a press and release between frames still shows one frame down).</summary>
		public static void PressKey(KeyCode key) { s_Held.Add(key); s_Tapped.Add(key); }

		public static void ReleaseKey(KeyCode key) { s_Held.Remove(key); }

		internal static void FrameUpdate()
		{
			s_Previous = s_Current;
			s_Current = new HashSet<KeyCode>(s_Held);
			s_Current.UnionWith(s_Tapped);
			s_Tapped.Clear();
		}

		internal static void Reset()
		{
			s_Held.Clear();
			s_Tapped.Clear();
			s_Current = new HashSet<KeyCode>();
			s_Previous = new HashSet<KeyCode>();
		}

		// ---- keys ----

		public static bool GetKey(KeyCode key) { return s_Current.Contains(key); }

		public static bool GetKeyDown(KeyCode key) { return s_Current.Contains(key) && !s_Previous.Contains(key); }

		public static bool GetKeyUp(KeyCode key) { return !s_Current.Contains(key) && s_Previous.Contains(key); }

		// ---- named buttons ----

		static KeyCode ButtonKey(string buttonName)
		{
			if (s_Buttons == null) s_Buttons = LoadButtons();
			KeyCode key;
			if (buttonName == null || !s_Buttons.TryGetValue(buttonName, out key))
			{
				throw new ArgumentException("Input Button " + buttonName + " is not setup.");
			}
			return key;
		}

		static Dictionary<string, KeyCode> LoadButtons()
		{
			Dictionary<string, KeyCode> map = new Dictionary<string, KeyCode>();
			string path = Path.Combine(AppContext.BaseDirectory, "InputButtons.txt");
			if (!File.Exists(path))
			{
				Debug.LogWarning("Input: no button table at " + path);
				return map;
			}
			foreach (string raw in File.ReadAllLines(path))
			{
				string line = raw.Trim();
				int eq = line.IndexOf('=');
				if (line.Length == 0 || line.StartsWith("#") || eq <= 0) continue;
				KeyCode key;
				if (Enum.TryParse(line.Substring(eq + 1).Trim(), true, out key)) map[line.Substring(0, eq).Trim()] = key;
				else Debug.LogWarning("Input: unknown key in '" + line + "'");
			}
			return map;
		}

		public static bool GetButton(string buttonName) { return GetKey(ButtonKey(buttonName)); }

		public static bool GetButtonDown(string buttonName) { return GetKeyDown(ButtonKey(buttonName)); }

		public static bool GetButtonUp(string buttonName) { return GetKeyUp(ButtonKey(buttonName)); }

		// ---- mouse ----

		public static bool GetMouseButton(int button) { return GetKey(KeyCode.Mouse0 + button); }

		/// <summary>Pixels, origin bottom-left; no pointer moves, so always the corner.</summary>
		public static Vector3 mousePosition { get { return Vector3.zero; } }
	}
}
