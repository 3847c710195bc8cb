/*
 * Implements GameInput for mouse and keyboard. A child GUI_Pause, if Start finds one, drives pause
 * and exit: doOnGui passes it the Pause, P, Escape and R keys merged with its on-screen buttons,
 * and doUpdate copies its paused state for IsPaused. Poses come from named input buttons read on
 * each call, and only player 0 is mapped to gameplay actions. The pointer is the mouse position
 * scaled to 0 to 1, with y flipped so the top of the screen is 0, and a click is the left mouse
 * button reported as 1 or 0.
 */
using UnityEngine;

public class MouseGameInput : GameInput {
	
	public const string PauseKey = "P";
	public static string[] GestureKeys = new string[] {
		"none", "Esc", "R", "A", "S", "D", "F" 
	};
	
	private bool pause = false;
	private GUI_Pause guiPause; 
	/// <summary>
	/// Starts at one player until SetRequiredPlayers changes it.
	/// </summary>
	private int wantedUsers = 1;

	void Start() {
		// Only a direct child named GUI_Pause is looked up; without one, pause and exit stay off.
		Transform t = transform.Find("GUI_Pause");
		GameObject g = t!=null ? t.gameObject : null;
		if (g!=null) {
			guiPause = g.GetComponent<GUI_Pause>();
		}
	}
	
	public override void reset() {
		if (guiPause!=null) {
			guiPause.reset();
		}
	}

	public override void doUpdate() {
		if (guiPause!=null)
		{
			// Copied during the update, so IsPaused returns the state from the last doUpdate call.
			pause = guiPause.isPaused;
		}
		else
		{
			pause = false;
		}
	}
	
	public override void doOnGui() {
		
		if (guiPause!=null)
		{
			bool pausekey = Input.GetKey(KeyCode.Pause)
						 || Input.GetKey(KeyCode.P)
						 || guiPause.buttonPausePressed;
			
			guiPause.updateStatus(pausekey, 
								  Input.GetKey(KeyCode.Escape) || guiPause.buttonExitPressed,
								  Input.GetKey(KeyCode.R) || guiPause.buttonResumePressed);
			guiPause.doOnGUI();
		}
	}

	public override bool IsExitRequested() { 
		if (guiPause!=null) {
			return guiPause.getExitRequested(); }
		return false;
	}

	public override bool IsPaused() { return pause; }

	public override bool IsOk() { return true; }

	public override int GetMaxSupportedPlayers() { return 2; }

	public override int GetNumPlayers() {
		return wantedUsers; 
	}

    public override bool SetRequiredPlayers(int num) {
		// Accepts 1 or 2; 0, negative numbers and 3 are rejected and the current count is kept.
		if (num>0 && num<=GetMaxSupportedPlayers()) {
			wantedUsers = num;
			return true;
		} else {
			return false;
		}
	}

	public override InputManager.GestureAction GetCurPose(int player) {
		// Players at or beyond the requested count get NO_POSE; with one player, player 1 always
		// does.
		if (player >= GetNumPlayers()) {
			return InputManager.GestureAction.NO_POSE;
		}

		// Exit and Resume are checked first and apply to any player, so they win over gameplay
		// buttons held at the same time.
		if (Input.GetButton("Exit")) {
			return InputManager.GestureAction.EXIT;
		} else if (Input.GetButton("Resume")) {
			return InputManager.GestureAction.RESUME;
		} else if (player == 0) {
			// Only player 0 has gameplay buttons; Set gives the BLOCK pose, which the set prompt matches.
			if (Input.GetButton("Bump")) {
				return InputManager.GestureAction.UNDERARM;
			} else if (Input.GetButton("Set")) {
				return InputManager.GestureAction.BLOCK;
			} else if (Input.GetButton("Block")) {
				return InputManager.GestureAction.BLOCK;
			} else if (Input.GetButton("Spike")) {
				return InputManager.GestureAction.ATTACK;
			} else if (Input.GetButton("Super Spike")) {
				return InputManager.GestureAction.ATTACK_SUPER;
			} 
		} else if (player == 1) {
			// Player 1 has no mapped gameplay buttons, so after this warning it falls through to
			// NO_POSE.
			Debug.LogWarning("Suprise Surprise - we have a request for second player input");
		}
		
		return InputManager.GestureAction.NO_POSE;
	}

	public override void ShowPointer(bool mode) {}

	public override bool UseVirtualPointer() { return false; }
	
	public override float GetClick() 
	{
		if (Input.GetMouseButton(0) == true) return 1f;
		return 0f;
	}
	
	public override Vector2 GetPointerPos() 
	{ 
		Vector2 v = Vector2.zero;
		// Example: the mouse at (320, 720) on a 1280 by 960 screen gives (0.25, 0.25), because y
		// is flipped.
		v.x = Input.mousePosition.x / Screen.width;
		v.y = 1f - Input.mousePosition.y / Screen.height;
		return v; 
	}
}
