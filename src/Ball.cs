using UnityEngine;

/// <summary>
/// The match ball (tag "Ball"). Each hit starts a flight: one or two parabolic legs from where the
/// ball is to a target, moved in Update with Time.deltaTime. The flight has a play point (the "wall"
/// position) where the receiving player plays it; if nobody plays it, the flight ends on the sand,
/// beyond the sand or in the net, and ManagerGame.NotifyBallCollision is told with the last hitter.
/// </summary>
public class Ball : MonoBehaviour
{
    public enum BallHitMode
    {
        SERVE = 0,
        UNDERARM,
        OVERHAND,
        ATTACK,
        ATTACK_SUPER,
        BLOCK
    }

    // The playing area: the sand reaches beyond the 16 x 8 court; a flight ending past it is "Outside".
    public const float SAND_HALF_X = 12f;
    public const float SAND_HALF_Z = 8f;

    // Height at which a ball coming down is played by the receiver (HitTarget flights).
    public const float PLAY_HEIGHT = 1.0f;

    // Set by ManagerGame every frame; scales every flight's speed.
    public float ballSpeed = 1.0f;

    // Speed along the flight (units per second at ballSpeed 1) and arc height, by BallHitMode.
    public float[] hitSpeed = new float[] { 10f, 5f, 4.5f, 14f, 20f, 6f };
    public float[] hitArc = new float[] { 2.5f, 3.5f, 2.0f, 0.2f, 0.0f, 0.5f };
    // shortest flight (seconds at ballSpeed 1): bumps and sets are high and slow even when short
    public float[] hitMinTime = new float[] { 0f, 1.0f, 0.9f, 0f, 0f, 0.4f };

    protected bool inGame = false;
    protected bool flying = false;
    protected bool ignoreBall = false;
    protected bool playable = false;

    protected PlayerAI lastHitter = null;
    protected BallHitMode hitMode = BallHitMode.SERVE;
    protected int hitCount = 0;

    // current leg
    protected Vector3 legStart;
    protected Vector3 legEnd;
    protected float legArc;
    protected float legDuration;
    protected float legTime;
    protected bool legIsNet;

    // second leg of HitTargets: from the high point down to the low point
    protected bool hasNextLeg;
    protected Vector3 nextLegEnd;
    protected float nextLegArc;
    protected float nextLegDuration;

    // the whole flight
    protected Vector3 targetPosition;   // where the flight ends
    protected Vector3 wallPosition;     // where it is to be played
    protected float wallTime;           // time from the hit to the play point
    protected float midTime;            // time from the hit to the net crossing, -1 if it does not cross
    protected float flightTime;         // time since the hit
    protected float hitTime;            // length of the whole flight

    protected void Start()
    {
        EZReplayManager.mark4Recording(gameObject);
    }

    protected void Update()
    {
        // During playback the replay moves the ball.
        if (EZReplayManager.getCurrentMode() == 1)
        {
            return;
        }

        if (!flying)
        {
            return;
        }

        flightTime += Time.deltaTime;
        legTime += Time.deltaTime;

        if (legTime < legDuration)
        {
            transform.position = Evaluate(legStart, legEnd, legArc, legTime / legDuration);
            return;
        }

        if (hasNextLeg)
        {
            // nobody played it at the high point: it falls on to the low point
            float left = legTime - legDuration;
            hasNextLeg = false;
            legStart = legEnd;
            legEnd = nextLegEnd;
            legArc = nextLegArc;
            legDuration = nextLegDuration;
            legTime = Mathf.Min(left, legDuration);
            transform.position = Evaluate(legStart, legEnd, legArc, legTime / legDuration);
            if (legTime < legDuration)
            {
                return;
            }
        }

        // the flight is over
        transform.position = legEnd;
        flying = false;
        inGame = false;
        playable = false;

        string tag = "Floor";
        if (legIsNet)
        {
            tag = "Net";
        }
        else if (Mathf.Abs(legEnd.x) >= SAND_HALF_X || Mathf.Abs(legEnd.z) >= SAND_HALF_Z)
        {
            tag = "Outside";
        }

        ManagerGame.instance.NotifyBallCollision(lastHitter, transform.position, tag);
    }

    /// <summary>
    /// A point of a leg: straight from start to end plus a parabolic rise of 4 * arc * s * (1 - s).
    /// </summary>
    protected static Vector3 Evaluate(Vector3 _start, Vector3 _end, float _arc, float _s)
    {
        return Vector3.Lerp(_start, _end, _s) + Vector3.up * (4f * _arc * _s * (1f - _s));
    }

    protected float LegDuration(Vector3 _start, Vector3 _end, BallHitMode _mode)
    {
        float speed = hitSpeed[(int)_mode] * ballSpeed;
        float duration = Vector3.Distance(_start, _end) / speed;
        return Mathf.Max(Mathf.Max(duration, hitMinTime[(int)_mode] / ballSpeed), 0.05f);
    }

    protected void StartFlight(PlayerAI _player, BallHitMode _mode, Vector3 _target)
    {
        lastHitter = _player;
        hitMode = _mode;
        hitCount++;

        inGame = true;
        flying = true;
        hasNextLeg = false;
        legIsNet = false;

        legStart = transform.position;
        legEnd = _target;
        legArc = hitArc[(int)_mode];
        legDuration = LegDuration(legStart, legEnd, _mode);
        legTime = 0f;

        targetPosition = _target;
        flightTime = 0f;
        hitTime = legDuration;
        midTime = -1f;

        // net crossing of the first leg
        if (legStart.x != 0f && Mathf.Sign(legStart.x) != Mathf.Sign(legEnd.x))
        {
            midTime = legStart.x / (legStart.x - legEnd.x) * legDuration;
        }
    }

    /// <summary>
    /// Aims the ball at a point on the sand. It is played on the way down at PLAY_HEIGHT, above the
    /// point where it would land.
    /// </summary>
    public void HitTarget(PlayerAI _player, Vector3 _vTarget, BallHitMode _hitMode)
    {
        StartFlight(_player, _hitMode, _vTarget);

        // the last point of the flight at or above the play height
        float s = 1f;
        const int steps = 100;
        for (int i = steps; i >= 0; i--)
        {
            s = (float)i / steps;
            if (Evaluate(legStart, legEnd, legArc, s).y >= PLAY_HEIGHT)
            {
                break;
            }
        }
        if (s <= 0f)
        {
            s = 0.9f;
        }

        wallPosition = Evaluate(legStart, legEnd, legArc, s);
        wallTime = s * legDuration;
        playable = true;
    }

    /// <summary>
    /// The ball passes the high point, where the receiver plays it; if nobody does, it falls on to
    /// the low point.
    /// </summary>
    public void HitTargets(PlayerAI _player, Vector3 _vLowTarget, Vector3 _vHighTarget, BallHitMode _hitMode)
    {
        StartFlight(_player, _hitMode, _vHighTarget);

        hasNextLeg = true;
        nextLegEnd = _vLowTarget;
        nextLegArc = 0f;
        // a free fall from the high point
        nextLegDuration = Mathf.Max(Mathf.Sqrt(2f * Mathf.Max(_vHighTarget.y - _vLowTarget.y, 0f) / 9.81f) / ballSpeed, 0.05f);

        targetPosition = _vLowTarget;
        hitTime = legDuration + nextLegDuration;

        wallPosition = _vHighTarget;
        wallTime = legDuration;
        playable = true;
    }

    /// <summary>
    /// The ball ends in the net at the given point; nobody can play it.
    /// </summary>
    public void HitNet(PlayerAI _player, Vector3 _vTarget, BallHitMode _hitMode)
    {
        StartFlight(_player, _hitMode, _vTarget);

        legIsNet = true;
        midTime = legDuration;

        wallPosition = _vTarget;
        wallTime = legDuration;
        playable = false;
    }

    /// <summary>
    /// Serve mode: the ball is out of play and waits in the server's hand (the serving team moves
    /// it there with ManagerGame.BallServiceUpdate).
    /// </summary>
    public virtual void SetServe()
    {
        inGame = false;
        flying = false;
        playable = false;
        ignoreBall = false;
        hasNextLeg = false;
        flightTime = 0f;
        hitTime = 0f;
        wallTime = 0f;
        midTime = -1f;
    }

    /// <summary>
    /// Puts the ball at the serve's hit point; _bInGame starts the play.
    /// </summary>
    public void SetServePosition(Vector3 _vPosition, bool _bInGame)
    {
        flying = false;
        transform.position = _vPosition;
        inGame = _bInGame;
    }

    public bool IsInGame()
    {
        return inGame;
    }

    /// <summary>
    /// True while the current flight can still be played by a player at its play point.
    /// </summary>
    public bool CanBePlayed()
    {
        return flying && playable && !ignoreBall;
    }

    // time until the ball reaches the point where it is to be played
    public float GetHitTimeLeft()
    {
        if (!flying)
        {
            return 0f;
        }
        return Mathf.Max(0f, wallTime - flightTime);
    }

    // time until the ball crosses the net, 0 if it does not cross it (any more)
    public float GetTimeToMidpoint()
    {
        if (!flying || midTime < 0f)
        {
            return 0f;
        }
        return Mathf.Max(0f, midTime - flightTime);
    }

    // length of the current flight
    public float GetHitTime()
    {
        return hitTime;
    }

    // the point where the ball is to be played
    public Vector3 GetWallPosition()
    {
        return wallPosition;
    }

    // the point where the current flight ends
    public Vector3 GetTargetPosition()
    {
        return targetPosition;
    }

    public PlayerAI GetLastHitter()
    {
        return lastHitter;
    }

    public BallHitMode GetHitMode()
    {
        return hitMode;
    }

    // counts the hits, so a new flight can be told from the one before
    public int GetHitCount()
    {
        return hitCount;
    }

    // nobody plays the ball any more: it ends where it is going (debug)
    public void SetIgnoreBall()
    {
        ignoreBall = true;
    }
}
