/*
 * Runs one beach volleyball match as a frame-driven state machine: intro, serve, rally, point, set
 * or match end, court change and optional replay. Callers request a state with ChangeState, which
 * only writes stateNext. On a later Update, PreUpdate applies it through ChangingState, which does
 * the entry work for that state and zeroes timer. The switch in Update then polls timers, fades
 * and the serving team to request the following state. Ball collisions reported to
 * NotifyBallCollision award points through managerScore and pick the next state from the result,
 * while EZReplayManager records each rally and can play it back between points.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using System;
using System.Xml.Serialization;
using UnityEngine.SceneManagement;
using UnityEngine.Networking;


/// <summary>
/// Singleton-style controller. Awake stores the newest instance in the static instance field, and
/// the ball-hit methods near the end of the class reach the ball through that field.
/// </summary>
public class ManagerGame : NetworkBehaviour {

    /// <summary>
    /// Set in Awake; a second ManagerGame in the scene would replace the first one here.
    /// </summary>
    public static ManagerGame instance = null;

    /// <summary>
    /// Seconds spent in STATE_INTRO when no intro camera is found; when one exists, the intro lasts
    /// until it reports Finished instead.
    /// </summary>
    public const float INTRO_TIME = 6.0f;
    /// <summary>
    /// Delay before leaving STATE_POINT or STATE_POINT_SET. It is used both by the WaitAfterPoint
    /// coroutine and by the STATE_POINT_SET branch of Update.
    /// </summary>
    public const float POINT_WAIT_TIME = 4.5f;
    /// <summary>
    /// Seconds STATE_POINT_MATCH waits before writing menu and tournament progress and loading the
    /// menu scene.
    /// </summary>
    public const float END_WAIT_TIME = 6.0f;
    /// <summary>
    /// Seconds in STATE_CHANGE_COURT before the players are shown again and the serve restarts; the
    /// fade-out begins at 2 s.
    /// </summary>
    public const float CHANGE_COURT_WAIT_TIME = 3.0f;
    public const float SERVE_TIME = 1.5f;
    public const float SERVE_SALTO_TIME = 2.6f;

    public enum GameplayDifficulty
    {
        EASY = 0,
        MEDIUM,
        HARD
    }

    public enum GameplayMode
    {
        GAMEPLAY_ARCADE = 0,
        GAMEPLAY_QUICK_MATCH
    }

    /// <summary>
    /// Becomes true on every frame spent in STATE_POINT_MATCH and is read through IsGameComplete.
    /// </summary>
    private bool isGameComplete = false;

    //stati di gioco
    public enum GameState
    {
        /// <summary>
        /// Starting state after Reset; the first Update in it requests STATE_INTRO.
        /// </summary>
        STATE_NONE = 0,
		STATE_INTRO,
        /// <summary>
        /// STATE_SERVE_READY only waits for the GUI fade-out and then requests the serve camera
        /// state.
        /// </summary>
        STATE_SERVE_READY,
        /// <summary>
        /// STATE_SERVE_READY_CAMERA shows the ball, sets the serve camera and team states, samples
        /// the frame rate, and after 3 s requests STATE_SERVE_GO.
        /// </summary>
        STATE_SERVE_READY_CAMERA,
        STATE_SERVE_GO,
        /// <summary>
        /// STATE_GAME only advances setTime; it ends when NotifyBallCollision queues one of the
        /// point states.
        /// </summary>
        STATE_GAME,
        STATE_POINT,
        STATE_POINT_SET,
        STATE_POINT_MATCH,
        STATE_CHANGE_COURT,
        /// <summary>
        /// STATE_REPLAY plays the recorded rally; STATE_REPLAY_FADE then waits for the fade that
        /// follows playback.
        /// </summary>
        STATE_REPLAY,
        STATE_REPLAY_FADE
    };

    public bool IsGameComplete { get { return isGameComplete; } }
    // CPU for each team
    public VolleyAI managerAI;

    // score manager
    public ManagerScore managerScore;

	/// <summary>
	/// Replaced in Awake by the ManagerGUI found on the object named Canvas.
	/// </summary>
	public ManagerGUI managerGUI;

    /// <summary>
    /// Taken from ManagerTournament.singleton in Awake and read when a match ends.
    /// </summary>
    protected ManagerTournament managerTournament;

    /// <summary>
    /// SetServeTeam maps TEAM_A to 0 and every other team to 1; the value indexes managerAI.teams,
    /// and 1 - serveTeam is the receiving team.
    /// </summary>
    public int   serveTeam		    = 0;			// Team in the serving position (0 or 1)
    [HideInInspector] 
    public ManagerGesture managerGesture;
    
    // the referee
	public Referee gameReferee;
	/// <summary>
	/// Animated serve props found under the parent in Start; while a serve animation plays,
	/// BallServiceUpdate copies their position to the real ball.
	/// </summary>
	protected GameObject pallaServizio;
    protected GameObject pallaServizioSalto;
	
	// game state
	public GameState stateCurrent   = GameState.STATE_NONE; // current state
    public GameState stateNext      = GameState.STATE_NONE; // next frame state

    public GameplayDifficulty levelDifficulty = ManagerGame.GameplayDifficulty.EASY;

    public int squadIdTeamA = 0;
    public int squadIdTeamB = 0;

    public TeamCustomizationData.TeamGenderType teamGenderType = TeamCustomizationData.TeamGenderType.Male;
	
	// music
	public AudioClip musicWin;
	public AudioClip musicLose;

    // ball and field transformation
    protected bool needToChangeCourt    = false;
    /// <summary>
    /// Pushed to the ball every frame in PreUpdate and divided by 6 to set character and
    /// serve-animation playback speed; at the default 1.0 the clips run at 1/6 speed.
    /// </summary>
    public float ballSpeed              = 1.0f;
    public Ball ball                    = null;
	public GameObject ballShadow	    = null;
	public GameObject ballTrail		    = null;
	
    // cameras
    [HideInInspector]
    public GameObject cameraMain        = null;
    /// <summary>
    /// Object found by the Ball tag; the replay cameras track it, and ReplaySetBestCamera does
    /// nothing while it is null.
    /// </summary>
    [HideInInspector]
    public GameObject ballReplay        = null;
    /// <summary>
    /// The Replay_Cameras parent object; each of its children is a candidate replay view.
    /// </summary>
    [HideInInspector]
    public GameObject cameraReplay      = null;
    /// <summary>
    /// The replay camera currently enabled and tagged MainCamera, or null; ReplayResetGameCamera
    /// hands the tag back to cameraMain.
    /// </summary>
    [HideInInspector]
    public GameObject cameraReplayLast  = null;
    
    /// <summary>
    /// When true, the replay cameras also drive the view during normal play, using the ball found
    /// by tag in Reset and after each replay.
    /// </summary>
    public	bool useReplayCameraInGame = false;
    protected ManagerCameraIntro cameraIntro;

    // state timer
    [HideInInspector]
    public int      ballTouches         = 0;
    /// <summary>
    /// Set to 0 when the serve leaves STATE_SERVE_GO and raised by one in each BallTo* call
    /// whichever team hits; NotifyBallCollision treats a value of 1 as a rally with a single
    /// counted touch.
    /// </summary>
    [HideInInspector]
    public int      ballTouchesTotal	= 0;	// Total number of times the server's team touched the ball
    [HideInInspector]
    public PlayerAI ballTarget          = null;
    /// <summary>
    /// ChangingState sets this back to 0 after UpdateTimer has already run in the same PreUpdate,
    /// so the first Update branch of each new state sees exactly 0.
    /// </summary>
    [HideInInspector]
    public double   timer               = 0.0;	// Animation frame time - counted up only once per frame update
    /// <summary>
    /// Advances only in STATE_GAME and during replay playback, is zeroed when the rally starts, and
    /// is overwritten by GetMostInterestingTime in STATE_REPLAY.
    /// </summary>
    [HideInInspector]
    public float    setTime			    = 0.0f;	// length of set so far. elapsed time, including pauses

    /// <summary>
    /// Collects timed rally events through SaveEvent; it is cleared at each serve and searched in
    /// STATE_REPLAY to choose where playback starts.
    /// </summary>
    public ManagerGameEvents managerEvents = new ManagerGameEvents();

    // cache
    protected PlayerTeam lastPointTeam  = PlayerTeam.TEAM_NONE;

    public int LocalTeam { get { return localTeam; } }
    protected int localTeam = 0;

    // random state and debug
    public bool gameRandomStateSet = false;
    /// <summary>
    /// Saved by Reset outside debug mode; in debug mode Reset restores it, so the same random
    /// sequence repeats.
    /// </summary>
    public UnityEngine.Random.State gameRandomState;

    public bool debugMode = false;
    public bool verbose = false;
    public bool verboseCoverage = false;
    public bool doBlocks = false;
    public bool doReplay = false;
    /// <summary>
    /// Set by NotifyBallCollision when the rally ended after a single counted touch; it suppresses
    /// the replay even when doReplay is on.
    /// </summary>
    protected bool skipReplay = false;

    // customization
    public TeamCustomizationData teamCustomizationData;
    public TeamAssetData teamAssetData;
    public bool debugDisableGui = false;
    /// <summary>
    /// One flag per team, drawn at random in PlayerCustomize. When true the two saved characters
    /// swap slots and, in mixed teams, slot 0 becomes the male player.
    /// </summary>
    public bool[] isTeamReversed = new bool[2];

    /// <summary>
    /// When false, Update skips PreUpdate, so the timer does not advance and queued states are not
    /// applied unless a derived class calls PreUpdate itself.
    /// </summary>
    protected bool autoPreUpdate = true;
    protected bool autoPostUpdate = true;
    protected string gameSpeedString = "1.0";

    /// <summary>
    /// Mirrors the gender assignment made in PlayerCustomize. Example: a mixed team that is not
    /// reversed gives member 0 false and member 1 true; a reversed one gives member 0 true and
    /// member 1 false.
    /// </summary>
    public bool IsPlayerMale(PlayerTeam teamId, int teamMember)
    {
        // Out-of-range team values are clamped to 0 or 1 so the isTeamReversed lookup stays within
        // its two entries.
        int teamIndex = Mathf.Clamp((int)teamId, 0, 1);

        switch (teamGenderType)
        {
            case TeamCustomizationData.TeamGenderType.Male:
                return true;

            case TeamCustomizationData.TeamGenderType.Female:
                return false;

            case TeamCustomizationData.TeamGenderType.Mixed:
                if (isTeamReversed[teamIndex] == false)
                {
                    return teamMember != 0;
                }
                return teamMember == 0;

            // Any other gender type is treated as male.
            default:
                return true;
        }
    }

    ///////////////
    //
    // Replay functions
    //
    
    protected void ReplayFindBall()
    {
        // Stores whichever object FindGameObjectWithTag returns first, or null when none carries
        // the tag.
        ballReplay = GameObject.FindGameObjectWithTag("Ball");
    }

    /// <summary>
    /// Returns the MainCamera tag from the last replay camera to cameraMain, so later Camera.main
    /// lookups resolve to the gameplay camera again.
    /// </summary>
    protected void ReplayResetGameCamera()
    {
        if (cameraReplayLast != null)
        {
            cameraReplayLast.SetActive(false);
            cameraReplayLast.tag = "Untagged";
        }
        
        cameraMain.SetActive(true);
        cameraMain.tag = "MainCamera";
    }

    // much simpler replay camera system
    protected void ReplaySetBestCamera()
    {
        // Picks, on each call, the child of Replay_Cameras nearest the ball. Example: children at
        // distances 12, 5 and 9 from the ball select the second one. The previous camera is
        // untagged and disabled first, then the chosen one is tagged MainCamera and enabled, so
        // only one replay camera is live at a time.
        if (ballReplay == null)
        {
            Debug.LogWarning("Can't find ball used for replay");
            return;
        }

        if (cameraReplay == null)
        {
            return;
        }

        float      best       = float.MaxValue;
        Transform  target     = null;
        bool       cameraChanged= false;

        if (cameraReplayLast != null)
        {
            cameraReplayLast.tag = "Untagged";
            cameraReplayLast.SetActive(false);
        }

        Vector3 ballPosition = ballReplay.transform.position;

        foreach (Transform child in cameraReplay.transform)
        {
            float dist = Vector3.Distance(ballPosition, child.position);

            // Strict less-than keeps the earlier child when two are equally near.
            if (dist < best)
            {
                best   = dist;
                target = child;
            }
        }

        // The gameplay camera is switched off while a replay camera is in use;
        // ReplayResetGameCamera turns it back on.
        cameraMain.SetActive(false);
        
        // ForceLook is called only when a different camera is chosen; a camera that stays selected
        // just gets UpdateCamera.
        if (cameraReplayLast != target.gameObject)
        {
            cameraReplayLast     = target.gameObject;
            cameraReplayLast.tag = "MainCamera";
            cameraChanged        = true;
        }

        // Reactivated on every call because it was disabled above even when it is chosen again.
        cameraReplayLast.SetActive(true);
        cameraReplayLast.GetComponent<CameraTracker>().trackingObject = ballReplay;

        if (cameraChanged)
        {
            cameraReplayLast.GetComponent<CameraTracker>().ForceLook();
        }

        cameraReplayLast.GetComponent<CameraTracker>().UpdateCamera();
    }



    /// <summary>
    /// Places the gameplay camera for the current court and serve. A true _serve asks for a close
    /// side view with servePositionLock on and tracking off; false gives the wide view with
    /// tracking on.
    /// </summary>
    protected virtual void SetupCamera(bool _serve)
    {
		// _serve è passato come true dalla StartCamera

        int serveFront = 0;

        if (_serve)
        {
            // In VS mode the serving team's side picks the view, flipped after a court change.
            // Example: serveTeam 1 on court 1 gives serveFront 0, the end at z = -10.
            if (managerGesture.m_Mode == ManagerGesture.GestureMode.MODE_VS)
            {                
                serveFront = serveTeam; // per modalità vs
                if (court == 1)
                {
                    serveFront = 1 - serveFront;
                }
            }
            else
            {
                // partita singolo o coop
                if (serveTeam != 0) // primo team
                {
                    // Outside VS mode only team 0 gets the serve close-up; when the other team
                    // serves, the wide view is kept.
                    _serve = false;
                }
            }
        }

        // When _serve is false serveFront stays 0, so the wide VS view always sits behind the z =
        // -10 end.
        if (managerGesture.m_Mode == ManagerGesture.GestureMode.MODE_VS)
        {
            if (serveFront == 0)
            {
                Vector3 cameraPosition = new Vector3(0f, 5.78f, -10f);
                // The tracker receives the wide position as its target before cameraPosition is
                // overwritten with the serve close-up, so the transform starts close while the
                // tracker keeps the wide spot for later.
                Camera.main.GetComponent<CameraTracker>().SetTargetPosition(cameraPosition);
                Camera.main.GetComponent<CameraTracker>().servePositionLock = _serve;
                Camera.main.GetComponent<CameraTracker>().tracking = !_serve;
                // The parent's rotation is cleared so the Euler angles below act as world angles.
                Camera.main.transform.parent.rotation = Quaternion.identity;
                if (_serve)
                {
                    cameraPosition = new Vector3(-12f, 2f, -3f);
                    Camera.main.transform.rotation = Quaternion.Euler(new Vector3(12f, 90f, 0f));
                }
                else
                {
                    Camera.main.transform.rotation = Quaternion.Euler(new Vector3(12f, 0f, 0f));
                }
                Camera.main.transform.position = cameraPosition;
            }
            if (serveFront == 1)
            {
                Vector3 cameraPosition = new Vector3(0f, 5.78f, 10f);
                Camera.main.GetComponent<CameraTracker>().SetTargetPosition(cameraPosition);
                Camera.main.GetComponent<CameraTracker>().servePositionLock = _serve;
                Camera.main.GetComponent<CameraTracker>().tracking = !_serve;
                Camera.main.transform.parent.rotation = Quaternion.identity;
                if (_serve)
                {
                    cameraPosition = new Vector3(12f, 2f, 3f);
                    Camera.main.transform.rotation = Quaternion.Euler(new Vector3(12f, 270f, 0f));
                }
                else
                {
                    Camera.main.transform.rotation = Quaternion.Euler(new Vector3(12f, 180f, 0f));
                }
                Camera.main.transform.position = cameraPosition;
            }
        }
        else
        {
            // Single and coop views look along the x axis from the end of the current court: x =
            // -15 facing yaw 90 on court 0, x = 15 facing yaw 270 on court 1.
            if (court == 0)
            {
                Vector3 cameraPosition = new Vector3(-15f, 5.78f, 0f);
                Camera.main.GetComponent<CameraTracker>().SetTargetPosition(cameraPosition);
                Camera.main.GetComponent<CameraTracker>().servePositionLock = _serve;
                Camera.main.GetComponent<CameraTracker>().tracking = !_serve;
                if (_serve)
                {
                    cameraPosition = new Vector3(-12f, 2f, -3f);
                }
                Camera.main.transform.parent.rotation = Quaternion.identity;
                Camera.main.transform.rotation = Quaternion.Euler(new Vector3(12f, 90f, 0f));
                Camera.main.transform.position = cameraPosition;
            }
            if (court == 1)
            {
                Vector3 cameraPosition = new Vector3(15f, 5.78f, 0f);
                Camera.main.GetComponent<CameraTracker>().SetTargetPosition(cameraPosition);
                Camera.main.GetComponent<CameraTracker>().servePositionLock = _serve;
                Camera.main.GetComponent<CameraTracker>().tracking = !_serve;
                if (_serve)
                {
                    cameraPosition = new Vector3(12f, 2f, 3f);
                }
                Camera.main.transform.parent.rotation = Quaternion.identity;
                Camera.main.transform.rotation = Quaternion.Euler(new Vector3(12f, 270f, 0f));
                Camera.main.transform.position = cameraPosition;
            }
        }		
    }


    #region ReplayFPS

    /// <summary>
    /// Replay frame-rate sampling: UpdateReplayFrequency runs each frame of
    /// STATE_SERVE_READY_CAMERA, and SetReplayFrequency turns the average into the recording
    /// interval when the rally starts.
    /// </summary>
    int fpsFrames = 0;
    float fpsAccum = 0;
    int fpsFramesSkip = 10;
    int replayFrameCount = 0;

    void UpdateReplayFrequency()
    {
        fpsFrames++;
        // The first fpsFramesSkip frames are counted but not sampled. timeScale / deltaTime is the
        // real frame rate, since deltaTime is already scaled.
        if ( fpsFrames > fpsFramesSkip )
            fpsAccum += Time.timeScale / Time.deltaTime;
    }

    void SetReplayFrequency()
    {
        // Averages only the sampled frames. Example: 70 frames at 1/60 s of real time give 60
        // samples of 60, so fps is 60, the recording interval 1/60 s, and replayFrameTime
        // timeScale / 60.
        float fps = fpsAccum / (fpsFrames - fpsFramesSkip);
        EZReplayManager.setRecordingInterval(1f / fps);
        managerEvents.replayFrameTime = Time.timeScale / fps;
        // Counters restart so the next serve measures the frame rate afresh.
        fpsFrames = 0;
        fpsAccum = 0f;
    }

    #endregion


    /// <summary>
    /// Builds a Resources path with the team number zero-padded to two digits. Example: (3, 0,
    /// true) gives Textures/SquadMob/Male/Squad03_M_A; index 1 with false uses the Female folder, F
    /// and B.
    /// </summary>
    public static string GetSkinName(int iTeam, int iIdx, bool _male)
    {
        return string.Format("Textures/SquadMob/{0}/Squad{1:00}_{2}_{3}", _male ? "Male":"Female", iTeam, _male ? "M" : "F", (iIdx == 0) ? "A" : "B");
    }

    /// <summary>
    /// Re-skins object g with the body texture for player i's squad. Squad ids are shifted by one
    /// to match the texture names, and i % 2 picks the A or B skin, then ConfigurePlayer receives
    /// _szParams.
    /// </summary>
    void PlayerCustomizeReplay(GameObject g, int i, string _type, string _szParams, bool _male)
    {
        int iTeam = 0;
        // A player on neither team keeps iTeam 0.
        if (managerAI.players[i].teamId == PlayerTeam.TEAM_A)
        {
            iTeam = squadIdTeamA + 1;
        }

        if (managerAI.players[i].teamId == PlayerTeam.TEAM_B)
        {
            iTeam = squadIdTeamB + 1;
        }
        
        string szResName = GetSkinName(iTeam, i % 2, _male);

        Texture tx = (Texture)Resources.Load(szResName);
        
        PlayerCustomize pc = g.GetComponentInChildren<PlayerCustomize>();
        if (pc != null)
        {
            // sostituisco la texture del corpo
            // find the correct material
            for (int j = 0; j < pc.m_Body.GetComponent<Renderer>().materials.Length; j++)
            {
                // Materials are matched by name prefix because a renderer's material instances
                // carry a suffix after the shared material's name; the matched instance is stored
                // back so later lookups use it.
                if (pc.m_Body.GetComponent<Renderer>().materials[j].name.StartsWith(pc.m_BodyMaterial.name))
                {
                    pc.m_Body.GetComponent<Renderer>().materials[j].SetTexture("_MainTex", tx);

                    pc.m_BodyMaterial = pc.m_Body.GetComponent<Renderer>().materials[j];
                }
            }
            // set the correct skin
            pc.ConfigurePlayer(_szParams);
        }
    }


    /// <summary>
    /// Builds one player's look from saved indexes: instantiates the body prefab under the player's
    /// first child, registers it for replay recording, swaps the uniform, skin and eye materials,
    /// then attaches optional hair, facial hair, hat and glasses to the head attachment point. An
    /// index of -1 skips an optional piece. Example: a male with characterIndex 2 loads Characters
    /// Customizable/Man2_Prefab.
    /// </summary>
    private void LoadCharacterFromData(int playerIndex, int teamIndex, int characterIndex, int skinIndex, int hairIndex, int hairColorIndex, int facialHairIndex,int facialHairColorIndex, int eyeColorIndex, int hatIndex, int glassesIndex, bool isMale)
    {
        Debug.Log("Team Index: " + teamIndex);
        //Load Character base mesh. Scale animation time.
        string characterResourcePath = "Characters Customizable";

        string baseFolderPath = characterResourcePath + "/";
        string temporaryCharacterName;


//--------------------------------------------------------------CHARACTERS--------------------------------------------------------------------------

        if (isMale == false)
            temporaryCharacterName = "Girl" + characterIndex + "_Prefab";
        else
            temporaryCharacterName = "Man" + characterIndex + "_Prefab";

        baseFolderPath = baseFolderPath + temporaryCharacterName;

        GameObject characterObject = Instantiate(Resources.Load(baseFolderPath)) as GameObject;

        // A zero local pose puts the mesh exactly on the player's pivot.
        characterObject.transform.parent = managerAI.players[playerIndex].transform.GetChild(0);
        characterObject.transform.localPosition = Vector3.zero;
        characterObject.transform.localRotation = Quaternion.identity;

        // Registering here makes every player built this way part of the rally recordings.
        EZReplayManager.mark4Recording(managerAI.players[playerIndex].gameObject);
        

        // The player is told its mesh name and transform right after parenting, before the
        // materials are changed.
        managerAI.players[playerIndex].SetMeshType(characterObject.name);
        managerAI.players[playerIndex].PlayerCreated(characterObject.transform);

        // Every clip plays at ballSpeed / 6, the same rate BallPlayService gives the serve-ball
        // animations.
        foreach (AnimationState state in characterObject.GetComponent<Animation>())
        {
            state.speed = ballSpeed / 6f;
        }

//-------------------------------------------BLOB SHADOW--------------------------------------------------------------------------

        BlobShadow bs = characterObject.GetComponentInChildren<BlobShadow>();
        if (bs)
        {
            // The blob shadow follows the spine bone found by name rather than the character's
            // root.
            bs.track = PlayerAI.FindChildRecursive(characterObject.transform, "Volley_Spine").gameObject;
        }

//-------------------------------------------CHARACTER USES THREE MATERIALS, ONE FOR UNIFORM, ONE FOR SKIN, ONE FOR EYES--------------------------------------

        SkinnedMeshRenderer meshRenderer = characterObject.GetComponentInChildren<SkinnedMeshRenderer>();

        // Renderer.materials hands back a copy of the array, so slots are edited here and the
        // whole array is assigned back to the renderer after the eyes.
        Material[] characterMaterials = meshRenderer.materials;

        // Tells which slot of that array holds the uniform, the skin and the eyes.
        CharacterMaterialIndexes characterMaterialIndexes = characterObject.GetComponent<CharacterMaterialIndexes>();

//-------------------------------------------UNIFORM--------------------------------------------------------------------------

        #region UNIFORM

        baseFolderPath = characterResourcePath + "/";

        // The uniform is taken from teamAssetData indexed by the squad id passed as teamIndex, so
        // both players of a squad wear the same one.
        if (!isMale)
            baseFolderPath = baseFolderPath + "Girl Materials/" + teamAssetData.uniform[teamIndex];
        else
            baseFolderPath = baseFolderPath + "Man Materials/" + teamAssetData.uniform[teamIndex];

        Material newMaterial = Resources.Load(baseFolderPath, typeof(Material)) as Material;
        characterMaterials[characterMaterialIndexes.uniform] = newMaterial;

        #endregion

//-------------------------------------------SKIN--------------------------------------------------------------------------

        #region SKIN

        baseFolderPath = characterResourcePath + "/";

        // Skin and eyes use numbered materials, e.g. Skin_Color2 for skinIndex 2, in the Girl or
        // Man folder.
        if (!isMale)
            baseFolderPath = baseFolderPath + "Girl Materials/Skin_Color" + skinIndex;
        else
            baseFolderPath = baseFolderPath + "Man Materials/Skin_Color" + skinIndex;
            

        newMaterial = Resources.Load(baseFolderPath, typeof(Material)) as Material;
        characterMaterials[characterMaterialIndexes.skin] = newMaterial;

        #endregion

//-------------------------------------------EYES--------------------------------------------------------------------------

        #region EYES

        baseFolderPath = characterResourcePath + "/";

        if (!isMale)
            baseFolderPath = baseFolderPath + "Girl Materials/Eye_Color" + eyeColorIndex;
        else
            baseFolderPath = baseFolderPath + "Man Materials/Eye_Color" + eyeColorIndex;


        newMaterial = Resources.Load(baseFolderPath, typeof(Material)) as Material;
        characterMaterials[characterMaterialIndexes.eyes] = newMaterial;

//---------------------------------------------------------------------------------------

        meshRenderer.materials = characterMaterials;

        #endregion

//-------------------------------------------HAIR--------------------------------------------------------------------------

        #region HAIR

        GameObject hairObject = null;

        // -1 means no hair. The material path pairs the hair style with its colour, e.g.
        // Hair3_Color1 for hairIndex 3 and hairColorIndex 1.
        if (hairIndex > -1)
        {
            baseFolderPath = characterResourcePath + "/";

            if (isMale == false)
                baseFolderPath = baseFolderPath + "GirlHair" + hairIndex + "_Prefab";
            else
                baseFolderPath = baseFolderPath + "ManHair" + hairIndex + "_Prefab";

            hairObject = Instantiate(Resources.Load(baseFolderPath)) as GameObject;
            hairObject.transform.SetParent(characterObject.GetComponent<CharacterAttachmentPoints>().head);

            hairObject.transform.localPosition = Vector3.zero;
            hairObject.transform.localEulerAngles = Vector3.zero;
        }

        // The colour is applied only when a hair object was created.
        if (hairObject)
        {
            Renderer renderer = hairObject.GetComponentInChildren<Renderer>();

            baseFolderPath = characterResourcePath + "/";

            if (isMale == false)
                baseFolderPath = baseFolderPath + "Girl Materials/Hair" + hairIndex + "_Color" + hairColorIndex;
            else
                baseFolderPath = baseFolderPath + "Man Materials/Hair" + hairIndex + "_Color" + hairColorIndex;


            newMaterial = Resources.Load(baseFolderPath, typeof(Material)) as Material;
            renderer.material = newMaterial;
        }

        #endregion

//-------------------------------------------FACIAL HAIR--------------------------------------------------------------------------

        #region FACIAL HAIR

        GameObject facialHairObject = null;

        baseFolderPath = characterResourcePath + "/";

        // Facial hair always uses the Man prefab and material paths, whatever isMale is.
        if (facialHairIndex > -1)
        {
            //For now we've made this section only male dependent because we want this only for male prefabs. 
            baseFolderPath = baseFolderPath + "Man_FacialHair" + facialHairIndex + "_Prefab";
            facialHairObject = Instantiate(Resources.Load(baseFolderPath)) as GameObject;
            facialHairObject.transform.SetParent(characterObject.GetComponent<CharacterAttachmentPoints>().head);

            facialHairObject.transform.localPosition = Vector3.zero;
            facialHairObject.transform.localEulerAngles = Vector3.zero;
        }

        if (facialHairObject)
        {
            Renderer renderer = facialHairObject.GetComponentInChildren<Renderer>();

            baseFolderPath = characterResourcePath + "/" + "Man Materials/FacialHair_Color" + facialHairColorIndex;
            newMaterial = Resources.Load(baseFolderPath, typeof(Material)) as Material;
            renderer.material = newMaterial;
        }

        #endregion

//-------------------------------------------HAT--------------------------------------------------------------------------

        #region HAT

        GameObject hatObject;

        // Hats and glasses keep their prefab materials; only their placement on the head is set.
        if (hatIndex > -1)
        {
            baseFolderPath = characterResourcePath + "/";

            if (isMale == false)
                baseFolderPath = baseFolderPath + "GirlHat" + hatIndex + "_Prefab";
            else
                baseFolderPath = baseFolderPath + "ManHat" + hatIndex + "_Prefab";


            hatObject = Instantiate(Resources.Load(baseFolderPath)) as GameObject;
            hatObject.transform.SetParent(characterObject.GetComponent<CharacterAttachmentPoints>().head);

            hatObject.transform.localPosition = Vector3.zero;
            hatObject.transform.localEulerAngles = Vector3.zero;
        }

        #endregion

//-------------------------------------------GLASSES--------------------------------------------------------------------------

        #region GLASSES
        GameObject glassesObject;
        if (glassesIndex > -1)
        {
            baseFolderPath = characterResourcePath + "/";

            if (isMale == false)
                baseFolderPath = baseFolderPath + "GirlGlasses" + glassesIndex + "_Prefab";
            else
                baseFolderPath = baseFolderPath + "ManGlasses" + glassesIndex + "_Prefab";

            glassesObject = Instantiate(Resources.Load(baseFolderPath)) as GameObject;
            glassesObject.transform.SetParent(characterObject.GetComponent<CharacterAttachmentPoints>().head);

            glassesObject.transform.localPosition = Vector3.zero;
            glassesObject.transform.localEulerAngles = Vector3.zero;
        }
        #endregion
    }

    /// <summary>
    /// Loads saved character data per squad and builds all four players: slots 0 and 1 for team A,
    /// 2 and 3 for team B. Team A's data is consumed before team B's is loaded because
    /// LoadCharacterDataFromPrefs refills the same teamData.
    /// </summary>
    protected void PlayerCustomize()
    {
        Debug.Log("SquadIdTeamA: " + squadIdTeamA);
	    teamCustomizationData.LoadCharacterDataFromPrefs(squadIdTeamA, teamGenderType);

        // A coin flip decides whether the saved order is swapped; IsPlayerMale reads the same flag
        // later.
        isTeamReversed[0] = DM_Random.RandomBoolean();

        bool[] isPlayerMale = new bool[2];

        switch (teamGenderType)
        {
            case TeamCustomizationData.TeamGenderType.Male:
                for (int i = 0; i < 2; i++)
                    isPlayerMale[i] = true;
                break;

            case TeamCustomizationData.TeamGenderType.Female:
                for (int i = 0; i < 2; i++)
                    isPlayerMale[i] = false;
                break;

            case TeamCustomizationData.TeamGenderType.Mixed:

                // Mixed teams put the female in slot 0 unless reversed. Example: reversed true
                // gives slot 0 male and dataIndex 1, so slot 0 takes the second saved character.
                if (isTeamReversed[0] != true)
                {
                    isPlayerMale[0] = false;
                    isPlayerMale[1] = true;
                }
                else
                {
                    isPlayerMale[0] = true;
                    isPlayerMale[1] = false;
                }
                break;
        }

        for (int i = 0; i < 2; i++)
        {
            // dataIndex selects which saved character this slot takes: slot i, or 1 - i when the team
            // is reversed.
            int dataIndex = i;

            if(isTeamReversed[0] == true)
            {
                dataIndex = 1 - dataIndex;
            }
         
            LoadCharacterFromData(i, squadIdTeamA, 
                                teamCustomizationData.teamData[dataIndex].characterIndex, teamCustomizationData.teamData[dataIndex].skinIndex, teamCustomizationData.teamData[dataIndex].hairIndex,
                                teamCustomizationData.teamData[dataIndex].hairColorIndex, teamCustomizationData.teamData[dataIndex].facialHairIndex, teamCustomizationData.teamData[dataIndex].facialHairColorIndex, teamCustomizationData.teamData[dataIndex].eyeColorIndex,
                                teamCustomizationData.teamData[dataIndex].hatIndex, teamCustomizationData.teamData[dataIndex].glassesIndex, isPlayerMale[i]);
        }
        Debug.Log("SquadIdTeamB: " + squadIdTeamB);
        teamCustomizationData.LoadCharacterDataFromPrefs(squadIdTeamB, teamGenderType);

        // Team B gets its own independent coin flip.
        isTeamReversed[1] = DM_Random.RandomBoolean();

        switch (teamGenderType)
        {
            case TeamCustomizationData.TeamGenderType.Male:
                for (int i = 0; i < 2; i++)
                    isPlayerMale[i] = true;
                break;

            case TeamCustomizationData.TeamGenderType.Female:
                for (int i = 0; i < 2; i++)
                    isPlayerMale[i] = false;
                break;

            case TeamCustomizationData.TeamGenderType.Mixed:

                if (isTeamReversed[1] != true)
                {
                    isPlayerMale[0] = false;
                    isPlayerMale[1] = true;
                }
                else
                {
                    isPlayerMale[0] = true;
                    isPlayerMale[1] = false;
                }
                break;
        }

        for (int i = 0; i < 2; i++)
        {
            int dataIndex = i;

            if (isTeamReversed[1] == true)
            {
                dataIndex = 1 - dataIndex;
            }

            // Offset by two so team B fills managerAI.players 2 and 3.
            LoadCharacterFromData(i + 2, squadIdTeamB,
                                teamCustomizationData.teamData[dataIndex].characterIndex, teamCustomizationData.teamData[dataIndex].skinIndex, teamCustomizationData.teamData[dataIndex].hairIndex,
                                teamCustomizationData.teamData[dataIndex].hairColorIndex, teamCustomizationData.teamData[dataIndex].facialHairIndex, teamCustomizationData.teamData[dataIndex].facialHairColorIndex, teamCustomizationData.teamData[dataIndex].eyeColorIndex,
                                teamCustomizationData.teamData[dataIndex].hatIndex, teamCustomizationData.teamData[dataIndex].glassesIndex, isPlayerMale[i]);
        }
    }

    protected void PlayerShowAll(bool _bShow)
    {
        // Expects managerAI.players to hold at least the four players 0 to 3.
        managerAI.players[0].Show(_bShow);
        managerAI.players[1].Show(_bShow);
        managerAI.players[2].Show(_bShow);
        managerAI.players[3].Show(_bShow);
	}

	#region Init and restart of the game
	// reset gameplay
	protected void Reset()
	{
        // In debug mode the random state saved by an earlier Reset is restored so the sequence
        // repeats; otherwise the current state is stored for that purpose.
        if(debugMode == true)
        {
            if(gameRandomStateSet == true)
            {
                UnityEngine.Random.state = gameRandomState;
            }
        }
        else
        {
            gameRandomState     = UnityEngine.Random.state;
            gameRandomStateSet  = true;
        }

        managerScore.Reset();
        // Clearing both states makes the next Update run the STATE_NONE branch, which requests
        // STATE_INTRO.
        stateCurrent         = GameState.STATE_NONE;
        stateNext            = GameState.STATE_NONE;
        timer                = 0.0;
        if (useReplayCameraInGame)
        {
            ReplayFindBall();
        }
    }
    #endregion

    /// <summary>
    /// Only queues the state; PreUpdate applies it through ChangingState on a later Update, and a
    /// second call before then replaces the first request.
    /// </summary>
    protected virtual void ChangeState(GameState _eState)
	{
        stateNext            = _eState;
        if (verbose)
        {
            Debug.Log("Change game state " + _eState);
        }
    }

    /// <summary>
    /// Any team other than TEAM_A, including TEAM_NONE, becomes index 1.
    /// </summary>
    protected virtual void SetServeTeam(PlayerTeam _teamId)
    {
        if (_teamId == PlayerTeam.TEAM_A)
        {
            serveTeam = 0;
        }
        else
        {
            serveTeam = 1;
        }
    }

    public void ExitReplay()
    {
        PlayerShowAll(true);
    }

    /// <summary>
    /// Stamps the event with setTime so STATE_REPLAY can find the moment in the rally.
    /// </summary>
    public void SaveEvent(ManagerGameEvents.Events _event)
    {
        managerEvents.Save(_event, setTime);
    }
	
	// GESTIONE DELLE LUCI DIURNE E NOTTURNE DEL CAMPO
    protected void SetupLights(string _szSideOld, string _szSideNew)
	{
        // Disables every light on objects tagged with the old side, then enables those tagged with
        // the new side; each tagged object is expected to carry a Light.
        GameObject[] goSide = GameObject.FindGameObjectsWithTag(_szSideOld);
        foreach (GameObject c in goSide)
        {
            c.GetComponent<Light>().enabled = false;
        }

        goSide = GameObject.FindGameObjectsWithTag(_szSideNew);
        foreach (GameObject c in goSide)
        {
            c.GetComponent<Light>().enabled = true;
        }
    }

	// audio source
	public void RefereeAudio(int id)
	{
        // Plays the AudioSource on the parent's child named SfxFischio.
        gameObject.transform.parent.FindChild("SfxFischio").gameObject.GetComponent<AudioSource>().Play();
	}
	// audio public
	public void PublicAudio(int id)
	{
        gameObject.transform.parent.FindChild("SfxPublic0").gameObject.GetComponent<AudioSource>().Play();
    }

    /// <summary>
    /// Takes the match settings from ManagerVolleyGame unless debugMode is set, in which case the
    /// inspector values stay. Multiplayer always plays at HARD, and the set count and set lengths
    /// are copied into managerScore here, before Start calls Reset.
    /// </summary>
    protected void Awake()
    {
        instance         = this;

        managerTournament = ManagerTournament.singleton;

		managerGesture   = GetComponent<ManagerGesture>();

        // manager gui
        managerGUI       = GameObject.Find("Canvas").GetComponent<ManagerGUI>();

        // The game starts at the chosen speed; the intro and point states set the time scale to 1
        // and STATE_SERVE_GO restores it.
        Time.timeScale = ManagerVolleyGame.instance().GetGameSpeed();
        if(debugMode == false)
        {
            
            if(ManagerVolleyGame.instance().isMultiplayer == true)
            {
                levelDifficulty = GameplayDifficulty.HARD;
            }
            else
            {
                levelDifficulty = ManagerVolleyGame.instance().levelDifficulty;
            }

			squadIdTeamA = ManagerVolleyGame.instance().chooseTeamA;
			squadIdTeamB = ManagerVolleyGame.instance().chooseTeamB;
			
            managerGesture.m_Mode = ManagerVolleyGame.instance().playMode;
            teamGenderType = ManagerVolleyGame.instance().teamGenderType;

            managerScore.countSet = ManagerVolleyGame.instance().setCount;
            managerScore.scoreToWinSet = ManagerVolleyGame.instance().setLength;
            managerScore.scoreToWinLastSet = ManagerVolleyGame.instance().lastSetLength;
        }

        GetComponent<ManagerGesture>().SetDifficulty(levelDifficulty);

        if (ball == null)
        {
            Debug.LogWarning("Ball is AWOL on Awake");
        }
    }

    /// <summary>
    /// The destination object takes the source object's position and rotation, so each beach
    /// player gets its intro marker's pose.
    /// </summary>
    protected void CopyTransform(string destination, string source)
    {
        GameObject dst = GameObject.Find(destination);
        GameObject src = GameObject.Find(source);

        // Nothing happens if either name is missing from the scene.
        if(dst != null && src != null)
        {
            dst.transform.position = src.transform.position;
            dst.transform.rotation = src.transform.rotation;
        }
    }

    // Starts first state of current game state (called by scene)
    protected void Start()
    {
        // Setup runs in a fixed order: serve props, referee and cameras, human player count, court
        // and lights, intro poses, player creation, the GUI, and finally Reset, which clears the
        // states so the first Update begins the intro.
        doReplay      = false;

        if (GetComponent<AudioSource>() == null)
        {
            gameObject.AddComponent<AudioSource>();
        }
		
        gameReferee        = null;
        // The serve props must exist as children of the same parent as this object.
        pallaServizio      = gameObject.transform.parent.FindChild("palla_Servizio").gameObject;
        pallaServizioSalto = gameObject.transform.parent.FindChild("palla_Servizio_salto").gameObject;
		
        GameObject taggedObject = GameObject.FindGameObjectWithTag("Referee");
        if (taggedObject != null)
        {
            gameReferee = taggedObject.GetComponent<Referee>();
        }
		

		cameraMain   = null;
		cameraReplay = null;

        cameraMain   = GameObject.FindGameObjectWithTag("MainCamera");
        cameraReplay = GameObject.Find("Replay_Cameras");

        // All replay cameras start disabled; ReplaySetBestCamera enables one at a time.
        if (cameraReplay != null)
        {
            foreach (Transform child in cameraReplay.transform)
            {
                child.gameObject.SetActive(false);
            }
        }
        // intro cameras
        taggedObject = GameObject.FindGameObjectWithTag("IntroCamera");
        if (taggedObject != null)
        {
            cameraIntro = taggedObject.GetComponent<ManagerCameraIntro>();
        }

        // nPlayers is the number of human inputs InputManager must wait for: VS and COOP need 2
        // (VS also lets team 1 use gestures), AI needs none and turns off team 0's gestures, and
        // any other mode keeps 1.
        int nPlayers = 1;

        managerAI.teams[0].useGestures      = true;
        managerAI.teams[1].useGestures      = false;

        if (managerGesture.m_Mode == ManagerGesture.GestureMode.MODE_VS)
        {
            managerAI.teams[1].useGestures  = true;
            nPlayers                        = 2;
        }

        if (managerGesture.m_Mode == ManagerGesture.GestureMode.MODE_COOP)
        {
            nPlayers = 2;
        }

        if (managerGesture.m_Mode == ManagerGesture.GestureMode.MODE_AI)
        {
            managerAI.teams[0].useGestures = false;
            nPlayers = 0;
        }

        InputManager.SetRequiredPlayersNum(nPlayers);
		
		// Court 0 with side A lit is the starting layout that ChangeCourt toggles.
		court = 0;
        SetupCamera(false);
        SetupLights("LightSideB", "LightSideA");


        CopyTransform("BeachPlayerA0", "IntroPlayerA0");
        CopyTransform("BeachPlayerA1", "IntroPlayerA1");
        CopyTransform("BeachPlayerB0", "IntroPlayerB0");
        CopyTransform("BeachPlayerB1", "IntroPlayerB1");

        PlayerCustomize();

		managerGUI.Configure();
		
        Reset();

        // Online games do not send this notification here.
        if(!ManagerVolleyGame.instance().IsOnlineGame())
        {
            ManagerVolleyGame.instance().NotifyGameplayCreated();
        }

        if (ball == null)
        {
            Debug.LogWarning("Ball is AWOL on Start");
        }
    }


	protected int court = 0; // 0 yellow, 1 blue

	/// <summary>
	/// Swaps ends: court flips between 0 and 1, both teamSign values are negated so the side test
	/// in NotifyBallCollision follows the teams, each player changes court, the lights swap and the
	/// wide camera is rebuilt. Players stay hidden until STATE_CHANGE_COURT ends.
	/// </summary>
	private void ChangeCourt() // CAMBIO CAMPO
	{

		court = 1 - court;

		PlayerShowAll(false);

        managerAI.teams[0].teamSign = -managerAI.teams[0].teamSign;
        managerAI.teams[1].teamSign = -managerAI.teams[1].teamSign;

        managerAI.teams[0].players[0].ChangeCourt();
        managerAI.teams[0].players[1].ChangeCourt();
        managerAI.teams[1].players[0].ChangeCourt();
        managerAI.teams[1].players[1].ChangeCourt();

        // sistemo le luci
        if (court == 1)
        {
            SetupLights("LightSideA", "LightSideB");
        }
        else
        {
            SetupLights("LightSideB", "LightSideA");
        }

		
        // update camera scene
        SetupCamera(false);		
	}

    /// <summary>
    /// Checked by PreUpdate before applying a queued state; returning false keeps the current state
    /// for another frame.
    /// </summary>
    protected virtual bool CanChangeState()
    {
        return true;
    }

    /// <summary>
    /// Entry actions for stateNext. It first hides transient GUI left by the previous state, then
    /// runs the target state's setup, and finally makes stateNext current and zeroes timer.
    /// </summary>
    private void ChangingState()
    {
        if(managerGUI.pnlUnderText.gameObject.activeSelf)
        {
            managerGUI.pnlUnderText.gameObject.SetActive(false);   // se sono attivi li spengo
        }

        if (managerGUI.txtCountdowns.gameObject.activeSelf)
        {
            managerGUI.txtCountdowns.gameObject.SetActive(false);
        }

        if (managerGUI.imgGreyBackground.gameObject.activeSelf)
        {
            managerGUI.imgGreyBackground.gameObject.SetActive(false);
            // The grey background's alpha is reset to 0.5 as it is hidden, so its next showing
            // starts from that value.
            managerGUI.imgGreyBackground.color = new Color(managerGUI.imgGreyBackground.color.r, managerGUI.imgGreyBackground.color.g, 
                                                                managerGUI.imgGreyBackground.color.b, 0.5f);
        }

        if(managerGUI.btnSkip.activeSelf)
        {
            managerGUI.btnSkip.SetActive(false);
        }

        // transizione per player 
        switch (stateNext)
        {
            case GameState.STATE_NONE:  // INIZIO
                break;

            case GameState.STATE_INTRO:
                Debug.Log("TimeScale = 1.0");
                Time.timeScale = 1.0f;

                managerGUI.DrawPoint();

                managerGUI.pnlScore.SetActive(false);
                managerGUI.pnlPowerBar.SetActive(false);
                managerGUI.pnlMenu.SetActive(false);
                // The skip button is offered only outside multiplayer.
                if (!ManagerVolleyGame.instance().isMultiplayer)
                {
                    managerGUI.btnSkip.SetActive(true);
                }
                
                // The camera orbits during the intro; STATE_SERVE_READY_CAMERA stops the orbit.
                Camera.main.GetComponent<CameraTracker>().orbiting = true;

                managerAI.teams[serveTeam].SetState(TeamAI.TeamState.INTRO);
                managerAI.teams[(1 - serveTeam)].SetState(TeamAI.TeamState.INTRO);


                if (cameraIntro != null)
                {
                    cameraIntro.StartIntro(cameraMain.GetComponent<Camera>());
                }

                break;

            case GameState.STATE_SERVE_READY: // attacco alla palla

                // Network play switches the network ball into serve mode as serving begins.
                if(ManagerVolleyGame.instance().playMode == ManagerGesture.GestureMode.MODE_NETWORK)
                {
                    (ball as NetworkBall).AllowServeMode();
                }

                break;

            case GameState.STATE_SERVE_READY_CAMERA: // servizio (camera)

                ball.GetComponent<Renderer>().enabled = true;
                if (ballShadow != null)
                {
                    ballShadow.GetComponent<Renderer>().enabled = true;
                }
                Camera.main.GetComponent<CameraTracker>().orbiting = false;
                ball.SetServe();

                managerAI.teams[serveTeam].SetState(TeamAI.TeamState.SERVE_READY);
                managerAI.teams[(1 - serveTeam)].SetState(TeamAI.TeamState.SERVE_WAIT);

                // The close-up serve camera is requested only when the serving team uses gestures;
                // SetupCamera narrows this further outside VS mode.
                SetupCamera(managerAI.teams[serveTeam].useGestures);

                managerGUI.pnlUnderText.gameObject.SetActive(true);
                managerGUI.pnlUnderText.text = ManagerLanguages.instance.L(ManagerLanguages.eLocalizedStrings.L_READY);

                managerGUI.pnlScore.SetActive(true);
                managerGUI.pnlMenu.SetActive(true);
                managerGUI.pnlPowerBar.SetActive(true);
                break;

            case GameState.STATE_SERVE_GO: // servizio (go)

                Debug.Log("TimeScale = GameSpeed");

                // Restores the chosen game speed for the rally after the intro or point states ran
                // at 1.
                Time.timeScale = ManagerVolleyGame.instance().GetGameSpeed();

                RefereeAudio(0);

                managerAI.teams[serveTeam].SetState(TeamAI.TeamState.SERVE_GO);
                managerAI.teams[(1 - serveTeam)].SetState(TeamAI.TeamState.SERVE_WAIT);
                break;

            case GameState.STATE_GAME:
                break;

            case GameState.STATE_POINT:

                Debug.Log("TimeScale = 1.0");
                Time.timeScale = 1.0f;

                managerGUI.pnlScore.SetActive(false);
                managerGUI.pnlPowerBar.SetActive(false);

                // The team that scored serves next.
                SetServeTeam(lastPointTeam);

                managerGUI.DrawPoint();

                Camera.main.GetComponent<CameraTracker>().tracking = false;

                // Any value other than TEAM_A counts as team B's point.
                if (lastPointTeam == PlayerTeam.TEAM_A)
                {
                    managerAI.teams[0].SetState(TeamAI.TeamState.POINT_WIN);
                    managerAI.teams[1].SetState(TeamAI.TeamState.POINT_LOSE);
                }
                else
                {
                    managerAI.teams[0].SetState(TeamAI.TeamState.POINT_LOSE);
                    managerAI.teams[1].SetState(TeamAI.TeamState.POINT_WIN);
                }
                break;

            case GameState.STATE_POINT_SET:

                Debug.Log("TimeScale = 1.0");
                Time.timeScale = 1f;

                managerGUI.DrawPoint();

                Camera.main.GetComponent<CameraTracker>().tracking = false;

                // The set winner is read from managerScore and shown by name in the under-text
                // panel.
                PlayerTeam setWinner = managerScore.GetWinner();
                DrawWinner(setWinner);
                break;

            case GameState.STATE_POINT_MATCH:

                Debug.Log("TimeScale = 1.0");
                Time.timeScale = 1f;

                managerGUI.DrawPoint();

                Camera.main.GetComponent<CameraTracker>().tracking = false;

                PlayerTeam matchWinner = managerScore.GetWinner();
                DrawWinnerGame(matchWinner);

                timer = 0.0;

                // Only a team A win writes a reward code to PlayerPrefs: 1 for a quick match, 2
                // for an online arcade match, 5 when the offline tournament is finished; an
                // offline arcade win with the tournament unfinished writes none.
                if (lastPointTeam == PlayerTeam.TEAM_A) // Player 1 has Won
                {
                    ManagerVolleyGame.instance().wonLastTournamentMatch = true;
                    switch (ManagerVolleyGame.instance().levelMode)
                    {
                        case GameplayMode.GAMEPLAY_QUICK_MATCH:
                            PlayerPrefs.SetInt("GiveReward", 1);
                            PlayerPrefs.Save();
                            break;
                        case GameplayMode.GAMEPLAY_ARCADE:
                            if (ManagerVolleyGame.instance().IsOnlineGame())
                            {
                                PlayerPrefs.SetInt("GiveReward", 2);
                                PlayerPrefs.Save();
                            }
                            else
                            {
                                if (managerTournament.IsTournamentFinished())
                                {
                                    PlayerPrefs.SetInt("GiveReward", 5);
                                    PlayerPrefs.Save();
                                }
                            }
                            break;
                    }

                    managerAI.teams[0].SetState(TeamAI.TeamState.MATCH_WIN);
                    managerAI.teams[1].SetState(TeamAI.TeamState.MATCH_LOSE);

                    GetComponent<AudioSource>().PlayOneShot(musicWin);
                }
                else // Player 2 has Won
                {
                    ManagerVolleyGame.instance().wonLastTournamentMatch = false;

                    managerAI.teams[0].SetState(TeamAI.TeamState.MATCH_LOSE);
                    managerAI.teams[1].SetState(TeamAI.TeamState.MATCH_WIN);

                    GetComponent<AudioSource>().PlayOneShot(musicLose);
                }
                break;

            case GameState.STATE_CHANGE_COURT:
                managerGUI.pnlUnderText.gameObject.SetActive(true);
                managerGUI.pnlUnderText.text = ManagerLanguages.instance.L(ManagerLanguages.eLocalizedStrings.L_CHANGE_COURT);

                ChangeCourt();
                break;

            case GameState.STATE_REPLAY:

                // GetMostInterestingTime fills outFrame and setTime; when it finds nothing,
                // playback starts from the beginning without a seek.
                int outFrame = -1;
                bool found = managerEvents.GetMostInterestingTime(ref outFrame, ref setTime);
                EZReplayManager.stop(); //to be sure...
                EZReplayManager.play(0, true, false, true);
                ReplayFindBall();       //playing stops the picture in picture replay, so we need again the ball stored
                if (found)
                {
                    EZReplayManager.seek(outFrame);
                    if (verbose)
                    {
                        Debug.LogWarning("replay seek " + outFrame);
                    }
                }

                break;
            case GameState.STATE_REPLAY_FADE:
                break;
        }

        // Applied last so the entry setup runs before the new state's first Update branch.
        stateCurrent = stateNext;
        timer = 0;
    }


    /// <summary>
    /// Restores the normal time scale before loading the menu scene; Xtr3d input has its own menu
    /// scene.
    /// </summary>
    protected virtual void GoBackToMenu(Menu.MenuPageId _page = Menu.MenuPageId.MAIN_MENU)
    {
        Time.timeScale = 1.0f;
        Debug.Log("Go back to default speed");

        if (InputManager.GetInputType() == InputManager.InputType.Xtr3d)
        {
            SceneManager.LoadScene("Menu_Xtr");
        }
        else
        {
            SceneManager.LoadScene("Menu");
        }
    }

    /// <summary>
    /// Per-frame common work: pushes ballSpeed to the ball, advances the timer, drives power-bar
    /// and smash-text feedback, then either steps replay playback or applies a queued state. It
    /// returns false during playback so Update skips the state switch, SetButtons and PostUpdate.
    /// </summary>
    protected bool PreUpdate()
    {
        ball.ballSpeed = ballSpeed;
        UpdateTimer();

        // startedFlash keeps the flash coroutine from being started again on later frames while
        // the bar stays full.
        if (managerGUI.powerBarA.IsFilled() && !managerGUI.powerBarA.startedFlash)
        {
            StartCoroutine(managerGUI.powerBarA.filledBarFlash());
        }
        // Team B's bar is not flashed in AI mode.
        if (managerGesture.m_Mode != ManagerGesture.GestureMode.MODE_AI && managerGUI.powerBarB.IsFilled() && !managerGUI.powerBarB.startedFlash)
        {
            StartCoroutine(managerGUI.powerBarB.filledBarFlash());
        }

        if(managerGUI.powerBarA.IsFilled())
        {
            // The target alpha follows sin(10 t) of real time, one cycle about every 0.63 s,
            // independent of the time scale.
            managerGUI.txtSmash.CrossFadeAlpha(Mathf.Sin(Time.realtimeSinceStartup * 10f), 0.1f, false);
        }
        else
        {
            if(managerGUI.txtSmash.color.a > 0f)
            {
                managerGUI.txtSmash.CrossFadeAlpha(0f, 0f, false);
            }
        }

        if(EZReplayManager.getCurrentMode() == 1) // 1 == PLAYBACK
        {
            // instantiate ball trail when ball is spiked

            if (replayFrameCount == 40 && ballTrail != null)
            {
                // Spawned once, when replayFrameCount is 40, as a child of the replay ball.
                GameObject trail = Instantiate(ballTrail, ballReplay.transform.position, Quaternion.identity);
                trail.transform.parent = ballReplay.transform;
                trail.transform.localPosition = Vector3.zero;
            }

            replayFrameCount++;

			ReplaySetBestCamera();
			
			// setTime keeps advancing through playback.
			setTime += Time.deltaTime;

            return false;
        }
        else
        {
            // Reset outside playback so the next replay counts frames from zero.
            replayFrameCount = 0;

            if (useReplayCameraInGame)
            {
                ReplaySetBestCamera();
            }

			if (stateCurrent != stateNext && CanChangeState()) // Can change state if false can't change state.
			{
				ChangingState();
			}
        }

        return true;
    }

	
	/// <summary>
	/// Virtual so a derived class can change how timer advances. It uses scaled time, so game speed
	/// stretches or shortens every timer-based state delay.
	/// </summary>
	protected virtual void UpdateTimer() // TEMPO
	{
        timer += Time.deltaTime;
	}

    // Update is called once per frame
    protected void Update()
    {
        // Stays true when PreUpdate is turned off.
        bool bContinue = true;

        // Read from the gameSpeed table rather than Time.timeScale, so the hit windows scale the
        // same even while the time scale is 1.
        float actualGameSpeed = ManagerVolleyGame.instance().gameSpeed[ManagerVolleyGame.instance().gameSpeedIndex];

        // Example: 1.0 s left to the hit at speed 1.5 gives 0.8 × 1.0 × 1.5 = 1.2.
        managerGesture.timeLeftToHitButton = (ball.GetHitTimeLeft() - ball.GetHitTimeLeft() * 0.2f) * actualGameSpeed; //20% di velocità per diminuire le percezioni di velocità degli smash. Quetsto fix è fatto per dare ai player un poco di bonus nello smashare
        managerGesture.timeToBlock = ball.GetTimeToMidpoint() * actualGameSpeed;
        
        if(autoPreUpdate)
        {
            bContinue = PreUpdate();
        }
        
        if(bContinue == false)
        {
            return;
        }

		// process by game state
        switch (stateCurrent)
        {
            case GameState.STATE_NONE:  // INIZIO
                // Requested on the first frame after Reset.
                ChangeState(GameState.STATE_INTRO);   // first scene on match game starting
                break;

            case GameState.STATE_INTRO:
                {
                    // Every object tagged Pubblico is told to applaud on every intro frame.
                    GameObject[] goPublic = GameObject.FindGameObjectsWithTag("Pubblico");
                    foreach (GameObject c in goPublic)
                    {
                        c.SendMessage("Applause");
                    }

                    if (cameraIntro != null)
                    {
                        // True only on the first intro frame, because ChangingState zeroes timer
                        // after UpdateTimer has run in the same PreUpdate.
                        if (timer == 0)
                        {
                            PublicAudio(0);
                        }
                        if (cameraIntro.Finished())
                        {
                            ChangeState(GameState.STATE_SERVE_READY);
                        }
                    }
                    else if (timer >= INTRO_TIME)
                    {
                        ChangeState(GameState.STATE_SERVE_READY);
                    }
                }
                break;

            case GameState.STATE_SERVE_READY: // attacco alla palla
                // FadeOut is requested every frame until FadeOutEnded reports it done.
                managerGUI.FadeOut();
                if (managerGUI.FadeOutEnded())
                {
                    ChangeState(GameState.STATE_SERVE_READY_CAMERA);
                }
                break;

            case GameState.STATE_SERVE_READY_CAMERA: // servizio (camera)
                // Samples the frame rate during the 3 s serve countdown for SetReplayFrequency.
                UpdateReplayFrequency();
                if (timer >= 3.0)
				{
                    ChangeState(GameState.STATE_SERVE_GO);
                }
                break;

            case GameState.STATE_SERVE_GO: // servizio (go)
                // The rally begins once the serving team's state is no longer SERVE_GO.
                if (managerAI.teams[serveTeam].stateCurrent != TeamAI.TeamState.SERVE_GO)
                {
                    if (doReplay) // replay della partita
                    {
                        // Recording restarts with the interval just measured from the serve
                        // countdown.
                        EZReplayManager.stop();
                        SetReplayFrequency();
                        EZReplayManager.record(true); //this call resets also the recording chronometer
                    }

                    managerEvents.Reset();
                    setTime = 0.0f;

                    // ballTouches starts at 1 and ballTouchesTotal at 0 for the new rally.
                    ballTouches			= 1;
                    ballTouchesTotal	= 0;

                    ChangeState(GameState.STATE_GAME);
                }
                break;

            case GameState.STATE_GAME:
				setTime += Time.deltaTime; // controllo tempo di gioco
                break;

            case GameState.STATE_POINT:
                break;

            case GameState.STATE_POINT_SET:	// punto

                if (timer >= 3.5)
                {
                    managerGUI.FadeOut();
                }

                // The fade starts a second before POINT_WAIT_TIME so it can finish.
                if (timer >= POINT_WAIT_TIME)
				{
                    // A replay takes priority over a court change; with neither, the scorer serves
                    // again.
                    if (doReplay && !skipReplay) // replay della partita
                    {
                        ChangeState(GameState.STATE_REPLAY);
                    }
                    else if (needToChangeCourt)
                    {
                        ChangeState(GameState.STATE_CHANGE_COURT);
                    }
                    else
                    {
                        SetServeTeam(lastPointTeam);
                        ChangeState(GameState.STATE_SERVE_READY);

                    }
                }

                break;

            case GameState.STATE_POINT_MATCH: // match

                isGameComplete = true;
                
                if (timer >= END_WAIT_TIME)
				{

					// Quick matches and lost or finished tournaments reset the session and return
					// to a result page; an unfinished tournament win records the result and raises
					// levelArcadeCount.
					if (ManagerVolleyGame.instance().levelMode == ManagerGame.GameplayMode.GAMEPLAY_QUICK_MATCH)
					{
						ManagerVolleyGame.instance().currentPage = Menu.MenuPageId.MAIN_MENU;
						ManagerVolleyGame.instance().ResetAll();
						ManagerVolleyGame.instance().levelArcadeCount = 0;

						ManagerTournament.singleton.m_PlayerTeam = -1;
					}
					else
					{
						if (ManagerVolleyGame.instance().wonLastTournamentMatch == false)
						{
							ManagerVolleyGame.instance().currentPage = Menu.MenuPageId.TOURNAMENT_LOSE;
							ManagerVolleyGame.instance().ResetAll();
							ManagerVolleyGame.instance().levelArcadeCount = 0;

							ManagerTournament.singleton.m_PlayerTeam = -1;
						}
						else
						{
							if (managerTournament.IsTournamentFinished())
							{

								ManagerVolleyGame.instance().currentPage = Menu.MenuPageId.TOURNAMENT_WIN;
								ManagerVolleyGame.instance().ResetAll();
								ManagerVolleyGame.instance().levelArcadeCount = 0;

								ManagerTournament.singleton.m_PlayerTeam = -1;
							}
							else
							{
								ManagerVolleyGame.instance().currentPage = Menu.MenuPageId.TOURNAMENT_PAGE;

								//check if we have to squad id into the match list
								int stageTemp = 0;

								// Scans open plays involving the player's team. A play whose first
								// squad is squadIdTeamA or squadIdTeamB gets that side as winner
								// and sets stageTemp to half its stage; a later open play whose
								// stage equals stageTemp receives squadIdTeamA in slot A when that
								// is -1, else in slot B. Example: a stage 4 win sets stageTemp 2,
								// and the next open stage 2 play takes squadIdTeamA.
								for (int i = 0; i < managerTournament.m_Plays.Count; ++i)
								{
									if (managerTournament.m_Plays[i].m_PlayerTeam == true && managerTournament.m_Plays[i].m_Winner == PlayerTeam.TEAM_NONE)
									{
										if (managerTournament.m_Plays[i].m_SquadIdA == squadIdTeamA)
										{
											stageTemp = managerTournament.m_Plays[i].m_Stage / 2;
											managerTournament.m_Plays[i].m_Winner = PlayerTeam.TEAM_A;
										}
										else if (managerTournament.m_Plays[i].m_SquadIdA == squadIdTeamB)
										{
											stageTemp = managerTournament.m_Plays[i].m_Stage / 2;
											managerTournament.m_Plays[i].m_Winner = PlayerTeam.TEAM_B;
										}

										if (managerTournament.m_Plays[i].m_Stage == stageTemp)
										{
											if (managerTournament.m_Plays[i].m_SquadIdA == -1)
											{
												managerTournament.m_Plays[i].m_SquadIdA = squadIdTeamA;
											}
											else
											{
												managerTournament.m_Plays[i].m_SquadIdB = squadIdTeamA;
											}
										}
									}
								}
							}
						}

						ManagerVolleyGame.instance().levelArcadeCount += 1;
					}

					//send back to menu with game ended

                    ManagerMenu.instance.SaveStatus();

					// The menu page shown is the one written to currentPage above.
					GoBackToMenu(Menu.MenuPageId.MAIN_MENU);

				}


				break;



            case GameState.STATE_CHANGE_COURT: // CAMBIO CAMPO
                // The fade starts at 2 s so it runs during the last second before
                // CHANGE_COURT_WAIT_TIME.
                if (timer >= 2.0)
                {
                    managerGUI.FadeOut();
                }

                if (timer >= CHANGE_COURT_WAIT_TIME)
                {
                    PlayerShowAll(true);
                    SetServeTeam(lastPointTeam);
                    ChangeState(GameState.STATE_SERVE_READY);
                }
                break;

            case GameState.STATE_REPLAY:
				// Check if finished
				if (EZReplayManager.getCurrentMode() == 0) // 0 == STOPPED
				{
                    // FadeOut is requested once here; STATE_REPLAY_FADE waits for it to end.
                    managerGUI.FadeOut();
                    ChangeState(GameState.STATE_REPLAY_FADE);
				}
                break;

            case GameState.STATE_REPLAY_FADE:

                // After the fade the players are shown, the gameplay camera is restored and the
                // ball found again, then either a court change or the scorer's serve follows.
                if (managerGUI.FadeOutEnded())
                {
                    //move back camera
                    ExitReplay();
                    ReplayResetGameCamera();
                    if (useReplayCameraInGame)
                    {
                        ReplayFindBall();
                    }

                    if (needToChangeCourt)
                    {
                        ChangeState(GameState.STATE_CHANGE_COURT);
                    }
                    else
                    {
                        SetServeTeam(lastPointTeam);
                        ChangeState(GameState.STATE_SERVE_READY);
                    }
                }
                break;
        }

		// Button state is refreshed after each processed frame, but not during playback, which
		// returns earlier.
		managerGesture.SetButtons();

        if(autoPostUpdate)
        {
            PostUpdate();
        }
    }  
    

    /// <summary>
    /// AI runs only while EZReplayManager reports mode 0. The rest are debug keys: P moves an
    /// overhand team A player under the ball's wall position, Q calls SetIgnoreBall on the ball, C
    /// adds energy to both bars, and V sets the current match score to 20 to 0.
    /// </summary>
    protected void PostUpdate()
    {
        if (EZReplayManager.getCurrentMode() == 0) // 0 == STOPPED
        {
            managerAI.Update();
        }

        if (debugMode)
        {
            if (Input.GetKeyDown(KeyCode.P))
            {
                if (managerAI.teams[0].players[0].playerStateCurrent == PlayerAI.PlayerState.OVERHAND)
                {
                    Vector3 target = ball.GetWallPosition();
                    managerAI.teams[0].players[0].positionCurrent = new Vector3(target.x, 0, target.z);
                    managerAI.teams[0].players[0].positionTarget = new Vector3(target.x, 0, target.z);
                }
                if (managerAI.teams[0].players[1].playerStateCurrent == PlayerAI.PlayerState.OVERHAND)
                {
                    Vector3 target = ball.GetWallPosition();
                    managerAI.teams[0].players[1].positionCurrent = new Vector3(target.x, 0, target.z);
                    managerAI.teams[0].players[1].positionTarget = new Vector3(target.x, 0, target.z);
                }
            }
            if (Input.GetKeyDown(KeyCode.Q))
            {
                ball.SetIgnoreBall();
            }
            if (Input.GetKeyDown(KeyCode.C))
            {
                managerGUI.powerBarA.AddEnergy();
                managerGUI.powerBarB.AddEnergy();
            }
            if(Input.GetKeyDown(KeyCode.V))
            {
                managerScore.currentMatch.scoreTeamA = 20;
                managerScore.currentMatch.scoreTeamB = 0;
            }
        }
    }

    /// <summary>
    /// Started by NotifyBallCollision for CONTINUE and END_SET. STATE_POINT has no Update branch,
    /// so this coroutine is what moves it on; ChangingState for STATE_POINT has already made the
    /// scorer the server. WaitForSeconds counts scaled time, which the point states set to 1.
    /// </summary>
    IEnumerator WaitAfterPoint(float duration)
    {
        yield return new WaitForSeconds(duration);
        if (doReplay && !skipReplay) // replay della partita
        {
            ChangeState(GameState.STATE_REPLAY);
        }
        else if (needToChangeCourt)
        {
            ChangeState(GameState.STATE_CHANGE_COURT);
        }
        else
        {
            ChangeState(GameState.STATE_SERVE_READY);
        }
    }
	
	void LateUpdate()
	{
		// Projects the ball shadow to 0.025 above the ground under the object carrying the Ball
		// tag, looked up every frame.
		if (ballShadow) // OMBRA
		{
            GameObject ballObject = GameObject.FindGameObjectWithTag("Ball");
            if (ballObject != null)
            {
                ballShadow.transform.position = new Vector3(ballObject.transform.position.x, 0.025f, ballObject.transform.position.z);
            }
		}
	}
	
	// ------------------------------------------------------------------------------

    private void DrawMessage(string _msg)
    {	
		managerGUI.pnlUnderText.text = _msg;
		managerGUI.pnlUnderText.gameObject.SetActive(true);
    }

	/// <summary>
	/// Looks up the winning squad's localized name and inserts it into the L_WIN_SET template as
	/// argument {0}; a winner other than TEAM_A or TEAM_B uses squad 0.
	/// </summary>
	private void DrawWinner(PlayerTeam _team)
    {
        int chooseTeamOfWinner = 0;
        if (_team == PlayerTeam.TEAM_A)
        {
            chooseTeamOfWinner = ManagerVolleyGame.instance().chooseTeamA;
        }
        if (_team == PlayerTeam.TEAM_B)
        {
            chooseTeamOfWinner = ManagerVolleyGame.instance().chooseTeamB;
        }

        string nameTeamWinner = ManagerLanguages.instance.L_Squad(chooseTeamOfWinner);

        string translatedText = ManagerLanguages.instance.L(ManagerLanguages.eLocalizedStrings.L_WIN_SET);

        string message = string.Format(translatedText, nameTeamWinner);

		DrawMessage(message);
	}

	/// <summary>
	/// Same as DrawWinner, with the L_WIN_GAME template.
	/// </summary>
	private void DrawWinnerGame(PlayerTeam _team)
    {
        int chooseTeamOfWinner = 0;
        if (_team == PlayerTeam.TEAM_A)
        {
            chooseTeamOfWinner = ManagerVolleyGame.instance().chooseTeamA;
        }
        if (_team == PlayerTeam.TEAM_B)
        {
            chooseTeamOfWinner = ManagerVolleyGame.instance().chooseTeamB;
        }

        string nameTeamWinner = ManagerLanguages.instance.L_Squad(chooseTeamOfWinner);

        string translatedText = ManagerLanguages.instance.L(ManagerLanguages.eLocalizedStrings.L_WIN_GAME);

        string message = string.Format(translatedText, nameTeamWinner);

		DrawMessage(message);
	}

	public bool OnGUI_Menu() {		
		// Always returns false.
		return false;
	}

	public void ExitGame() {		
        // Multiplayer returns to the main menu page, other games to game mode selection.
        if (ManagerVolleyGame.instance().isMultiplayer)
        {
            ManagerVolleyGame.instance().currentPage = Menu.MenuPageId.MAIN_MENU;
        }
        else
        {
            ManagerVolleyGame.instance().currentPage = Menu.MenuPageId.GAME_MODE;
        }
        GoBackToMenu(Menu.MenuPageId.MAIN_MENU);
	}

	/// <summary>
	/// Stops both serve-prop animations and parents both to the player's left hand at the same
	/// fixed offset, so either serve type starts from the hand.
	/// </summary>
	public void SetBallToHand(PlayerAI _player)
	{
        // Palla in mano del player durante la servizio
        pallaServizio.GetComponent<Animation>().Stop();
        pallaServizioSalto.GetComponent<Animation>().Stop();
        pallaServizio.transform.parent = _player.GetHandleft();
        pallaServizio.transform.localPosition = new Vector3(-0.004f, -0.168f, 0.022f);

        pallaServizioSalto.transform.parent = _player.GetHandleft();
        pallaServizioSalto.transform.localPosition = new Vector3(-0.004f, -0.168f, 0.022f);
    }

    /// <summary>
    /// Other _type values leave the ball where it is.
    /// </summary>
    public void BallServiceUpdate(int _type) // animatore per gestire la palla in movimento durante il servizio
    {
        // aggiorna la posizione della palla in base al tipo di animazione: 0 = child, 1 = childSalto
        if (_type == 0)
        {
            ball.transform.position = pallaServizio.transform.position;
        }
        if (_type == 1)
        {
            ball.transform.position = pallaServizioSalto.transform.position;
        }
    }

	/// <summary>
	/// Starts the chosen prop's animation from its beginning at ballSpeed / 6 and moves the prop
	/// from the hand to the player's root, so it follows the player rather than the hand.
	/// </summary>
	public void BallPlayService(PlayerAI _player, int _type)
	{
        if (_type == 0)
        {
            string animName = "PallaServizio";

            pallaServizio.GetComponent<Animation>().Stop();
            pallaServizio.GetComponent<Animation>().Rewind(animName);
            pallaServizio.GetComponent<Animation>().Play();
            pallaServizio.GetComponent<Animation>().CrossFade(animName);
            pallaServizio.GetComponent<Animation>()[animName].speed = ballSpeed / 6f;

            pallaServizio.transform.parent = _player.transform;
        }

        //Colpisce la palla più in basso del servizio in piedi puro.
        if (_type == 1)
        {
            string animName = "PallaServizioSalto2";

            pallaServizioSalto.GetComponent<Animation>().Stop();
            pallaServizioSalto.GetComponent<Animation>().Rewind(animName);
            pallaServizioSalto.GetComponent<Animation>().Play();
            pallaServizioSalto.GetComponent<Animation>().CrossFade(animName);
            pallaServizioSalto.GetComponent<Animation>()[animName].speed = ballSpeed / 6f;

            pallaServizioSalto.transform.parent = _player.transform;
        }
    }

    /// <summary>
    /// After 0.5 s of scaled time, releases the serve position lock and resumes tracking.
    /// </summary>
    IEnumerator trackDelay()
    {
        yield return new WaitForSeconds(0.5f);
        Camera.main.GetComponent<CameraTracker>().servePositionLock = false;
        Camera.main.GetComponent<CameraTracker>().tracking = true;
    }


    /// <summary>
    /// Hands the ball off at the prop's current position. Tracking is turned on at once, while
    /// servePositionLock stays set until trackDelay clears it.
    /// </summary>
    public void BallPlayedService(PlayerAI _player, int _type)
	{
        StartCoroutine(trackDelay());
        if (_type == 0)
        {
            ball.SetServePosition(pallaServizio.transform.position, true);
        }
        if (_type == 1)
        {
            ball.SetServePosition(pallaServizioSalto.transform.position, true);
        }

        Camera.main.GetComponent<CameraTracker>().tracking = true;
    }

	
	// BallToTarget in frame, senza animator

	public void BallToNet(PlayerAI _player, Vector3 _vTarget, Ball.BallHitMode _hitMode, bool _bReset)
	{
        // _bReset restarts the touch count at 1, otherwise touches add up; the total rises on
        // every call. Example: one reset call then two plain calls give ballTouches 3 and raise
        // ballTouchesTotal by 3.
        if (_bReset)	{ ballTouches = 1; }
        else			{ ballTouches++;   }

		ballTouchesTotal++;

		instance.ball.HitNet(_player, _vTarget, _hitMode);
	}

	/// <summary>
	/// Same counting as BallToNet; the ball is sent toward a single target.
	/// </summary>
	public void BallToTarget(PlayerAI _player, Vector3 _vTarget, Ball.BallHitMode _hitMode, bool _bReset)
	{
        if (_bReset)	{ ballTouches = 1; } 
        else			{ ballTouches++;   }

        ballTouchesTotal++;
		
		instance.ball.HitTarget(_player, _vTarget, _hitMode);
    }

    /// <summary>
    /// Same counting as BallToNet; the ball receives a low and a high target.
    /// </summary>
    public void BallToTargets(PlayerAI _player, Vector3 _vLowTarget, Vector3 _vHighTarget, Ball.BallHitMode _hitMode, bool _bReset)
    {
        if (_bReset) {
            ballTouches     = 1;
        } else {
            ballTouches++;
        }

        ballTouchesTotal++;

        instance.ball.HitTargets(_player, _vLowTarget, _vHighTarget, _hitMode);
    }

    // metodo per controllare se la palla è entrata nel campo

    public static bool BallInsideField(Vector3 _vPosition)
    {
        float fPosAbsX = Mathf.Abs(_vPosition.x);
        float fPosAbsZ = Mathf.Abs(_vPosition.z);

        // Strict bounds: the court spans x from -8 to 8 and z from -4 to 4 with the edges
        // excluded. Example: (7.99, 0, 3) is in, (8, 0, 0) is out. NotifyBallCollision repeats the
        // same test.
        if (fPosAbsX < 8f && fPosAbsZ < 4f)
        {
            return true;
        }
        return false;
    }

    //
    // Dopo una collisione della palla, si aggiorna il punteggio, in cambio campo e
    // fine partita. La gestione del cambio campo e fine partita dovrebbe essere fatta
    // a fine punto (cioè nel callback uno stato STATE_BALL_OUT, che avviene prima della 
    // situazione pre-servizio)

    public virtual void NotifyBallCollision(PlayerAI _lastHitter, Vector3 _vPosition, string _tag)
    {
        // Each report scores at most one point: a net touch or an Outside hit goes to the team
        // opposite the hitter passed in, a floor hit inside the court to the team whose half it
        // did not land in, and a floor hit outside to the team opposite the ball's last hitter.
        // Other tags score nothing and queue no state.
        skipReplay          = false;
        bool bNeedCourtChg  = false;

        ManagerScore.ScoredResult eScoredResult = ManagerScore.ScoredResult.UNKNOWN;

        if (_tag == "Net")
        {
            // A total of 1 means the rally ended after a single counted touch, so no replay is
            // shown.
            if (ballTouchesTotal == 1)
            {
                skipReplay = true;
            } // palla colpisce la rete durante un servizio

            lastPointTeam = _lastHitter.team.other.teamId;

            eScoredResult = managerScore.AddScore(lastPointTeam, "net", ref bNeedCourtChg);
            Debug.Log("Score " + lastPointTeam.ToString() + ": Ball hit the net.");

            SaveEvent(ManagerGameEvents.Events.NET);

            if (gameReferee != null)
            {
                gameReferee.ChangeState(Referee.RefereeState.NET);
            }
        }
        else if (_tag == "Floor")
        {
            if (ballTouchesTotal == 1)
            {
                skipReplay = true;
            } // palla cade in campo durante un servizio

            float fPosAbsX = Mathf.Abs(_vPosition.x);
            float fPosAbsZ = Mathf.Abs(_vPosition.z);

            if (fPosAbsX < 8f && fPosAbsZ < 4f) // IN
            {
                // The half whose x sign equals team 0's teamSign belongs to team A, so a ball
                // landing there is team B's point. Example: teamSign -1 and x = -3 give TEAM_B;
                // after ChangeCourt flips the sign the same spot gives TEAM_A.
                if (Mathf.Sign(_vPosition.x) == managerAI.teams[0].teamSign)
                {
                    lastPointTeam = PlayerTeam.TEAM_B;
                }
                else
                {
                    lastPointTeam = PlayerTeam.TEAM_A;
                }

                eScoredResult = managerScore.AddScore(lastPointTeam, "point", ref bNeedCourtChg);
                Debug.Log("Score " + lastPointTeam.ToString() + ": Ball hit the floor.");

                SaveEvent(lastPointTeam == PlayerTeam.TEAM_A ? ManagerGameEvents.Events.POINT_TEAM_A : ManagerGameEvents.Events.POINT_TEAM_B);
                if (gameReferee != null)
                {
                    if (lastPointTeam == PlayerTeam.TEAM_A)
                    {
                        gameReferee.ChangeState(Referee.RefereeState.POINT_TEAM_A);
                    }
                    if (lastPointTeam == PlayerTeam.TEAM_B)
                    {
                        gameReferee.ChangeState(Referee.RefereeState.POINT_TEAM_B);
                    }
                }
            }
            else  // OUT
            {
                // Uses the ball's own last hitter, not _lastHitter.
                lastPointTeam = ball.GetLastHitter().team.other.teamId;

                eScoredResult = managerScore.AddScore(lastPointTeam, "outside", ref bNeedCourtChg);
                Debug.Log("Score " + lastPointTeam.ToString() + ": Ball hit the floor.");
                if (gameReferee != null)
                {
                    if (lastPointTeam == PlayerTeam.TEAM_A)
                    {
                        gameReferee.ChangeState(Referee.RefereeState.OUT_POINT_TEAM_A);
                    }
                    if (lastPointTeam == PlayerTeam.TEAM_B)
                    {
                        gameReferee.ChangeState(Referee.RefereeState.OUT_POINT_TEAM_B);
                    }
                }
            }
        }
        else if (_tag == "Outside")
        {
            if (ballTouchesTotal == 1)
            {
                skipReplay = true;
            } // palla cade in campo durante un servizio

            lastPointTeam = _lastHitter.team.other.teamId;
            eScoredResult = managerScore.AddScore(lastPointTeam, "outside", ref bNeedCourtChg);
            Debug.Log("Score " + lastPointTeam.ToString() + ": Ball hit out of bounds.");
        }

        // transizioni
        if (eScoredResult == ManagerScore.ScoredResult.CONTINUE)	// si continua
        {
            // CONTINUE and END_SET move on through WaitAfterPoint; END_MATCH is left by the timer
            // in the STATE_POINT_MATCH branch.
            ChangeState(GameState.STATE_POINT);
            StartCoroutine(WaitAfterPoint(POINT_WAIT_TIME));
        }
        if (eScoredResult == ManagerScore.ScoredResult.END_SET)	// fine del set
        {
            ChangeState(GameState.STATE_POINT_SET);
            StartCoroutine(WaitAfterPoint(POINT_WAIT_TIME));
        }
        if (eScoredResult == ManagerScore.ScoredResult.END_MATCH)	// fine del match
        {
            ChangeState(GameState.STATE_POINT_MATCH);
        }

        // Kept for the end of the point; an unscored tag stores false.
        needToChangeCourt = bNeedCourtChg;

        if (verbose)
        {
            Debug.Log("NotifyBallCollision " + _lastHitter + " " + _tag + " " + ball.GetHitTime());
        }

        // Gesture input is switched off after every report.
        managerGesture.DisableAll();
    }

    #region UNETVERSION

    void UNetVersion()
    {        
    }

    #endregion

    #region NETWORK

    public override bool OnSerialize(NetworkWriter writer, bool forceAll)
    {
        // Writes nothing and reports no change, so this component sends no state of its own over
        // the network.
        return false;
    }

    public override void OnDeserialize(NetworkReader reader, bool initialState)
    {
    }
    #endregion

}
