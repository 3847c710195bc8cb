/*
 * Points a camera at the ball. Each frame it finds the Ball-tagged object if needed and eases its
 * local position toward targetPosition once servePositionLock is cleared. While tracking is set,
 * it slerps rotation toward the ball and sets field of view by distance. With orbiting set, it
 * instead spins the parent about its up axis and faces the world origin. Setup runs from Start
 * offline or from GameplayCreated online, and ForceLook applies rotation and field of view
 * instantly.
 */
using UnityEngine;

public class CameraTracker : MonoBehaviour
{
    public Vector3 targetPosition;
    public float smoothness;
    public float fovMin;
    public float fovMax;
    public GameObject trackingObject = null;
    public float orbitingDelta;

    protected Quaternion rotationTarget = new Quaternion();
    protected Ball ballObject;

    protected float targetFov;
    public bool orbiting;
    public bool tracking;

    public bool servePositionLock;

    void Start()
    {
        // Online games skip setup here, and GameplayCreated runs it later.
        if (!ManagerVolleyGame.instance().IsOnlineGame())
            InternalStart();
        
    }

    void InternalStart()
    {
        // In network mode no lookup happens, so trackingObject must already be assigned before
        // GetComponent below.
        if (ManagerVolleyGame.instance().playMode !=  ManagerGesture.GestureMode.MODE_NETWORK)
            if (trackingObject == null)
                trackingObject = GameObject.FindGameObjectWithTag("Ball");

        targetPosition = transform.localPosition;

        ballObject = trackingObject.GetComponent<Ball>();

        orbiting = false;
        tracking = false;
        servePositionLock = true;
    }

    public void GameplayCreated()
    {
        Debug.Log("Tracker created");
        InternalStart();
    }

    /// <summary>
    /// Quintic smoothstep 6t^5 - 15t^4 + 10t^3, mapped from b at t = 0 to b + c at t = 1 and flat
    /// at both ends; t = 0.5 gives b + c/2.
    /// </summary>
    float Tween(float t, float b, float c)
    {
        float ts = t * t;
        float tc = ts * t;
        return b + c * (6 * tc * ts + -15 * ts * ts + 10 * tc);
    }

    public void SetTargetPosition(Vector3 _v)
    {
        targetPosition = _v;
    }

    public void ForceLook()
    {
        if (trackingObject == null)
            trackingObject = GameObject.FindGameObjectWithTag("Ball");

        if (trackingObject == null)
            return;

        Vector3 dir = trackingObject.transform.position - transform.position;
        float dist = dir.magnitude;
        dir.Normalize();
        rotationTarget.SetLookRotation(dir, Vector3.up);

        // Under 10 units gives fovMax, 20 or more gives fovMin, and the tween blends between them;
        // at 15, t = 0.5, so fovMax 60 and fovMin 40 yield 50.
        if (dist < 10)
            targetFov = fovMax;
        else if (dist < 20)
            targetFov = Tween((dist - 10.0f) / 10.0f, fovMax, fovMin - fovMax);
        else
            targetFov = fovMin;

        gameObject.GetComponent<Camera>().fieldOfView = targetFov;

        transform.rotation = rotationTarget;
    }

    void _UpdateCamera()
    {
        // Share of the remaining gap closed this frame: deltaTime 0.02 with smoothness 5 gives
        // 0.1, a tenth of the way per frame.
        float t = Time.deltaTime * smoothness;
        t = Mathf.Clamp01(t);

        Vector3 dir = trackingObject.transform.position - transform.position;
        float dist = dir.magnitude;
        dir.Normalize();
        rotationTarget.SetLookRotation(dir, Vector3.up);

        Quaternion rotation = transform.rotation;
        // Smoothness 0 would make t zero and freeze the camera, so it snaps to the target instead.
        if (smoothness == 0)
        {
            rotation = rotationTarget;
        }
        else
        {
            rotation = Quaternion.Slerp(rotation, rotationTarget, t);
        }

        if (dist < 10)
            targetFov = fovMax;
        else if (dist < 20)
            targetFov = Tween((dist - 10.0f) / 10.0f, fovMax, fovMin - fovMax);
        else
            targetFov = fovMin;

        if (smoothness == 0)
        {
            gameObject.GetComponent<Camera>().fieldOfView = targetFov;
        }
        else
        {
            gameObject.GetComponent<Camera>().fieldOfView = Mathf.Lerp(gameObject.GetComponent<Camera>().fieldOfView, targetFov, t);
        }

        transform.rotation = rotation;
    }

    public void UpdateCamera()
    {
        _UpdateCamera();
    }

    void Update()
    {
        if (trackingObject == null)
            trackingObject = GameObject.FindGameObjectWithTag("Ball");

        if (trackingObject == null)
            return;

        if (orbiting == false)
        {
            if (servePositionLock == false)
            {
                // Lerping by a fixed fraction of the remaining distance each frame slows the
                // camera as it nears targetPosition, rather than moving it at constant speed.
                gameObject.transform.localPosition = Vector3.Lerp(gameObject.transform.localPosition, targetPosition, Time.deltaTime * 0.8f);
            }

            //Do not track if the game is not started yet
            if (EZReplayManager.getCurrentMode() == EZReplayManager.Mode.PLAY)
                if (ballObject != null)
            if (!ballObject.IsInGame())
                return;

            // Tracking must also be set for rotation and field of view to follow the ball.
            if (tracking == true)
                _UpdateCamera();
        }
        else
        {
            // orbitingDelta is in degrees per second.
            gameObject.transform.parent.Rotate(Vector3.up * Time.deltaTime * orbitingDelta, Space.Self);

            float t = Time.deltaTime * smoothness;
            t = Mathf.Clamp01(t);

            // Field of view is left unchanged while orbiting.
            Vector3 dir = Vector3.zero - transform.position;
            dir.Normalize();
            rotationTarget.SetLookRotation(dir, Vector3.up);

            Quaternion rotation = transform.rotation;
            if (smoothness == 0)
            {
                rotation = rotationTarget;
            }
            else
            {
                rotation = Quaternion.Slerp(rotation, rotationTarget, t);
            }

            transform.rotation = rotation;
        }
    }
}
