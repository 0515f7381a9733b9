// The host's part: the game's two scenes, built in code with the values an editor would have set.
// Textures, fonts, materials and sounds are blank placeholders.
using System.Collections.Generic;
using Flickball.DataModel;
using UnityEngine;

/// <summary>
/// Each builder makes its GameObjects and fills their components through Set, field name by field
/// name, so the values live here rather than in a saved scene.
/// </summary>
public static class Scenes {
	public const float Gravity = -98.1f;
	/// <summary>
	/// These are the eight teams with jerseys of their own, every TeamJersey but None and Standard.
	/// Their order is also the order of the logos, the team name lists and the jersey containers
	/// built below, so those line up index by index.
	/// </summary>
	static readonly TeamJersey[] teams = { TeamJersey.Lions, TeamJersey.Tigers, TeamJersey.Eagles, TeamJersey.Sharks, TeamJersey.Wolves, TeamJersey.Bears, TeamJersey.Hawks, TeamJersey.Foxes };

	/// <summary>Scene 0 is the splash, scene 1 (TestScene) the game.</summary>
	public static void Register() {
		// The project's physics setting: the field is built ten times larger than life.
		Physics.gravity = new Vector3(0, Gravity, 0);
		// Only the builder methods are handed over here; neither runs in Register. Splash goes
		// first, as the scene numbered 0.
		Engine.RegisterScene("Splash", BuildSplash);
		Engine.RegisterScene("TestScene", BuildGame);
	}

	/// <summary>Sets fields by name, as the editor sets a component's inspector values.</summary>
	static T Set<T>(T target, params object[] namesAndValues) {
		// Reads name, value pairs in order, so a later pair for the same field wins; that is how a
		// window gets a size other than the shared one. An odd count throws
		// IndexOutOfRangeException when the last name has no value.
		for (int i = 0; i < namesAndValues.Length; i += 2) {
			string name = (string)namesAndValues[i];
			// Looks up instance fields of the runtime type, public or not; a private field
			// declared only on a base class is not found.
			System.Reflection.FieldInfo field = target.GetType().GetField(name, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic);
			// A misspelt name fails at once, naming the type and the field, instead of leaving the
			// field at its default.
			if (field == null) throw new System.ArgumentException(target.GetType().Name + " has no field " + name);
			field.SetValue(target, namesAndValues[i + 1]);
		}
		// Returns the target so that calls nest, as Set(Set(Add<...>(...), pages), ...) does
		// below.
		return target;
	}

	static T Add<T>(string name, params object[] namesAndValues) where T : Component {
		return Set(new GameObject(name).AddComponent<T>(), namesAndValues);
	}

	static Texture2D Blank(int width, int height) { return new Texture2D(width, height) { name = "blank" }; }

	/// <summary>
	/// The parent is set first, then localPosition, so the position counts from the parent. Had the
	/// position been set first, reparenting would have kept it as a world position instead.
	/// </summary>
	static GameObject Child(GameObject parent, string name, Vector3 localPosition) {
		GameObject child = new GameObject(name);
		child.transform.parent = parent.transform;
		child.transform.localPosition = localPosition;
		return child;
	}

	/// <summary>
	/// Each renderer gets a new Material of its own, named after the argument; the selection and
	/// highlight markers pass false and start hidden.
	/// </summary>
	static MeshRenderer Renderer(GameObject go, string material, bool enabled = true) {
		MeshRenderer renderer = go.AddComponent<MeshRenderer>();
		renderer.sharedMaterial = new Material(material);
		renderer.enabled = enabled;
		return renderer;
	}

	/// <summary>
	/// A missing resource gives null; anything loaded that is not a TextAsset makes the cast throw.
	/// </summary>
	static TextAsset Text(string path) { return (TextAsset)Resources.Load(path); }

	static void BuildSplash() {
		Add<SplashScreenGUI>("SplashScreen",
			"tabletSplash", Blank(2048, 1536), "hdPhoneSplash", Blank(1136, 640), "phoneSplash", Blank(480, 320),
			"textDimensions", new Vector2(600, 60), "textSplashStyle", new GUIStyle { alignment = TextAnchor.MiddleCenter }, "textColor", Color.white,
			"largeFont", new Font(), "smallFont", new Font(),
			"textHeightOffsetTablet", 600, "textHeightOffsetHdPhone", 500, "textHeightOffsetPhone", 250);
	}

	/// <summary>
	/// Objects are made in dependency order, each before the fields that refer to it, since Set
	/// takes the object itself. MasterController refers to almost everything, so it comes last.
	/// </summary>
	static void BuildGame() {
		Font font = new Font();
		Texture2D white = Blank(1, 1);
		GUISkin skin = new GUISkin();
		// The two button prefabs are made once and handed to the menus and windows below as their
		// buttonPrefab.
		WindowButton windowButton = Set(Engine.Prefab("WindowButton").AddComponent<WindowButton>(),
			"size", new Vector2(400, 50), "font", font, "background", white, "fontColor", Color.white,
			"defaultColor", new Color(0.2f, 0.2f, 0.2f), "selectedColor", new Color(0.8f, 0.1f, 0.1f), "selectionColor", new Color(0.5f, 0.1f, 0.1f),
			"unclickableColor", new Color(0.1f, 0.1f, 0.1f), "seperatorColor", Color.white, "seperatorBackground", white, "seperatorHeight", 2f,
			"deselectSpeed", 5f, "selectSpeed", 10f, "alpha", 0f);
		MenuButton menuButton = Set(Engine.Prefab("MenuButton").AddComponent<MenuButton>(),
			"size", new Vector2(300, 50), "font", font, "background", white, "fontColor", Color.white,
			"defaultColor", new Color(0.2f, 0.2f, 0.2f), "backColor", new Color(0.3f, 0.3f, 0.3f), "selectedColor", new Color(0.8f, 0.1f, 0.1f),
			"selectionColor", new Color(0.5f, 0.1f, 0.1f), "rootColor", Color.black, "padding", 10f, "seperatorBackground", white,
			"seperatorColor", Color.white, "seperatorHeight", 2f, "collapseSpeed", 5f, "expandSpeed", 5f);

		// The order of the objects is the order the engine starts them in: the game's controllers
		// first, then MasterController, which stops them until a match begins.
		GameObject playing = new GameObject("PlayingField");
		// Bounds of 110 by 70 put the field's edges at x ±55 and z ±35, where the four corner
		// children sit, 0.2 above the grass.
		PlayingField field = Set(playing.AddComponent<PlayingField>(),
			"bounds", new Vector2(110, 70), "goalArea", new Vector2(8, 24), "penaltyArea", new Vector2(22, 50),
			"penaltyKickGoalDistance", 15f, "centerCircleRadius", 12f,
			"player1LeftCorner", Child(playing, "Player1LeftCorner", new Vector3(-55, 0.2f, -35)),
			"player1RightCorner", Child(playing, "Player1RightCorner", new Vector3(-55, 0.2f, 35)),
			"player2LeftCorner", Child(playing, "Player2LeftCorner", new Vector3(55, 0.2f, -35)),
			"player2RightCorner", Child(playing, "Player2RightCorner", new Vector3(55, 0.2f, 35)));
		// A thin trigger on the grass: the ball enters it each time it lands.
		Set(playing.AddComponent<BoxCollider>(), "isTrigger", true, "center", new Vector3(0, 0.1f, 0), "size", new Vector3(110, 0.2f, 70));
		// Goal1 is at the negative end. Each trigger is 4 deep, 5 high and 16 wide, centred 2.5
		// up, so it starts at the ground; at the positive end it spans x 55 to 59 and z -8 to 8,
		// behind the line at 55.
		foreach (float x in new[] { -57f, 57f }) {
			GameObject goal = new GameObject(x < 0 ? "Goal1" : "Goal2");
			goal.transform.position = new Vector3(x, 0, 0);
			goal.AddComponent<GoalTrigger>();
			Set(goal.AddComponent<BoxCollider>(), "isTrigger", true, "center", new Vector3(0, 2.5f, 0), "size", new Vector3(4, 5, 16));
		}

		// The Camera comes before CameraController, whose Awake fetches it with GetComponent. The
		// overview sits at y 100 with an orthographic size of 42; in orthographic mode that is
		// half the visible height, so z from -42 to 42 is seen, more than the field's ±35.
		GameObject camera = new GameObject("Camera");
		camera.AddComponent<Camera>();
		Set(camera.AddComponent<CameraController>(), "fieldViewHeight", 100f, "fieldViewSize", 42f, "followDistance", 60f, "followPitch", 60f, "followSize", 20f);

		GameObject piecePrefab = Engine.Prefab("PlayerPiece");
		piecePrefab.AddComponent<Rigidbody>();
		// The collider spans y 0 to 2, with centre 1 and size 2, so a piece stands on its own
		// origin.
		Set(piecePrefab.AddComponent<BoxCollider>(), "center", new Vector3(0, 1, 0), "size", new Vector3(2, 2, 2));
		Renderer(piecePrefab, "Piece");
		// The markers are children of the prefab, so every piece made from it carries its own
		// pair.
		Set(piecePrefab.AddComponent<PlayerPiece>(),
			"selectionMarker", Renderer(Child(piecePrefab, "Selection", Vector3.zero), "Selection", false),
			"highlightMarker", Renderer(Child(piecePrefab, "Highlight", Vector3.zero), "Highlight", false));

		GameObject ballPrefab = Engine.Prefab("Ball");
		Set(ballPrefab.AddComponent<Rigidbody>(), "drag", 0.5f);
		GameObject flickBall = Child(ballPrefab, "FlickBall", Vector3.zero);
		Set(flickBall.AddComponent<MeshCollider>(), "size", new Vector3(1.2f, 1.2f, 1.2f));
		flickBall.AddComponent<BallCollision>();
		// Here arrowMesh is the renderer on the FlickBall child, the same object that holds the
		// collider and BallCollision.
		Set(ballPrefab.AddComponent<BallController>(), "minVelecitoyForCurve", 5f, "arrowMesh", Renderer(flickBall, "Ball"));

		GameObject controller = new GameObject("GameController");
		controller.AddComponent<NetworkView>();
		// Both input interfaces and both AIs start disabled; GameController is given a reference
		// to each below.
		ShootingInterface shooting = Set(controller.AddComponent<ShootingInterface>(), "enabled", false,
			"angularDrag", 0.5f, "maxAngularVelocity", 50f, "maxSpeed", 80f, "maxPower", 1f,
			"launchAngle", 20f, "pullForFullPower", 250f, "curveForce", 40f, "maxShotTime", 4f);
		PieceMovingInterface moving = Set(controller.AddComponent<PieceMovingInterface>(), "enabled", false,
			"movementTime", 5, "carryHeight", 2f, "minBallDistance", 3f, "pickRadius", 2f);
		FlickoffController flickoff = Set(controller.AddComponent<FlickoffController>(),
			"height", 5f, "initialRotationSpeed", 360f, "minVerticalSpeed", 20f, "maxVerticalSpeed", 30f, "maxHorizontalSpeed", 10f, "maxTime", 5f);
		GameObject arrow = Child(controller, "Arrow", Vector3.zero);
		// The arrow's two targets sit on the field's ends, goalone at x -55 by Goal1 and goaltwo
		// at x 55 by Goal2, as children of PlayingField.
		ArrowController arrowController = Set(arrow.AddComponent<ArrowController>(), "arrowMesh", Renderer(arrow, "Arrow"),
			"goalone", Child(playing, "GoalOneTarget", new Vector3(-55, 0, 0)).transform, "goaltwo", Child(playing, "GoalTwoTarget", new Vector3(55, 0, 0)).transform);
		// Each AI is given the interface it drives, the same component GameController receives.
		ShootingAI shootingAI = Set(controller.AddComponent<ShootingAI>(), "enabled", false, "shootingInterface", shooting, "powerFactor", 1f);
		MovingAI movingAI = Set(controller.AddComponent<MovingAI>(), "enabled", false,
			"movingInterface", moving, "averageMoveDistance", 10f, "moveSpeed", 30f, "maxMoveTime", 2f);
		controller.AddComponent<PlayerPieceController>();
		controller.AddComponent<TeamFormationSelector>();

		PlayerPiece[] guiPieces = new PlayerPiece[2];
		for (int i = 0; i < 2; i++) {
			GameObject guiPiece = new GameObject("Player" + (i + 1) + "GuiPiece");
			// These pieces are parked at y -100 and -110, far below the field, and Program's Seen
			// skips pieces below -50. The cast gives the Player values 0 and 1.
			guiPiece.transform.position = new Vector3(0, -100 - 10 * i, 0);
			Renderer(guiPiece, "Piece");
			Set(guiPiece.AddComponent<AnimatedPlayerPieceForGUI>(), "player", (AnimatedPlayerPieceForGUI.Player)i, "rotateSpeed", 90f, "resetSpeed", 0.1f);
			guiPieces[i] = Set(guiPiece.AddComponent<PlayerPiece>(),
				"selectionMarker", Renderer(Child(guiPiece, "Selection", Vector3.zero), "Selection", false),
				"highlightMarker", Renderer(Child(guiPiece, "Highlight", Vector3.zero), "Highlight", false));
		}
		AnimatedPlayerPieceForPurchaseGUI[] jerseyPieces = new AnimatedPlayerPieceForPurchaseGUI[2];
		for (int i = 0; i < 2; i++) {
			GameObject jerseyPiece = new GameObject(i == 0 ? "JerseyPiece" : "OpponentJerseyPiece");
			// Parked at y -200 and -210; each is given its Model child, which carries the
			// renderer.
			jerseyPiece.transform.position = new Vector3(0, -200 - 10 * i, 0);
			GameObject model = Child(jerseyPiece, "Model", Vector3.zero);
			Renderer(model, "Piece");
			jerseyPieces[i] = Set(jerseyPiece.AddComponent<AnimatedPlayerPieceForPurchaseGUI>(), "rotateSpeed", 90f, "model", model);
		}

		// playerPiecePrefab takes the prefab's PlayerPiece component, and ballPrefab takes the
		// GameObject itself; the AIs and interfaces are the components made above on this same
		// object.
		GameController game = Set(controller.AddComponent<GameController>(),
			"shootingInterface", shooting, "pieceMovingInterface", moving, "kickoffController", flickoff, "arrowController", arrowController,
			"shootingAI", shootingAI, "movingAI", movingAI,
			"movePlayerPieceWithBallTime", 1f, "movePlayerPieceWithBallHeight", 3f, "setupForShootingTime", 0.5f, "setupForShootingHeight", 1f,
			"playerPiecePrefab", piecePrefab.GetComponent<PlayerPiece>(), "ballPrefab", ballPrefab,
			"player1Material", new Material("Player1"), "player1GoalKeeperMaterial", new Material("Player1Keeper"),
			"player2Material", new Material("Player2"), "player2GoalKeeperMaterial", new Material("Player2Keeper"),
			"player1AnimatedPiece", guiPieces[0], "player2AnimatedPiece", guiPieces[1],
			"jerseyAnimatedPlayerPiece", jerseyPieces[0], "opponentAnimatedPlayerPiece", jerseyPieces[1]);

		Add<GameClock>("GameClock");
		Add<GoalKeeperAI>("GoalKeeperAI", "blendTime", 0.5f);

		GameObject sound = new GameObject("SoundController");
		sound.AddComponent<AudioSource>();
		SoundController sounds = sound.AddComponent<SoundController>();
		// Each clip name is both the SoundController field it fills and the clip's own name, so a
		// name with no such field throws from Set.
		foreach (string clip in new[] { "goal", "outOfBounds", "penalty", "ballShot", "flickoff", "buttonClick", "menuCollapse", "menuExpand", "formationSelect", "menuAccept", "ballBounce" })
			Set(sounds, clip, new AudioClip { name = clip });

		Add<SkinLoader>("SkinLoader", "skin", skin);
		Add<SplashGUIController>("SplashGUIController", "splashTime", 2f, "splashStyle", new GUIStyle());
		Add<NetworkGUI>("NetworkGUI", "font", font, "textColor", Color.white);
		// The debug overlay stays switched off, as it is in the game's scene.
		Add<TestGUI>("TestGUI", "enabled", false, "ball", playing.transform, "delay", 1f, "shootingInterface", shooting, "whitePixel", white, "textStyle", new GUIStyle());

		// Four boards on each side of the field, beyond its lines.
		GameObject stadium = new GameObject("Banners");
		// Sides 0 and 1, Top and Bottom, hold boards along x at z 40 and -40; sides 2 and 3, Left
		// and Right, hold boards along z at x -60 and 60, 5 past the field's edges.
		string[] sides = { "Top", "Bottom", "Left", "Right" };
		for (int s = 0; s < 4; s++) {
			GameObject boards = Child(stadium, sides[s], Vector3.zero);
			for (int i = 0; i < 4; i++) {
				// (i - 1.5) gives -1.5, -0.5, 0.5 and 1.5, which centres the four boards. Spaced
				// 25, the Top ones sit at x -37.5, -12.5, 12.5 and 37.5; spaced 15, the Left ones
				// sit at z -22.5 to 22.5.
				float along = (i - 1.5f) * (s < 2 ? 25 : 15);
				Vector3 at = s < 2 ? new Vector3(along, 0, s == 0 ? 40 : -40) : new Vector3(s == 2 ? -60 : 60, 0, along);
				// Side, then Board i, then Plane is the depth Program's Seen walks when it looks
				// up each board's Plane child for its texture.
				Renderer(Child(Child(boards, "Board" + i, at), "Plane", Vector3.zero), "Banner");
			}
		}
		// The banner list ships with the example, beside the program.
		Set(stadium.AddComponent<BannerController>(), "bannerXmlLocation", "Banners/banners.xml", "seconsBetweenLoads", 30);
		// Its Body renderer is what Program's Seen counts for the crowd, once for each instance
		// named Spectator(Clone).
		GameObject spectatorPrefab = Engine.Prefab("Spectator");
		Renderer(Child(spectatorPrefab, "Body", Vector3.zero), "Spectator");
		List<Material> crowd = new List<Material> { new Material("CrowdRed"), new Material("CrowdBlue"), new Material("CrowdYellow") };
		Add<AudienceController>("Audience", "spectatorPrefab", spectatorPrefab, "spectatorsInScene", new GameObject("Spectators"),
			"spectatorMaterials", crowd, "numberOfSpectators", 200);

		// Add is called with no pairs and Set fills the component afterwards. The second piece
		// rect at x 954 is 1024 less its width 60 and a margin of 10, so it mirrors the first only
		// on a screen 1024 wide.
		Set(Add<InGameGUI>("InGameGUI"), "whitePixel", white, "fontColor", Color.white, "fontShadowColor", Color.black, "fontShadowOffset", 2f,
			"timeScoreFont", font, "timeScoreBackgroundColor", new Color(0, 0, 0, 0.5f), "splashFont", font, "splashBackgroundColor", new Color(0, 0, 0, 0.5f),
			"boxMargins", 10f, "timeSize", new Vector2(100, 40), "timerSize", new Vector2(100, 40), "scoreSize", new Vector2(100, 40),
			"splashSize", new Vector2(420, 40), "timeScoreSpace", 10f, "player1", white, "player2", white,
			"player1PieceRect", new Rect(10, 60, 60, 60), "player2PieceRect", new Rect(954, 60, 60, 60),
			"player1PieceTexture", new RenderTexture(64, 64, 16), "player2PieceTexture", new RenderTexture(64, 64, 16), "splashTime", 2f,
			"powerBarWidth", 300f, "powerBarHeight", 30f, "powerBarMargin", 10f, "powerBarPadding", 4f,
			"powerBarColor", Color.red, "powerBarBackgroundColor", Color.black, "powerBarEmptyColor", Color.white,
			"redCircleTexture", Blank(120, 120), "redCircleFont", font, "redCircleTextColor", Color.white);

		// These are pairs shared by the windows below. As an object[] it is passed to Add as the
		// whole params array, not as one element, and a following Set adds or overrides fields:
		// GameMessageWindow's size of 500 by 300 replaces 600 by 450.
		object[] window = { "buttonPrefab", windowButton, "whitePixel", white, "backgroundColor", new Color(0, 0, 0, 0.8f), "font", font,
			"textColor", Color.white, "size", new Vector2(600, 450), "scrollMargin", new RectOffset(10, 10, 10, 10), "padding", new RectOffset(10, 10, 5, 5),
			"alpha", 0f, "fadeSpeed", 4f, "skin", skin, "dragLerp", 0.3f };
		// Page dots and swipe settings, added by a second Set on the windows that page through
		// images.
		object[] pages = { "dot", Blank(12, 12), "dotSelected", Blank(12, 12), "dotAreaHeight", 30f, "dotSize", 12f, "dotSpace", 8f, "swipeTolerance", 15f };
		List<Texture2D> logos = new List<Texture2D>();
		foreach (TeamJersey team in teams) logos.Add(Blank(200, 200));

		EndGameGUI endGame = Add<EndGameGUI>("EndGameGUI", "buttonPrefab", windowButton, "whitePixel", white, "backgroundColor", new Color(0, 0, 0, 0.8f),
			"player1PieceTexture", new RenderTexture(64, 64, 16), "player2PieceTexture", new RenderTexture(64, 64, 16),
			"playerPieceSize", new Vector2(100, 100), "font", font, "textColor", Color.white, "alpha", 0f, "fadeSpeed", 4f);
		GameMessageWindow message = Set(Add<GameMessageWindow>("GameMessageWindow", window), "size", new Vector2(500, 300));
		TeamFormationWindow formation = Add<TeamFormationWindow>("TeamFormationWindow", "buttonPrefab", windowButton, "whitePixel", white,
			"seperatorColor", Color.white, "seperatorHeight", 2f, "acceptColor", new Color(0.1f, 0.5f, 0.1f), "alpha", 0f, "fadeSpeed", 4f);
		// InfoWindow serves twice, for the rules and for about, told apart only by
		// localizationKey; each gets its own images list.
		InfoWindow rules = Set(Add<InfoWindow>("GameRulesWindow", window), "localizationKey", "rules", "images", new List<Texture2D>());
		SwipeWindow howToPlay = Set(Set(Add<SwipeWindow>("HowToPlayWindow", window), pages), "localizationKey", "howtoplay",
			"images", new List<Texture2D> { Blank(400, 200), Blank(400, 200), Blank(400, 200) }, "finger", new List<HelpFinger>(),
			"leftFingerTex", Blank(40, 40), "rightFingerTex", Blank(40, 40));
		InfoWindow about = Set(Add<InfoWindow>("AboutWindow", window), "localizationKey", "about", "images", new List<Texture2D>());
		PrePurchaseWindow prePurchase = Set(Add<PrePurchaseWindow>("PrePurchaseWindow", window), "purchaseColor", new Color(0.1f, 0.5f, 0.1f));
		PurchaseWindow purchase = Set(Add<PurchaseWindow>("PurchaseWindow", window), "purchaseColor", new Color(0.1f, 0.5f, 0.1f));
		// The purchase and starting-team windows share the one logos list but each gets its own
		// copy of the team list.
		SwipePurchaseWindow swipePurchase = Set(Set(Add<SwipePurchaseWindow>("SwipePurchaseWindow", window), pages), "localizationKey", "window-jersey-player-",
			"images", logos, "teamNames", new List<TeamJersey>(teams), "redDotSelected", Blank(12, 12));
		PurchaseJerseyWindow purchaseJersey = Set(Set(Add<PurchaseJerseyWindow>("PurchaseJerseyWindow", window), pages), "image", new RenderTexture(256, 256, 16));
		StartInfoWindow startInfo = Set(Add<StartInfoWindow>("StartInfoWindow", window), "localizationKey", "tournament-intro");
		SelectSwipeStartingTeam selectTeam = Set(Set(Add<SelectSwipeStartingTeam>("SelectSwipeStartingTeam", window), pages), "localizationKey", "window-select-team-title",
			"images", logos, "teamNames", new List<TeamJersey>(teams), "redDotSelected", Blank(12, 12));
		ConfirmTeamSelectWindow confirmTeam = Set(Add<ConfirmTeamSelectWindow>("ConfirmTeamSelectWindow", window), "purchaseColor", new Color(0.1f, 0.5f, 0.1f));
		TournamentWindow standings = Set(Add<TournamentWindow>("TournamentWindow", window), "localizationKey", "tournament");
		TournamentMatchWindow round = Set(Add<TournamentMatchWindow>("TournamentMatchWindow", window), "localizationKey", "window-round-title");
		TournamentFinishWindow finish = Set(Add<TournamentFinishWindow>("TournamentFinishWindow", window), "localizationKey", "final",
			"images", new List<Texture2D>(), "positionWidth", 40, "playerTextColor", Color.red, "trophy", Blank(80, 100));
		SelectJerseyTournamentWindow selectJersey = Set(Set(Add<SelectJerseyTournamentWindow>("SelectJerseyTournamentWindow", window), pages),
			"localizationKey", "window-select-jersey-title", "image", new RenderTexture(256, 256, 16), "opponentImage", new RenderTexture(256, 256, 16));

		// One container per team: Lions, for one, gets the materials LionsHome and LionsAway and
		// the codes lions.home and lions.away.
		List<TeamJerseyContainer> jerseys = new List<TeamJerseyContainer>();
		foreach (TeamJersey team in teams)
			jerseys.Add(new TeamJerseyContainer(team) { homeJersey = new Material(team + "Home"), homeJerseyAppStoreCode = team.ToString().ToLower() + ".home",
				awayJersey = new Material(team + "Away"), awayJerseyAppStoreCode = team.ToString().ToLower() + ".away" });

		Logo logo = Add<Logo>("Logo", "whitePixel", white, "fadedTexture", Blank(1, 32), "blackBarHeight", 90f, "fadeBarHeight", 20f,
			"ixravikFont", font, "logoFont", font, "logoColor", Color.white, "logoPosition", new Vector2(20, 10), "ixravikLogoPosition", new Vector2(20, 60),
			"redBarFont", font, "redBarColor", Color.red, "redBarWidth", 300f, "redBarHeight", 30f, "redBarHeightPosition", new Vector2(0, 110),
			"redBarTextPosition", new Vector2(10, 5), "alpha", 0f, "fadeSpeed", 4f);
		// Each menu is read from a TextAsset in Resources at the given path.
		Menu mainMenu = BuildMenu("MainMenu", Menu.Type.MainMenu, "Menus/MainMenu", menuButton);
		Menu inGameMenu = BuildMenu("InGameMenu", Menu.Type.InGameMenu, "Menus/InGameMenu", menuButton);

		// inGameGUI is found by type because Add's result was not kept; this scene makes one
		// InGameGUI. MasterController.CreateGame turns matchMinutes or shootOutRounds, by mode,
		// into a new game's endGameConditionAmount.
		Add<MasterController>("MasterController", "gameController", game, "logo", logo, "mainMenu", mainMenu, "inGameMenu", inGameMenu,
			"inGameGUI", Object.FindObjectOfType<InGameGUI>(), "endGameGUI", endGame, "gameMessageWindow", message, "teamFormationWindow", formation,
			"gameRulesWindow", rules, "howToPlayWindow", howToPlay, "aboutWindow", about, "prePurchaseWindow", prePurchase, "purchaseWindow", purchase,
			"swipePurchaseWindow", swipePurchase, "purchaseJerseyWindow", purchaseJersey, "startInfoWindow", startInfo, "selectSwipeStartingTeam", selectTeam,
			"confirmTeamSelectWindow", confirmTeam, "tournamentWindow", standings, "tournamentMatchWindow", round, "tournamentFinishWindow", finish,
			"selectJerseyTournamentWindow", selectJersey, "teamJerseyContainers", jerseys, "matchMinutes", 5, "shootOutRounds", 5, "networkPort", 25000);
	}

	/// <summary>
	/// The Menu is made first so that the MenuBuilder on the same object can hold it; a missing
	/// resource leaves xml null.
	/// </summary>
	static Menu BuildMenu(string name, Menu.Type type, string xml, MenuButton buttonPrefab) {
		GameObject go = new GameObject(name);
		Menu menu = Set(go.AddComponent<Menu>(), "type", type, "useOffset", true, "halfOffset", true, "offsetLerpSpeed", 0.2f, "alpha", 0f, "fadeSpeed", 4f);
		Set(go.AddComponent<MenuBuilder>(), "xml", Text(xml), "buttonPrefab", buttonPrefab, "menu", menu);
		return menu;
	}
}
