using UnityEngine;

/// <summary>
/// Keeps the shadow on the ground under the tracked object. Nothing moves until track is set.
/// </summary>
public class BlobShadow : MonoBehaviour
{
    public GameObject track;

    // Just above the ground, so the shadow is not hidden inside the sand.
    const float height = 0.02f;

    void LateUpdate()
    {
        if (track == null)
            return;

        Vector3 trackPosition = track.transform.position;
        transform.position = new Vector3(trackPosition.x, height, trackPosition.z);
    }
}
