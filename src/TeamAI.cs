using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// One team of two players: ManagerGame sets its state, VolleyAI updates it each frame. It places
/// the players for the serve, plays the serve, and in the rally plays the ball when it comes to its
/// side: bump to the partner, set to the attack point at the net, then spike (or super spike when
/// the team's power bar is full) into the other court; it may block the other team's spike.
/// Computer teams succeed by a chance that rises with the difficulty; gesture teams enable the
/// touch's prompt before each touch and the prompt's result decides it.
/// </summary>
[System.Serializable]
public class TeamAI
{
    public enum TeamState
    {
        INTRO = 0,
        SERVE_READY,
        SERVE_WAIT,
        SERVE_GO,
        GAME,
        POINT_WIN,
        POINT_LOSE,
        MATCH_WIN,
        MATCH_LOSE
    }

    public List<PlayerAI> players;
    public PlayerTeam teamId = PlayerTeam.TEAM_A;
    [System.NonSerialized]
    public TeamAI other;                // linked by VolleyAI
    public bool useGestures = false;
    public float teamSign = -1f;        // the side of x = 0 the team holds
    public TeamState stateCurrent = TeamState.INTRO;

    // computer touch success by difficulty (EASY, MEDIUM, HARD)
    public float[] successChance = new float[] { 0.85f, 0.9f, 0.95f };
    public float digAttackMalus = 0.1f;         // less chance to dig a spike
    public float digAttackSuperMalus = 0.3f;    // and a super spike
    public float blockChance = 0.3f;            // the computer goes up to block the other team's spike
    public float blockSuccessChance = 0.5f;

    // where the ball is played (heights) and where players stand (x towards the own baseline)
    public const float SET_HEIGHT = 2.6f;
    public const float ATTACK_HEIGHT = 3.0f;
    public const float SERVE_X = 9.0f;
    public const float RECEIVE_X = 5.5f;
    public const float BASE_X = 4.5f;
    public const float SET_X = 2.5f;
    public const float ATTACK_X = 1.2f;
    public const float BLOCK_X = 0.6f;

    // a prompt is shown only once the result of the team's last one has gone (ManagerGesture shows it
    // for 0.3 s), so each touch is a new turn for the prompts
    public const float PROMPT_GAP = 0.35f;

    // serve
    protected int serverIndex = 1;
    protected bool servedLastPoint = false;
    protected PlayerAI server = null;
    protected bool serving = false;         // the serve motion is playing
    protected float serveTimer = 0f;
    protected float serveDelay = 0f;
    protected int serveType = 0;            // 0 standing, 1 jump
    protected bool serveSuccess = false;

    // rally
    protected int flightSeen = -1;
    protected PlayerAI receiver = null;     // plays the ball at its play point
    protected PlayerAI.PlayerState touch = PlayerAI.PlayerState.UNDERARM;
    protected bool touchSuper = false;
    protected Ball.BallHitMode incomingMode = Ball.BallHitMode.SERVE;
    protected PlayerAI blocker = null;      // at the net for the other team's spike
    protected bool blockPending = false;

    // gesture teams: the prompts waiting to be shown, and for whom
    protected List<ManagerGesture.GestureActions> promptGestures = new List<ManagerGesture.GestureActions>();
    protected List<PlayerAI> promptPlayers = new List<PlayerAI>();
    protected float promptWait = 0f;

    public void SetState(TeamState _state)
    {
        ManagerGame game = ManagerGame.instance;
        stateCurrent = _state;

        switch (_state)
        {
            case TeamState.INTRO:
                ResetRally();
                foreach (PlayerAI p in players)
                {
                    p.SetPosition(p.transform.position);
                    p.SetState(PlayerAI.PlayerState.IDLE);
                }
                break;

            case TeamState.SERVE_READY:
                // the serve passes to the other member each time the team wins it back
                if (!servedLastPoint)
                {
                    serverIndex = 1 - serverIndex;
                }
                servedLastPoint = true;
                server = players[serverIndex];
                ResetRally();

                float serveZ = (serverIndex == 0) ? -1.5f : 1.5f;
                server.SetPosition(new Vector3(teamSign * SERVE_X, 0f, serveZ));
                server.other.SetPosition(new Vector3(teamSign * SET_X, 0f, -serveZ));
                foreach (PlayerAI p in players)
                {
                    FaceNet(p);
                    p.SetState(PlayerAI.PlayerState.IDLE);
                }

                game.SetBallToHand(server);
                game.BallServiceUpdate(0);
                break;

            case TeamState.SERVE_WAIT:
                servedLastPoint = false;
                ResetRally();
                foreach (PlayerAI p in players)
                {
                    p.SetPosition(new Vector3(teamSign * RECEIVE_X, 0f, p.teamMember == 0 ? -2f : 2f));
                    FaceNet(p);
                    p.SetState(PlayerAI.PlayerState.IDLE);
                }
                break;

            case TeamState.SERVE_GO:
                serveDelay = Random.Range(0.5f, 1.5f);
                if (useGestures)
                {
                    game.managerGesture.m_Serve.Enable(server);
                }
                break;

            case TeamState.GAME:
                break;

            case TeamState.POINT_WIN:
            case TeamState.MATCH_WIN:
            case TeamState.POINT_LOSE:
            case TeamState.MATCH_LOSE:
                bool won = (_state == TeamState.POINT_WIN || _state == TeamState.MATCH_WIN);
                ResetRally();
                foreach (PlayerAI p in players)
                {
                    p.positionTarget = p.positionCurrent;
                    p.SetState(won ? PlayerAI.PlayerState.WIN : PlayerAI.PlayerState.LOSE);
                }
                break;
        }
    }

    public void Update()
    {
        ManagerGame game = ManagerGame.instance;

        // the prompts are judged once per frame, by the first team that uses them
        if (useGestures && IsGestureUpdater())
        {
            game.managerGesture.UpdateGestures();
        }

        if (promptWait > 0f)
        {
            promptWait -= Time.deltaTime;
        }

        switch (stateCurrent)
        {
            case TeamState.SERVE_READY:
                game.BallServiceUpdate(0);
                break;

            case TeamState.SERVE_GO:
                UpdateServeGo();
                break;

            case TeamState.SERVE_WAIT:
                if (game.ball.IsInGame())
                {
                    SetState(TeamState.GAME);
                    UpdateRally();
                }
                break;

            case TeamState.GAME:
                UpdateServeMotion();
                UpdateRally();
                break;
        }

        EnablePrompt();
    }

    public void DrawDebug()
    {
        foreach (PlayerAI p in players)
        {
            Debug.DrawLine(p.positionCurrent, p.positionTarget, Color.white);
        }

        if (receiver != null)
        {
            Debug.DrawLine(receiver.positionCurrent, ManagerGame.instance.ball.GetWallPosition(), Color.red);
        }

        if (blocker != null)
        {
            Debug.DrawLine(blocker.positionCurrent, blocker.positionCurrent + Vector3.up * ATTACK_HEIGHT, Color.blue);
        }
    }

    #region Serve

    protected void UpdateServeGo()
    {
        ManagerGame game = ManagerGame.instance;

        game.BallServiceUpdate(0);

        if (useGestures)
        {
            // the serve is played when the prompt is answered
            ManagerGesture.GestureActions gesture = game.managerGesture.m_Serve;
            if (!gesture.Matched(server))
            {
                return;
            }
            serveSuccess = gesture.GetSuccess(server);
            serveType = (serveSuccess && ManagerGesture.perfectServe) ? 1 : 0;
            PromptDone();
        }
        else
        {
            serveDelay -= Time.deltaTime;
            if (serveDelay > 0f)
            {
                return;
            }
            serveSuccess = Random.value < GetSuccessChance();
            serveType = (Random.value < 0.5f) ? 0 : 1;
        }

        if (game.verbose)
        {
            Debug.Log(teamId + " serve " + server.name + " type " + serveType + (serveSuccess ? " ok" : " fail"));
        }

        // the serve motion starts: the team leaves SERVE_GO and the rally begins
        serving = true;
        serveTimer = 0f;
        server.SetState(PlayerAI.PlayerState.SERVE);
        game.BallPlayService(server, serveType);
        SetState(TeamState.GAME);
    }

    protected void UpdateServeMotion()
    {
        if (!serving)
        {
            return;
        }

        ManagerGame game = ManagerGame.instance;

        game.BallServiceUpdate(serveType);

        serveTimer += Time.deltaTime;
        float serveLength = (serveType == 0) ? ManagerGame.SERVE_TIME : ManagerGame.SERVE_SALTO_TIME;
        if (serveTimer < serveLength)
        {
            return;
        }

        // the hit
        serving = false;
        game.BallPlayedService(server, serveType);

        if (serveSuccess)
        {
            Vector3 target = new Vector3(-teamSign * Random.Range(2.5f, 7.5f), 0f, Random.Range(-3.5f, 3.5f));
            game.BallToTarget(server, target, Ball.BallHitMode.SERVE, true);
        }
        else if (Random.value < 0.5f)
        {
            game.BallToNet(server, NetPoint(server.positionCurrent.z), Ball.BallHitMode.SERVE, true);
        }
        else
        {
            game.BallToTarget(server, OutTarget(-teamSign), Ball.BallHitMode.SERVE, true);
        }

        server.SetState(PlayerAI.PlayerState.SERVE, 0.8f);
        flightSeen = game.ball.GetHitCount();
        GoToBase();
    }

    #endregion

    #region Rally

    protected void UpdateRally()
    {
        ManagerGame game = ManagerGame.instance;
        Ball ball = game.ball;

        if (serving || !ball.IsInGame())
        {
            return;
        }

        if (ball.GetHitCount() != flightSeen)
        {
            flightSeen = ball.GetHitCount();
            NewFlight(ball);
        }

        if (blockPending && ball.CanBePlayed() && ball.GetTimeToMidpoint() <= 0f)
        {
            ResolveBlock();
        }

        if (receiver != null && !blockPending && ball.CanBePlayed() && ball.GetHitTimeLeft() <= 0f)
        {
            ResolveTouch();
        }
    }

    /// <summary>
    /// A hit has started a new flight: the team picks who plays it, where the players go and which
    /// prompts to show.
    /// </summary>
    protected void NewFlight(Ball _ball)
    {
        ManagerGame game = ManagerGame.instance;
        PlayerAI hitter = _ball.GetLastHitter();
        Vector3 wall = _ball.GetWallPosition();
        bool hitterIsUs = (hitter != null && hitter.team == this);

        receiver = null;
        blockPending = false;
        incomingMode = _ball.GetHitMode();

        bool toUs = _ball.CanBePlayed() && Mathf.Sign(wall.x) == teamSign;

        if (!toUs)
        {
            if (!hitterIsUs && _ball.CanBePlayed() && incomingMode == Ball.BallHitMode.OVERHAND)
            {
                // the other team sets for its spike: go up to block or stay back
                PlanBlock(wall);
            }
            else
            {
                ClearBlocker();
                GoToBase();
            }
            return;
        }

        // a ball going out is left to land
        if (!ManagerGame.BallInsideField(_ball.GetTargetPosition()))
        {
            ClearBlocker();
            GoToBase();
            if (game.verbose)
            {
                Debug.Log(teamId + " leaves the ball going out");
            }
            return;
        }

        PlayerAI partner;

        if (!hitterIsUs)
        {
            // first touch of the side
            touch = PlayerAI.PlayerState.UNDERARM;

            bool attack = (incomingMode == Ball.BallHitMode.ATTACK || incomingMode == Ball.BallHitMode.ATTACK_SUPER);
            if (attack && blocker != null)
            {
                blockPending = true;
                receiver = blocker.other;
                // the block prompt shows once the spike flies, so its window is the time to the net
                RequestPrompt(game.managerGesture.m_Block, blocker);
            }
            else
            {
                ClearBlocker();
                receiver = GetNearest(wall);
            }
            partner = receiver.other;

            if (!blockPending)
            {
                partner.positionTarget = SetSpot(0f);
            }
        }
        else
        {
            // the touches of the side go from one player to the other
            receiver = hitter.other;
            partner = hitter;

            if (game.ballTouches <= 1)
            {
                touch = PlayerAI.PlayerState.OVERHAND;
                partner.positionTarget = new Vector3(teamSign * (ATTACK_X + 2f), 0f, partner.positionCurrent.z);
            }
            else
            {
                touch = PlayerAI.PlayerState.ATTACK;
                partner.positionTarget = BasePosition(partner);
            }
        }

        touchSuper = (touch == PlayerAI.PlayerState.ATTACK && GetPowerBar().IsFilled());

        receiver.positionTarget = new Vector3(wall.x, 0f, wall.z);
        receiver.SetState(touch);

        RequestPrompt(GetGesture(touch, touchSuper), receiver);
    }

    protected void PlanBlock(Vector3 _vAttackPoint)
    {
        ManagerGame game = ManagerGame.instance;

        ClearBlocker();

        if (game.doBlocks || Random.value < blockChance)
        {
            Vector3 netPoint = new Vector3(0f, 0f, _vAttackPoint.z);
            blocker = GetNearest(netPoint);
            blocker.positionTarget = new Vector3(teamSign * BLOCK_X, 0f, _vAttackPoint.z);
            blocker.SetState(PlayerAI.PlayerState.BLOCK);
            blocker.other.positionTarget = new Vector3(teamSign * BASE_X, 0f, -_vAttackPoint.z * 0.5f);
        }
        else
        {
            GoToBase();
        }
    }

    protected void ResolveBlock()
    {
        ManagerGame game = ManagerGame.instance;
        ManagerGesture managerGesture = game.managerGesture;
        PlayerAI player = blocker;

        blockPending = false;
        blocker = null;

        bool success;
        if (useGestures)
        {
            success = PromptMatched(managerGesture.m_Block, player) && managerGesture.m_Block.GetSuccess(player);
        }
        else
        {
            success = Random.value < blockSuccessChance;
        }

        player.SetState(PlayerAI.PlayerState.BLOCK, 0.8f);

        if (game.verbose)
        {
            Debug.Log(teamId + " block " + player.name + (success ? " ok" : " fail"));
        }

        if (success)
        {
            // the ball goes back down into the attackers' court
            if (useGestures)
            {
                PromptDone();
            }
            receiver = null;
            Vector3 target = new Vector3(-teamSign * Random.Range(1f, 4f), 0f, Random.Range(-3.5f, 3.5f));
            game.BallToTarget(player, target, Ball.BallHitMode.BLOCK, true);
        }
        else
        {
            // the spike goes through: the receiver digs it to the blocker
            player.positionTarget = SetSpot(0f);
        }
    }

    /// <summary>
    /// The ball is at its play point: the receiver plays the touch if it succeeds; a failed touch
    /// goes into the net or out, and a prompt left unanswered lets the ball drop.
    /// </summary>
    protected void ResolveTouch()
    {
        ManagerGame game = ManagerGame.instance;
        PlayerAI player = receiver;
        receiver = null;

        bool matched = true;
        bool success;

        if (useGestures)
        {
            ManagerGesture.GestureActions gesture = GetGesture(touch, touchSuper);
            matched = PromptMatched(gesture, player);
            success = matched && gesture.GetSuccess(player);
            PromptDone();
        }
        else
        {
            float chance = GetSuccessChance();
            if (touch == PlayerAI.PlayerState.UNDERARM)
            {
                if (incomingMode == Ball.BallHitMode.ATTACK)
                {
                    chance -= digAttackMalus;
                }
                if (incomingMode == Ball.BallHitMode.ATTACK_SUPER)
                {
                    chance -= digAttackSuperMalus;
                }
            }
            success = Random.value < chance;
        }

        if (game.verbose)
        {
            Debug.Log(teamId + " " + touch + (touchSuper ? " super" : "") + " " + player.name + (success ? " ok" : (matched ? " fail" : " no input")));
        }

        if (!matched)
        {
            player.SetState(PlayerAI.PlayerState.IDLE);
            return;
        }

        player.SetState(touch, 0.8f);

        switch (touch)
        {
            case PlayerAI.PlayerState.UNDERARM:
                if (success)
                {
                    Vector3 spot = SetSpot(Random.Range(-1f, 1f));
                    player.other.positionTarget = spot;
                    game.BallToTargets(player, spot, spot + Vector3.up * SET_HEIGHT, Ball.BallHitMode.UNDERARM, true);
                }
                else if (Random.value < 0.5f)
                {
                    player.SetState(PlayerAI.PlayerState.IDLE);     // misses it
                }
                else
                {
                    game.BallToTarget(player, OutTarget(teamSign), Ball.BallHitMode.UNDERARM, true);
                }
                break;

            case PlayerAI.PlayerState.OVERHAND:
                if (success)
                {
                    Vector3 spot = new Vector3(teamSign * ATTACK_X, 0f, Random.Range(-2f, 2f));
                    player.other.positionTarget = spot;
                    game.BallToTargets(player, spot, spot + Vector3.up * ATTACK_HEIGHT, Ball.BallHitMode.OVERHAND, false);
                }
                else if (Random.value < 0.5f)
                {
                    player.SetState(PlayerAI.PlayerState.IDLE);     // misses it
                }
                else
                {
                    game.BallToNet(player, NetPoint(player.positionCurrent.z), Ball.BallHitMode.OVERHAND, false);
                }
                break;

            case PlayerAI.PlayerState.ATTACK:
                Ball.BallHitMode mode = Ball.BallHitMode.ATTACK;
                if (touchSuper)
                {
                    mode = Ball.BallHitMode.ATTACK_SUPER;
                    GetPowerBar().ResetEnergy();
                }

                if (success)
                {
                    Vector3 target = new Vector3(-teamSign * Random.Range(3f, 7.5f), 0f, Random.Range(-3.5f, 3.5f));
                    game.BallToTarget(player, target, mode, false);
                }
                else if (Random.value < 0.5f)
                {
                    game.BallToNet(player, NetPoint(player.positionCurrent.z), mode, false);
                }
                else
                {
                    game.BallToTarget(player, OutTarget(-teamSign), mode, false);
                }
                break;
        }
    }

    #endregion

    #region Helpers

    // the prompt for the player's next touch, shown when the last one's result has gone
    protected void RequestPrompt(ManagerGesture.GestureActions _gesture, PlayerAI _player)
    {
        if (!useGestures)
        {
            return;
        }
        promptGestures.Add(_gesture);
        promptPlayers.Add(_player);
        EnablePrompt();
    }

    protected void EnablePrompt()
    {
        if (promptWait > 0f)
        {
            return;
        }
        for (int i = 0; i < promptGestures.Count; i++)
        {
            promptGestures[i].Enable(promptPlayers[i]);
        }
        ClearPrompts();
    }

    protected void ClearPrompts()
    {
        promptGestures.Clear();
        promptPlayers.Clear();
    }

    // a prompt not shown yet has no answer
    protected bool PromptMatched(ManagerGesture.GestureActions _gesture, PlayerAI _player)
    {
        for (int i = 0; i < promptGestures.Count; i++)
        {
            if (promptGestures[i] == _gesture && promptPlayers[i] == _player)
            {
                return false;
            }
        }
        return _gesture.Matched(_player);
    }

    // the touch is played: the team's prompts go and the next waits for the result to be shown
    protected void PromptDone()
    {
        ManagerGame.instance.managerGesture.DeactivateAll(teamId);
        ClearPrompts();
        promptWait = PROMPT_GAP;
    }

    protected void ResetRally()
    {
        ClearPrompts();
        serving = false;
        receiver = null;
        blocker = null;
        blockPending = false;
        flightSeen = ManagerGame.instance.ball.GetHitCount();
    }

    // the first team in VolleyAI that uses gestures updates them
    protected bool IsGestureUpdater()
    {
        foreach (TeamAI t in ManagerGame.instance.managerAI.teams)
        {
            if (t.useGestures)
            {
                return t == this;
            }
        }
        return false;
    }

    protected float GetSuccessChance()
    {
        int level = Mathf.Clamp((int)ManagerGame.instance.levelDifficulty, 0, successChance.Length - 1);
        return successChance[level];
    }

    protected PowerBar GetPowerBar()
    {
        ManagerGUI gui = ManagerGame.instance.managerGUI;
        return (teamId == PlayerTeam.TEAM_A) ? gui.powerBarA : gui.powerBarB;
    }

    protected ManagerGesture.GestureActions GetGesture(PlayerAI.PlayerState _touch, bool _super)
    {
        ManagerGesture managerGesture = ManagerGame.instance.managerGesture;
        switch (_touch)
        {
            case PlayerAI.PlayerState.OVERHAND:
                return managerGesture.m_Overhand;
            case PlayerAI.PlayerState.ATTACK:
                return _super ? managerGesture.m_AttackSuper : managerGesture.m_Attack;
            case PlayerAI.PlayerState.BLOCK:
                return managerGesture.m_Block;
        }
        return managerGesture.m_Underarm;
    }

    protected PlayerAI GetNearest(Vector3 _vPosition)
    {
        PlayerAI best = players[0];
        float bestDistance = float.MaxValue;
        foreach (PlayerAI p in players)
        {
            Vector3 d = p.positionCurrent - _vPosition;
            d.y = 0f;
            if (d.magnitude < bestDistance)
            {
                bestDistance = d.magnitude;
                best = p;
            }
        }
        return best;
    }

    protected void ClearBlocker()
    {
        if (blocker != null && blocker.playerStateCurrent == PlayerAI.PlayerState.BLOCK)
        {
            blocker.SetState(PlayerAI.PlayerState.IDLE);
        }
        blocker = null;
        blockPending = false;
    }

    protected Vector3 BasePosition(PlayerAI _player)
    {
        return new Vector3(teamSign * BASE_X, 0f, _player.teamMember == 0 ? -2f : 2f);
    }

    protected void GoToBase()
    {
        foreach (PlayerAI p in players)
        {
            p.positionTarget = BasePosition(p);
        }
    }

    protected void FaceNet(PlayerAI _player)
    {
        _player.SetFacing(new Vector3(-teamSign, 0f, 0f));
    }

    // where the bump goes: the setter's spot near the net
    protected Vector3 SetSpot(float _z)
    {
        return new Vector3(teamSign * SET_X, 0f, _z);
    }

    // a point in the net
    protected Vector3 NetPoint(float _z)
    {
        return new Vector3(0f, Random.Range(0.8f, 2.2f), Mathf.Clamp(_z, -3.5f, 3.5f));
    }

    // a landing point out of the court on the given side, sometimes beyond the sand
    protected Vector3 OutTarget(float _side)
    {
        if (Random.value < 0.5f)
        {
            // long
            return new Vector3(_side * Random.Range(8.5f, 13f), 0f, Random.Range(-5f, 5f));
        }
        // wide
        float z = Random.Range(4.5f, 9f);
        if (Random.value < 0.5f)
        {
            z = -z;
        }
        return new Vector3(_side * Random.Range(1f, 8f), 0f, z);
    }

    #endregion
}
