/*
 * Builds each scene in code and registers the builders with Host under a name and build index;
 * Persistent builds the services that stay alive between scenes. Every builder starts with a root
 * from Obj(..., false), fills public fields directly and private serialized ones through Set, and
 * calls SetActive(true) on the root only at the end. Obj decides whether each object is active, Tw
 * adds tweeners switched off, Trigger places trigger boxes across the street, and Btn wires click
 * listeners. Object names carry meaning: Program clicks buttons by hierarchy path, and several
 * builders look children up with Find right after creating them.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

/// <summary>
/// The game's scenes as the build settings hold them. Each builder does what loading the scene does in
/// Unity: it creates the scene's objects from the game's own components, sets the serialized references
/// their scripts read, and wakes them together (everything is built under an inactive root, so every
/// field is set before the first Awake). Objects that a scene keeps hidden are built inactive.
/// </summary>
public static class Scenes
{
	/// <summary>
	/// These names are the keys Host loads by; Loading must stay "loading" because
	/// CustomLevelLoader loads that name literally and waits for it to become the active scene.
	/// </summary>
	public const string Menu = "menu_desktop", Loading = "loading", Level = "FREERUN_GAME";

	/// <summary>The scenes this flow loads, with their build indices.</summary>
	public static void Register()
	{
		// CustomLevelLoader.LoadLevel(int) reaches scenes by these build indices, so renumbering
		// changes which scene an index load opens.
		Host.RegisterScene(Menu, 0, BuildMenu);
		// The loading scene needs a single object: the CustomLevelLoader that survives the load
		// does the work of moving on.
		Host.RegisterScene(Loading, 1, () => Obj("LoadingScreen", null));
		Host.RegisterScene(Level, 2, BuildLevel);
		// The project's script order: a start window's Update runs before the level controller's, so its
		// Escape closes the window before the controller resumes the round.
		Host.executionOrder[typeof(StartWindow)] = -100;
	}

	/// <summary>
	/// The objects that live for the whole run, created once. UnityIAPShop and PELLATORStoreManager on
	/// the root keep it (and so the services under it) through scene loads with DontDestroyOnLoad.
	/// </summary>
	public static GameObject Persistent()
	{
		// The root starts inactive so the store and sound components below get their arrays and
		// clip lists before any of them wakes; the SetActive(true) at the end is that wake.
		Transform r = Obj("Services", null, false).transform;
		r.gameObject.AddComponent<UnityIAPShop>();
		var store = r.gameObject.AddComponent<PELLATORStoreManager>();
		// The store receives empty item lists, so it starts with no products of any kind.
		store.consumables = new PELLATORItemConsumable[0];
		store.nonconsumables = new PELLATORItemNonconsumable[0];
		store.subscriptions = new PELLATORItemSubscription[0];
		var sound = Add<SoundPlayer>("SoundPlayer", r);
		foreach (string clip in new[] { "click", "points", "coin", "menu_buy", "menu_buy_fail", "Parcour Win Final" })
			sound.clips.Add(new AudioClip { name = clip });
		Add<MusicPlayer>("MusicPlayer", r);
		// This Find must come after the MusicPlayer object is created, since the Music source is
		// parented under it by name.
		Add<AudioSource>("Music", r.Find("MusicPlayer")).clip = new AudioClip { name = "theme" };
		Add<CustomeInterstitial>("CustomeInterstitial", r);
		Add<CustomeBalance>("CustomeBalance", r);
		// The object carries two achievement components: the one Add creates and a second one
		// added beside it, which takes the four thresholds set below.
		var steam = Add<SteamAchievement>("SteamAchievements", r).gameObject.AddComponent<CustomeSteamAchievement>();
		steam.Achievement_JumpCount = 300;
		steam.Achievement_SlideCount = 100;
		steam.Achievement_DeathCount = 50;
		steam.Achievement_UsableCharacterCount = 10;
		r.gameObject.SetActive(true);
		return r.gameObject;
	}

	// ------------------------------------------------------------------ menu

	public static void BuildMenu()
	{
		// Program clicks paths such as "Canvas/PanelMain/Locations/Location0", so renaming Canvas,
		// PanelMain or these panel children breaks those clicks.
		Transform r = Obj("Canvas", null, false).transform;
		Add<NMenu>("NMenu", r);
		var c = r.gameObject.AddComponent<CanvasController>();
		c.PanelName = Txt("PanelName", r);
		c.PanelTop = Obj("PanelTop", r).transform;
		c.PanelMain = Obj("PanelMain", r).transform;
		c.PanelBottom = Obj("PanelBottom", r).transform;
		c.Coins = Txt("Coins", c.PanelTop);
		c.ButtonSettings = Btn("Settings", c.PanelTop, c.ShowSettings).transform;
		c.ButtonBack = Btn("Back", c.PanelTop, c.Back).transform;
		c.ButtonNoAds = Btn("NoAds", c.PanelBottom, c.RemoveAds).transform;
		// Private fields go through Set by name; the string must match the CanvasController field
		// exactly or GetField finds nothing.
		Set(c, "noAdsMessageObject", Obj("NoAdsMessage", c.ButtonNoAds));
		Set(c, "noAdsTimerObject", Obj("NoAdsTimer", c.ButtonNoAds));
		// Find reaches the NoAdsTimer object created on the line above, so these lines must stay
		// in this order.
		Set(c, "noAdsTimer", Txt("Time", c.ButtonNoAds.Find("NoAdsTimer")));
		c.PanelAchieves = Obj("Achieves", c.PanelMain, false).transform;
		c.PanelNoNet = Obj("NoNet", c.PanelMain, false).transform;
		c.removeADSPanel = Obj("RemoveADS", c.PanelMain, false);

		// Locations is the only selection panel built active; Modes, Modes2 and Characters start
		// hidden.
		c.PanelFreerunLocations = Obj("Locations", c.PanelMain).transform;
		for (int i = 0; i < 2; i++)
		{
			// The copy is needed because the lambda captures a variable and the for loop has only
			// one i; without it both buttons would call ShowFreerunConstraction(2).
			int location = i;
			Btn("Location" + i, c.PanelFreerunLocations, () => c.ShowFreerunConstraction(location));
		}
		c.PanelFreerunConstractionModes = Obj("Modes", c.PanelMain, false).transform;
		// Modes 0 to 3 go under Modes and 4 to 7 under Modes2.
		for (int i = 0; i < 4; i++) Mode(i, c.PanelFreerunConstractionModes);
		c.PanelFreerunConstractionModes2 = Obj("Modes2", c.PanelMain, false).transform;
		for (int i = 4; i < 8; i++) Mode(i, c.PanelFreerunConstractionModes2);
		c.PanelFreerunCharacters = Obj("Characters", c.PanelMain, false).transform;
		for (int i = 0; i < 2; i++) Runner(i, c.PanelFreerunCharacters);

		c.PanelSettings = Settings(r).transform;
		r.gameObject.SetActive(true);
	}

	// A mode button: its name is the mode index; mode 0 is open, the others are bought with coins.
	static void Mode(int index, Transform parent)
	{
		// The object takes the global mode index as its name, not its position in the panel: mode
		// 5 becomes child "5" of Modes2, and mode 0 is what Program's "Modes/0" reaches.
		GameObject g = Obj(index.ToString(), parent);
		g.AddComponent<Image>();
		Tw<TweenColorCanvas>(g);
		var m = g.AddComponent<ChooseFRMode>();
		g.AddComponent<Button>().onClick.AddListener(m.ChooseMode);
		// locked is 0 for mode 0 and 1 for all others; Set passes the int through Enum.ToObject if
		// the field is an enum.
		Set(m, "locked", index == 0 ? 0 : 1);
		Set(m, "isAnimimation", true);
		m.lockedObject = Obj("Lock", g.transform);
		m.priceText = Txt("Price", m.lockedObject.transform);
		GameObject icon = Add<Image>("LockIcon", m.lockedObject.transform).gameObject;
		// The icon gets three tweens, all switched off by Tw; only the scale tween is handed to
		// the script.
		m.tweenScaleLockIcon = Tw<TweenScale>(icon);
		Tw<TweenColorCanvas>(icon);
		Tw<TweenAlphaCanvas>(icon);
	}

	// A character card: its name is the runner index; runner 0 is always open, the others are bought
	// (products 3.. are traceur1..) or unlocked by watching rewarded videos.
	static void Runner(int index, Transform parent)
	{
		GameObject g = Obj(index.ToString(), parent);
		var cc = g.AddComponent<CharacterChoose>();
		g.AddComponent<Button>().onClick.AddListener(cc.BigButtonClick);
		Set(cc, "buttonsGroupForOpenChar", Obj("Open", g.transform));
		Transform closed = Obj("Closed", g.transform).transform;
		Set(cc, "buttonsGroupForCloseChar", closed.gameObject);
		// Both buttons get a click listener bound to this card, and after that an Image and a
		// scale tween.
		Button reward = Btn("Reward", closed, cc.ShowReward), inapp = Btn("Inapp", closed, cc.BuyInapp);
		foreach (Button b in new[] { reward, inapp })
		{
			b.gameObject.AddComponent<Image>();
			Tw<TweenScale>(b.gameObject);
		}
		Set(cc, "buttonReward", reward.gameObject);
		Set(cc, "buttonInapp", inapp.gameObject);
		// inappId is the card index plus two: card 0 gets 2 and card 1 gets 3.
		Set(cc, "inappId", index + 2);
		// Every card gets rewardCount 3; rewardCountLabel is the Count text under Closed.
		Set(cc, "rewardCount", 3);
		Set(cc, "rewardCountLabel", Txt("Count", closed));
		Set(cc, "hintObject", Obj("Hint", g.transform));
		// Find reaches the Hint object built on the line above, so the two lines must stay in this
		// order.
		Set(cc, "hintText", Txt("HintText", g.transform.Find("Hint")));
	}

	/// <summary>The settings panel (menu and pause), hidden; its cheat button collects checkpoints.</summary>
	public static SettingsPanelFR Settings(Transform parent)
	{
		// Both callers, the menu and the level builder, pass a parent that sits under an inactive
		// root, so the panel is finished before any of its scripts wakes.
		var s = Add<SettingsPanelFR>("SettingsPanel", parent);
		Transform t = s.transform;
		s.SoundPanel = Obj("Sound", t);
		s.GraphycsPanel = Obj("Graphics", t, false);
		s.ControlPanel = Obj("Control", t, false);
		s.ButtonRestore = Obj("Restore", t).transform;
		s.soundButtonCanvas = Add<Image>("SoundButton", t);
		s.musicButtonCanvas = Add<Image>("MusicButton", t);
		s.soundOn = new Sprite(); s.soundOff = new Sprite(); s.musicOn = new Sprite(); s.musicOff = new Sprite();
		s.SoundSlider = Add<Slider>("SoundSlider", t);
		// The handlers take no argument, so the slider value v is dropped and only the fact of a
		// change is passed on.
		s.SoundSlider.onValueChanged.AddListener(v => s.OnSoundValueChange());
		s.MusicSlider = Add<Slider>("MusicSlider", t);
		s.MusicSlider.onValueChanged.AddListener(v => s.OnMusicValueChange());
		s.graphicsSlider = Add<Slider>("GraphicsSlider", t);
		// With whole numbers, a maximum of 3 and the default minimum of 0, the graphics slider
		// steps through 0, 1, 2 and 3.
		s.graphicsSlider.maxValue = 3;
		s.graphicsSlider.wholeNumbers = true;
		s.graphicsSlider.onValueChanged.AddListener(v => s.GraphicsChange());
		s.version = Txt("Version", t);
		s.spiner = Obj("Spinner", t, false);
		// When the spinner's rotation tween finishes, it calls _GraphicsChange.
		Tw<TweenRotation>(s.spiner).onFinished.Add(new EventDelegate(s._GraphicsChange));
		s.markChangeLeftRight = Obj("LeftHanded", t);
		s.buttonControl = new GameObject[3];
		for (int i = 0; i < 3; i++)
		{
			int option = i;
			// option is copied on each pass so the three buttons call ChangeControl(0), (1) and
			// (2), rather than all calling ChangeControl(3).
			s.buttonControl[i] = Btn("ControlOption" + i, s.ControlPanel.transform, () => s.ChangeControl(option)).gameObject;
			s.buttonControl[i].AddComponent<Image>();
			Tw<TweenScale>(s.buttonControl[i]);
		}
		s.background = Obj("Background", t, false);
		Btn("FPSSwitch", t, s.ActiveFPS);
		s.ObjectFPS = Obj("FPS", t, false);
		s.cheatButton = Obj("Cheat", t, false);
		// The button's listener is the Cheat_CollectCheckpoints on the same object.
		var cheat = s.cheatButton.AddComponent<Cheat_CollectCheckpoints>();
		s.cheatButton.AddComponent<Button>().onClick.AddListener(cheat.OnCollectChecpointClick);
		Btn("Close", t, s.CloseSettings);
		// The panel is switched off only after its children are built, so its scripts wake when
		// something shows it and not when the root activates.
		s.gameObject.SetActive(false);
		return s;
	}

	// ------------------------------------------------------------------ level

	/// <summary>
	/// The free-run level. A flat street runs along +z from StartCheckPoint; each mode's checkpoints stand
	/// across it, so holding forward runs through them.
	/// </summary>
	public static void BuildLevel()
	{
		Transform r = Obj("Level", null, false).transform;
		// game stays null while the buttons that call it are built; their lambdas read the
		// variable when clicked, and by then it has been assigned near the end of this method.
		FREERUN_GAME game = null;
		var global = Add<GlobalControllerFR>("GlobalController", r);
		var bonus = Add<BonusControllerFR>("BonusController", r);
		var respawn = Add<CheckPoinController>("CheckPoinController", r);

		Transform world = Obj("World", r).transform;
		var ground = Add<BoxCollider>("Ground", world);
		// The box is 100 wide, 1 tall and 400 long; centred at y -0.5 and z 150, its top is at y 0
		// and it spans z -50 to 350, which covers every trigger below (z 10 to 60).
		ground.size = new Vector3(100, 1, 400);
		ground.transform.position = new Vector3(0, -0.5f, 150);
		// StartCheckPoint is looked up again with world.Find for FREERUN_GAME, so its name must
		// not change.
		Obj("StartCheckPoint", world);
		Obj("Helper_2", world);
		respawn.currentCheckPoint = Obj("RespawnPoint", world).transform;
		respawn.timeCheckRespawn = 1;
		GameObject respawnPoints = Obj("RespawnPoints", world, false);
		// Four respawn triggers at z 10, 25, 40 and 55, under a group that starts inactive.
		foreach (float z in new[] { 10f, 25f, 40f, 55f }) Trigger<CheckingPoint>("Respawn", respawnPoints.transform, z);
		GameObject findPoints = Obj("PointsForWin", world, false);
		foreach (float z in new[] { 15f, 30f, 45f })
		{
			// Three find points at z 15, 30 and 45, matching checkpointForWin_FindCheckPointsMode
			// = 3 set further down.
			PointForWin p = Trigger<PointForWin>("PointForWin", findPoints.transform, z);
			p.tag = "PointForWin";
			Add<ParticleSystem>("Sparks", p.transform);
		}
		GameObject comboPoints = Obj("ComboCheckpoints", world, false);
		// Combo points at z 20, 40 and 60; the combo mode's win count is also 3.
		foreach (float z in new[] { 20f, 40f, 60f })
		{
			PointForWin_ModeCombo p = Trigger<PointForWin_ModeCombo>("ComboPoint", comboPoints.transform, z);
			p.redPoint = Obj("Red", p.transform);
			p.bluePoint = Obj("Blue", p.transform);
			Add<ParticleSystem>("Sparks", p.bluePoint.transform);
			Tw<TweenScale>(Txt("Label", p.transform).gameObject);
		}
		GameObject oneCombo = Obj("OneComboTracks", world, false);
		var tracks = new GameObject[2];
		// Trigger positions boxes in world space, so the points of both tracks stand at the same z
		// values: 12, 24 and 36.
		for (int i = 0; i < tracks.Length; i++)
		{
			tracks[i] = Obj("Track" + i, oneCombo.transform);
			Obj("Start", tracks[i].transform).tag = "CheckPoint";
			foreach (float z in new[] { 12f, 24f, 36f }) Trigger<PointForWin_ModeCheckpointsForCombo>("TrackPoint", tracks[i].transform, z);
		}
		GameObject botObjects = Obj("BotObjects", world, false);
		// Prefabs stays inactive, so the runner template built under it does not wake.
		Transform prefabs = Obj("Prefabs", world, false).transform;

		var cam = Add<Camera>("Main Camera", r);
		// The MainCamera tag is the one Unity's Camera.main looks for.
		cam.tag = "MainCamera";
		// The camera starts 3 up and 4 back from the origin, behind the start of the street.
		cam.transform.position = new Vector3(0, 3, -4);
		var camera = cam.gameObject.AddComponent<CameraController>();
		camera.ignorTags = new string[0];
		camera.ignorLayers = new int[0];
		camera.offsetTotal = new Vector3(0, 0.5f, 0);
		camera.raycastCorrectionVector = 1;
		camera.distanceToTheObstacle = 0.2f;
		camera.waitIdle = 5;
		camera.speedRotationIdle = 2;

		// The interface.
		Transform ui = Obj("UI", r).transform;
		Transform hud = Obj("HUD", ui).transform;
		global.interfacePanel = hud.gameObject;
		global.pauseButton = Btn("Pause", hud, global.OnPauseButton_Click).gameObject;
		// The left control has one group and the right control has two.
		global.leftControl = new[] { Obj("Stick", hud).transform };
		global.rightControl = new[] { Obj("ActionStick", hud).transform, Obj("ActionButtons", hud).transform };
		bonus.bonusIndicator = Add<Image>("ComboBar", hud);
		bonus.bonusText = Txt("Combo", hud);
		bonus.bonusTextBackground = Txt("ComboBack", hud);
		bonus.redBack = Add<Image>("RedBack", hud);
		Tw<TweenAlphaCanvas>(bonus.redBack.gameObject);
		bonus.isUseTime = true;
		bonus.lifeTimeIndicator = 3;
		bonus.bonusStep = 1;
		bonus.timeXfactor = 0.2f;
		bonus.timeDeltaXFactor = 0.5f;
		bonus.coefficientRed = 0.3f;
		var checkpointPops = Add<CheckpointAnimation>("CheckpointPops", hud);
		// Each animator gets three labels from Pops and is then switched off; FREERUN_GAME
		// receives these objects as checkpointAnimation and scoreAnimation.
		checkpointPops.scoreTransform = Pops(checkpointPops.transform);
		checkpointPops.gameObject.SetActive(false);
		var scorePops = Add<ScoreAnimation>("ScorePops", hud);
		scorePops.scoreTransform = Pops(scorePops.transform);
		scorePops.gameObject.SetActive(false);
		// The same white-screen object is assigned both to GlobalControllerFR here and to
		// FREERUN_GAME later.
		global.whiteScreen = Add<Image>("WhiteScreen", ui).gameObject;
		Tw<TweenAlphaCanvas>(global.whiteScreen);
		global.globalBackground = Obj("Background", ui, false);

		global.pausePanel = Obj("PausePanel", ui, false);
		Btn("Resume", global.pausePanel.transform, global.OnPlayBackButton_Click);
		Btn("Settings", global.pausePanel.transform, global.OnSettingsPanel);
		// These lambdas use game, which is still null at this point; they run only on a click, and
		// by then it is set.
		Btn("Restart", global.pausePanel.transform, () => game.OnRestartButton_Click());
		Btn("Menu", global.pausePanel.transform, () => game.OnMenuButton_Click());
		// A second settings panel, separate from the menu's, built under the level UI.
		global.settingsPanel = Settings(ui).gameObject;

		// The Menu buttons of Win and Loss must exist before Reward2x runs, because Reward2x finds
		// "Menu" in each window.
		global.winFR = Obj("Win", ui, false);
		Btn("Menu", global.winFR.transform, () => game.OnMenuButton_Click());
		global.lossFR = Obj("Loss", ui, false);
		Btn("Menu", global.lossFR.transform, () => game.OnMenuButton_Click());
		Btn("Restart", global.lossFR.transform, () => game.OnRestartButton_Click());

		Transform reward = Obj("Reward", ui, false).transform;
		// The reward window's fields are private in GlobalControllerFR, hence Set; Program's
		// PlayRound clicks its Close button by the path Level/UI/Reward/Close.
		Set(global, "rewardPanel", reward.gameObject);
		Set(global, "TimerLogo", Obj("TimerLogo", reward));
		Set(global, "LifeLogo", Obj("LifeLogo", reward));
		Btn("Continue", reward, global.PlayReward);
		Btn("Close", reward, global.CloseRewardWindow);

		global.rateUsWindow = Obj("RateUs", ui, false);
		global.rateUsStars = new TweenAlphaCanvas[5];
		for (int i = 0; i < 5; i++)
		{
			// stars runs from 1 to 5, so Star1 calls OpenURLWindow(1) and Star5 calls
			// OpenURLWindow(5).
			int stars = i + 1;
			GameObject star = Btn("Star" + stars, global.rateUsWindow.transform, () => global.OpenURLWindow(stars)).gameObject;
			star.AddComponent<Image>();
			global.rateUsStars[i] = Tw<TweenAlphaCanvas>(star);
		}
		Btn("Later", global.rateUsWindow.transform, global.LaterRateUs);
		// GoToStore starts hidden inside RateUs and gets a Button added directly rather than
		// through Btn.
		global.openURLWindow = Obj("GoToStore", global.rateUsWindow.transform, false);
		global.openURLWindow.AddComponent<Button>().onClick.AddListener(global.GoToURL);
		global.URLIos = global.URLGoogle = "https://store.example/freerun";

		// The runner, a prefab: kept under the inactive Prefabs object, FREERUN_GAME instantiates it.
		GameObject runner = Runner(prefabs);

		// There are five start windows, all hidden; each window's own Button calls GoToStart on
		// the StartWindow of that object. Program finds the shown window with FindObjectOfType,
		// which by default sees only active objects.
		GameObject[] startWindows = new GameObject[5];
		for (int i = 0; i < startWindows.Length; i++)
		{
			startWindows[i] = Obj("StartWindow" + i, ui, false);
			startWindows[i].AddComponent<Button>().onClick.AddListener(startWindows[i].AddComponent<StartWindow>().GoToStart);
		}

		// FREERUN_GAME last: its Awake switches the mode's objects on, which then wake once.
		game = Add<FREERUN_GAME>("FREERUN_GAME", r);
		Set(game, "UICheckpointsPanel", Obj("CheckpointsPanel", hud));
		// The checkpoint label is found inside the CheckpointsPanel created on the line above.
		game.checkpointText = Txt("Checkpoints", hud.Find("CheckpointsPanel"));
		Set(game, "UICheckpointsBotPanel", Obj("BotCheckpointsPanel", hud));
		game.interfaceBotScore = Obj("BotScore", hud);
		Transform timer = Obj("TimerPanel", hud).transform;
		Set(game, "UITimerPanel", timer.gameObject);
		Set(game, "timerLabel", Txt("Timer", timer));
		// The scale tween goes on the Timer label that was just created, and an alpha tween goes
		// on TimerBack.
		Tw<TweenScale>(timer.Find("Timer").gameObject);
		Set(game, "timerLabelBack", Add<Image>("TimerBack", timer));
		Tw<TweenAlphaCanvas>(timer.Find("TimerBack").gameObject);
		// game is assigned by now, so Continue and Final bind its methods directly instead of
		// going through lambdas.
		Set(game, "ToContinueWinButton", Btn("Continue", global.winFR.transform, game.OnToContinue_Click).gameObject);
		Set(game, "ToFinalWinButton", Btn("Final", global.winFR.transform, game.OnToFinal_Click).gameObject);
		Set(game, "startWindows", startWindows);
		// Characters holds a single entry, the runner template.
		Set(game, "Characters", new[] { runner.transform });
		game.isNeedCheckingRecurringTrick = true;
		game.distToIgnorTrick = 3;
		game.scoreForJump0 = 50; game.scoreForJump1 = 70; game.scoreForJump2 = 90; game.scoreForFlip = 80;
		game.scoreForSlide = 40; game.scoreForDive = 40; game.scoreForCling = 30; game.scoreForJumpDown = 30;
		game.scoreForJumpOnTheSpot = 20;
		game.scoreText = Txt("Score", hud);
		game.scoreTempText = Txt("ScoreTemp", hud);
		game.RoundLabel = Txt("Round", hud);
		game.textTimeBonus = Txt("TimeBonus", hud);
		// The three labels that fade each get an alpha tween, switched off.
		foreach (Text t in new[] { game.scoreTempText, game.RoundLabel, game.textTimeBonus }) Tw<TweenAlphaCanvas>(t.gameObject);
		game.scoreTextWin = Txt("Score", global.winFR.transform);
		game.scoreTextLose = Txt("Score", global.lossFR.transform);
		game.whiteScreen = global.whiteScreen;
		game.iconInWinWindow = Obj("Icon", global.winFR.transform);
		game.checkpointAnimation = checkpointPops.gameObject;
		game.scoreAnimation = scorePops.gameObject;
		// Each offer wraps its window's own Score label, so the Win and Loss Score texts must be
		// built before these two calls.
		game.reward2xForWin = Reward2x(game.scoreTextWin, global.winFR.transform);
		game.reward2xForLose = Reward2x(game.scoreTextLose, global.lossFR.transform);
		// The mode groups are handed over as objects, all built inactive; each win count set here
		// equals the three points built for that mode.
		game.checkpointsForRespawn = respawnPoints;
		game.PointsForWin_FindCheckPointsMode = findPoints;
		game.checkpointForWin_FindCheckPointsMode = 3;
		game.timeUpForReward_FindCheckPointsMode = 30;
		game.Checkpoints_CheckpointsForCombos = comboPoints;
		game.startPoint_CheckpointsForCombos = world.Find("StartCheckPoint");
		game.checkpointsForWin_CheckpointsForCombos = 3;
		game.Checkpoints_CheckpointsForOneCombo = oneCombo;
		game.checkpointsForWin_CheckpointsForOneCombo = 3;
		game.tracks = tracks;
		game.botObjects = botObjects;
		r.gameObject.SetActive(true);
	}

	// The x2 offer of a win or loss window: its button plays the rewarded video that doubles the window's
	// score; the window's Menu button turns green once it is taken.
	static GameObject Reward2x(Text score, Transform window)
	{
		var offer = Add<Reward2x>("Reward2x", window);
		offer.button = Btn("Watch", offer.transform, offer.PlayReward2x).gameObject;
		// window.Find("Menu") must find a child, otherwise it returns null and AddComponent
		// throws; the offer keeps that button's Image.
		offer.buttonSecond = new[] { window.Find("Menu").gameObject.AddComponent<Image>() };
		offer.orangeTextureForButton = new Sprite();
		offer.greenTextureForButton = new Sprite();
		// textScore is the same Text the window shows.
		offer.textScore = score;
		Tw<TweenScale>(score.gameObject);
		return offer.gameObject;
	}

	/// <summary>
	/// The runner prefab: ThirdPersonUserControl and the components it requires. Its animator's trick
	/// state carries ActionEvents (a JumpTrick0) and a StateEvent that clears "Action" on entry; setting
	/// "Action" (the action key) enters it, and after a second it returns to the run state (ActionEvents Normal).
	/// </summary>
	public static GameObject Runner(Transform parent)
	{
		GameObject g = Obj("Runner", parent);
		// The object is tagged Player; Rig with its Hips child and Helper_1 hang under it.
		g.tag = "Player";
		var control = g.AddComponent<ThirdPersonUserControl>();
		control.deadZone = 0.1f;
		control.ratio_H_to_V = 1;
		// These GetComponent calls rely on the components that ThirdPersonUserControl requires
		// already being present.
		var character = g.GetComponent<ThirdPersonCharacter>();
		character.identification = Character.Identification.Player;
		character.m_Rig = Obj("Rig", g.transform).transform;
		Obj("Hips", character.m_Rig).transform.localPosition = Vector3.up;
		var capsule = g.GetComponent<CapsuleCollider>();
		// A centre of 0.9 and a height of 1.8 put the capsule's bottom at y 0 and its top at 1.8,
		// standing on the ground's top face; the trigger boxes span y 0.1 to 3.1, so the runner
		// passes through them.
		capsule.center = Vector3.up * 0.9f;
		capsule.height = 1.8f;
		capsule.radius = 0.3f;
		// freezeRotation stops physics from rotating the body.
		g.GetComponent<Rigidbody>().freezeRotation = true;
		var shape = g.GetComponent<CapsuleController>();
		// normalHeight 1.8 equals the capsule height set above; the other states carry their own
		// heights and centre positions.
		shape.normalHeight = 1.8f; shape.jumpHeight = 1.2f; shape.diveHeight = 0.8f; shape.slideHeight = 0.8f;
		shape.capsuleRunPosY = 0.9f; shape.capsuleJumpPosY = 1.2f; shape.capsuleDivePosY = 1f;
		shape.capsuleSlidePosY = 0.4f; shape.capsuleSlideInJumpDownPosY = 1f; shape.capsuleClimbPosZ = 0.3f;
		// The footstep sounds sit in a ScriptableObject created at run time, with one clip for
		// concrete and one for stairs.
		var steps = ScriptableObject.CreateInstance<SoundSteps>();
		steps.footstepsConcrete = new[] { new AudioClip { name = "step_concrete" } };
		steps.climbStairs = new[] { new AudioClip { name = "climb_stairs" } };
		g.GetComponent<Footsteps>().soundSteps = steps;
		// head is the Rig transform itself, the same one stored as m_Rig.
		g.GetComponent<IKControl>().head = character.m_Rig;
		Transform helper = Obj("Helper_1", g.transform).transform;
		helper.localPosition = new Vector3(0, 2.5f, -4);
		helper.localRotation = Quaternion.Euler(15, 0, 0);

		var animator = g.GetComponent<Animator>();
		var trick = ScriptableObject.CreateInstance<ActionEvents>();
		trick.action = ActionEvents.Actions.JumpTrick0;
		var clear = ScriptableObject.CreateInstance<StateEvent>();
		clear.Enter = true;
		clear.Value = false;
		animator.AddStateBehaviour("Base Layer.JumpTrick0", trick);
		animator.AddStateBehaviour("Base Layer.JumpTrick0", clear);
		animator.AddTransition("Action", "Base Layer.JumpTrick0");
		// This ActionEvents keeps the default value of action, which is Normal, the enum's first
		// member; so entering Run announces Normal.
		animator.AddStateBehaviour("Base Layer.Run", ScriptableObject.CreateInstance<ActionEvents>());
		animator.AddExitTransition("Base Layer.JumpTrick0", "Base Layer.Run", 1f);
		return g;
	}

	// ------------------------------------------------------------------ helpers

	/// <summary>A new object under parent (null: a scene root), active unless said.</summary>
	public static GameObject Obj(string name, Transform parent, bool active = true)
	{
		// The object is switched off before it is parented and then set to the requested state;
		// under an inactive parent this only sets activeSelf, so nothing wakes until an ancestor
		// is switched on.
		var g = new GameObject(name);
		g.SetActive(false);
		// SetParent with false keeps the local values, so the child sits at its parent's origin.
		if (parent != null) g.transform.SetParent(parent, false);
		g.SetActive(active);
		return g;
	}

	static T Add<T>(string name, Transform parent) where T : Component { return Obj(name, parent).AddComponent<T>(); }

	static Text Txt(string name, Transform parent) { return Add<Text>(name, parent); }

	static Button Btn(string name, Transform parent, UnityAction click)
	{
		var b = Add<Button>(name, parent);
		b.onClick.AddListener(click);
		return b;
	}

	// A tweener as the scene holds it: off until the script plays it.
	static T Tw<T>(GameObject g) where T : UITweener
	{
		var t = g.AddComponent<T>();
		// Switching the tween off only stops its per-frame updates; its Awake still runs when the
		// object wakes.
		t.enabled = false;
		return t;
	}

	// A trigger box across the street at distance z.
	static T Trigger<T>(string name, Transform parent, float z) where T : Component
	{
		var box = Add<BoxCollider>(name, parent);
		// A trigger reports overlaps without blocking, so the runner runs through it.
		box.isTrigger = true;
		// The box is 10 wide, 3 tall and 1 deep; with its centre at y 1.6 it covers y 0.1 to 3.1
		// and x -5 to 5.
		box.size = new Vector3(10, 3, 1);
		box.center = new Vector3(0, 1.6f, 0);
		// position is in world space, so the parent's position does not move the box; z alone
		// decides where it stands.
		box.transform.position = new Vector3(0, 0, z);
		return box.gameObject.AddComponent<T>();
	}

	// The pop-up labels of CheckpointAnimation and ScoreAnimation.
	static List<Transform> Pops(Transform parent)
	{
		var list = new List<Transform>();
		// Three labels for each animator, each with alpha, scale and position tweens, all switched
		// off.
		for (int i = 0; i < 3; i++)
		{
			Text t = Txt("Pop" + i, parent);
			Tw<TweenAlphaCanvas>(t.gameObject);
			Tw<TweenScale>(t.gameObject);
			Tw<TweenPosition>(t.gameObject);
			list.Add(t.transform);
		}
		return list;
	}

	/// <summary>Sets a serialized field that the script keeps private, as the scene file does.</summary>
	public static void Set(object component, string field, object value)
	{
		// With these flags GetField finds public and private instance fields of the component's
		// own type; a private field declared in a base class is not found, and any miss leaves f
		// null.
		FieldInfo f = component.GetType().GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
		// Enum fields accept an int: Set(m, "locked", 1) turns 1 into the enum member with value
		// 1; any other field gets the value as passed, so its type must match the field's type.
		f.SetValue(component, f.FieldType.IsEnum ? Enum.ToObject(f.FieldType, value) : value);
	}
}
