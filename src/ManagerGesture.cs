/*
 * Runs the timed on-screen gesture prompts of a volleyball match: each gesture kind (underarm,
 * overhand, block, attack, serve, super attack) holds one shared fail window and two per-player
 * states. Each state counts its own timer, compares input or a clicked icon against a pose, and
 * grades the hit as perfect, good or failed by how much of the window had passed. UpdateGestures
 * advances every state and, on difficulty settings that skip prompts, completes some prompts
 * automatically. SetButtons then shows, hides, tints and wires the UI buttons from each state's
 * visibility. The static activeIconsNum, kept by the Process methods and read by each state's
 * timeout, decides whether running out of time fails the prompt or just removes it.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;

public class ManagerGesture : MonoBehaviour
{
    /// <summary>
    /// Chooses how GetState maps a player to actionState1 or actionState2; MODE_AI has no case in
    /// GetState or DeactivateAll, so those methods give no state (or touch none) in that mode.
    /// </summary>
    public enum GestureMode
    {
        MODE_SINGLE = 0,
        MODE_COOP,
        MODE_VS,
        MODE_AI,
        MODE_NETWORK,
    }

    /// <summary>
    /// The integer values double as the autoPlayAction code, with -1 meaning no automatic action.
    /// </summary>
    public enum GestureAction
    {
        UNDERARM = 0,
        OVERHAND,
        BLOCK,
        ATTACK,
        SERVE,
        ATTACK_SUPER,
    }

    [System.Serializable]
    public class GestureActions
    {
        [System.Serializable]
        public class GestureActionsState
        {
            /// <summary>
            /// Counts at half of real time (see Update), so it reaches timeUntilFailAction only
            /// after twice that many real seconds.
            /// </summary>
            public float timer;
            /// <summary>
            /// Grace countdown after a match; while it is nonzero Update only counts it down, and
            /// Deactivate and DisableAll leave the state alone.
            /// </summary>
            public float timeTillButtonDisappears;
            bool hideMatched;

            /// <summary>
            /// The InputManager pose this state accepts as a completed gesture; Start assigns it.
            /// </summary>
            [HideInInspector] public InputManager.GestureAction gestureType;
            [HideInInspector] public int playerIndex;

            /// <summary>
            /// valid means the prompt is live; matched means it has been resolved, whether by
            /// input, automatically or by timing out.
            /// </summary>
            public bool valid, matched;
            /// <summary>
            /// success is a hit in time (or a serve inside the allowed slider band); successBest is
            /// a perfect hit, which also adds power-bar energy.
            /// </summary>
            public bool success, successBest, energyCheck;
            /// <summary>
            /// Slider value copied in by ProcessServeButton each frame while the serve button is
            /// held, and graded when the serve is released.
            /// </summary>
            public float serveValue;

            /// <summary>
            /// One-shot flag raised by icon clicks or held hardware buttons; MatchedInput clears it
            /// on the first check.
            /// </summary>
            public bool clickedIcon;

            /// <summary>
            /// valid as it stood after the last full Update pass; ActiveButton needs it so a prompt
            /// appears only once Update has seen it.
            /// </summary>
            bool prevVisible;

            public GestureActionsState()
            {

            }

            /// <summary>
            /// Re-arms the prompt and clears every result flag; prevVisible, playerIndex,
            /// gestureType and serveValue keep their values.
            /// </summary>
            public void Enable()
            {
                valid = true;
                timer = 0;
                timeTillButtonDisappears = 0;
                hideMatched = false;
                matched = false;
                success = false;
                successBest = false;
                energyCheck = false;
                clickedIcon = false;
            }

            /// <summary>
            /// Unlike Enable, also clears prevVisible, so ActiveButton reports false at once and
            /// the next SetButtons hides the button.
            /// </summary>
            public void Disable()
            {
                valid = false;
                prevVisible = false;
                timer = 0;
                timeTillButtonDisappears = 0;
                hideMatched = false;
                matched = false;
                success = false;
                successBest = false;
                energyCheck = false;
                clickedIcon = false;
            }
            /// <summary>
            /// Only disables outside the grace period, so a result being shown still runs to the
            /// end of its 0.3 s.
            /// </summary>
            public void Deactivate()
            {
                if (timeTillButtonDisappears <= 0)
                {
                    Disable();
                }
            }

            /// <summary>
            /// A raised clickedIcon counts as a match for exactly one check, because it is reset
            /// before returning; otherwise the player's current pose must equal gestureType.
            /// </summary>
            bool MatchedInput(int playerIndex, InputManager.GestureAction gestureType)
            {
                bool forcedMatch = clickedIcon;
                clickedIcon = false;
                return forcedMatch || InputManager.GetCurrentPose(playerIndex) == gestureType;
            }

            /// <summary>
            /// Advances this state by one frame. The order of checks is grace countdown, then
            /// invalid, then auto, then a no-timer prompt, then a timed prompt. Any pass that
            /// leaves matched true plays feedback and restarts the 0.3 s grace. _teamId picks the
            /// audio source; auto completes the prompt as perfect with no sound or energy.
            /// </summary>
            public void Update(PlayerTeam _teamId, GestureActions _gesture, bool auto)
            {
                // This block of code avoids displaying a new gesture as soon as the old one was completed.
                // Timer is added to give feedback to the user.
                if (timeTillButtonDisappears != 0)
                {
                    // Counting down returns before prevVisible is updated, so the button stays
                    // shown for the whole grace period.
                    timeTillButtonDisappears -= Time.deltaTime;
                    if (timeTillButtonDisappears <= 0)
                    {
                        // The prompt ends here; matched and success stay as they were until Enable
                        // or Disable resets them.
                        valid = false;
                        timeTillButtonDisappears = 0;
                    }
                    return;
                }

                // Keeps prevVisible false so ActiveButton reports false while the state is
                // unarmed.
                if (!valid)
                {
                    prevVisible = valid;
                    return;
                }

                // Automatic completion is always perfect, regardless of timer or input.
                if (auto)
                {
                    matched = true;
                    success = true;
                    successBest = true;
                    if (ManagerGame.instance.verbose) Debug.LogWarning("auto gesture " + _gesture.action);
                }

                // If the gesture doesn't have a failure timer 
                else if (_gesture.timeUntilFailAction == 0)
                {
                    // With a zero window there is no timeout: the prompt waits for input and a
                    // match counts as good but never perfect.
                    if (MatchedInput(playerIndex, gestureType))
                    {
                        matched = true;
                        success = true;
                        successBest = false;
                        if (ManagerGame.instance.verbose) Debug.LogWarning("no time gesture " + _gesture.action);
                    }
                }
                else
                {
                    // Serve gesture timer only runs once the serve button has been pressed.
                    if (_gesture.action == GestureAction.SERVE && _gesture.manager.serveButtonPressStart == false) { }
                    else
                    {
                        // Example: timeUntilFailAction 2 and deltaTime 0.02 add 0.01 per frame, so
                        // the timeout comes after 200 frames, about 4 real seconds. For a serve
                        // the timer stays still until serveButtonPressStart is set.
                        timer += (Time.deltaTime / 2);
                    }

                    // Check if fail timer has completed - Fails if not pressed.
                    if (timer > _gesture.timeUntilFailAction)
                    {
                        // If not fail, then just disable the button
                        if (activeIconsNum > 1)
                        {
                            // When several icons are on screen, running out of time on one just
                            // removes it without a fail result, sound or grace period.
                            this.Disable();
                            return;
                        }
                        // Fail
                        else
                        {
                            // With this icon the only one left, a timeout counts as a failed match
                            // and plays the fail sound below.
                            matched = true;
                            success = false;
                            successBest = false;
                            if (ManagerGame.instance.verbose) Debug.LogWarning("fail gesture : time out");
                        }
                    }
                    // If the gesture was matched correctly, do these things
                    else if (MatchedInput(playerIndex, gestureType))
                    {
                        // progress is the elapsed fraction of the window as a percentage. For
                        // example, timer 0.6 of 2.0 gives progress = 30, which is at or below
                        // limitQuadrant_2 (40), so it is perfect. At progress = 80 it is good. Above 100 it cannot be
                        // reached here, because the timeout branch fires first.
                        float progress = timer / _gesture.timeUntilFailAction;
                        progress = progress * 100;

                        // A serve is graded on the slider position and not on timing; success
                        // starts true and the band tests below can raise it to perfect or clear
                        // it.
                        if (_gesture.action == GestureAction.SERVE)
                        {
                            matched = true;
                            success = true; // Needed for non-perfect serve percentage settings.

                            // A slider value within 4.5 to 5.5 inclusive is perfect and also sets
                            // the shared perfectServe flag.
                            if (serveValue <= 5.5f && serveValue >= 4.5f)
                            {
                                successBest = true;
                                ManagerGesture.perfectServe = true;
                            }

                            // At 2 or below, or 8 or above, the serve fails even though the button
                            // was released; values between the bands stay a plain success.
                            if (serveValue <= 2f || serveValue >= 8f)
                            {
                                success = false;
                                successBest = false;
                                ManagerGesture.perfectServe = false;
                            }
                        }
                        else
                        {
                            // Any non-serve match clears perfectServe, so the flag only reflects a
                            // serve that was just graded.
                            ManagerGesture.perfectServe = false;
                            matched = true;
                            success = false;

                            // With the default limits, progress up to 40 % is perfect, up to 100 %
                            // is good; the last branch is only reachable if limitQuadrant_4 is set
                            // below 100.
                            if (progress <= ManagerGesture.limitQuadrant_2)
                            {
                                success = true;
                                successBest = true;
                            }

                            else if (progress <= ManagerGesture.limitQuadrant_4)
                            {
                                success = true;
                                successBest = false;
                            }
                            else
                            {
                                success = false;
                                successBest = false;
                            }

                        }
                    }
                }

                // If the gesture is matched
                if (matched)
                {
                    // Every matched pass ends by setting the 0.3 s grace time, so the next Update
                    // calls only count down until valid turns false.
                    hideMatched = false;

                    if (auto)
                    {
                        hideMatched = true;
                    }
                    else
                    {
                        if (!success)
                        {
                            // Code 0 plays the fail clip and code 1 the success clip, on the
                            // team's own audio source.
                            ManagerGame.instance.managerGesture.PlayAudio(_teamId, 0);
                        }
                        else
                        {
                            ManagerGame.instance.managerGesture.PlayAudio(_teamId, 1);

                            // Only a perfect hit adds energy, to the bar of the player given by
                            // playerIndex (0 to bar A, 1 to bar B).
                            if (successBest && !energyCheck)
                            {
                                if (playerIndex == 0)
                                    ManagerGame.instance.managerGUI.powerBarA.AddEnergy();

                                if (playerIndex == 1)
                                    ManagerGame.instance.managerGUI.powerBarB.AddEnergy();
                            }
                        }
                    }

                    // Timer is adjusted as it disables the button before the part where it starts decay so it can match to the gesture.
                    timeTillButtonDisappears = 0.3f; // SHOW TIME OF AFTER ACTION MESSAGE

                }

                // Cache the valid state during these calculations so we can toggle the action on and off
                prevVisible = valid;
            }

            /// <summary>
            /// True only when both the last Update pass and the current state saw the prompt as
            /// valid.
            /// </summary>
            public bool ActiveButton()
            {
                if (!prevVisible) return false;
                return valid;
            }
        }

        public GestureAction action;
        /// <summary>
        /// Start fixes it at 4 for the serve; the Process methods overwrite it for the other
        /// gestures when their button first appears.
        /// </summary>
        public float timeUntilFailAction;   // Time gesture needs to be completed in, else disable
        /// <summary>
        /// actionState1 is player index 0 and actionState2 player index 1, as Start assigns them.
        /// </summary>
        public GestureActionsState actionState1;
        public GestureActionsState actionState2;

        [HideInInspector] public ManagerGesture manager; // Cached pointer to the game manager

        /// <summary>
        /// Single and network modes always use actionState1; coop picks by team member (0 or 1) and
        /// versus by team. Any other mode, member or team gives null, so Matched, GetSuccess and
        /// Enable need a player that maps to a state.
        /// </summary>
        GestureActionsState GetState(PlayerAI _player)
        {
            switch (manager.m_Mode)
            {
                case GestureMode.MODE_SINGLE:
                    return actionState1;
                case GestureMode.MODE_COOP:
                    if (_player.teamMember == 0) return actionState1;
                    if (_player.teamMember == 1) return actionState2;
                    break;
                case GestureMode.MODE_NETWORK:
                    return actionState1;
                case GestureMode.MODE_VS:
                    if (_player.team.teamId == PlayerTeam.TEAM_A)
                        return actionState1;
                    if (_player.team.teamId == PlayerTeam.TEAM_B)
                        return actionState2;
                    break;
            }
            return null;
        }
        public bool Matched(PlayerAI _player)
        {
            GestureActionsState _actionState = GetState(_player);
            return _actionState.matched;
        }

        /// <summary>
        /// In network mode only actionState1 runs, with audio on the local team's source; otherwise
        /// both states run and only actionState1 can be auto-completed.
        /// </summary>
        public void UpdateGesture(bool auto)
        {
            if (manager == null)
            {
                Debug.LogWarning("ManagerGesture::UpdateGesture() - manager == null");
                return;
            }

            if (manager.m_Mode == ManagerGesture.GestureMode.MODE_NETWORK)
            {
                actionState1.Update((PlayerTeam)ManagerGame.instance.LocalTeam == PlayerTeam.TEAM_A ? PlayerTeam.TEAM_A : PlayerTeam.TEAM_B, this, auto);
            }
            else
            {
                actionState1.Update(PlayerTeam.TEAM_A, this, auto);
                actionState2.Update(PlayerTeam.TEAM_B, this, false);
            }
        }

        /// <summary>
        /// Reports whether the mapped player's last resolution was in time; it stays true through
        /// the grace period until the state is re-enabled or disabled.
        /// </summary>
        public bool GetSuccess(PlayerAI _player)
        {
            GestureActionsState _actionState = GetState(_player);
            return _actionState.success;
        }
        /// <summary>
        /// Players on a team with useGestures off get no prompt; their state stays as it was.
        /// </summary>
        public void Enable(PlayerAI _player)
        {
            if (!_player.team.useGestures)
                return;

            GestureActionsState _actionState = GetState(_player);
            _actionState.Enable();
        }
        /// <summary>
        /// States in their grace period are skipped, so a result on screen is not cut short.
        /// </summary>
        public void DisableAll()
        {
            if (actionState1.timeTillButtonDisappears == 0)
                actionState1.Disable();

            if (actionState2.timeTillButtonDisappears == 0)
                actionState2.Disable();
        }

        /// <summary>
        /// Keeps states whose last result was a success so their outcome can still be read, and
        /// resets all others.
        /// </summary>
        public void DisableAllExceptSuccessful()
        {
            if (actionState1.success == false)
                actionState1.Disable();

            if (actionState2.success == false)
                actionState2.Disable();
        }

    }

    public GestureActions m_Underarm;
    public GestureActions m_Overhand;
    public GestureActions m_Block;
    public GestureActions m_Attack;
    public GestureActions m_Serve;
    public GestureActions m_AttackSuper;

    /// <summary>
    /// Read by GetState, UpdateGesture and DeactivateAll to decide which states belong to which
    /// player.
    /// </summary>
    [Space(20)]
    public GestureMode m_Mode;

    /// <summary>
    /// Team A feedback plays on the first source; any other team value uses the second.
    /// </summary>
    [Header("Asset References")]
    public AudioSource m_sfxSourceTeamA;
    public AudioSource m_sfxSourceTeamB;
    public AudioClip m_sfxGestureOk;
    public AudioClip m_sfxGestureFail;

    /// <summary>
    /// GetQuadrantSprite picks only from these four sprites, for either player.
    /// </summary>
    public Sprite m_guiP1Quad1;
    public Sprite m_guiP1Quad2;
    public Sprite m_guiP1Quad3;
    public Sprite m_guiP1Quad4;

    public Sprite m_guiP2Quad1;
    public Sprite m_guiP2Quad2;
    public Sprite m_guiP2Quad3;
    public Sprite m_guiP2Quad4;

    // Button Prefabs
    [HideInInspector] public GameObject buttonBlock;
    /// <summary>
    /// Filled in Start from GestureButtonsReferences, indexed by settings_controlType, so each
    /// control scheme has its own prefabs.
    /// </summary>
    [HideInInspector] public GameObject buttonServe;
    [HideInInspector] public GameObject panelAttack;
    [HideInInspector] public GameObject panelSuperAttack;
    [HideInInspector] public GameObject buttonOverhand;
    [HideInInspector] public GameObject buttonUnderhand;

    // Referenec for the serve slider
    [HideInInspector] public Slider serveSlider;

    /// <summary>
    /// Copied into the fail window of underarm and overhand prompts (and, times 0.8, attack
    /// prompts) when their button appears; Start sets it to 0, which gives those prompts no timeout
    /// unless it is changed.
    /// </summary>
    [Header("Debug Variables")]
    public float timeLeftToHitButton;  // Time left to hit the button, increased by shrinking
    /// <summary>
    /// Copied into the block prompt's fail window when the block button appears.
    /// </summary>
    public float timeToBlock;
    /// <summary>
    /// Start derives all four quadrant limits from this percentage.
    /// </summary>
    [Header("Limits for Button quadrants (%)")]
    public int overallLimitForQuandrants = 100;

    /// <summary>
    /// Prompts still to be auto-completed before the player has to act again; UpdateGestures counts
    /// it down.
    /// </summary>
    int buttonActionsToSkip;
    /// <summary>
    /// Prompts the player must complete before auto-completion starts again.
    /// </summary>
    int buttonActionsToPlay = 1;

    /// <summary>
    /// Starting sine speed of the serve slider; it grows while the button is held and goes back to
    /// 2 when the serve button hides.
    /// </summary>
    [Space(20)]
    public float serveBarBaseSpeed = 2.0f;
    public float serveBarMaxSpeed = 5.0f;


    /// <summary>
    /// Phase clock of the serve slider, scaled by game speed and reset each time the serve button
    /// appears or hides.
    /// </summary>
    public float servingButtonHoldTime;
    /// <summary>
    /// Shared across all states; set by serve grading and cleared by any non-serve match.
    /// </summary>
    public static bool perfectServe;

    /// <summary>
    /// Scaled time since the first tap of a two-tap attack; SetButtons fails the attack once it
    /// reaches 0.2.
    /// </summary>
    public float attackButtonsFailTimer;
    /// <summary>
    /// Set on Serve press down; it starts the slider motion and lets the serve state's timer run.
    /// </summary>
    public bool serveButtonPressStart;

    /// <summary>
    /// Static, so SetDifficulty on any instance changes the auto-play cycle for all.
    /// </summary>
    protected static ManagerGame.GameplayDifficulty difficulty;
    /// <summary>
    /// Progress thresholds in percent for the quadrant sprites and grading, computed in Start.
    /// </summary>
    public static int limitQuadrant_1 = 0;
    public static int limitQuadrant_2;
    public static int limitQuadrant_3;
    public static int limitQuadrant_4;

    /// <summary>
    /// needTime from the previous UpdateGestures call, used to react only on the rise from no
    /// active prompt to at least one.
    /// </summary>
    private bool prevNeedTime;
    private Color flashingColor = new Color(1f, 0.5f, 0.5f);
    /// <summary>
    /// While true, every Process method treats its button as inactive, so automatically played
    /// prompts show no UI.
    /// </summary>
    private bool isAutoPlayAction = false;
    /// <summary>
    /// Index of the GestureAction to auto-complete on the next UpdateGestures call, or -1.
    /// </summary>
    private int autoPlayAction = -1;

    /// <summary>
    /// Number of gesture icons currently shown, raised and lowered by the standard, block and
    /// attack Process methods; the serve button is not counted.
    /// </summary>
    public static int activeIconsNum;

    /// <summary>
    /// Set while a buttonFlicker coroutine runs, which stops the Process methods from overwriting
    /// the fading color with flashingColor.
    /// </summary>
    bool runningCoRoutine;

    /// <summary>
    /// Also the index into the GestureButtonsReferences prefab arrays; AttackButtonClick and
    /// ProcessAttackButton behave differently for 0.
    /// </summary>
    public int settings_controlType;    // 0 : 2Tap, 1 : Slide, 2 : SlideToMash

    /// <summary>
    /// First tapped attack button and its time, used by the two-tap scheme; ResetAttackButton
    /// clears them.
    /// </summary>
    GameObject firstClick;
    float firstClickTime;

    /// <summary>
    /// Must run before UpdateGestures and SetButtons: it sets the limits, every gesture's action,
    /// manager pointer, player index and pose, and fetches the button prefabs.
    /// </summary>
    void Start()
    {
        settings_controlType = PlayerPrefs.GetInt("ControlType");
        // With the default 100: quadrant 1 is 25, quadrant 2 is (int)(25 * 1.6) = 40, quadrant 3
        // is 75 and quadrant 4 is 100; integer division means a value such as 90 gives 22, 35, 66
        // and 90.
        limitQuadrant_1 = overallLimitForQuandrants / 4; // 25%
        limitQuadrant_2 = (int)(limitQuadrant_1 * 1.6f); // 40%
        limitQuadrant_3 = limitQuadrant_1 * 3; // 75%
        limitQuadrant_4 = overallLimitForQuandrants; // 100%

        // Set actions
        m_Underarm.action = GestureAction.UNDERARM;
        m_Overhand.action = GestureAction.OVERHAND;
        m_Block.action = GestureAction.BLOCK;
        m_Serve.action = GestureAction.SERVE;
        m_Serve.timeUntilFailAction = 4f;
        m_Attack.action = GestureAction.ATTACK;
        m_AttackSuper.action = GestureAction.ATTACK_SUPER;

        // Set gesture references
        m_Underarm.manager = this;
        m_Overhand.manager = this;
        m_Block.manager = this;
        m_Attack.manager = this;
        m_Serve.manager = this;
        m_AttackSuper.manager = this;

        // Set player
        m_Underarm.actionState1.playerIndex = 0;
        // The player index picks the power bar in Update and the InputManager pose to read.
        m_Underarm.actionState2.playerIndex = 1;
        m_Overhand.actionState1.playerIndex = 0;
        m_Overhand.actionState2.playerIndex = 1;
        m_Block.actionState1.playerIndex = 0;
        m_Block.actionState2.playerIndex = 1;
        m_Attack.actionState1.playerIndex = 0;
        m_Attack.actionState2.playerIndex = 1;
        m_Serve.actionState1.playerIndex = 0;
        m_Serve.actionState2.playerIndex = 1;
        m_AttackSuper.actionState1.playerIndex = 0;
        m_AttackSuper.actionState2.playerIndex = 1;

        // Overhand and block states both accept the BLOCK pose, and the serve states accept the
        // ATTACK pose.
        m_Underarm.actionState1.gestureType = InputManager.GestureAction.UNDERARM;
        m_Underarm.actionState2.gestureType = InputManager.GestureAction.UNDERARM;
        m_Overhand.actionState1.gestureType = InputManager.GestureAction.BLOCK;
        m_Overhand.actionState2.gestureType = InputManager.GestureAction.BLOCK;
        m_Block.actionState1.gestureType = InputManager.GestureAction.BLOCK;
        m_Block.actionState2.gestureType = InputManager.GestureAction.BLOCK;
        m_Attack.actionState1.gestureType = InputManager.GestureAction.ATTACK;
        m_Attack.actionState2.gestureType = InputManager.GestureAction.ATTACK;
        m_Serve.actionState1.gestureType = InputManager.GestureAction.ATTACK;
        m_Serve.actionState2.gestureType = InputManager.GestureAction.ATTACK;
        m_AttackSuper.actionState1.gestureType = InputManager.GestureAction.ATTACK_SUPER;
        m_AttackSuper.actionState2.gestureType = InputManager.GestureAction.ATTACK_SUPER;

        // Starts with no skipped prompts and one prompt to play, so the first prompt always waits
        // for the player.
        autoPlayAction = -1;
        buttonActionsToSkip = 0;
        buttonActionsToPlay = 1;

        buttonBlock = GestureButtonsReferences.instance.buttonBlock[settings_controlType];
        buttonServe = GestureButtonsReferences.instance.buttonServe[settings_controlType];
        panelSuperAttack = GestureButtonsReferences.instance.panelSuperAttack[settings_controlType];
        buttonOverhand = GestureButtonsReferences.instance.buttonOverhand[settings_controlType];
        buttonUnderhand = GestureButtonsReferences.instance.buttonUnderhand[settings_controlType];
        panelAttack = GestureButtonsReferences.instance.panelAttack[settings_controlType];
        serveSlider = GestureButtonsReferences.instance.serveSlider[settings_controlType];

        // Until set, standard prompts open with a zero fail window and never time out.
        timeLeftToHitButton = 0f;
    }

    public void SetDifficulty(ManagerGame.GameplayDifficulty _difficulty)
    {
        difficulty = _difficulty;
    }

    public ManagerGame.GameplayDifficulty GetDifficulty()
    {
        return difficulty;
    }

    /// <summary>
    /// Any _iCode other than 0 or 1 plays nothing.
    /// </summary>
    public void PlayAudio(PlayerTeam _team, int _iCode)
    {
        // Play fail audio effect
        if (_iCode == 0)
        {
            if (_team == PlayerTeam.TEAM_A)
            {
                m_sfxSourceTeamA.PlayOneShot(m_sfxGestureFail);
            }
            else
            {
                m_sfxSourceTeamB.PlayOneShot(m_sfxGestureFail);
            }
        }
        // Play success audio effect
        else if (_iCode == 1)
        {
            if (_team == PlayerTeam.TEAM_A)
            {
                m_sfxSourceTeamA.PlayOneShot(m_sfxGestureOk);
            }
            else
            {
                m_sfxSourceTeamB.PlayOneShot(m_sfxGestureOk);
            }
        }

    }

    /// <summary>
    /// Fades the button's image alpha down and up at 10 units per second until the button is
    /// deactivated; at 60 fps that is about 0.17 per frame, so one fade takes about six frames.
    /// </summary>
    public IEnumerator buttonFlicker(GameObject button)
    {
        runningCoRoutine = true;
        int alphaDirection = -1;

        while (button.activeInHierarchy)
        {
            if (button.GetComponent<Image>().color.a <= 0f) { alphaDirection = 1; }
            else if (button.GetComponent<Image>().color.a >= 1f) { alphaDirection = -1; }
            // The direction flips only once alpha has passed 0 or 1, so alpha can briefly fall
            // outside that range before turning back.
            button.GetComponent<Image>().color = new Color(button.GetComponent<Image>().color.r, button.GetComponent<Image>().color.g, button.GetComponent<Image>().color.b, button.GetComponent<Image>().color.a + (alphaDirection * Time.deltaTime * 10));

            yield return new WaitForEndOfFrame();
        }

        // Any coroutine that ends clears the flag, even if another flicker is still running.
        runningCoRoutine = false;
        yield break;

    }

    // Apply the gesture variables to the gui buttons
    void ProcessStandardButton(GestureActions gesture, GameObject button, float flickerTrigger)
    {
        // If the button is valid
        if (gesture.actionState1.ActiveButton() && !isAutoPlayAction)
        {
            // Bring up the button and build button model
            if (!button.activeSelf)
            {
                // Showing the button happens once per prompt: the fail window is copied from
                // timeLeftToHitButton and a click listener is added that forces the match and
                // starts the flicker. The listener is removed again when the button hides.
                button.SetActive(true);
                gesture.timeUntilFailAction = timeLeftToHitButton;
                button.GetComponent<Button>().onClick.AddListener(() => { gesture.actionState1.clickedIcon = true; StartCoroutine(buttonFlicker(button)); });


                // Counted so a timeout only fails a prompt when it is the only icon shown.
                ManagerGesture.activeIconsNum++;

            }

            // Wire up the gesture to button input
            switch (gesture.action)
            {
                case GestureAction.UNDERARM:
                    // A held hardware button raises clickedIcon each frame, and Update consumes it
                    // on its next pass.
                    if (Input.GetButton("Bump"))
                    {
                        gesture.actionState1.clickedIcon = true;
                        StartCoroutine(buttonFlicker(button));
                    }
                    break;

                case GestureAction.OVERHAND:
                    if (Input.GetButton("Set"))
                    {
                        gesture.actionState1.clickedIcon = true;
                        StartCoroutine(buttonFlicker(button));
                    }
                    break;
            }


            Sprite quadrant;

            // The same percentage that Update grades by; for example timer 0.9 of a 1.2 s window
            // gives 75, which shows the third quadrant sprite and triggers the flicker tint.
            float progress = gesture.actionState1.timer / gesture.timeUntilFailAction;
            progress = progress * 100;

            //Container for Sprite for quadrant
            if (gesture.actionState1.playerIndex == 0)
            {
                quadrant = GetQuadrantSprite(progress);
            }
            else
            {
                quadrant = GetQuadrantSprite(progress);
            }

            // The sprite goes on the button's first child, which the button prefab needs to have.
            button.transform.GetChild(0).GetComponent<Image>().sprite = quadrant;

            // Make the background of the button blink as a flicker
            if (progress >= flickerTrigger && runningCoRoutine == false)
            {
                // From 75 % of the window on, the button is tinted each frame unless a flicker
                // coroutine is fading it.
                button.GetComponent<Image>().color = flashingColor;
            }
        }
        else
        {
            // Button is no longer active remove the gui button from the scene by setting the alpha to 0
            if (button.activeSelf)
            {
                // Hiding, unwiring and uncounting happen together once, so the listener count and
                // activeIconsNum stay balanced with the showing step.
                button.SetActive(false);

                button.GetComponent<Button>().onClick.RemoveAllListeners();

                ManagerGesture.activeIconsNum--;

                // Reset to white just in case the player is spamming the button without waiting until it disappears
                button.GetComponent<Image>().color = Color.white;
            }
        }

    }

    // Comparing to overhand with a given fail time, when fail time reaches on a button for a gesture,
    // the button start to flicker to warn that it's failiing in 0.X seconds, then scales as indicator to
    // the gesture needing to be completed.
    void ProcessBlockButton(GestureActions gesture, GameObject button, float flickerTrigger)
    {
        // If the button is valid
        if (gesture.actionState1.ActiveButton() && !isAutoPlayAction)
        {
            // Bring up the button and build button model
            if (!button.activeSelf)
            {
                button.SetActive(true);
                // Block prompts take their window from timeToBlock instead of timeLeftToHitButton;
                // otherwise they show and hide like the standard buttons.
                gesture.timeUntilFailAction = timeToBlock;

                button.GetComponent<Button>().onClick.AddListener(() => { gesture.actionState1.clickedIcon = true; StartCoroutine(buttonFlicker(button)); });

                ManagerGesture.activeIconsNum++;
            }

            // Wire up the gesture to button input
            switch (gesture.action)
            {
                case GestureAction.BLOCK:
                    // Only the Block hardware button completes this prompt; the icon's own
                    // listener does the same on click.
                    if (Input.GetButton("Block"))
                    {
                        gesture.actionState1.clickedIcon = true;
                        StartCoroutine(buttonFlicker(button));
                    }
                    break;
            }


            Sprite quadrant;

            float progress = gesture.actionState1.timer / gesture.timeUntilFailAction;
            progress = progress * 100;

            if (gesture.actionState1.playerIndex == 0)
            {
                quadrant = GetQuadrantSprite(progress);
            }
            else
            {
                quadrant = GetQuadrantSprite(progress);
            }

            button.transform.GetChild(0).GetComponent<Image>().sprite = quadrant;

            // Make the background of the button blink as a flicker
            if (progress >= flickerTrigger && runningCoRoutine == false)
            {
                button.GetComponent<Image>().color = flashingColor;
            }
        }
        else
        {
            // Button is no longer active remove the gui button from the scene by setting the alpha to 0
            if (button.activeSelf)
            {
                button.SetActive(false);

                button.GetComponent<Button>().onClick.RemoveAllListeners();

                ManagerGesture.activeIconsNum--;

                // Reset to white just in case the player is spamming the button without waiting until it disappears
                button.GetComponent<Image>().color = Color.white;
            }
        }

    }
    /// <summary>
    /// Attack prompts go through AttackButtonClick instead of setting clickedIcon directly. Control
    /// type 0 uses two child buttons that must both be tapped close together; types 1 and 2 use a
    /// single Button on the panel itself. The key parameter is not read.
    /// </summary>
    void ProcessAttackButton(GestureActions gesture, GameObject panel, float flickerTrigger, bool isSuper, KeyCode key = KeyCode.K)
    {
        // Stays empty when the prompt is inactive, and is refilled before the hide branch uses it.
        Button[] buttons = new Button[0];

        // If the button is valid
        if (gesture.actionState1.ActiveButton() && !isAutoPlayAction)
        {
            switch (settings_controlType)
            {
                case 0:
                    // Includes inactive children, so both buttons are found before the panel is
                    // switched on.
                    buttons = panel.GetComponentsInChildren<Button>(true);
                    // Bring up the button and build button model
                    if (!panel.activeSelf)
                    {
                        //Sets up timers
                        gesture.timeUntilFailAction = timeLeftToHitButton * 0.8f;
                        // Example: timeLeftToHitButton 2.5 gives a 2.0 s attack window, which
                        // Update's half-speed timer stretches to about 4 real seconds.
                        panel.SetActive(true);

                        // Each listener captures the buttons array, and each tap records its own
                        // button for the two-tap comparison.
                        buttons[0].onClick.AddListener(() =>
                        {
                            AttackButtonClick(buttons[0].gameObject, isSuper);
                            StartCoroutine(buttonFlicker(buttons[0].gameObject));
                        });

                        buttons[1].onClick.AddListener(() =>
                        {
                            AttackButtonClick(buttons[1].gameObject, isSuper);
                            StartCoroutine(buttonFlicker(buttons[1].gameObject));
                        });

                        ManagerGesture.activeIconsNum++;
                    }
                    break;

                case 1:
                case 2:
                    // Control types 1 and 2 expect the Button on the panel itself, so buttons[0]
                    // is the panel.
                    buttons = panel.GetComponents<Button>();
                    // Bring up the button and build button model
                    if (!panel.activeSelf)
                    {
                        gesture.timeUntilFailAction = timeLeftToHitButton * 0.8f;
                        panel.SetActive(true);

                        buttons[0].onClick.AddListener(() =>
                        {
                            AttackButtonClick(buttons[0].gameObject, isSuper);
                            StartCoroutine(buttonFlicker(buttons[0].gameObject));
                        });

                        ManagerGesture.activeIconsNum++;
                    }
                    break;
            }

            if (!isSuper)
            {
                // Wire up the gesture to button input
                if (Input.GetButton("Spike"))
                {
                    Debug.LogWarning("Spike");
                    // A keyboard/controller press goes through AttackButtonClick too. In two-tap
                    // mode it taps both buttons.
                    AttackButtonClick(buttons[0].gameObject, false);
                    // In two-tap mode the first and last buttons differ, so one key press counts
                    // as both taps at the same moment. With one button both calls set clickedIcon
                    // directly.
                    AttackButtonClick(buttons[buttons.Length - 1].gameObject, false);
                    StartCoroutine(buttonFlicker(buttons[0].gameObject));
                }
            }
            else
            {
                if (Input.GetButton("Super Spike"))
                {
                    Debug.LogWarning("SuperSpike");
                    AttackButtonClick(buttons[0].gameObject, isSuper);
                    AttackButtonClick(buttons[buttons.Length - 1].gameObject, isSuper);
                    StartCoroutine(buttonFlicker(buttons[0].gameObject));
                }
            }

            Sprite quadrant;

            // Every Button's children get the quadrant sprite, so both halves of a two-tap panel
            // show the same progress.
            float progress = gesture.actionState1.timer / gesture.timeUntilFailAction;
            progress = progress * 100;

            if (gesture.actionState1.playerIndex == 0)
            {
                quadrant = GetQuadrantSprite(progress);
            }
            else
            {
                quadrant = GetQuadrantSprite(progress);
            }

            foreach (Button b in buttons)
            {
                foreach (Transform child in b.transform)
                {
                    child.GetComponent<Image>().sprite = quadrant;
                }
            }

            // Make the background of the button blink as a flicker
            if (progress >= flickerTrigger && runningCoRoutine == false)
            {
                foreach (Button b in buttons)
                {
                    b.GetComponent<Image>().color = flashingColor;
                }
            }
        }
        else
        {
            // Button is no longer active remove the gui button from the scene by setting the alpha to 0
            if (panel.activeSelf)
            {
                // ResetAttackButton clears the pending first tap and its fail timer so they do not
                // carry over to the next attack prompt.
                panel.SetActive(false);
                ResetAttackButton();
                switch (settings_controlType)
                {
                    case 0:
                        buttons = panel.GetComponentsInChildren<Button>(true);

                        buttons[0].onClick.RemoveAllListeners();
                        buttons[1].onClick.RemoveAllListeners();

                        //Sets BG to white
                        buttons[0].GetComponent<Image>().color = Color.white;
                        buttons[1].GetComponent<Image>().color = Color.white;

                        // Each panel counts as one icon in activeIconsNum, whether it holds one or
                        // two buttons.
                        ManagerGesture.activeIconsNum--;
                        break;
                    case 1:
                    case 2:

                        buttons = panel.GetComponents<Button>();

                        buttons[0].onClick.RemoveAllListeners();

                        //Sets BG to white
                        buttons[0].GetComponent<Image>().color = Color.white;

                        ManagerGesture.activeIconsNum--;
                        break;
                }
            }
        }
    }
    /// <summary>
    /// Serving is a hold-and-release: pressing Serve starts the slider swinging, and releasing
    /// raises clickedIcon so the state grades the serveValue copied at that moment. The serve
    /// button is not counted in activeIconsNum.
    /// </summary>
    void ProcessServeButton(GestureActions gesture, GameObject button, float flickerTrigger)
    {
        // If the button is valid
        if (gesture.actionState1.ActiveButton() && !isAutoPlayAction)
        {
            // Bring up the button and build button model
            if (!button.activeSelf)
            {
                button.SetActive(true);

                // The slider is shown only for control types 1 and 2; in type 0 it still moves and
                // is graded, just hidden.
                if (settings_controlType >= 1)
                {
                    serveSlider.gameObject.SetActive(true);
                }

                // Each new serve prompt starts the slider and its phase clock at zero.
                serveSlider.value = 0;
                servingButtonHoldTime = 0;

                button.GetComponent<Button>().onClick.AddListener(() => { gesture.actionState1.clickedIcon = true; StartCoroutine(buttonFlicker(button)); });
            }

            // Wire up the gesture to button input.
            if (Input.GetButtonDown("Serve"))
            {
                // Once set, this flag stays on until the serve button hides, so a single press
                // starts both slider motion and the serve timer.
                serveButtonPressStart = true;
            }

            // Wire up the gesture to button input
            if (Input.GetButtonUp("Serve"))
            {
                // Release resolves the serve on the next Update, using the last value written to
                // serveValue.
                gesture.actionState1.clickedIcon = true;
                StartCoroutine(buttonFlicker(button));
            }

            // Serve Slider controls - only when the player is holding the button down.
            if (serveButtonPressStart)
            {
                // Manages the inverse speed of the serve slider for a gradual decline in the slider going faster as the player gets better at the game

                float timeSlowMax = ManagerVolleyGame.instance().gameSpeedInverse[0];
                // currInverse interpolates between the first and second-to-last entries of
                // gameSpeedInverse; Mathf.Lerp clamps t, so when gameSpeed at the current index is
                // 1, t is 0 and currInverse is the first entry.
                float timeSlowMin = ManagerVolleyGame.instance().gameSpeedInverse[ManagerVolleyGame.instance().gameSpeedInverse.Length - 2];
                float lerpT = 1f - ManagerVolleyGame.instance().gameSpeed[ManagerVolleyGame.instance().gameSpeedIndex];
                float currInverse = Mathf.Lerp(timeSlowMax, timeSlowMin, lerpT);

                // Moves the slider
                float sliderHalfValue = serveSlider.maxValue * 0.5f;
                // The sine gives values from 0 to maxValue around maxValue / 2; the
                // sliderHalfValue phase offset means the swing does not start at the middle even
                // at hold time 0.
                serveSlider.value = Mathf.Sin(servingButtonHoldTime * serveBarBaseSpeed + sliderHalfValue) * sliderHalfValue + sliderHalfValue;
                // After the copy, the sine speed grows in proportion to currInverse and to
                // serveBarMaxSpeed over the 4 s serve window. The phase clock then advances by the
                // game-speed-scaled frame time, so the swing gets faster the longer the button is
                // held.
                gesture.actionState1.serveValue = serveSlider.value;

                // Increases the sliders speed as long as the player is holding the button down
                serveBarBaseSpeed += Time.deltaTime * currInverse * 0.5f * (serveBarMaxSpeed / gesture.timeUntilFailAction);

                //Timer for Sin function - update time that doesn't slow down the game and is effected by the speed
                servingButtonHoldTime += Time.deltaTime * ManagerVolleyGame.instance().gameSpeedInverse[ManagerVolleyGame.instance().gameSpeedIndex];
            }

        }
        else
        {
            // Button is no longer active remove the gui button from the scene by setting the alpha to 0
            if (button.activeSelf)
            {
                button.SetActive(false);

                if (settings_controlType >= 1)
                {
                    serveSlider.gameObject.SetActive(false);
                }

                // Putting back the speed, clock and press flag here is what makes each serve start
                // slow; without it the next serve would keep the last speed.
                serveBarBaseSpeed = 2f;
                servingButtonHoldTime = 0;
                serveButtonPressStart = false;

                button.GetComponent<Button>().onClick.RemoveAllListeners();
                // Reset to white just in case the player is spamming the button without waiting until it disappears
                button.GetComponent<Image>().color = Color.white;
            }
        }
    }

    // Gui button positions
    public void SetButtons()
    {
        // Without the button prefabs from Start there is nothing to drive, so no button is
        // updated.
        if (!buttonUnderhand)
            return;

        // Percentage of the fail window after which buttons take the flashing tint.
        float flickerTrigger = 75;
        ProcessStandardButton(m_Underarm, buttonUnderhand, flickerTrigger);
        ProcessStandardButton(m_Overhand, buttonOverhand, flickerTrigger);
        ProcessBlockButton(m_Block, buttonBlock, flickerTrigger);
        ProcessAttackButton(m_Attack, panelAttack, flickerTrigger, false, KeyCode.K);
        ProcessAttackButton(m_AttackSuper, panelSuperAttack, flickerTrigger, true, KeyCode.J);
        ProcessServeButton(m_Serve, buttonServe, flickerTrigger);

        // Attack Button Specific - Adjusted timer fail mechanics to cause a greater reaction to double tapping
        // Increases the fail timer to give a computer adjustment timer to fail the button for dual taps
        if (firstClick != null)
        {
            // Same game-speed interpolation as the serve slider, so the two-tap deadline scales
            // with game speed.
            float timeSlowMax = ManagerVolleyGame.instance().gameSpeedInverse[0];
            float timeSlowMin = ManagerVolleyGame.instance().gameSpeedInverse[ManagerVolleyGame.instance().gameSpeedInverse.Length - 2];
            float lerpT = 1f - ManagerVolleyGame.instance().gameSpeed[ManagerVolleyGame.instance().gameSpeedIndex];
            float currInverse = Mathf.Lerp(timeSlowMax, timeSlowMin, lerpT);

            attackButtonsFailTimer += Time.deltaTime * currInverse;
            // Once 0.2 scaled seconds pass without a valid second tap, the attack state is marked
            // matched with no success, so its next Update plays the fail sound and starts the
            // grace period. The panel parent of firstClick tells apart a normal and a super
            // attack.
            if (attackButtonsFailTimer >= 0.2f)
            {
                // Make the tapped attack button fail
                (firstClick.transform.parent.gameObject == panelSuperAttack ? m_AttackSuper : m_Attack).actionState1.matched = true;
            }
        }
    }

    /// <summary>
    /// Maps a progress percentage to one of four sprites by the quadrant limits; with the defaults,
    /// 20 gives quadrant 1, 30 gives 2, 60 gives 3 and 90 gives 4.
    /// </summary>
    Sprite GetQuadrantSprite(float fT)
    {
        Sprite sprite;

        // Quad1
        if (fT <= limitQuadrant_1)
        {
            sprite = m_guiP1Quad1;
        }

        // Quad2
        else if (fT <= limitQuadrant_2)
        {
            sprite = m_guiP1Quad2;
        }

        // Quad3
        else if (fT <= limitQuadrant_3)
        {
            sprite = m_guiP1Quad3;
        }

        // Quad4
        else
        {
            sprite = m_guiP1Quad4;
        }

        return sprite;
    }

    /// <summary>
    /// Collects taps for the attack prompts. In control type 0 the first tap is only recorded, and
    /// a tap on the other button within the time limit raises clickedIcon. A repeat tap on the same
    /// button does nothing. In types 1 and 2 a single tap is enough.
    /// </summary>
    public void AttackButtonClick(GameObject _click, bool isSuper)
    {
        switch (settings_controlType)
        {
            case 0:
                if (firstClick == null)
                {
                    // firstClick stays set until ResetAttackButton runs when the panel hides, so a
                    // late second tap does not start a new pair.
                    firstClick = _click;
                    firstClickTime = Time.timeSinceLevelLoad;
                }
                else if (firstClick != _click)
                {
                    // Here the bounds are the first and second-to-last entries of gameSpeed; t is
                    // again 1 minus the current speed.
                    float timeSlowMax = ManagerVolleyGame.instance().gameSpeed[0];
                    float timeSlowMin = ManagerVolleyGame.instance().gameSpeed[ManagerVolleyGame.instance().gameSpeed.Length - 2];
                    float lerpT = 1f - ManagerVolleyGame.instance().gameSpeed[ManagerVolleyGame.instance().gameSpeedIndex];
                    float currInverse = Mathf.Lerp(timeSlowMax, timeSlowMin, lerpT);

                    // Example: with currInverse 1 the second tap must come within 0.2 s of the
                    // first; with 1.5 the limit is 0.3 s.
                    if (Time.timeSinceLevelLoad - firstClickTime <= 0.2f * currInverse)
                    {
                        if (isSuper) m_AttackSuper.actionState1.clickedIcon = true;
                        else m_Attack.actionState1.clickedIcon = true;
                    }
                }
                break;

            case 1:
            case 2:

                // Without two-tap input a single click completes the attack prompt.
                if (isSuper) m_AttackSuper.actionState1.clickedIcon = true;
                else m_Attack.actionState1.clickedIcon = true;

                break;
        }
    }

    /// <summary>
    /// Resets the attack button 
    /// </summary>
    private void ResetAttackButton()
    {
        // Called only from the hide branch of ProcessAttackButton.
        firstClick = null;
        firstClickTime = 0;
        attackButtonsFailTimer = 0;
    }

    /// <summary>
    /// Asks the states in use by the current mode to disable, each skipping itself while in its
    /// grace period. Network and AI modes match no branch and change nothing.
    /// </summary>
    public void DeactivateAll(PlayerTeam _team)
    {
        if (m_Mode == GestureMode.MODE_SINGLE)
        {
            m_Underarm.actionState1.Deactivate();
            m_Overhand.actionState1.Deactivate();
            m_Block.actionState1.Deactivate();
            m_Attack.actionState1.Deactivate();
            m_Serve.actionState1.Deactivate();
            m_AttackSuper.actionState1.Deactivate();
        }
        else if (m_Mode == GestureMode.MODE_COOP)
        {
            m_Underarm.actionState1.Deactivate();
            m_Overhand.actionState1.Deactivate();
            m_Block.actionState1.Deactivate();
            m_Attack.actionState1.Deactivate();
            m_Serve.actionState1.Deactivate();
            m_AttackSuper.actionState1.Deactivate();

            m_Underarm.actionState2.Deactivate();
            m_Overhand.actionState2.Deactivate();
            m_Block.actionState2.Deactivate();
            m_Attack.actionState2.Deactivate();
            m_Serve.actionState2.Deactivate();
            m_AttackSuper.actionState2.Deactivate();
        }
        else if (m_Mode == GestureMode.MODE_VS)
        {
            // In versus mode only the given team's states are touched, leaving the other team's
            // prompts running.
            if (_team == PlayerTeam.TEAM_A)
            {
                m_Underarm.actionState1.Deactivate();
                m_Overhand.actionState1.Deactivate();
                m_Block.actionState1.Deactivate();
                m_Attack.actionState1.Deactivate();
                m_Serve.actionState1.Deactivate();
                m_AttackSuper.actionState1.Deactivate();
            }

            if (_team == PlayerTeam.TEAM_B)
            {
                m_Underarm.actionState2.Deactivate();
                m_Overhand.actionState2.Deactivate();
                m_Block.actionState2.Deactivate();
                m_Attack.actionState2.Deactivate();
                m_Serve.actionState2.Deactivate();
                m_AttackSuper.actionState2.Deactivate();
            }
        }
    }

    /// <summary>
    /// Resets every state that is not in its grace period, for both players.
    /// </summary>
    public void DisableAll()
    {
        m_Underarm.DisableAll();
        m_Overhand.DisableAll();
        m_Block.DisableAll();
        m_Attack.DisableAll();
        m_Serve.DisableAll();
        m_AttackSuper.DisableAll();
    }

    /// <summary>
    /// Disables every state whose last result was not a success, for both players.
    /// </summary>
    public void DisableAllExceptSuccessful()
    {
        m_Underarm.DisableAllExceptSuccessful();
        m_Overhand.DisableAllExceptSuccessful();
        m_Block.DisableAllExceptSuccessful();
        m_Attack.DisableAllExceptSuccessful();
        m_Serve.DisableAllExceptSuccessful();
        m_AttackSuper.DisableAllExceptSuccessful();
    }

    /// <summary>
    /// Picks at random one of the gestures whose player-one state is valid. It is only called once
    /// at least one state is valid, so the list is never empty.
    /// </summary>
    void SelectAutoPlayMove()
    {
        List<int> possibleActions = new List<int>();

        if (m_Underarm.actionState1.valid)
            possibleActions.Add((int)GestureAction.UNDERARM);
        if (m_Overhand.actionState1.valid)
            possibleActions.Add((int)GestureAction.OVERHAND);
        if (m_Block.actionState1.valid)
            possibleActions.Add((int)GestureAction.BLOCK);
        if (m_Attack.actionState1.valid)
            possibleActions.Add((int)GestureAction.ATTACK);
        if (m_Serve.actionState1.valid)
        {
            possibleActions.Add((int)GestureAction.SERVE);
            // A valid serve turns automatic play off, so the serve button stays visible;
            // UpdateGestures also never auto-completes the serve.
            isAutoPlayAction = false;
        }
        if (m_AttackSuper.actionState1.valid)
            possibleActions.Add((int)GestureAction.ATTACK_SUPER);

        // Random.Range with integers excludes the upper bound, so every index of the list can be
        // picked.
        int selected = Random.Range(0, possibleActions.Count);
        autoPlayAction = possibleActions[selected];
    }

    public void UpdateGestures()
    {
        // The action picked by the previous call's SelectAutoPlayMove is completed here, on the
        // next call.
        m_Underarm.UpdateGesture(autoPlayAction == (int)GestureAction.UNDERARM);
        m_Overhand.UpdateGesture(autoPlayAction == (int)GestureAction.OVERHAND);
        m_Block.UpdateGesture(autoPlayAction == (int)GestureAction.BLOCK);
        m_Attack.UpdateGesture(autoPlayAction == (int)GestureAction.ATTACK);
        // The serve is always left to the player.
        m_Serve.UpdateGesture(false);
        m_AttackSuper.UpdateGesture(autoPlayAction == (int)GestureAction.ATTACK_SUPER);

        // The automatic action applies to one pass only; it is cleared before the next prompt is
        // chosen.
        autoPlayAction = -1;

        bool needTime = false;
        needTime = needTime || m_Underarm.actionState1.valid;
        needTime = needTime || m_Overhand.actionState1.valid;
        needTime = needTime || m_Block.actionState1.valid;
        needTime = needTime || m_Attack.actionState1.valid;
        needTime = needTime || m_Serve.actionState1.valid;
        needTime = needTime || m_AttackSuper.actionState1.valid;

        // Acts once per rise from no valid prompt to at least one, so a run of overlapping prompts
        // counts as one turn.
        if (needTime && !prevNeedTime)
        {
            // The skip and play counters alternate. Traced for EASY: play 1 reaches 0, so skip
            // becomes 2; two prompts are auto-played and play becomes 1 again, so the player acts
            // on one prompt in three. MEDIUM gives two played and one skipped.
            if (buttonActionsToSkip > 0)
            {
                // Select move
                isAutoPlayAction = true;
                SelectAutoPlayMove();
                buttonActionsToSkip--;
                if (buttonActionsToSkip <= 0)
                {
                    if (difficulty == ManagerGame.GameplayDifficulty.EASY)
                        buttonActionsToPlay = 1;
                    else if (difficulty == ManagerGame.GameplayDifficulty.MEDIUM)
                        buttonActionsToPlay = 2;
                    else
                        buttonActionsToPlay = 100;
                }
            }
            else
            {
                // Wait for players input
                isAutoPlayAction = false;
                autoPlayAction = -1;
                // After each player turn, play is lowered; at 0 the difficulty sets how many
                // prompts are skipped next.
                buttonActionsToPlay--;
                if (buttonActionsToPlay <= 0)
                {
                    if (difficulty == ManagerGame.GameplayDifficulty.EASY)
                        buttonActionsToSkip = 2;
                    else if (difficulty == ManagerGame.GameplayDifficulty.MEDIUM)
                        buttonActionsToSkip = 1;
                    else
                    {
                        // The hardest setting never skips: skip stays 0 and play is refilled to
                        // 100 whenever it runs out.
                        buttonActionsToSkip = 0;
                        buttonActionsToPlay = 100;
                    }
                }
            }
        }
        // Stored after the counters so the next call can detect a fresh rise.
        prevNeedTime = needTime;
    }
}
