// The engine's part for the scenes "Game", "Menu" and "Customization": each builder makes the objects,
// components and inspector values the scripts look up (names, tags, parents, children, fields). The
// prefabs the scripts load from Resources are registered here too. Art is blank.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public static class Scenes
{
	public const string CharacterFolder = "Characters Customizable/";

	/// <summary>Registers the three scenes and every prefab the scripts load.</summary>
	public static void Register()
	{
		SceneManager.RegisterScene("Game", BuildGame);
		SceneManager.RegisterScene("Menu", BuildMenu);
		SceneManager.RegisterScene("Customization", BuildCustomization);

		Resources.RegisterPrefab("Input/MouseInputPrefab", () => BuildInput("MouseInputPrefab"));
		// On a touch screen the engine reports the first touch as mouse button 0, so the same input reads it.
		Resources.RegisterPrefab("Input/TouchInputPrefab", () => BuildInput("TouchInputPrefab"));

		for (int i = 0; i < 3; i++)
		{
			RegisterPart("Man" + i + "_Prefab", BuildCharacter);
			RegisterPart("Girl" + i + "_Prefab", BuildCharacter);
			RegisterPart("Man_FacialHair" + i + "_Prefab", BuildAccessory);
		}
		for (int i = 0; i < 6; i++) RegisterPart("ManHair" + i + "_Prefab", BuildAccessory);
		for (int i = 0; i < 4; i++) RegisterPart("GirlHair" + i + "_Prefab", BuildAccessory);
		for (int i = 0; i < 2; i++)
		{
			RegisterPart("ManHat" + i + "_Prefab", BuildAccessory);
			RegisterPart("ManGlasses" + i + "_Prefab", BuildAccessory);
			RegisterPart("GirlGlasses" + i + "_Prefab", BuildAccessory);
		}
		RegisterPart("GirlHat0_Prefab", BuildAccessory);
	}

	static void RegisterPart(string name, System.Func<string, GameObject> build)
	{
		Resources.RegisterPrefab(CharacterFolder + name, () => build(name));
	}

	/// <summary>
	/// Clicks the shown (activeInHierarchy) Button or Toggle of that GameObject name, as a player's
	/// pointer would: a Button's onClick runs, a Toggle flips isOn (its onValueChanged runs). False if
	/// no such control is shown.
	/// </summary>
	public static bool Click(string name)
	{
		GameObject go = GameObject.Find(name);
		if (go == null) return false;
		Button button = go.GetComponent<Button>();
		if (button != null)
		{
			button.onClick.Invoke();
			return true;
		}
		Toggle toggle = go.GetComponent<Toggle>();
		if (toggle != null)
		{
			toggle.isOn = !toggle.isOn;
			return true;
		}
		return false;
	}

	// ------------------------------------------------------------------ Game

	/// <summary>
	/// The match. Start runs in the order the components were made, so the Canvas (whose
	/// GestureButtonsReferences.Start publishes the prompt buttons) comes before ManagerGesture.
	/// </summary>
	public static void BuildGame()
	{
		bool network = ManagerVolleyGame.instance().IsOnlineGame();
		BuildInputManager();
		// the player comes back from a match to the menu, which is not a new launch of the game
		new GameObject("FreeVersionAdSupress").AddComponent<FreeVersionAdSupress>();

		// ---- Canvas: ManagerGUI, its panels and texts, power bars, prompt buttons
		GameObject canvas = new GameObject("Canvas");
		ManagerGUI gui = canvas.AddComponent<ManagerGUI>();
		GestureButtonsReferences prompts = canvas.AddComponent<GestureButtonsReferences>();

		gui.pnlUnderText = Label("Message", canvas, "");
		gui.txtCountdowns = Label("Countdown", canvas, "");
		gui.txtCountdowns.gameObject.SetActive(false);
		gui.imgGreyBackground = Panel("Fade", canvas, false).AddComponent<Image>();
		gui.imgGreyBackground.color = new Color(0.3f, 0.3f, 0.3f, 0.5f);

		ManagerCameraIntro intro = null;	// made below; the Skip button looks it up when clicked
		gui.btnSkip = Btn("Skip", canvas, () => { if (intro != null) intro.Skip(); }).gameObject;
		gui.btnSkip.SetActive(false);

		gui.pnlScore = Panel("Score", canvas, false);
		gui.txtTeamNameA = Label("Team A", gui.pnlScore, "");
		gui.txtTeamNameB = Label("Team B", gui.pnlScore, "");
		gui.imgFlagA = Panel("Flag A", gui.pnlScore, true).AddComponent<Image>();
		gui.imgFlagB = Panel("Flag B", gui.pnlScore, true).AddComponent<Image>();
		gui.txtScoreA = Label("Points A", gui.pnlScore, "");
		gui.txtScoreB = Label("Points B", gui.pnlScore, "");
		gui.txtSetA = Label("Sets A", gui.pnlScore, "");
		gui.txtSetB = Label("Sets B", gui.pnlScore, "");

		gui.pnlPowerBar = Panel("PowerBars", canvas, false);
		gui.powerBarA = PowerBar("PowerBar A", gui.pnlPowerBar);
		gui.powerBarB = PowerBar("PowerBar B", gui.pnlPowerBar);
		gui.txtSmash = Label("Smash", gui.pnlPowerBar, "");

		// the in-match menu: the pause button of the persistent input's GUI_Pause
		gui.pnlMenu = Panel("MatchMenu", canvas, false);
		Btn("PauseButton", gui.pnlMenu, () =>
		{
			GameObject pause = GameObject.Find("GUI_Pause");
			if (pause != null) pause.GetComponent<GUI_Pause>().PressPause();
		});

		// one set of prompts per control type (PlayerPrefs "ControlType": 0 two taps, 1 slide, 2 slide to mash)
		prompts.buttonBlock = new GameObject[3];
		prompts.buttonServe = new GameObject[3];
		prompts.buttonOverhand = new GameObject[3];
		prompts.buttonUnderhand = new GameObject[3];
		prompts.panelAttack = new GameObject[3];
		prompts.panelSuperAttack = new GameObject[3];
		prompts.serveSlider = new Slider[3];
		for (int type = 0; type < 3; type++)
		{
			prompts.buttonUnderhand[type] = PromptButton("Bump", canvas, "BUMP! press A");
			prompts.buttonOverhand[type] = PromptButton("Set", canvas, "SET! press W");
			prompts.buttonBlock[type] = PromptButton("Block", canvas, "BLOCK! press S");
			prompts.buttonServe[type] = PromptButton("Serve", canvas, "SERVE! hold Space, let go in the middle of the bar: Space 32");
			prompts.panelAttack[type] = AttackPanel("Spike", canvas, type, "SPIKE! press D");
			prompts.panelSuperAttack[type] = AttackPanel("SuperSpike", canvas, type, "SUPER SPIKE! press F");
			GameObject slider = Panel("ServeSlider", canvas, false);
			prompts.serveSlider[type] = slider.AddComponent<Slider>();
			// ManagerGesture judges the serve on 0..10: 4.5-5.5 perfect, 2 or less and 8 or more a fault.
			prompts.serveSlider[type].maxValue = 10f;
		}

		// ---- cameras
		GameObject rig = new GameObject("CameraRig");
		GameObject cam = Child("Main Camera", rig, new Vector3(-15f, 5.78f, 0f));
		cam.tag = "MainCamera";
		cam.AddComponent<Camera>();
		CameraTracker tracker = cam.AddComponent<CameraTracker>();
		tracker.smoothness = 3f;
		tracker.fovMin = 25f;
		tracker.fovMax = 45f;
		tracker.orbitingDelta = 15f;

		GameObject introCamera = new GameObject("IntroCamera");
		introCamera.tag = "IntroCamera";
		intro = introCamera.AddComponent<ManagerCameraIntro>();

		GameObject replay = new GameObject("Replay_Cameras");
		Vector3[] replayPositions = { new Vector3(-10f, 3f, -8f), new Vector3(10f, 3f, -8f), new Vector3(-10f, 3f, 8f), new Vector3(10f, 3f, 8f), new Vector3(0f, 6f, -10f) };
		for (int i = 0; i < replayPositions.Length; i++)
		{
			GameObject replayCamera = Child("ReplayCamera" + i, replay, replayPositions[i]);
			replayCamera.AddComponent<Camera>();
			CameraTracker replayTracker = replayCamera.AddComponent<CameraTracker>();
			replayTracker.smoothness = 4f;
			replayTracker.fovMin = 20f;
			replayTracker.fovMax = 45f;
		}

		// ---- court: lights, referee, ball and shadow
		Tagged("LightSideA", "LightSideA").AddComponent<Light>();
		Tagged("LightSideB", "LightSideB").AddComponent<Light>();
		GameObject sea = new GameObject("Sea");	// the sea behind the court, its texture drifting
		sea.AddComponent<MeshRenderer>();
		sea.AddComponent<ScrollingUVs>().uvAnimationRate = new Vector2(0.02f, 0.01f);

		GameObject referee = Tagged("Referee", "Referee");
		referee.transform.position = new Vector3(0f, 2.5f, -5.5f);
		referee.AddComponent<Referee>();
		referee.AddComponent<Animation>();
		NeckTracker neck = referee.AddComponent<NeckTracker>();
		neck.neck = Child("Head", referee, new Vector3(0f, 0.6f, 0f));
		neck.limitYaw = 60f;
		neck.rotate = true;

		GameObject ballObject = Tagged("Ball", "Ball");
		ballObject.transform.position = new Vector3(0f, 1f, 0f);
		ballObject.AddComponent<MeshRenderer>();
		Ball ball = network ? ballObject.AddComponent<NetworkBall>() : ballObject.AddComponent<Ball>();
		GameObject shadow = new GameObject("BallShadow");
		shadow.AddComponent<MeshRenderer>();

		// ---- players and their intro places (team A holds the x < 0 side)
		List<PlayerAI> players = new List<PlayerAI>();
		for (int team = 0; team < 2; team++)
		{
			for (int member = 0; member < 2; member++)
			{
				string id = (team == 0 ? "A" : "B") + member;
				float side = team == 0 ? -1f : 1f;
				Vector3 place = new Vector3(side * 4f, 0f, member == 0 ? -1.5f : 1.5f);
				Quaternion facing = Quaternion.Euler(0f, team == 0 ? 90f : 270f, 0f);

				GameObject p = new GameObject("BeachPlayer" + id);
				p.transform.position = place;
				PlayerAI ai = p.AddComponent<PlayerAI>();
				ai.teamId = team == 0 ? PlayerTeam.TEAM_A : PlayerTeam.TEAM_B;
				ai.teamMember = member;
				Child("Mesh", p, Vector3.zero);		// child 0: ManagerGame puts the character here
				players.Add(ai);

				GameObject mark = new GameObject("IntroPlayer" + id);
				mark.transform.position = place;
				mark.transform.rotation = facing;
			}
		}

		// ---- the gameplay object: serve balls, sounds, ManagerGame and ManagerGesture
		GameObject gameplay = new GameObject("Gameplay");
		Child("palla_Servizio", gameplay, Vector3.zero).AddComponent<Animation>();
		Child("palla_Servizio_salto", gameplay, Vector3.zero).AddComponent<Animation>();
		Child("SfxFischio", gameplay, Vector3.zero).AddComponent<AudioSource>();
		Child("SfxPublic0", gameplay, Vector3.zero).AddComponent<AudioSource>();

		GameObject managers = Child("ManagerGame", gameplay, Vector3.zero);
		ManagerGesture gesture = managers.AddComponent<ManagerGesture>();
		gesture.m_sfxSourceTeamA = Child("SfxTeamA", managers, Vector3.zero).AddComponent<AudioSource>();
		gesture.m_sfxSourceTeamB = Child("SfxTeamB", managers, Vector3.zero).AddComponent<AudioSource>();
		gesture.m_sfxGestureOk = new AudioClip { name = "GestureOk" };
		gesture.m_sfxGestureFail = new AudioClip { name = "GestureFail" };
		gesture.m_guiP1Quad1 = gesture.m_guiP2Quad1 = new Sprite { name = "Quad1" };
		gesture.m_guiP1Quad2 = gesture.m_guiP2Quad2 = new Sprite { name = "Quad2" };
		gesture.m_guiP1Quad3 = gesture.m_guiP2Quad3 = new Sprite { name = "Quad3" };
		gesture.m_guiP1Quad4 = gesture.m_guiP2Quad4 = new Sprite { name = "Quad4" };

		ManagerGame game = managers.AddComponent<ManagerGame>();
		game.managerAI.players = players;
		game.managerAI.teams = new List<TeamAI>
		{
			new TeamAI { players = new List<PlayerAI> { players[0], players[1] }, teamId = PlayerTeam.TEAM_A, teamSign = -1f },
			new TeamAI { players = new List<PlayerAI> { players[2], players[3] }, teamId = PlayerTeam.TEAM_B, teamSign = 1f },
		};
		game.ball = ball;
		game.ballShadow = shadow;
		game.ballTrail = GameObject.CreatePrefab("BallTrail", () =>
		{
			GameObject trail = new GameObject("BallTrail");
			trail.AddComponent<MeshRenderer>();
			trail.AddComponent<Suicide>().lifeTime = 2f;
			return trail;
		});
		game.musicWin = new AudioClip { name = "MusicWin" };
		game.musicLose = new AudioClip { name = "MusicLose" };
	}

	static PowerBar PowerBar(string name, GameObject parent)
	{
		GameObject bar = Child(name, parent, Vector3.zero);
		bar.AddComponent<Image>();
		PowerBar power = bar.AddComponent<PowerBar>();
		power.fillImage = Child("Fill", bar, Vector3.zero).AddComponent<Image>();
		return power;
	}

	/// <summary>A hidden prompt: Button and Image, child 0 the timing Image, child 1 the text a player reads.</summary>
	static GameObject PromptButton(string name, GameObject parent, string prompt)
	{
		GameObject button = Tappable(Panel(name, parent, false));
		Label("Prompt", button, prompt);
		return button;
	}

	/// <summary>
	/// Type 0: a panel with two tap Buttons (each with an Image child) and the prompt text; types 1 and 2:
	/// a panel that is itself the Button, with an Image child.
	/// </summary>
	static GameObject AttackPanel(string name, GameObject parent, int type, string prompt)
	{
		GameObject panel = Panel(name, parent, false);
		if (type == 0)
		{
			for (int i = 1; i <= 2; i++) Tappable(Child(name + "Tap" + i, panel, Vector3.zero));
			Label("Prompt", panel, prompt);
		}
		else
		{
			Tappable(panel);
		}
		return panel;
	}

	/// <summary>A Button with its Image and the timing Image as child "Quadrant".</summary>
	static GameObject Tappable(GameObject go)
	{
		go.AddComponent<Image>();
		go.AddComponent<Button>();
		Child("Quadrant", go, Vector3.zero).AddComponent<Image>();
		return go;
	}

	// ------------------------------------------------------------------ Menu

	/// <summary>The menu of the free edition: ads, coins, rate prompt, failed purchase, the ad-free link.</summary>
	public static void BuildMenu()
	{
		BuildInputManager();
		GameObject canvas = new GameObject("Canvas");
		Btn("Play", canvas, () =>
		{
			ManagerTournament.singleton.PickPlayerMatch();
			SceneManager.LoadScene("Game");
		});

		GameObject walletObject = Child("Wallet", canvas, Vector3.zero);
		WalletManager wallet = walletObject.AddComponent<WalletManager>();
		wallet.coinsText = Label("Coins", walletObject, "");
		wallet.dialog = Panel("CoinsDialog", canvas, false);
		wallet.dialogText = Label("Earned", wallet.dialog, "");
		Btn("Close", wallet.dialog, wallet.CloseDialog);

		GameObject rateObject = Child("RateMe", canvas, Vector3.zero);
		RateMeModule rateMe = rateObject.AddComponent<RateMeModule>();
		rateMe.panel = Panel("RatePanel", canvas, false);
		Label("RateMeText", rateMe.panel, "Enjoying the game? Rate it in the store (Rate / NoThanks).");
		Btn("Rate", rateMe.panel, rateMe.Rate);
		Btn("NoThanks", rateMe.panel, rateMe.Decline);
		rateMe.showCount = 1;	// asks on every launch without an ad until the player rates or declines
		rateMe.rateUrlFree = "market://details?id=example.free";
		rateMe.rateUrlPaid = "market://details?id=example.paid";

		GameObject failed = Panel("FailedPurchase", canvas, false);
		FailedPurchaseDialog failedDialog = failed.AddComponent<FailedPurchaseDialog>();
		Label("FailedPurchaseText", failed, "Not enough coins (OK / EarnCoinsNow).");
		Btn("OK", failed, failedDialog.Btn_OK_Pressed);
		Btn("EarnCoinsNow", failed, failedDialog.Btn_EarnCoinsNow_Pressed);

		// the shop's buttons (shown in the free edition); there is no store here, so a purchase fails
		GameObject ads = Child("FreeVersionAdModule", canvas, Vector3.zero);
		FreeVersionAdModule adModule = ads.AddComponent<FreeVersionAdModule>();
		adModule.purchaseBtn = Btn("Purchase", canvas, () => failed.SetActive(true)).gameObject;
		adModule.puchaseBtn2 = Btn("Purchase2", canvas, () => failed.SetActive(true)).gameObject;
		adModule.purchaseBtn.SetActive(false);
		adModule.puchaseBtn2.SetActive(false);
		adModule.rateMe = rateMe;
		adModule.wallet = wallet;
		failedDialog.adModule = adModule;

		Button adFree = Btn("AdFree", canvas, null);
		FreeVersionPurchaseAdFree purchaseAdFree = adFree.gameObject.AddComponent<FreeVersionPurchaseAdFree>();
		adFree.onClick.AddListener(purchaseAdFree.PurchaseAdFree);
	}

	// ------------------------------------------------------------------ Customization

	/// <summary>
	/// The customization screen: two stands, the camera with its locators, the panels and toggles, and
	/// a Button for each GUI_ handler named after it without "GUI_" (e.g. "NextTeam", "SelectSkinTone2").
	/// </summary>
	public static void BuildCustomization()
	{
		// a visit to the customization screen starts the count of launches to the next ad afresh
		new GameObject("FreeVersionAdModuleReset").AddComponent<FreeVersionAdModuleReset>();
		GameObject locators = new GameObject("Locators");
		GameObject cam = new GameObject("Main Camera");
		cam.tag = "MainCamera";
		cam.transform.position = new Vector3(0f, 1.5f, -6f);
		cam.AddComponent<Camera>();
		CharacterCamController camController = cam.AddComponent<CharacterCamController>();
		camController.maxDistanceDelta = 4f;
		camController.defaultLocator = Child("Default", locators, new Vector3(0f, 1.5f, -6f)).transform;
		camController.characterLocator = new Transform[2];
		camController.faceLocator = new Transform[2];

		GameObject screen = new GameObject("CharacterCustomization");
		CharacterCustomization cc = screen.AddComponent<CharacterCustomization>();
		cc.buttonClickSound = screen.AddComponent<AudioSource>();
		cc.camController = camController;
		cc.characterStand = new CharacterStand[2];
		for (int i = 0; i < 2; i++)
		{
			float x = i == 0 ? -1f : 1f;
			GameObject stand = new GameObject("Stand" + i);
			stand.transform.position = new Vector3(x, 0f, 0f);
			cc.characterStand[i] = stand.AddComponent<CharacterStand>();
			cc.characterStand[i].colliderRef = stand.AddComponent<Collider>();
			camController.characterLocator[i] = Child("Character" + i, locators, new Vector3(x, 1.2f, -3f)).transform;
			camController.faceLocator[i] = Child("Face" + i, locators, new Vector3(x, 1.6f, -1.5f)).transform;
		}

		GameObject canvas = new GameObject("Canvas");
		cc.mainPanel = Child("MainPanel", canvas, Vector3.zero);
		cc.flag = Child("Flag", cc.mainPanel, Vector3.zero).AddComponent<Image>();
		cc.teamName = Label("Team", cc.mainPanel, "");
		cc.genderName = Label("Gender", cc.mainPanel, "");
		Buttons(cc.mainPanel, cc.GUI_PreviousTeam, cc.GUI_NextTeam, cc.GUI_PreviousGender, cc.GUI_NextGender, cc.GUI_ReturnToMenu);
		Btn("SelectCharacter0", cc.mainPanel, () => cc.SelectCharacter(0));
		Btn("SelectCharacter1", cc.mainPanel, () => cc.SelectCharacter(1));

		cc.characterPanel = Child("CharacterPanel", canvas, Vector3.zero);
		Buttons(cc.characterPanel, cc.GUI_ReturnToTeam, cc.GUI_StartRotation, cc.GUI_StopRotation, cc.GUI_ZoomIn, cc.GUI_ZoomOut);

		// the toggles, one a row (SelectCharacter hides the facial hair row), in a group that may be all off
		GameObject rows = Child("Toggles", cc.characterPanel, Vector3.zero);
		cc.characterPanelToggles = rows.AddComponent<ToggleGroup>();
		cc.characterPanelToggles.allowSwitchOff = true;
		cc.characterToggle = RowToggle("Character", rows, cc.characterPanelToggles, cc.GUI_EditCharacterMesh);
		cc.hairToggle = RowToggle("Hair", rows, cc.characterPanelToggles, cc.GUI_EditHair);
		cc.facialHairToggle = RowToggle("FacialHair", rows, cc.characterPanelToggles, cc.GUI_EditFacialHair);
		cc.eyeToggle = RowToggle("Eye", rows, cc.characterPanelToggles, cc.GUI_EditEyes);
		cc.glassesToggle = RowToggle("Glasses", rows, cc.characterPanelToggles, cc.GUI_EditGlasses);
		cc.hatToggle = RowToggle("Hat", rows, cc.characterPanelToggles, cc.GUI_EditHat);

		// the edit panels with their buttons
		GameObject p = cc.characterPanel;
		cc.characterMeshPanel = Child("CharacterMeshPanel", p, Vector3.zero);
		Buttons(cc.characterMeshPanel, cc.GUI_PreviousCharacterMesh, cc.GUI_NextCharacterMesh);
		cc.characterColorPanel = Child("CharacterColorPanel", p, Vector3.zero);
		Buttons(cc.characterColorPanel, cc.GUI_PreviousSkinTone, cc.GUI_NextSkinTone);
		IndexButtons("SelectSkinTone", cc.characterColorPanel, cc.skinToneCount, cc.GUI_SelectSkinTone);
		cc.hairMeshPanel = Child("HairMeshPanel", p, Vector3.zero);
		Buttons(cc.hairMeshPanel, cc.GUI_PreviousHair, cc.GUI_NextHair);
		cc.hairColorPanel = Child("HairColorPanel", p, Vector3.zero);
		Buttons(cc.hairColorPanel, cc.GUI_PreviousHairColor, cc.GUI_NextHairColor);
		IndexButtons("SelectHairColor", cc.hairColorPanel, cc.hairColorCount, cc.GUI_SelectHairColor);
		cc.facialHairMeshPanel = Child("FacialHairMeshPanel", p, Vector3.zero);
		Buttons(cc.facialHairMeshPanel, cc.GUI_PreviousFacialHair, cc.GUI_NextFacialHair);
		cc.facialHairColorPanel = Child("FacialHairColorPanel", p, Vector3.zero);
		IndexButtons("SelectFacialHairColor", cc.facialHairColorPanel, cc.facialHairColorCount, cc.GUI_SelectFacialHairColor);
		cc.eyeColorPanel = Child("EyeColorPanel", p, Vector3.zero);
		Buttons(cc.eyeColorPanel, cc.GUI_LoadPreviousEyeColor, cc.GUI_LoadNextEyeColor);
		IndexButtons("SelectEyeColor", cc.eyeColorPanel, cc.eyeColorCount, cc.GUI_SelectEyeColor);
		cc.glassesMeshPanel = Child("GlassesMeshPanel", p, Vector3.zero);
		Buttons(cc.glassesMeshPanel, cc.GUI_LoadPreviousGlasses, cc.GUI_LoadNextGlasses);
		cc.hatMeshPanel = Child("HatMeshPanel", p, Vector3.zero);
		Buttons(cc.hatMeshPanel, cc.GUI_LoadPreviousHat, cc.GUI_LoadNextHat);
	}

	/// <summary>A row holding a Toggle named e.g. "HairToggle"; a change of isOn calls the handler.</summary>
	static Toggle RowToggle(string name, GameObject rows, ToggleGroup group, UnityAction handler)
	{
		GameObject row = Child(name + "Row", rows, Vector3.zero);
		Toggle toggle = Child(name + "Toggle", row, Vector3.zero).AddComponent<Toggle>();
		toggle.group = group;
		toggle.onValueChanged.AddListener(on => handler());
		return toggle;
	}

	/// <summary>One Button a handler, named after the handler without "GUI_".</summary>
	static void Buttons(GameObject parent, params UnityAction[] handlers)
	{
		foreach (UnityAction handler in handlers)
		{
			Btn(handler.Method.Name.Replace("GUI_", ""), parent, handler);
		}
	}

	static void IndexButtons(string name, GameObject parent, int count, UnityAction<int> handler)
	{
		for (int i = 0; i < count; i++)
		{
			int index = i;
			Btn(name + index, parent, () => handler(index));
		}
	}

	// ------------------------------------------------------------------ persistent input and prefabs

	/// <summary>The InputManager every scene holds; a second one hands over to the running one.</summary>
	static void BuildInputManager()
	{
		InputManager input = new GameObject("InputManager").AddComponent<InputManager>();
		input.SelectInput = InputManager.InputType.MouseKeyboard;
		input.useMouse = true;
	}

	/// <summary>MouseGameInput with the pointer and the child "GUI_Pause" holding the pause panel.</summary>
	public static GameObject BuildInput(string name)
	{
		GameObject root = new GameObject(name);
		root.AddComponent<MouseGameInput>();
		root.AddComponent<MenuCursor>();
		GameObject pauseObject = Child("GUI_Pause", root, Vector3.zero);
		GUI_Pause pause = pauseObject.AddComponent<GUI_Pause>();
		pause.pausePanel = Panel("PausePanel", pauseObject, false);
		Label("Paused", pause.pausePanel, "PAUSED - R or Resume to play on, Esc or Exit to leave the match");
		Btn("Resume", pause.pausePanel, pause.PressResume);
		Btn("Exit", pause.pausePanel, pause.PressExit);
		return root;
	}

	/// <summary>
	/// A character: Animation, a mesh with three materials (uniform, skin, eyes), the bones the scripts
	/// look up (Volley_Spine, the left hand, the head for attachments) and a blob shadow.
	/// </summary>
	public static GameObject BuildCharacter(string name)
	{
		GameObject root = new GameObject(name);
		root.AddComponent<Animation>();
		root.AddComponent<CharacterMaterialIndexes>();		// uniform 0, skin 1, eyes 2
		SkinnedMeshRenderer body = Child("Body", root, Vector3.zero).AddComponent<SkinnedMeshRenderer>();
		body.sharedMaterials = new Material[] { new Material { name = "Uniform" }, new Material { name = "Skin" }, new Material { name = "Eyes" } };
		GameObject spine = Child("Volley_Spine", root, new Vector3(0f, 1.1f, 0f));
		GameObject head = Child("Volley_Head", spine, new Vector3(0f, 0.55f, 0f));
		Child(PlayerAI.HAND_LEFT_BONE, spine, new Vector3(-0.35f, 0.1f, 0.1f));
		root.AddComponent<CharacterAttachmentPoints>().head = head.transform;
		GameObject blob = Child("BlobShadow", root, Vector3.zero);
		blob.AddComponent<BlobShadow>();
		blob.AddComponent<MeshRenderer>();
		return root;
	}

	/// <summary>Hair, facial hair, a hat or glasses: a child with a Renderer.</summary>
	public static GameObject BuildAccessory(string name)
	{
		GameObject root = new GameObject(name);
		Child("Mesh", root, Vector3.zero).AddComponent<MeshRenderer>();
		return root;
	}

	// ------------------------------------------------------------------ helpers

	static GameObject Child(string name, GameObject parent, Vector3 localPosition)
	{
		GameObject go = new GameObject(name);
		go.transform.SetParent(parent.transform, false);
		go.transform.localPosition = localPosition;
		return go;
	}

	static GameObject Tagged(string name, string tag)
	{
		GameObject go = new GameObject(name);
		go.tag = tag;
		return go;
	}

	static GameObject Panel(string name, GameObject parent, bool active)
	{
		GameObject go = Child(name, parent, Vector3.zero);
		go.SetActive(active);
		return go;
	}

	static Text Label(string name, GameObject parent, string text)
	{
		Text label = Child(name, parent, Vector3.zero).AddComponent<Text>();
		label.text = text;
		return label;
	}

	static Button Btn(string name, GameObject parent, UnityAction onClick)
	{
		GameObject go = Child(name, parent, Vector3.zero);
		go.AddComponent<Image>();
		Button button = go.AddComponent<Button>();
		if (onClick != null) button.onClick.AddListener(onClick);
		return button;
	}
}
