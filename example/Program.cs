// The start: writes the player's menu choices into ManagerVolleyGame, loads a scene and runs the
// engine's frame loop. Lines typed while it runs are key presses ("P", "Space 40": a KeyCode name and
// optionally the frames to hold it) or, for any other word, a click on the shown button of that name
// ("click NAME" clicks even when NAME is a key name); "quit" ends.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.Threading;
using UnityEngine;
using UnityEngine.SceneManagement;

public static class Program
{
	const int HoldFrames = 6;

	static readonly ConcurrentQueue<string> lines = new ConcurrentQueue<string>();
	static readonly Dictionary<KeyCode, int> releaseAt = new Dictionary<KeyCode, int>();
	static int frame;

	public static int Main(string[] args)
	{
		string scene = "Game";
		string edition = "free";
		int frames = -1;
		bool fast = false, stay = false, replay = false, tournament = false;
		ManagerVolleyGame settings = ManagerVolleyGame.instance();
		int nations = new TeamAssetData().nation.Length;

		try
		{
			for (int i = 0; i < args.Length; i++)
			{
				string option = args[i];
				switch (option)
				{
					case "--fast": fast = true; break;
					case "--stay": stay = true; break;
					case "--replay": replay = true; break;
					case "--tournament": tournament = true; break;
					case "--scene": scene = Choose(args[++i], "Game", "Menu", "Customization"); break;
					case "--edition": edition = Choose(args[++i], "free", "paid"); break;
					case "--frames": frames = int.Parse(args[++i]); break;
					case "--mode":
						settings.playMode = (ManagerGesture.GestureMode)Index(args[++i], "single", "coop", "vs", "ai", "network");
						settings.isMultiplayer = settings.IsOnlineGame();
						break;
					case "--difficulty": settings.levelDifficulty = (ManagerGame.GameplayDifficulty)Index(args[++i], "easy", "medium", "hard"); break;
					case "--gender": settings.teamGenderType = (TeamCustomizationData.TeamGenderType)Index(args[++i], "male", "female", "mixed"); break;
					case "--teamA": settings.chooseTeamA = Number(args[++i], 0, nations - 1); break;
					case "--teamB": settings.chooseTeamB = Number(args[++i], 0, nations - 1); break;
					case "--sets": settings.setCount = Number(args[++i], 1, 9); break;
					case "--set-length": settings.setLength = Number(args[++i], 1, 99); break;
					case "--last-set-length": settings.lastSetLength = Number(args[++i], 1, 99); break;
					case "--speed": settings.gameSpeedIndex = Number(args[++i], 0, settings.gameSpeed.Length - 1); break;
					default: throw new ArgumentException("unknown option " + option);
				}
			}
		}
		catch (Exception ex) when (ex is ArgumentException || ex is FormatException || ex is IndexOutOfRangeException)
		{
			Console.Error.WriteLine(ex is IndexOutOfRangeException ? "an option is missing its value" : ex.Message);
			Console.Error.WriteLine("options: --scene Game|Menu|Customization --mode single|coop|vs|ai|network --difficulty easy|medium|hard");
			Console.Error.WriteLine("         --teamA N --teamB N --gender male|female|mixed --sets N --set-length N --last-set-length N");
			Console.Error.WriteLine("         --speed INDEX --tournament --replay --edition free|paid --frames N --fast --stay");
			return 2;
		}

		// a build of the free edition has "Free" in its product name
		Application.productName = edition == "free" ? "Volley Example Free" : "Volley Example";
		if (tournament)
		{
			ManagerTournament.singleton.StartTournament(settings.chooseTeamA, nations);
			ManagerTournament.singleton.PickPlayerMatch();
		}

		Scenes.Register();
		SceneManager.LoadScene(scene);

		Thread reader = new Thread(() =>
		{
			string line;
			while ((line = Console.ReadLine()) != null) lines.Enqueue(line);
		});
		reader.IsBackground = true;
		reader.Start();

		Stopwatch clock = Stopwatch.StartNew();
		ManagerGame started = null;
		string lastScene = SceneManager.GetActiveScene().name;
		for (frame = 0; frames < 0 || frame < frames; frame++)
		{
			string line;
			while (lines.TryDequeue(out line))
			{
				if (line.Trim() == "quit") return 0;
				Handle(line.Trim());
			}
			foreach (KeyValuePair<KeyCode, int> held in new List<KeyValuePair<KeyCode, int>>(releaseAt))
			{
				if (held.Value <= frame)
				{
					Input.ReleaseKey(held.Key);
					releaseAt.Remove(held.Key);
				}
			}

			Engine.Frame();
			ShowStands();

			// once a match's ManagerGame has started (its Start and first Update have run)
			ManagerGame game = ManagerGame.instance;
			if (game != null && game != started && game.stateNext != ManagerGame.GameState.STATE_NONE)
			{
				started = game;
				// ManagerGame.Start sets doReplay to false, so the replay choice is written after it
				if (replay) game.doReplay = true;
				// the network session's part: the gameplay objects exist now
				if (settings.IsOnlineGame()) settings.NotifyGameplayCreated();
			}

			string now = SceneManager.GetActiveScene().name;
			if (lastScene == "Game" && now == "Menu" && !stay)
			{
				Console.WriteLine("Back to the menu, page " + settings.currentPage + ".");
				return 0;
			}
			lastScene = now;

			if (!fast)
			{
				double wait = (frame + 1) * Engine.frameTime * 1000.0 - clock.Elapsed.TotalMilliseconds;
				if (wait > 0) Thread.Sleep((int)wait);
			}
		}
		return 0;
	}

	static readonly Dictionary<string, string> shownStands = new Dictionary<string, string>();

	/// <summary>The renderer's part on the customization screen: prints what a stand shows when it changes.</summary>
	static void ShowStands()
	{
		for (int i = 0; i < 2; i++)
		{
			GameObject stand = GameObject.Find("Stand" + i);
			if (stand == null) return;
			string shown = "";
			foreach (Renderer r in stand.GetComponentsInChildren<Renderer>())
			{
				if (r.name == "BlobShadow") continue;
				List<string> materials = new List<string>();
				foreach (Material m in r.sharedMaterials) materials.Add(m != null ? m.name.Replace(" (Instance)", "") : "none");
				shown += (shown == "" ? "" : "; ") + r.transform.parent.name.Replace("(Clone)", "") + " (" + string.Join(", ", materials) + ")";
			}
			string last;
			if (!shownStands.TryGetValue(stand.name, out last) || last != shown)
			{
				shownStands[stand.name] = shown;
				Console.WriteLine("[" + stand.name + "] " + shown);
			}
		}
	}

	/// <summary>A key name (and hold frames) presses the key; anything else clicks that button.</summary>
	static void Handle(string line)
	{
		if (line.Length == 0) return;
		string[] words = line.Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
		KeyCode key;
		if (words[0] == "click" && words.Length > 1)
		{
			Click(line.Substring(line.IndexOf("click") + 5).Trim());
		}
		else if (IsKey(words[0], out key))
		{
			int hold = HoldFrames;
			if (words.Length > 1 && (!int.TryParse(words[1], out hold) || hold < 1)) hold = HoldFrames;
			Input.PressKey(key);
			releaseAt[key] = frame + hold;
		}
		else
		{
			Click(line);
		}
	}

	static bool IsKey(string word, out KeyCode key)
	{
		if (word.Equals("Esc", StringComparison.OrdinalIgnoreCase)) word = "Escape";
		return Enum.TryParse(word, true, out key) && char.IsLetter(word[0]) && Enum.IsDefined(typeof(KeyCode), key);
	}

	static void Click(string name)
	{
		try
		{
			if (!Scenes.Click(name)) Console.WriteLine("No shown button named '" + name + "'.");
		}
		catch (Exception ex)
		{
			// the engine's event system logs a handler's exception and goes on
			UnityEngine.Debug.LogError(ex.GetType().Name + ": " + ex.Message + "\n" + ex.StackTrace);
		}
	}

	static string Choose(string value, params string[] allowed)
	{
		foreach (string a in allowed)
		{
			if (a.Equals(value, StringComparison.OrdinalIgnoreCase)) return a;
		}
		throw new ArgumentException("'" + value + "' is not one of " + string.Join(", ", allowed));
	}

	/// <summary>The place of the allowed value among the allowed ones, in the order of its enum.</summary>
	static int Index(string value, params string[] allowed)
	{
		return Array.IndexOf(allowed, Choose(value, allowed));
	}

	static int Number(string value, int min, int max)
	{
		int n = int.Parse(value);
		if (n < min || n > max) throw new ArgumentException(value + " is outside " + min + ".." + max);
		return n;
	}
}
