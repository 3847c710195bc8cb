/*
 * Moves this camera's position toward whichever locator is the current target. The zoom methods
 * only swap that target, and Update does the movement each frame at a fixed speed.
 */
using UnityEngine;

public class CharacterCamController : MonoBehaviour
{
    public Transform defaultLocator;
    public Transform[] characterLocator;
    public Transform[] faceLocator;
    private Transform target;

    public float maxDistanceDelta = 0.1f;


    public void ZoomIn(int charIndex)
    {
        Debug.Log("Zoom In");
        target = characterLocator[charIndex];
    }

    public void ZoomInFace(int charIndex)
    {
        Debug.Log("Zoom in to face");
        target = faceLocator[charIndex];
    }

    public void ZoomOut()
    {
        Debug.Log("Zoom Out");
        target = defaultLocator;
    }

	// Use this for initialization
	void Start ()
    {
        target = defaultLocator;
	}
	
	// Update is called once per frame
	void Update ()
    {
        // MoveTowards never overshoots, and scaling by deltaTime makes maxDistanceDelta a speed in
        // units per second: at 0.1 the camera covers 1 unit in 10 seconds at any frame rate.
        transform.position = Vector3.MoveTowards(transform.position, target.position, maxDistanceDelta * Time.deltaTime);
	}
}
