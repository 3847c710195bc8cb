using UnityEngine;

/// <summary>
/// The match intro (object tagged "IntroCamera"): while the camera tracker orbits the court, the
/// camera comes down from introHeight above its place to its place over introTime seconds.
/// </summary>
public class ManagerCameraIntro : MonoBehaviour
{
    public float introTime = ManagerGame.INTRO_TIME;
    public float introHeight = 6f;

    protected Camera introCamera = null;
    protected Vector3 endPosition;
    protected float elapsed = 0f;
    protected bool running = false;
    protected bool finished = false;

    public void StartIntro(Camera _camera)
    {
        introCamera = _camera;
        endPosition = _camera.transform.localPosition;
        elapsed = 0f;
        running = true;
        finished = false;
        MoveCamera();
    }

    /// <summary>
    /// True once the intro has run its time (or was skipped).
    /// </summary>
    public bool Finished()
    {
        return finished;
    }

    /// <summary>
    /// Ends the intro at once; for the skip button.
    /// </summary>
    public void Skip()
    {
        if (running)
        {
            elapsed = introTime;
            MoveCamera();
            End();
        }
    }

    void Update()
    {
        if (!running)
        {
            return;
        }

        elapsed += Time.deltaTime;
        MoveCamera();
        if (elapsed >= introTime)
        {
            End();
        }
    }

    void MoveCamera()
    {
        float t = Mathf.Clamp01(elapsed / introTime);
        float eased = t * t * (3f - 2f * t);
        float height = Mathf.Lerp(introHeight, 0f, eased);
        introCamera.transform.localPosition = endPosition + Vector3.up * height;
    }

    void End()
    {
        running = false;
        finished = true;
    }
}
