/*
 * Keeps one input manager alive across scene loads, builds an input prefab for the chosen input
 * type, and forwards static queries to that prefab's GameInput. Awake decides which copy survives:
 * a type requested through SetInputType that differs from the kept copy's SelectInput replaces the
 * kept copy, while otherwise the new copy hands its settings to the kept one and removes itself.
 * The static getters fall back to defaults when there is no instance or no input, so callers can
 * use them before or without a working input. A MenuCursor found among the children is switched on
 * and off together with the pointer mode.
 */
using UnityEngine;

public class InputManager : MonoBehaviour 
{
	public InputType SelectInput;
	public bool useMouse;
	InputType CurrentInput;
	/// <summary>
	/// Type requested for the next InputManager to awake; None means no request is pending, and
	/// Awake clears it back to None once applied.
	/// </summary>
	static InputType WantedInput = InputType.None;

	public enum InputType {MouseKeyboard, Primesense, Xtr3d, TouchScreen, None};
	public enum GestureAction {NO_POSE, EXIT, RESUME, UNDERARM, BLOCK, ATTACK, ATTACK_SUPER};

	// public
	public bool showCalibration = true;
	public bool enableUserPause = true;
	public bool showDebug = true;
	
	private static InputManager instance = null;
	private GameInput input = null;
	private MenuCursor cursor = null;
	

    public static void SetInputType(InputType input)
    {
        WantedInput = input;
    }

    public static InputType GetInputType()
    {
        if (instance == null) return InputType.MouseKeyboard;
        return instance.CurrentInput;
    }

	public static bool WantCalibration() 
	{ 
		if (instance == null)
			return true;
		return instance.showCalibration; 
	}

	public static bool WantMouse() 
	{ 
		if (instance == null)
			return true;
		return instance.useMouse; 
	}

	//------------------------------------------
	void Awake() 
	{
		// persist a single instance of this object
		if (instance == null)
		{
			instance = this;
			DontDestroyOnLoad(this);
			DebugConsole.Log("persist");
		}
		else // destroy a new instance - preserving any old - applying settings from the new
		{
			// A pending request for a different type replaces the kept instance: its input is
			// reset, its object is deactivated and destroyed, and this copy goes on below to build
			// the new input.
			if ( (WantedInput != InputType.None) && (WantedInput != instance.SelectInput) )
			{
				instance.input.reset(); // it might have been left in a delegte observer state on the previously changed input GUI
				instance.gameObject.SetActive(false);
				Destroy(instance.gameObject);
				instance = this;
				DontDestroyOnLoad(this);
				DebugConsole.Log("changed persist");
			}
			else
			{
				// With no request, or a request for the same type, the kept instance stays and
				// takes this copy's settings; this copy is removed before any prefab is created.
				instance.useMouse = useMouse;
				instance.enableUserPause = enableUserPause;
				instance.showCalibration = showCalibration;
				instance.showDebug = showDebug;
  			    gameObject.SetActive(false);
				Destroy(gameObject);
				DebugConsole.Log("destroy new input type");
				ShowPointer(useMouse);
				return;
			}
		}
		
		// A pending request overrides the inspector's SelectInput once and is then cleared, so
		// later scene loads keep the current type.
		if (WantedInput != InputType.None)
		{
			SelectInput = WantedInput;
			WantedInput = InputType.None;
		}
		
		CurrentInput = SelectInput;
		DebugConsole.Log("cur input" + CurrentInput);
		
		GameObject prefab = null;
		// Each supported type loads its own prefab from Resources; None logs an error and leaves
		// Awake, so input and cursor stay unset.
		switch (CurrentInput)
		{
			case  InputType.MouseKeyboard: 
				prefab = Instantiate(Resources.Load("Input/MouseInputPrefab")) as GameObject;
			break;
			
			case  InputType.TouchScreen: 
				prefab = Instantiate(Resources.Load("Input/TouchInputPrefab")) as GameObject;
				
			break;
			
			case  InputType.Primesense: 
				prefab = Instantiate(Resources.Load("Input/PrimesenseInputPrefab")) as GameObject;
			break;
			
			case  InputType.Xtr3d: 
				prefab = Instantiate(Resources.Load("Input/XtrInputPrefab")) as GameObject;
			break;
			
			default: 
				Debug.LogError("Invalid input type " + CurrentInput);
			return;
		};
			
		input = null;
		if (prefab!=null)
		{
			// Parenting under this persistent object makes the prefab survive scene loads along
			// with it.
			prefab.transform.parent = transform;
			input = prefab.GetComponent<GameInput>();
		}
		else 
		{
			Debug.LogError("inputPrefab not found for: " + CurrentInput.ToString());
		}
		
		// The lookup runs after parenting, so a MenuCursor inside the new input prefab is found.
		cursor = gameObject.GetComponentInChildren<MenuCursor>();
		// Needs instance and input already assigned above, otherwise ShowPointer returns without
		// doing anything.
		ShowPointer(useMouse);
		//apply any drive reset
		if (input!=null)
		{
			input.reset();
		}
	}

	public static bool IsPaused()
	{ 
		// Without a working input the game is reported as paused.
		if (!IsOk())
			return true;
			
		return instance.input.IsPaused(); 
	}
	
	public static bool IsExitRequested()
	{
		if (instance!=null && instance.input!=null)
			return instance.input.IsExitRequested();
			
		return false;
	}

	/// <summary>
	/// True only when an instance and its input both exist and the input reports itself ready; most
	/// getters below use it to choose their default.
	/// </summary>
	public static bool IsOk() 
	{
		if (instance==null)
			return false;
	
		if (instance.input == null)
		{
			return false;
		}
			
		return instance.input.IsOk();
	}
	
	public static int GetMaxSupportedPlayers()
	{
		if (instance==null)
			return 0;
	
		if (instance.input == null)
		{
			return 0;
		}
		
		return instance.input.GetMaxSupportedPlayers();
	}
	
	public static int GetNumPlayers()
	{
		if (!IsOk())
			return 0;
			
		return instance.input.GetNumPlayers();
	}
	
	/// <summary>
	/// Returns false without an instance or input; otherwise the input decides, and MouseGameInput
	/// accepts only 1 or 2.
	/// </summary>
	public static bool SetRequiredPlayersNum(int num)
	{
		if (instance==null)
			return false;
	
		if (instance.input == null)
		{
			return false;
		}

		return instance.input.SetRequiredPlayers(num);
	}

	public static GestureAction GetCurrentPose(int player)
	{
		if (!IsOk())
			return GestureAction.NO_POSE;
			
		return instance.input.GetCurPose(player); 
	}
	
	// pointer code
	public static void ShowPointer(bool mode)
	{
		if (instance==null)
			return;
	
		if (instance.input == null)
		{
			return;
		}
		
		// The stored mode is what WantMouse reports afterwards.
		instance.useMouse = mode;
		instance.input.ShowPointer(mode);	
		if (instance.cursor!=null) 
		{
			instance.cursor.SetActive(mode);
		}
	}
	
	public static void ResetMouseClick()
	{
		if (instance==null)
			return;
	
		if (instance.cursor!=null) 
		{
			instance.cursor.ResetClick();
		}
	}
	
	
	public static bool GetPointerClick() 
	{
		if (!IsOk())
			return false;
			
		// Only a full-strength click counts, so an analog value of 0.99 is not a click.
		return instance.input.GetClick()>=1f;	
	}
	
	public static float GetFloatClick() 
	{
		if (!IsOk())
			return 0;
			
		return instance.input.GetClick();	
	}
	
	public static Vector2 GetPointerPos() 
	{
		if (!IsOk())
			return Vector2.zero;
			
		return instance.input.GetPointerPos();
	}
	
	public static Vector2 GetPointerScreenPos() 
	{
		if (!IsOk())
			return Vector2.zero;
			
		// The input reports a 0 to 1 position; for example, 0.5 on a 1280 pixel wide screen gives
		// x = 640.
		Vector2 uv = instance.input.GetPointerPos();	
		uv.x *= Screen.width;
		uv.y *= Screen.height;
		return uv;
	}
	
	public static Vector2 GetVirtualPointerScreenPos() 
	{
		// For inputs with a virtual pointer this is the pixel position MenuCursor last computed in
		// OnGUI; for others it is the scaled raw pointer.
		if (IsOk() && instance.input.UseVirtualPointer())
		{
			return MenuCursor.GetPos();
		}
		else
		{
			return GetPointerScreenPos();
		}
	}
	
	public static void SetMouseOver(bool isOver, Vector2 posNearest) 
	{
		// Forwarded even when no instance exists, because MenuCursor keeps this state in static
		// fields.
		MenuCursor.SetMouseOver(isOver, posNearest);	
	}
}
