using UnityEngine;

/// <summary>
/// One beach player. Its team (TeamAI) sets positionTarget and the state; the player walks
/// positionCurrent towards the target at a limited speed, shows it at the transform and plays the
/// state's animation on the character mesh that ManagerGame built under child 0.
/// </summary>
public class PlayerAI : MonoBehaviour
{
    public enum PlayerType
    {
        AI = 0,         // a computer player
        AI_GESTURE      // played through the gesture prompts
    }

    public enum PlayerState
    {
        IDLE = 0,
        MOVE,
        SERVE,
        UNDERARM,
        OVERHAND,
        ATTACK,
        BLOCK,
        WIN,
        LOSE
    }

    public const string HAND_LEFT_BONE = "Volley_L_Hand";

    public PlayerTeam teamId = PlayerTeam.TEAM_A;
    public int teamMember = 0;
    [System.NonSerialized]
    public TeamAI team;             // linked by VolleyAI
    [System.NonSerialized]
    public PlayerAI other;          // the team mate
    public PlayerType type = PlayerType.AI;

    public PlayerState playerStateCurrent = PlayerState.IDLE;

    public Vector3 positionCurrent;
    public Vector3 positionTarget;
    public float speed = 8.0f;              // units per second

    protected Animation characterAnimation = null;
    protected Transform handLeft = null;

    protected bool positionSet = false;     // positions taken from the transform
    protected float actionTimeLeft = -1f;   // time until an action state goes back to IDLE, -1 holds it
    protected string animationCurrent = "";

    protected void Update()
    {
        // During playback the replay moves the player.
        if (EZReplayManager.getCurrentMode() == 1)
        {
            return;
        }

        if (!positionSet)
        {
            SetPosition(transform.position);
        }

        Vector3 delta = positionTarget - positionCurrent;
        delta.y = 0f;
        float step = speed * Time.deltaTime;
        bool moving = delta.magnitude > 0.01f;

        if (delta.magnitude <= step)
        {
            positionCurrent = new Vector3(positionTarget.x, positionCurrent.y, positionTarget.z);
        }
        else
        {
            positionCurrent += delta.normalized * step;
        }
        transform.position = positionCurrent;

        if (actionTimeLeft > 0f)
        {
            actionTimeLeft -= Time.deltaTime;
            if (actionTimeLeft <= 0f)
            {
                actionTimeLeft = -1f;
                playerStateCurrent = PlayerState.IDLE;
            }
        }

        if (playerStateCurrent == PlayerState.IDLE || playerStateCurrent == PlayerState.MOVE)
        {
            playerStateCurrent = moving ? PlayerState.MOVE : PlayerState.IDLE;
            PlayAnimation(GetAnimationName(playerStateCurrent));
        }
    }

    public void SetMeshType(string _type)
    {
    }

    /// <summary>
    /// Takes the character mesh built for this player: its Animation plays the states, and its left
    /// hand holds the ball before the serve.
    /// </summary>
    public void PlayerCreated(Transform _character)
    {
        characterAnimation = _character.GetComponent<Animation>();

        handLeft = FindChildRecursive(_character, HAND_LEFT_BONE);
        if (handLeft == null)
        {
            handLeft = _character;
        }

        animationCurrent = "";
        PlayAnimation(GetAnimationName(playerStateCurrent));
    }

    public static Transform FindChildRecursive(Transform _parent, string _name)
    {
        if (_parent == null)
        {
            return null;
        }

        foreach (Transform child in _parent)
        {
            if (child.name == _name)
            {
                return child;
            }

            Transform found = FindChildRecursive(child, _name);
            if (found != null)
            {
                return found;
            }
        }
        return null;
    }

    public Transform GetHandleft()
    {
        if (handLeft == null)
        {
            return transform;
        }
        return handLeft;
    }

    public void Show(bool _bShow)
    {
        foreach (Renderer r in GetComponentsInChildren<Renderer>())
        {
            r.enabled = _bShow;
        }
    }

    /// <summary>
    /// Mirrors the player onto the other side of the net.
    /// </summary>
    public void ChangeCourt()
    {
        positionCurrent.x = -positionCurrent.x;
        positionTarget.x = -positionTarget.x;
        transform.position = positionCurrent;
        transform.rotation = Quaternion.Euler(0f, 180f, 0f) * transform.rotation;
    }

    /// <summary>
    /// Puts the player at a position at once, with nowhere to walk to.
    /// </summary>
    public void SetPosition(Vector3 _vPosition)
    {
        positionCurrent = _vPosition;
        positionTarget = _vPosition;
        transform.position = _vPosition;
        positionSet = true;
    }

    // turns the player towards a direction on the ground
    public void SetFacing(Vector3 _vDirection)
    {
        _vDirection.y = 0f;
        if (_vDirection.sqrMagnitude > 0f)
        {
            transform.rotation = Quaternion.LookRotation(_vDirection);
        }
    }

    /// <summary>
    /// Sets the state and plays its animation. An action state is held until the next SetState,
    /// or for _holdTime seconds when it is positive, and then goes back to IDLE.
    /// </summary>
    public void SetState(PlayerState _state, float _holdTime = -1f)
    {
        playerStateCurrent = _state;
        actionTimeLeft = _holdTime;
        PlayAnimation(GetAnimationName(_state));
    }

    public void PlayAnimation(string _name)
    {
        if (characterAnimation == null || _name == animationCurrent)
        {
            return;
        }
        animationCurrent = _name;
        characterAnimation.CrossFade(_name);
    }

    public static string GetAnimationName(PlayerState _state)
    {
        switch (_state)
        {
            case PlayerState.MOVE:      return "Run";
            case PlayerState.SERVE:     return "Servizio";
            case PlayerState.UNDERARM:  return "Bagher";
            case PlayerState.OVERHAND:  return "Palleggio";
            case PlayerState.ATTACK:    return "Schiacciata";
            case PlayerState.BLOCK:     return "Muro";
            case PlayerState.WIN:       return "Win";
            case PlayerState.LOSE:      return "Lose";
        }
        return "Idle";
    }
}
