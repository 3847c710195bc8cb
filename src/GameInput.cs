using UnityEngine;

/// <summary>
/// Base for input back-ends; Unity's Update forwards to doUpdate, so subclasses get one call per
/// frame through it.
/// </summary>
public abstract class GameInput : MonoBehaviour
{
	// Use this for initialization
	void Start () 
	{
	}
	
	// Update is called once per frame
	void Update () 
	{
		doUpdate();
	}

	void OnGUI ()
	{
		doOnGui();
	}
	
	public abstract void reset();

	public abstract void doUpdate();

	public abstract void doOnGui();

	public abstract bool IsPaused();

	public abstract bool IsOk();

	public abstract bool IsExitRequested();
	
	/// <summary>
	/// The largest number of players who can play at once, each with their own set of controls.
	/// </summary>
	public abstract int GetMaxSupportedPlayers(); // how muach supported of max simultanius players (one player - one set of controlles)

	public abstract int GetNumPlayers();

	/// <summary>
	/// Returns false when the back-end cannot provide the number of players asked for.
	/// </summary>
	public abstract bool SetRequiredPlayers(int num);

	public abstract InputManager.GestureAction GetCurPose(int player);

	public abstract bool UseVirtualPointer();

	public abstract void ShowPointer(bool mode);

	public abstract float GetClick();

	public abstract Vector2 GetPointerPos();
}
