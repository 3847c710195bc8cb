/*
 * Turns a neck bone toward the ball around the vertical axis only, keeping it within limitYaw
 * degrees either side of this object's yaw at Start. Each LateUpdate, which runs after the frame's
 * animation, a helper object at the neck's parent is aimed at the ball. Its yaw is then clamped
 * before being written to the neck.
 */
using UnityEngine;

public class NeckTracker : MonoBehaviour {

    public GameObject neck;

    protected GameObject neckLerp;
    protected GameObject neckTarget;

	protected GameObject ballTarget;

    public float centerYaw = 0;
    public float limitYaw;

	public bool rotate = false;

    // Use this for initialization
    void Start () 
	{
        neckLerp = new GameObject("lerp");
        neckLerp.transform.parent = neck.transform.parent;
        neckLerp.transform.localPosition = Vector3.zero;

        neckTarget = new GameObject("target");
        neckTarget.transform.parent = neck.transform.parent;
        neckTarget.transform.localPosition = Vector3.zero;

        ballTarget = GameObject.FindGameObjectWithTag("Ball");

        centerYaw = this.transform.eulerAngles.y;
    }

    void LateUpdate()
    {
        if (neck == null)
            return;

		if (ballTarget == null)
			return;

		if (rotate == false)
			return;

        if(ManagerGame.instance != null)
		    neckTarget.transform.LookAt(ManagerGame.instance.ball.transform.position);
        else
            neckTarget.transform.LookAt(ballTarget.transform.position);
        
        float target = centerYaw;

        float diff = neckTarget.transform.eulerAngles.y - centerYaw;

        diff *= Mathf.Deg2Rad;

        // Wraps the difference into -180..180 degrees: centerYaw 350 and a ball at yaw 10 give
        // diff -340, which becomes +20.
        float delta = Mathf.Atan2(Mathf.Sin(diff), Mathf.Cos(diff));

        delta *= Mathf.Rad2Deg;
        
        if (Mathf.Abs(delta) < limitYaw)
        {
            target = neckTarget.transform.eulerAngles.y;
        }
        else
        {
            target = centerYaw + Mathf.Sign(delta) * limitYaw;
        }
        
        neck.transform.rotation = Quaternion.Euler(new Vector3(0, target, 0));
    }
}
