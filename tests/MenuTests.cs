/*
 * Drives the menu through its public methods on a menu built in code. Launch wipes host state,
 * registers four scenes with Menu at index 0 and builds the canvas whenever Menu loads. Calling
 * Launch again is therefore a new app start that keeps prefs unless Returning or Engine.Fresh
 * cleared them. BuildMenu adds the balance, menu, interstitial, shop and sound objects, fills each
 * canvas field with a plain child, runs the test's fill callback and wakes the canvas last. The
 * item builders set private fields through Set and leave every tween disabled, so asserts can tell
 * what the scripts switched on.
 */
using System;
using System.Reflection;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
	/// <summary>The menu: navigation, free-run modes, characters, coin shop, settings.</summary>
	public class MenuTests
	{
		/// <summary>
		/// Set by the Menu scene's builder on each load and returned by Launch.
		/// </summary>
		static CanvasController menu;

		// ---- the menu scene, built as the scene holds it ----

		static GameObject Child(string name, Transform parent)
		{
			GameObject g = new GameObject(name);
			g.transform.SetParent(parent, false);
			return g;
		}

		static void Set(object o, string field, object value)
		{
			// Looks the field up on the runtime type, public or not; private fields declared in a
			// base class are not found, and a missing name gives a null FieldInfo. Enum fields get
			// the int converted with Enum.ToObject, since SetValue does not convert it.
			FieldInfo f = o.GetType().GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
			f.SetValue(o, f.FieldType.IsEnum ? Enum.ToObject(f.FieldType, value) : value);
		}

		static void Sounds()
		{
			SoundPlayer s = Engine.Make<SoundPlayer>("SoundPlayer");
			// LastSound reports these clip names, so tests compare sounds by name.
			foreach (string n in new[] { "click", "menu_buy", "menu_buy_fail" }) s.clips.Add(new AudioClip { name = n });
			s.Wake();
		}

		static string LastSound()
		{
			// Reads the latest one-shot clip from the sound player's source, or null when none has
			// played.
			AudioClip c = SoundPlayer.Instance.GetComponent<AudioSource>().lastOneShot;
			return c == null ? null : c.name;
		}

		static CanvasController BuildMenu(Action<CanvasController> fill)
		{
			new GameObject("Balance").AddComponent<CustomeBalance>();
			new GameObject("Menu").AddComponent<NMenu>();
			new GameObject("Interstitial").AddComponent<CustomeInterstitial>();
			// The shop is made inactive and then woken like a scene object; the other three are
			// added to active objects straight away.
			Engine.Make<UnityIAPShop>("UnityIAPShop").Wake();
			Sounds();

			// The canvas stays inactive until every field is set and fill has run, so its Awake
			// and Start see the full set.
			CanvasController c = Engine.Make<CanvasController>("Canvas");
			Func<string, Transform> panel = n => Child(n, c.transform).transform;
			Func<string, Text> text = n => Child(n, c.transform).AddComponent<Text>();
			c.PanelName = text("PanelName");
			c.Coins = text("Coins");
			c.PanelTop = panel("Top");
			c.PanelMain = panel("Main");
			c.PanelBottom = panel("Bottom");
			c.PanelFreerunLocations = panel("Locations");
			c.PanelFreerunConstractionModes = panel("Modes");
			c.PanelFreerunConstractionModes2 = panel("Modes2");
			c.PanelFreerunCharacters = panel("Characters");
			c.PanelAchieves = panel("Achieves");
			c.PanelNoNet = panel("NoNet");
			c.PanelSettings = panel("Settings");
			c.ButtonBack = panel("Back");
			c.ButtonSettings = panel("SettingsButton");
			c.ButtonNoAds = panel("NoAds");
			c.removeADSPanel = panel("RemoveADS").gameObject;
			Set(c, "noAdsMessageObject", panel("NoAdsMessage").gameObject);
			Set(c, "noAdsTimerObject", panel("NoAdsTimer").gameObject);
			Set(c, "noAdsTimer", text("NoAdsTimerText"));
			// fill runs after the standard panels exist, so it can parent items under them.
			if (fill != null) fill(c);
			return c.Wake();
		}

		/// <summary>Starts the game at the menu scene (prefs kept, as across launches).</summary>
		static CanvasController Launch(Action<CanvasController> fill = null)
		{
			Host.Reset();
			// Only Menu has a builder; the other scenes load empty, and tests only check the
			// active scene's name.
			Host.RegisterScene("Menu", 0, () => menu = BuildMenu(fill));
			Host.RegisterScene("loading", 1, () => { });
			Host.RegisterScene("FREERUN_GAME", 2, () => { });
			Host.RegisterScene("hangar_location", 3, () => { });
			Host.LoadScene("Menu");
			// One frame lets Start run before the test reads the menu.
			Host.Frames(1);
			return menu;
		}

		static void Returning(int coins)
		{
			Engine.Fresh();
			// Setting notFirst2 keeps Launch on the menu; without it the first-launch test is sent
			// straight to the game.
			PlayerPrefsHelper.SetInt("notFirst2", 1);
			PlayerPrefsHelper.SetInt("PayScores", coins);
		}

		static bool On(Component c) { return c.gameObject.activeSelf; }

		static ChooseFRMode Mode(int index, bool locked, Transform panel)
		{
			// Builds a mode button under the given panel with a lock overlay, price text and lock
			// icon, every tween disabled; locked is written as 1 or 0 before Wake.
			ChooseFRMode m = Engine.Make<ChooseFRMode>(index.ToString(), panel);
			m.gameObject.AddComponent<Image>();
			m.gameObject.AddComponent<TweenColorCanvas>().enabled = false;
			m.lockedObject = Child("Lock", m.transform);
			m.lockedObject.AddComponent<Image>();
			m.lockedObject.AddComponent<TweenAlphaCanvas>().enabled = false;
			m.priceText = Child("Price", m.lockedObject.transform).AddComponent<Text>();
			GameObject icon = Child("LockIcon", m.lockedObject.transform);
			icon.AddComponent<Image>();
			icon.AddComponent<TweenColorCanvas>().enabled = false;
			m.tweenScaleLockIcon = icon.AddComponent<TweenScale>();
			m.tweenScaleLockIcon.enabled = false;
			Set(m, "locked", locked ? 1 : 0);
			return m.Wake();
		}

		static CharacterChoose Card(int index, int inappId, Transform panel)
		{
			CharacterChoose c = Engine.Make<CharacterChoose>(index.ToString(), panel);
			// Open finds the two button groups again by the names Open and Closed.
			Set(c, "buttonsGroupForOpenChar", Child("Open", c.transform));
			Set(c, "buttonsGroupForCloseChar", Child("Closed", c.transform));
			foreach (string b in new[] { "buttonReward", "buttonInapp" })
			{
				GameObject g = Child(b, c.transform);
				g.AddComponent<Image>();
				g.AddComponent<TweenScale>().enabled = false;
				Set(c, b, g);
			}
			Set(c, "inappId", inappId);
			Set(c, "rewardCountLabel", Child("Count", c.transform).AddComponent<Text>());
			return c.Wake();
		}

		/// <summary>
		/// A card counts as open only when Open is shown and Closed is hidden.
		/// </summary>
		static bool Open(CharacterChoose c) { return c.transform.Find("Open").gameObject.activeSelf && !c.transform.Find("Closed").gameObject.activeSelf; }
		static string Count(CharacterChoose c) { return c.transform.Find("Count").GetComponent<Text>().text; }

		/// <summary>A shop button (kind "trick", "boot" or "cos"), left inactive for its group to be set.</summary>
		static BuyCanvas Item(string kind, int number, Transform panel)
		{
			// Each kind flag comes from the string; an unknown kind leaves all three false.
			BuyCanvas b = Engine.Make<BuyCanvas>(kind + number, panel);
			b.gameObject.AddComponent<Button>();
			b.Trick = kind == "trick";
			b.Booster = kind == "boot";
			b.Clothes = kind == "cos";
			b.number = number;
			b.priseBlock = Child("Price", b.transform);
			b.prise = b.priseBlock.AddComponent<Text>();
			b.owned = Child("Owned", b.transform);
			b.suited = Child("Suited", b.transform);
			// Starts with no siblings; Group fills them in before waking.
			b.buttonsOther = new BuyCanvas[0];
			return b;
		}

		static void Click(BuyCanvas b) { b.GetComponent<Button>().onClick.Invoke(); }

		static void Group(params BuyCanvas[] items)
		{
			// Each item gets every other item of its group as buttonsOther, so suiting one can
			// take the others off; all links are set before any Wake.
			foreach (BuyCanvas b in items) b.buttonsOther = Array.FindAll(items, o => o != b);
			foreach (BuyCanvas b in items) b.Wake();
		}

		static SettingsPanelFR SettingsFR(GameObject panel)
		{
			SettingsPanelFR s = panel.AddComponent<SettingsPanelFR>();
			Func<string, GameObject> child = n => Child(n, panel.transform);
			s.ButtonRestore = child("Restore").transform;
			s.soundButtonCanvas = child("SoundButton").AddComponent<Image>();
			s.musicButtonCanvas = child("MusicButton").AddComponent<Image>();
			s.soundOn = new Sprite(); s.soundOff = new Sprite(); s.musicOn = new Sprite(); s.musicOff = new Sprite();
			s.SoundSlider = child("SoundSlider").AddComponent<Slider>();
			s.MusicSlider = child("MusicSlider").AddComponent<Slider>();
			// The sliders are wired to the panel's handlers in code, so setting a value in a test
			// calls them.
			s.SoundSlider.onValueChanged.AddListener(v => s.OnSoundValueChange());
			s.MusicSlider.onValueChanged.AddListener(v => s.OnMusicValueChange());
			s.graphicsSlider = child("GraphicsSlider").AddComponent<Slider>();
			s.graphicsSlider.maxValue = 3;
			s.graphicsSlider.wholeNumbers = true;
			s.version = child("Version").AddComponent<Text>();
			s.spiner = child("Spinner");
			s.spiner.AddComponent<TweenRotation>().enabled = false;
			s.markChangeLeftRight = child("LeftHandMark");
			// Three control buttons, each with a disabled scale tween.
			s.buttonControl = new GameObject[3];
			for (int i = 0; i < 3; i++)
			{
				s.buttonControl[i] = child("Control" + i);
				s.buttonControl[i].AddComponent<Image>();
				s.buttonControl[i].AddComponent<TweenScale>().enabled = false;
			}
			return s;
		}

		// ---- 1. main menu ----

		[Fact]
		public void MenuStepsThroughLocationModesCharactersAndBack()
		{
			// 700 coins show on the first frame; locations are the starting page and Back is
			// hidden.
			Returning(700);
			CanvasController c = Launch();
			Assert.Equal("Menu", SceneManager.GetActiveScene().name);
			Assert.Equal("700", c.Coins.text);
			Assert.True(On(c.PanelFreerunLocations));
			Assert.False(On(c.ButtonBack));

			// Location 1 saves ChosenLocation and opens the second modes panel; each Back then
			// steps one panel back.
			c.ShowFreerunConstraction(1);
			Assert.Equal(1, PlayerPrefsHelper.GetInt("ChosenLocation"));
			Assert.True(On(c.PanelFreerunConstractionModes2));
			Assert.False(On(c.PanelFreerunConstractionModes));
			Assert.False(On(c.PanelFreerunLocations));
			Assert.True(On(c.ButtonBack));

			c.ShowFreerunCharacters();
			Assert.True(On(c.PanelFreerunCharacters));
			Assert.False(On(c.PanelFreerunConstractionModes2));

			c.Back();
			Assert.False(On(c.PanelFreerunCharacters));
			Assert.True(On(c.PanelFreerunConstractionModes2));
			c.Back();
			Assert.True(On(c.PanelFreerunLocations));
			Assert.False(On(c.PanelFreerunConstractionModes2));
			Assert.False(On(c.ButtonBack));

			c.ShowSettings();
			Assert.True(On(c.PanelSettings));
			c.CloseSettings();
			Assert.False(On(c.PanelSettings));
			c.ShowNoNetPanel();
			Assert.True(On(c.PanelNoNet));
			c.CloseNoNetPanel();
			Assert.False(On(c.PanelNoNet));
		}

		[Fact]
		public void FirstLaunchGoesStraightToTheGameInMode3()
		{
			// With prefs wiped there is no notFirst2, so the menu goes to the game in mode 3 and
			// sets notFirst2; two frames let the load finish.
			Engine.Fresh();
			Launch();
			Host.Frames(2);
			Assert.Equal("FREERUN_GAME", SceneManager.GetActiveScene().name);
			Assert.Equal(3, PlayerPrefsHelper.GetInt("ChosenMode"));
			Assert.Equal(1, PlayerPrefsHelper.GetInt("notFirst2"));
		}

		// ---- 2. free-run modes ----

		[Fact]
		public void LockedModeIsBoughtWithCoinsAndStaysOpen()
		{
			Returning(600);
			ChooseFRMode mode = null;
			int unlocks = 0;
			// The handler is static-event state and is removed in finally so later tests are not
			// counted.
			ChooseFRMode.PurchaseModeEvent counter = () => unlocks++;
			MenuModeElement.UnlockMode += counter;
			try
			{
				CanvasController c = Launch(m => mode = Mode(1, true, m.PanelFreerunConstractionModes));
				c.ShowFreerunConstraction(0);
				// Mode 1 costs 500, so 600 - 500 leaves 100; the mode is saved unlocked, the event
				// fires once and the buy sound plays.
				Assert.Equal("500", mode.priceText.text);

				mode.ChooseMode();
				Assert.Equal(100, PlayerPrefsHelper.GetInt("PayScores"));
				Assert.True(PlayerPrefsHelper.GetBool("ChosenMode_1_UnLocked"));
				Assert.Equal(1, unlocks);
				Assert.Equal("100", c.Coins.text);
				Assert.Equal("menu_buy", LastSound());

				// A second Launch rebuilds the menu with prefs kept. The mode is built locked
				// again, yet the saved unlock hides its lock, and choosing it opens characters
				// without paying.
				c = Launch(m => mode = Mode(1, true, m.PanelFreerunConstractionModes));
				c.ShowFreerunConstraction(0);
				Assert.False(mode.lockedObject.activeSelf);
				mode.ChooseMode();
				Assert.Equal(1, PlayerPrefsHelper.GetInt("ChosenMode"));
				Assert.True(On(c.PanelFreerunCharacters));
				Assert.Equal(100, PlayerPrefsHelper.GetInt("PayScores"));
			}
			finally { MenuModeElement.UnlockMode -= counter; }
		}

		[Fact]
		public void ModeShortOfCoinsFailsAndAPurchaseStopsThePulseOfModesNoLongerAffordable()
		{
			Returning(1600);
			ChooseFRMode cheap = null, dear = null;
			CanvasController c = Launch(m =>
			{
				cheap = Mode(1, true, m.PanelFreerunConstractionModes);
				dear = Mode(3, true, m.PanelFreerunConstractionModes);
			});
			c.ShowFreerunConstraction(0);
			// Mode 3 pulses while affordable at 1600. Buying mode 1 leaves 1100, so its price must
			// lie above 1100 but not above 1600, and its pulse stops with the scale reset to one.
			Assert.True(dear.tweenScaleLockIcon.enabled);

			cheap.ChooseMode();
			Assert.Equal(1100, PlayerPrefsHelper.GetInt("PayScores"));
			Assert.False(dear.tweenScaleLockIcon.enabled);
			Assert.Equal(Vector3.one, dear.tweenScaleLockIcon.transform.localScale);

			dear.ChooseMode();
			// A refused buy plays the fail sound and keeps the coins and the lock, and characters
			// do not open.
			Assert.Equal("menu_buy_fail", LastSound());
			Assert.Equal(1100, PlayerPrefsHelper.GetInt("PayScores"));
			Assert.False(PlayerPrefsHelper.GetBool("ChosenMode_3_UnLocked"));
			Assert.True(dear.lockedObject.activeSelf);
			Assert.False(On(c.PanelFreerunCharacters));
		}

		// ---- 3. characters ----

		[Fact]
		public void ChosenCharacterStartsTheLevelOfTheChosenLocation()
		{
			Returning(0);
			ChooseFRMode mode = null;
			CharacterChoose card = null;
			int chosen = -1;
			MenuModeElement.ChosenCharacterEvent onChosen = i => chosen = i;
			MenuModeElement.ChosenCharacter += onChosen;
			try
			{
				CanvasController c = Launch(m =>
				{
					// Mode 4 is unlocked in the second location's panel; character 0 gets in-app
					// id 3.
					mode = Mode(4, false, m.PanelFreerunConstractionModes2);
					card = Card(0, 3, m.PanelFreerunCharacters);
				});
				c.ShowFreerunConstraction(1);
				mode.ChooseMode();
				Assert.Equal(4, PlayerPrefsHelper.GetInt("ChosenMode"));
				Assert.True(Open(card));

				// The big button loads the hangar scene, saves character 0 and raises
				// ChosenCharacter with 0.
				card.BigButtonClick();
				Host.Frames(3);
				Assert.Equal("hangar_location", SceneManager.GetActiveScene().name);
				Assert.Equal(0, PlayerPrefsHelper.GetInt("ChosenCharacter"));
				Assert.Equal(0, chosen);
			}
			finally { MenuModeElement.ChosenCharacter -= onChosen; }
		}

		[Fact]
		public void LockedCharacterOpensOnlyByEnoughRewardVideosOrAPaidPurchase()
		{
			Returning(0);
			CharacterChoose first = null, second = null, third = null;
			int opened = 0;
			CharacterChoose.OpenCharacterEvent counter = () => opened++;
			MenuModeElement.UnlockCharacter += counter;
			try
			{
				CanvasController c = Launch(m =>
				{
					first = Card(0, 99, m.PanelFreerunCharacters);
					second = Card(2, 4, m.PanelFreerunCharacters);
					third = Card(3, 5, m.PanelFreerunCharacters);
				});
				c.ShowFreerunCharacters();
				Host.Frames(1);
				// Character 0 is open from the start; character 2 needs three rewarded videos and
				// shows 0/3.
				Assert.True(Open(first));
				Assert.False(Open(second));
				Assert.Equal("0/3", Count(second));

				// Without PayNextPurchase the in-app buy does not go through and the card stays
				// closed.
				second.BuyInapp();
				Assert.False(Open(second));
				Assert.Equal(0, PlayerPrefsHelper.GetInt("Character2Bought"));

				// Each video adds one only to Character2RewardWatched. The third opens the card,
				// marks it bought, raises UnlockCharacter once and clears the count label.
				second.ShowReward();
				second.ShowReward();
				Assert.Equal(2, PlayerPrefsHelper.GetInt("Character2RewardWatched"));
				Assert.Equal(0, PlayerPrefsHelper.GetInt("Character3RewardWatched"));
				Assert.Equal("2/3", Count(second));
				Assert.False(Open(second));
				Assert.Equal(0, opened);

				second.ShowReward();
				Assert.True(Open(second));
				Assert.Equal(1, PlayerPrefsHelper.GetInt("Character2Bought"));
				Assert.Equal(1, opened);
				Assert.Equal("", Count(second));
				Assert.False(Open(third));

				// PayNextPurchase lets the next purchase succeed, so character 3 opens through the
				// in-app path and the event count reaches 2.
				UnityPurchasing.PayNextPurchase();
				third.BuyInapp();
				Assert.True(Open(third));
				Assert.Equal(1, PlayerPrefsHelper.GetInt("Character3Bought"));
				Assert.Equal(2, opened);
			}
			finally { MenuModeElement.UnlockCharacter -= counter; }
		}

		// ---- 4. coin shop ----

		[Fact]
		public void ClosedBootsAreBoughtAndSuitedAndTheOtherPairTakenOff()
		{
			Returning(1600);
			// Boot 1 is owned and Shoes_Class 1 marks it worn, so it loads suited while boot 2
			// loads closed at 1000.
			PlayerPrefsHelper.SetInt("boot1enabled", 1);
			PlayerPrefsHelper.SetFloat("Shoes_Class", 1);
			BuyCanvas first = null, second = null;
			CanvasController c = Launch(m =>
			{
				first = Item("boot", 1, m.PanelMain);
				second = Item("boot", 2, m.PanelMain);
				Group(first, second);
			});
			Assert.Equal(BuyCanvas.State.suited, first.state);
			Assert.Equal(BuyCanvas.State.closed, second.state);
			Assert.Equal("1000", second.prise.text);

			// Buying boot 2 leaves 1600 - 1000 = 600, sets boot2enabled, Shoes_Class 2 and
			// Shoes_Speed 1, suits boot 2 with its price hidden and drops boot 1 back to owned.
			Click(second);
			Assert.Equal(600, PlayerPrefsHelper.GetInt("PayScores"));
			Assert.Equal("600", c.Coins.text);
			Assert.Equal(1, PlayerPrefsHelper.GetInt("boot2enabled"));
			Assert.Equal(2f, PlayerPrefsHelper.GetFloat("Shoes_Class"));
			Assert.Equal(1f, PlayerPrefsHelper.GetFloat("Shoes_Speed"));
			Assert.Equal(BuyCanvas.State.suited, second.state);
			Assert.True(second.suited.activeSelf);
			Assert.False(second.priseBlock.activeSelf);
			Assert.Equal(BuyCanvas.State.owned, first.state);
			Assert.True(first.owned.activeSelf);
			Assert.False(first.suited.activeSelf);
		}

		[Fact]
		public void TricksAndClothesWriteTheirKeysShortCoinsAreRefusedAndOwnedItemsToggle()
		{
			Returning(1400);
			BuyCanvas jump = null, slide = null, cos1 = null, cos2 = null;
			Launch(m =>
			{
				jump = Item("trick", 2, m.PanelMain);
				slide = Item("trick", 3, m.PanelMain);
				cos1 = Item("cos", 1, m.PanelMain);
				cos2 = Item("cos", 2, m.PanelMain);
				// Each trick forms its own group, so suiting one leaves the other alone; the two
				// costumes share a group.
				Group(jump);
				Group(slide);
				Group(cos1, cos2);
			});

			// 1400 coins buy trick 3, trick 2 and costume 1 with 0 left; these write Select_slide
			// 0.5, Select 1 and Costume 1.
			Click(slide);
			Assert.Equal(1, PlayerPrefsHelper.GetInt("trick3enabled"));
			Assert.Equal(0.5f, PlayerPrefsHelper.GetFloat("Select_slide"));
			Click(jump);
			Assert.Equal(1f, PlayerPrefsHelper.GetFloat("Select"));
			Click(cos1);
			Assert.Equal(1, PlayerPrefsHelper.GetInt("cos1enabled"));
			Assert.Equal(1, PlayerPrefsHelper.GetInt("Costume"));
			Assert.Equal(0, PlayerPrefsHelper.GetInt("PayScores"));

			// With 0 coins costume 2 is refused: fail sound, still closed, Costume unchanged.
			Click(cos2);
			Assert.Equal("menu_buy_fail", LastSound());
			Assert.Equal(BuyCanvas.State.closed, cos2.state);
			Assert.Equal(0, PlayerPrefsHelper.GetInt("cos2enabled"));
			Assert.Equal(1, PlayerPrefsHelper.GetInt("Costume"));

			// Clicking a suited item takes it off (Select 0, state owned) and clicking again suits
			// it; clicking the suited costume sets Costume back to 0.
			Click(jump);
			Assert.Equal(0f, PlayerPrefsHelper.GetFloat("Select"));
			Assert.Equal(BuyCanvas.State.owned, jump.state);
			Click(jump);
			Assert.Equal(BuyCanvas.State.suited, jump.state);
			Click(cos1);
			Assert.Equal(0, PlayerPrefsHelper.GetInt("Costume"));
			Assert.Equal(BuyCanvas.State.owned, cos1.state);
		}

		// ---- 5. settings ----

		[Fact]
		public void SoundAndMusicSettingsAreFollowedAndReadBackOnTheNextLaunch()
		{
			Returning(0);
			SettingsPanelFR s = null;
			AudioSource ambience = null, music = null;
			// open relaunches the menu with a settings panel, an ambience source at coefficient
			// 0.5 and a music player, opens settings and runs a frame; calling it twice checks
			// that prefs are read back.
			Action open = () =>
			{
				Launch(m =>
				{
					s = SettingsFR(m.PanelSettings.gameObject);
					ControllerBackgroundSound bg = Engine.Make<ControllerBackgroundSound>("Ambience", m.transform);
					ambience = bg.gameObject.AddComponent<AudioSource>();
					bg.coefficient = 0.5f;
					bg.Wake();
					MusicPlayer mp = Engine.Make<MusicPlayer>("Music", m.transform);
					music = Child("Source", mp.transform).AddComponent<AudioSource>();
					mp.Wake();
				}).ShowSettings();
				Host.Frames(1);
			};
			open();
			Assert.Equal(1f, s.SoundSlider.value);

			s.SoundSlider.value = 0.4f;
			s.MusicSlider.value = 0.8f;
			Host.Frames(1);
			Assert.Equal(0.4f, UserSettings.SoundVolume);
			// Ambience is 0.4 x 0.5 = 0.2; music at 0.8 comes out at 0.24, scaled by 0.3.
			Assert.Equal(0.2f, ambience.volume, 3);
			Assert.Equal(0.24f, music.volume, 3);

			// Turning music off zeroes the slider and source but keeps 0.8, which turning it back
			// on restores.
			s.SwitchMusicButtonCanvas();
			Host.Frames(1);
			Assert.False(UserSettings.MusicEnabled);
			Assert.Equal(0f, s.MusicSlider.value);
			Assert.Same(s.musicOff, s.musicButtonCanvas.sprite);
			Assert.Equal(0f, music.volume);

			s.SwitchMusicButtonCanvas();
			Host.Frames(1);
			Assert.True(UserSettings.MusicEnabled);
			Assert.Equal(0.8f, s.MusicSlider.value);
			Assert.Equal(0.24f, music.volume, 3);

			// Sound at 0 counts as off and shows the off sprite. The next launch reads that back,
			// mutes ambience and keeps music at 0.8.
			s.SoundSlider.value = 0;
			Assert.False(UserSettings.SoundEnabled);
			Assert.Same(s.soundOff, s.soundButtonCanvas.sprite);

			open();
			Assert.Equal(0f, s.SoundSlider.value);
			Assert.Same(s.soundOff, s.soundButtonCanvas.sprite);
			Assert.Equal(0.8f, s.MusicSlider.value);
			Assert.Equal(0f, ambience.volume);
			Assert.Equal(0.24f, music.volume, 3);
		}

		[Fact]
		public void GraphicsAndControlSettingsReachTheLevel()
		{
			Engine.Fresh();
			Sounds();
			// Built by hand with sticks at x 200, 1000 and 1100, so the left-handed mirror can be
			// checked against the screen width.
			GlobalControllerFR gc = Engine.Make<GlobalControllerFR>("GlobalController");
			Func<string, float, Transform> stick = (n, x) =>
			{
				Transform t = Child(n, gc.transform).transform;
				t.position = new Vector3(x, 100, 0);
				return t;
			};
			gc.leftControl = new[] { stick("Move", 200) };
			gc.rightControl = new[] { stick("OneStick", 1000), stick("TwoSticks", 1100) };
			gc.whiteScreen = Child("White", gc.transform);
			gc.pauseButton = Child("PauseButton", gc.transform);
			gc.pausePanel = Child("Pause", gc.transform);
			gc.settingsPanel = Child("Settings", gc.transform);
			SettingsPanelFR s = SettingsFR(gc.settingsPanel);
			// The settings panel starts inactive; OnSettingsPanel has to turn it on.
			gc.settingsPanel.SetActive(false);
			CheckpointAnimation anim = Engine.Make<CheckpointAnimation>().Wake();
			gc.Wake();
			gc.OnSettingsPanel();
			Assert.True(s.isActiveAndEnabled);

			// Option 2 shows the second right stick and hides the first; option 1 does the
			// reverse.
			s.ChangeControl(2);
			Assert.Equal(2, PlayerPrefsHelper.GetInt("ControlOption"));
			Assert.True(gc.rightControl[1].gameObject.activeSelf);
			Assert.False(gc.rightControl[0].gameObject.activeSelf);
			s.ChangeControl(1);
			Assert.True(gc.rightControl[0].gameObject.activeSelf);
			Assert.False(gc.rightControl[1].gameObject.activeSelf);

			// Left-handed mode mirrors each control's x to the width minus x, so 200 becomes
			// Screen.width - 200.
			s.ChangeLeftRightControl();
			Assert.True(PlayerPrefsHelper.GetBool("isLeftHanded"));
			Assert.True(s.markChangeLeftRight.activeSelf);
			Assert.Equal(Screen.width - 200f, gc.leftControl[0].position.x, 3);
			Assert.Equal(Screen.width - 1000f, gc.rightControl[0].position.x, 3);

			int width = Screen.width;
			// The width is raised to 1920 for the graphics step and put back in finally; slider 1
			// is saved as 2 and the checkpoint animation's private target x becomes -512.
			Screen.width = 1920;
			try
			{
				s.graphicsSlider.value = 1;
				s._GraphicsChange();
				Assert.Equal(2, PlayerPrefs.GetInt("SettingsSelectedGraphics"));
				Vector3 target = (Vector3)typeof(CheckpointAnimation).GetField("toPosition", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(anim);
				Assert.Equal(-512f, target.x, 3);
			}
			finally { Screen.width = width; }
		}

		[Fact]
		public void OldSettingsPanelHintSwitchShowsArrowNewAndSoundSwitchMutes()
		{
			Engine.Fresh();
			Sounds();
			ArrowNew hint = Engine.Make<ArrowNew>("Hint");
			hint.arrow = Child("Arrow", hint.transform);
			hint.Wake();
			SettingsPanel p = Engine.Make<SettingsPanel>("Settings");
			Func<string, GameObject> child = n => Child(n, p.transform);
			p.ButtonRestore = child("Restore").transform;
			p.HintOff = child("HintOff").AddComponent<Text>();
			p.HintOn = child("HintOn").AddComponent<Text>();
			p.SliderHint = child("HintSlider").AddComponent<Slider>();
			p.SliderHint.onValueChanged.AddListener(v => p.HintSlider());
			p.soundButtonCanvas = child("SoundButton").AddComponent<Image>();
			p.musicButtonCanvas = child("MusicButton").AddComponent<Image>();
			p.soundOn = new Sprite(); p.soundOff = new Sprite(); p.musicOn = new Sprite(); p.musicOff = new Sprite();
			p.SoundSlider = child("SoundSlider").AddComponent<Slider>();
			p.MusicSlider = child("MusicSlider").AddComponent<Slider>();
			p.SoundSlider.onValueChanged.AddListener(v => p.OnSoundValueChange());
			p.MusicSlider.onValueChanged.AddListener(v => p.OnMusicValueChange());
			p.version = child("Version").AddComponent<Text>();
			p.activeControlColor = Color.red;
			// One frame before the panel wakes leaves the hint arrow hidden.
			Host.Frames(1);
			Assert.False(hint.arrow.activeSelf);

			p.Wake();
			// HintSwitcher toggles the Line pref and the arrow and colours HintOn; setting the
			// slider to 1 turns the hint on as well.
			p.HintSwitcher();
			Assert.Equal(1, PlayerPrefsHelper.GetInt("Line"));
			Assert.True(hint.arrow.activeSelf);
			Assert.Equal(Color.red, p.HintOn.color);
			p.HintSwitcher();
			Assert.Equal(0, PlayerPrefsHelper.GetInt("Line"));
			Assert.False(hint.arrow.activeSelf);
			p.SliderHint.value = 1;
			Assert.Equal(1, PlayerPrefsHelper.GetInt("Line"));
			Assert.True(hint.arrow.activeSelf);

			// The sound switch mutes, zeroing the slider and showing the off sprite; CloseSettings
			// then deactivates the panel.
			p.SwitchSoundButtonCanvas();
			Assert.False(UserSettings.SoundEnabled);
			Assert.Equal(0f, p.SoundSlider.value);
			Assert.Same(p.soundOff, p.soundButtonCanvas.sprite);
			p.CloseSettings();
			Assert.False(p.gameObject.activeSelf);
		}
	}
}
