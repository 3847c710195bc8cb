/*
 * Checks keyboard input through InputManager. It covers the poses read for each player, pausing
 * and leaving a match with P, R and Escape, the allowed player counts, and what happens to a
 * second InputManager from a reloaded scene. PoseWith holds keys for one frame and reads the pose.
 * It then releases them and runs another frame so that no key stays down for the next call.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class InputTests
{
	static InputManager.GestureAction PoseWith(int player, params KeyCode[] keys)
	{
		foreach (KeyCode k in keys) Input.PressKey(k);
		Engine.Frame();
		InputManager.GestureAction pose = InputManager.GetCurrentPose(player);
		foreach (KeyCode k in keys) Input.ReleaseKey(k);
		Engine.Frame();
		return pose;
	}

	static bool PauseShown { get { return GameObject.Find("PausePanel") != null; } }

	[Fact]
	public void PauseResumeAndExitDuringAMatch()
	{
		Play.Fresh();
		// One set of 3 points; the 30 frames let the match get under way.
		ManagerVolleyGame.instance().setCount = 1;
		ManagerVolleyGame.instance().setLength = 3;
		Play.Open("Game");
		Play.Frames(30);

		// Escape alone, while not paused, leaves the match running.
		Play.Tap(KeyCode.Escape);
		Assert.Equal("Game", SceneManager.GetActiveScene().name);

		Play.Tap(KeyCode.P);
		Assert.True(InputManager.IsPaused());
		Assert.True(PauseShown);
		Assert.Equal(0f, Time.timeScale);
		float time = Time.time;
		// With timeScale at 0, ten frames leave Time.time unchanged.
		Play.Frames(10);
		Assert.Equal(time, Time.time);

		Play.Tap(KeyCode.R);
		Assert.False(InputManager.IsPaused());
		Assert.False(PauseShown);
		Assert.True(Time.time > time);

		Play.Tap(KeyCode.P);
		// Escape while paused ends the match: the menu opens at the game mode page, and timeScale
		// is back to 1.
		Play.Tap(KeyCode.Escape);
		Assert.Equal("Menu", SceneManager.GetActiveScene().name);
		Assert.Equal(Menu.MenuPageId.GAME_MODE, ManagerVolleyGame.instance().currentPage);
		Assert.Equal(1f, Time.timeScale);
		Assert.False(PauseShown);
	}

	[Fact]
	public void PosesAndPlayerCount()
	{
		Play.Fresh();
		Play.Open("Menu");
		Play.Frames(2);
		Assert.Equal(InputManager.GestureAction.UNDERARM, PoseWith(0, KeyCode.A));
		// R outranks A, and Escape outranks both.
		Assert.Equal(InputManager.GestureAction.RESUME, PoseWith(0, KeyCode.A, KeyCode.R));
		Assert.Equal(InputManager.GestureAction.EXIT, PoseWith(0, KeyCode.A, KeyCode.R, KeyCode.Escape));
		Assert.Equal(InputManager.GestureAction.BLOCK, PoseWith(0, KeyCode.W));
		// While only one player is required, player 1 has no pose.
		Assert.Equal(InputManager.GestureAction.NO_POSE, PoseWith(1, KeyCode.Escape));

		// Only 1 or 2 players are accepted; 0 and 3 are refused and the count stays at 1.
		Assert.False(InputManager.SetRequiredPlayersNum(0));
		Assert.False(InputManager.SetRequiredPlayersNum(3));
		Assert.Equal(1, InputManager.GetNumPlayers());
		Assert.True(InputManager.SetRequiredPlayersNum(2));
		Assert.Equal(2, InputManager.GetNumPlayers());
		Assert.Equal(InputManager.GestureAction.EXIT, PoseWith(1, KeyCode.Escape));
		// Player 1 reads Escape but not A.
		Assert.Equal(InputManager.GestureAction.NO_POSE, PoseWith(1, KeyCode.A));
	}

	[Fact]
	public void ASecondInputManagerKeepsTheFirstUnlessAnotherTypeIsWanted()
	{
		Play.Fresh();
		Play.Open("Menu");
		Play.Frames(2);
		GameObject first = GameObject.Find("InputManager");
		GameInput input = first.GetComponentInChildren<GameInput>();
		first.GetComponent<InputManager>().useMouse = false;

		Play.Open("Menu");
		Play.Frames(2);
		Assert.Same(first, GameObject.Find("InputManager"));
		Assert.Same(input, first.GetComponentInChildren<GameInput>());
		// The kept manager and its GameInput survive the reload. WantMouse reports true although
		// useMouse was set false on that manager.
		Assert.True(InputManager.WantMouse());

		InputManager.SetInputType(InputManager.InputType.TouchScreen);
		Play.Open("Menu");
		Play.Frames(2);
		// Asking for another input type replaces the manager on the next load. The first manager
		// and its GameInput compare equal to null, and the new one uses MouseGameInput.
		Assert.True(first == null);
		Assert.Equal(InputManager.InputType.TouchScreen, InputManager.GetInputType());
		Assert.NotNull(GameObject.Find("InputManager").GetComponentInChildren<MouseGameInput>());
		Assert.True(input == null);
	}
}
