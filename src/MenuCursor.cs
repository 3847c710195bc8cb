/*
 * Tracks an on-screen menu pointer. In each OnGUI call while it is active, it reads the 0 to 1
 * pointer position from InputManager, scales it to screen pixels, and moves the pointer rect so
 * its hot spot sits on that point. Position, click amount, steady time and the mouse-over snap
 * target are static, so InputManager reads and sets them without a reference and all instances
 * share them. SetActive and ResetPos put the pointer back at screen centre and clear the click
 * state.
 */
using UnityEngine;

public class MenuCursor : MonoBehaviour 
{
	// native res
	const float RefDimX = 1280;
	const float RefDimY = 1024;
	public float SnapDistance = 0.4f;
	public Vector2 PointerSize;
	public Texture2D[] PointerAnimation;
	public Vector2 HotSpot;
	public float snapSmooth = 0.93f;
	public float steadyTolerance = 8; // pix
	public float steadyDelay = 1f;
	public float clickDelay = 3f;
	public float smooth = 0.6f;
	public bool SnapToButton = false;
	public float hideDelay = 0;

	// status
	Rect arrowArea;
	/// <summary>
	/// Held in pixels and static; InputManager.GetVirtualPointerScreenPos reads it through GetPos.
	/// </summary>
	static Vector2 Pos;
	Vector2 PosNorm;
	bool ActiveInScene = false;
	float fx = 1f;
	float fy = 1f;
	static bool IsMouseOver = false;
	static Vector2 NewSnapPos;
	static float click = 0;
	static float timeSteady = 0;
	float oldX;
	float oldY;
	float oldSnapX;
	float oldSnapY;
	float timeNoPointer;
	int prevFrame;
	
	void Start()
	{
		arrowArea = new Rect(0, 0, PointerSize.x, PointerSize.y);
		ResetPos();
	}
	
	public void SetActive(bool mode)
	{
		ActiveInScene = mode;
		ResetPos();
	}
	
	public void ResetClick()
	{
		IsMouseOver = false;
		click = 0;
		timeSteady = 0;
	}

	void ResetPos ()
	{
		IsMouseOver = false;
		click = 0;
		timeSteady = 0;
		oldX = -100; // force reset
		oldY = -100;
		oldSnapX = 0;
		oldSnapY = 0;
		timeNoPointer = 0;
		NewSnapPos = Vector2.zero;

		// Centre of the screen, in 0 to 1 units.
		PosNorm.x = 0.5f;
		PosNorm.y = 0.5f;
	}
	
	public static void SetMouseOver(bool mode, Vector2 snapPos)
	{
		IsMouseOver = mode;
		NewSnapPos = snapPos;
	}
	
	public static Vector2 GetPos() { return Pos; }
	public static void SetPos(Vector2 pos) { Pos = pos; }

	public bool GetClick() { return click >= 1; }

	void OnGUI()
	{
		// While inactive the click amount is held at zero, so GetClick stays false.
		if (!ActiveInScene) 
		{
			click = 0;
			return;
		}

		PosNorm = InputManager.GetPointerPos();		
		Pos = PosNorm;
		Pos.x *= Screen.width;
		Pos.y *= Screen.height;
		
		// scaled rect slides around
		arrowArea.x = Pos.x - (HotSpot.x * fx);
		arrowArea.y = Pos.y - (HotSpot.y * fy);
		arrowArea.width = (PointerSize.x * fx);
		arrowArea.height = (PointerSize.y * fy);
	}
}
