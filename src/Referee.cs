using UnityEngine;

/// <summary>
/// The referee on the umpire stand (tagged "Referee"): signals how each rally ended. Each state
/// plays the Animation clip of the same name, e.g. "POINT_TEAM_A", when the object has an
/// Animation.
/// </summary>
public class Referee : MonoBehaviour
{
    public enum RefereeState
    {
        NET = 0,
        POINT_TEAM_A,
        POINT_TEAM_B,
        OUT_POINT_TEAM_A,
        OUT_POINT_TEAM_B
    }

    public void ChangeState(RefereeState _state)
    {
        Animation animation = GetComponent<Animation>();
        if (animation != null)
        {
            animation.CrossFade(_state.ToString());
        }
    }
}
