/*
 * Tests drive the runner game's components through small scenes built in code, then read static
 * game state, PlayerPrefs, label texts, tween enabled flags and the last clip played. The helpers
 * create objects and fill their empty public fields. They move colliders into and out of trigger
 * zones and advance the host by frames or seconds. Runner builds the shared scene that most tests
 * start from, and the other tests begin from Engine.Fresh. Scores, flags and coefficients are
 * static and carry between tests, so Dispose clears the death flag. Handlers added to static
 * events are removed inside the test that adds them.
 */
using System;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
	public class RunnerTests : IDisposable
	{
		// The death flag is static: the next test starts alive.
		public void Dispose() { CollideControl.death = false; }

		/// <summary>
		/// Builds the sound player with one empty AudioClip per name. It returns the AudioSource so
		/// Heard can report which named clip game code asked for.
		/// </summary>
		static AudioSource Sounds(params string[] names)
		{
			var player = Engine.Make<SoundPlayer>("sounds");
			foreach (string n in names) player.clips.Add(new AudioClip { name = n });
			return player.Wake().GetComponent<AudioSource>();
		}

		internal static T New<T>(string name) where T : Component { return new GameObject(name).AddComponent<T>(); }

		// The inspector: each empty public object, component, texture or sprite field gets one.
		internal static T Wired<T>(T c) where T : Component
		{
			// Only public instance fields declared on T are visited, and fields a caller already
			// set are kept. This is how Hero's locker and avatarPos survive. Arrays and other
			// types stay null, which is why Ragdoll creates its arrays by hand.
			foreach (FieldInfo f in typeof(T).GetFields(BindingFlags.Public | BindingFlags.Instance))
			{
				Type t = f.FieldType;
				if (f.GetValue(c) != null) continue;
				// Transform is checked before the general Component case because every GameObject
				// already has one. The new object's own transform is taken instead of being added.
				if (t == typeof(GameObject)) f.SetValue(c, new GameObject(f.Name));
				else if (t == typeof(Transform)) f.SetValue(c, new GameObject(f.Name).transform);
				else if (typeof(Component).IsAssignableFrom(t)) f.SetValue(c, new GameObject(f.Name).AddComponent(t));
				else if (t == typeof(Texture) || t == typeof(Sprite)) f.SetValue(c, Activator.CreateInstance(t));
			}
			// Returning the component lets calls chain, as in Wired(h).Wake().
			return c;
		}

		/// <summary>
		/// Gives null when nothing has played yet, using UnityEngine.Object's bool conversion on
		/// the last one-shot clip.
		/// </summary>
		static string Heard(AudioSource s) { return s.lastOneShot ? s.lastOneShot.name : null; }

		// Inactive, at z, with a box collider.
		static T Zone<T>(string name, float z, bool trigger = true) where T : Component
		{
			// trigger defaults to true. RagdollFallActivator and PropsForce pass false to start
			// with a solid collider.
			var c = Engine.Make<T>(name);
			c.transform.position = new Vector3(0, 0, z);
			c.gameObject.AddComponent<BoxCollider>().isTrigger = trigger;
			return c;
		}

		static GameObject Body(string tag, float z)
		{
			// The tag and the name are the same. The object is active and its BoxCollider is not a
			// trigger, so it can walk into the zones made by Zone.
			var g = new GameObject(tag) { tag = tag };
			g.transform.position = new Vector3(0, 0, z);
			g.AddComponent<BoxCollider>();
			return g;
		}

		/// <summary>
		/// Keeps x, so a hero moved to another lane stays there, and resets y to 0. The frame then
		/// gives the physics a chance to report trigger enters and exits at the new z.
		/// </summary>
		static void MoveTo(Component c, float z) { c.transform.position = new Vector3(c.transform.position.x, 0, z); Host.Frames(1); }

		/// <summary>
		/// Disabling a behaviour first lets a later assertion on enabled show that game code
		/// switched it on.
		/// </summary>
		static T Off<T>(T b) where T : Behaviour { b.enabled = false; return b; }

		class Run { public AudioSource sound; public NewBehaviourScript hero; public Text label; }

		// Runner scene: hero with its "fall" collider, rival, score label.
		static Run Runner(string mode)
		{
			Engine.Fresh();
			// The mode is stored before any component is made.
			PlayerPrefs.SetString("GameMode", mode);
			Engine.Make<GAME_CONTROLLER>().Wake();
			// These clip names cover every sound the Runner-based tests listen for.
			var r = new Run { sound = Sounds("points", "menu_buy", "menu_buy_fail", "menu_level_locked", "click") };
			r.hero = Engine.Make<NewBehaviourScript>("hero");
			r.hero.gameObject.AddComponent<Animator>();
			// The hero gets no collider of its own here, so this child "fall" box is what overlaps
			// the zones when MoveTo moves the hero. Passing false keeps it at the hero's local
			// origin.
			Body("fall", 0).transform.SetParent(r.hero.transform, false);
			r.hero.Wake();
			Engine.Make<EnemyControl>("enemy").gameObject.AddComponent<Animator>().gameObject.SetActive(true);
			Engine.Make<CollideControl>().Wake();
			r.label = Engine.Make<Text>("score");
			// The score label is tagged before it wakes.
			r.label.tag = "ScorePlayer";
			r.label.Wake();
			return r;
		}

		[Fact]
		public void TrickWhileAliveScoresAndPlaysTheScoreTweens()
		{
			var r = Runner("Story");
			var scale = Off(r.label.gameObject.AddComponent<TweenScale>());
			var bonus = Engine.Make<Text>("bonus");
			bonus.tag = "ScorePlayerBonus";
			var fade = Off(bonus.gameObject.AddComponent<TweenAlphaCanvas>());
			Off(bonus).Wake();
			Zone<Timefortrick>("trick", 10).Wake();
			Zone<Collisions>("wall", 20).Wake();
			Zone<Timefortrick>("trick2", 30).Wake();
			// One frame lets the new zones settle before the hero first moves.
			Host.Frames(1);

			// Worked case: the trick at z 10 adds 10 to a score of 0, so both Scores and the label
			// read 10. The bonus line reads "\n\n+10".
			MoveTo(r.hero, 10);
			Assert.Equal(10, NewBehaviourScript.Scores);
			Assert.Equal("10", r.label.text);
			Assert.Equal("\n\n+10", bonus.text);
			Assert.True(scale.enabled && fade.enabled && bonus.enabled);
			Assert.Equal("points", Heard(r.sound));

			// The wall at 20 ends the run, so the second trick at 30 leaves the score at 10.
			MoveTo(r.hero, 20);
			MoveTo(r.hero, 30);
			Assert.Equal(10, NewBehaviourScript.Scores);
		}

		[Fact]
		public void ComboGrowsWithTricksRunsDownWithTimeAndDropsOnAFall()
		{
			var r = Runner("Runners");
			var combo = Wired(Engine.Make<BonusController>("combo"));
			// bonusStart 1 and bonusStep 0.5 give x1.5 after one trick, and lifeTimeIndicator 1
			// lets it fall back within two seconds.
			combo.bonusStart = 1; combo.bonusStep = 0.5f; combo.lifeTimeIndicator = 1; combo.timeXfactor = 1;
			combo.isUseTime = combo.isbonusForCoints = true;
			combo.Wake();
			Zone<Timefortrick>("trick", 10).Wake();
			Zone<Timefortrick>("trick2", 20).Wake();
			Zone<Collisions>("wall", 30).Wake();
			Host.Frames(1);

			// One trick at multiplier 1.5 scores 15. After the decay to x1, the second trick adds
			// another 15, for 30.
			MoveTo(r.hero, 10);
			Assert.Equal(15, NewBehaviourScript.Scores);
			Assert.Equal("x1.5", combo.bonusText.text);
			Host.Seconds(2);
			Assert.Equal("x1", combo.bonusText.text);

			MoveTo(r.hero, 20);
			Assert.Equal(30, NewBehaviourScript.Scores);
			// Hitting the wall resets the combo text to x1.
			MoveTo(r.hero, 30);
			Assert.Equal("x1", combo.bonusText.text);

			// With the balance at hand, its combo start is the start from the first frame.
			float start = CustomeBalance.ComboXStart;
			// ComboXStart is static, so its old value is kept and restored in finally, even when
			// an assertion throws.
			CustomeBalance.ComboXStart = 2;
			try
			{
				Engine.Make<CustomeBalance>().Wake();
				var balanced = Wired(Engine.Make<BonusController>("balanced"));
				balanced.bonusStart = 1;
				balanced.Wake();
				// bonusStart stays 1 here, yet the label shows x2 and the trick coefficient is 2,
				// so the balance value wins.
				Assert.Equal("x2", balanced.bonusText.text);
				Assert.Equal(2, Timefortrick.coefficient);
			}
			finally { CustomeBalance.ComboXStart = start; }
		}

		[Fact]
		public void RoofTriggersSetAndClearTheRoofJumpAndTheTrainTrickSounds()
		{
			var r = Runner("Story");
			PlayerPrefs.SetInt("tutorial", 1);
			Zone<RoofIn>("in", 10).Wake();
			Zone<RoofOut>("out", 20).Wake();
			Zone<TimeForTrickTrain>("train", 30).Wake();
			int raised = 0;
			// The handler is kept in a local so the same delegate can be removed from the static
			// event.
			TimeForTrickTrain.ScoreUpEvent count = () => raised++;
			TimeForTrickTrain.ScoreChange += count;
			Host.Frames(1);

			// The roof-in zone sets roofJump, GAME_CONTROLLER.helpJump and the animator's "roof"
			// bool. The roof-out zone clears roofJump and sets roofSpeed to 1.2.
			MoveTo(r.hero, 10);
			Assert.True(NewBehaviourScript.roofJump && GAME_CONTROLLER.helpJump);
			Assert.True(NewBehaviourScript.animator.GetBool("roof"));
			MoveTo(r.hero, 20);
			Assert.False(NewBehaviourScript.roofJump);
			Assert.Equal(1.2f, NewBehaviourScript.animator.GetFloat("roofSpeed"));

			MoveTo(r.hero, 30);
			TimeForTrickTrain.ScoreChange -= count;
			// Passing the train zone raises ScoreChange exactly once and plays "points".
			Assert.Equal(1, raised);
			Assert.Equal("points", Heard(r.sound));
		}

		[Fact]
		public void TrainTricksScoreForTheHeroAndTrickZonesForTheRival()
		{
			var r = Runner("Runners");
			// The enemy gets a collider so that it, too, can enter zones.
			var enemy = GameObject.Find("enemy").AddComponent<BoxCollider>();
			Zone<TimeForTrickTrain>("train", 10).Wake();
			Zone<Timefortrick>("trick", 20).Wake();
			Host.Frames(1);
			NewBehaviourScript.Scores = 42;
			// Worked case: 42 plus 10 times 1.5 gives 57. These statics are set after the first
			// frame, so the values the zones see are the ones placed here.
			Timefortrick.coefficient = 1.5f;
			MoveTo(r.hero, 10);
			Assert.Equal(57, NewBehaviourScript.Scores);
			Assert.Equal("57", r.label.text);
			Assert.Equal(1, NewBehaviourScript.phraseCount);

			// The rival crosses the train zone and then the trick zone and ends with
			// EnemyControl.Scores at 20.
			MoveTo(enemy, 10);
			MoveTo(enemy, 20);
			Assert.Equal(20, EnemyControl.Scores);
		}

		[Fact]
		public void TimerPulsesWhileTheHeroIsBehind()
		{
			Runner("Story");
			// The timer carries two TweenScale and two TweenColor components. Only the second of
			// each starts disabled, and the second TweenScale is the pulse.
			var timer = Wired(Engine.Make<TimerColor>("timer"));
			timer.gameObject.AddComponent<UILabel>();
			timer.gameObject.AddComponent<TweenScale>();
			var pulse = Off(timer.gameObject.AddComponent<TweenScale>());
			timer.gameObject.AddComponent<TweenColor>();
			Off(timer.gameObject.AddComponent<TweenColor>());
			timer.Wake();
			// The rival is placed well ahead, and its score of 20 beats the hero's 10, so the hero
			// is behind.
			GameObject.Find("enemy").transform.position = new Vector3(0, 0, 150);
			EnemyControl.Scores = 20;
			NewBehaviourScript.Scores = 10;
			Host.Frames(2);
			Assert.True(pulse.enabled);
			Assert.Same(timer.icon_bad, timer.icon_hero.mainTexture);
			Assert.Equal(0.4f, pulse.duration, 3);

			// Once the hero's 30 passes the rival's 20, the next frame stops the pulse and shows
			// the good icon.
			NewBehaviourScript.Scores = 30;
			Host.Frames(1);
			Assert.False(pulse.enabled);
			Assert.Same(timer.icon_good, timer.icon_hero.mainTexture);
		}

		[Fact]
		public void TapHintShowsUntilTapIsSet()
		{
			Runner("Story");
			var tap = Wired(Engine.Make<Tap>());
			// The hint starts hidden, so seeing it active after Wake shows the component turned it
			// on.
			tap.tap.SetActive(false);
			tap.Wake();
			Assert.True(tap.tap.activeSelf);
			PlayerPrefs.SetInt("Tap", 1);
			Host.Frames(1);
			Assert.False(tap.tap.activeSelf);
		}

		static T Item<T>(string number, string price) where T : Component
		{
			// The object's name is the item number, and a child UILabel named "price" holds the
			// price text.
			var item = Wired(Engine.Make<T>(number));
			var label = New<UILabel>("price");
			label.text = price;
			label.transform.SetParent(item.transform);
			item.gameObject.AddComponent<BoxCollider>();
			Off(item.gameObject.AddComponent<TweenScale>());
			return item.Wake();
		}

		[Fact]
		public void ItemsAreBoughtWithPayScoresThenWornAndTakenOff()
		{
			var r = Runner("Story");
			Engine.Make<LevelSelect>("LevelSelect").Wake();
			var shoes = Item<BuyShoes>("2", "50");
			var costume = Item<BuyCostume>("3", "40");
			var trick = Item<BuyTricks>("2", "30");
			Host.Frames(1);
			// With 20 PayScores, neither the 50 shoes nor the 30 trick is affordable. The fail
			// sound plays and no enabled key is set.
			PlayerPrefs.SetInt("PayScores", 20);
			shoes.Buy(); trick.Buy();
			Assert.Equal("menu_buy_fail", Heard(r.sound));
			Assert.Equal(0, PlayerPrefs.GetInt("boot2enabled") + PlayerPrefs.GetInt("trick2enabled"));

			// 120 equals 50 + 40 + 30, so buying all three leaves PayScores at 0.
			PlayerPrefs.SetInt("PayScores", 120);
			shoes.Buy(); costume.Buy(); trick.Buy();
			Host.Frames(1);
			Assert.Equal(0, PlayerPrefs.GetInt("PayScores"));
			// Shoes named "2" set Shoes_Class to 2 and costume "3" sets Costume to 3, while the
			// trick sets Select to 1.
			Assert.Equal(2f, PlayerPrefs.GetFloat("Shoes_Class"));
			Assert.Equal(3, PlayerPrefs.GetInt("Costume"));
			Assert.Equal(1f, PlayerPrefs.GetFloat("Select"));
			Assert.True(shoes.gal.activeSelf && costume.gal.activeSelf && trick.gal.activeSelf);

			// Buying owned items again takes them off. All three stored values drop to 0 and the
			// tick objects hide.
			shoes.Buy(); costume.Buy(); trick.Buy();
			Host.Frames(1);
			Assert.Equal(0f, PlayerPrefs.GetFloat("Shoes_Class") + PlayerPrefs.GetInt("Costume") + PlayerPrefs.GetFloat("Select"));
			Assert.False(shoes.gal.activeSelf || costume.gal.activeSelf || trick.gal.activeSelf);
		}

		[Fact]
		public void AdRemovalGoesToTheBillingAndStaysUnpaid()
		{
			Engine.Fresh();
			Engine.Make<CustomeInterstitial>().Wake();
			Engine.Make<UnityIAPShop>().Wake();
			var button = Item<BuyINAPP>("1", "$0.99");
			Host.Frames(1);
			int failed = 0;
			UnityIAPShop.FailEvent count = () => failed++;
			// The handler is removed before the frame runs, so only failures raised by the call
			// itself are counted.
			UnityIAPShop.FailInapp += count;
			button.BuyINAPPItemsAds("no_ads");
			UnityIAPShop.FailInapp -= count;
			Host.Frames(1);
			Assert.Equal(1, failed);
			// The failed purchase leaves NoAds at 0, keeps the coin showing and the tick hidden.
			Assert.Equal(0, PlayerPrefs.GetInt("NoAds"));
			Assert.True(button.coin.activeSelf && !button.gal.activeSelf);
		}

		[Fact]
		public void PurchaseBadgeShowsOnce()
		{
			Engine.Fresh();
			PlayerPrefs.SetInt("INAPP", 1);
			PlayerPrefs.SetInt("Combo1", 1);
			// The badge is built twice with the same prefs: the first shows with its alpha tween
			// on, and the second stays hidden.
			UITexture Badge()
			{
				var b = Engine.Make<boughtItems>();
				b.inapp = "Combo2";
				Off(b.gameObject.AddComponent<TweenAlpha>());
				Off(b.gameObject.AddComponent<TweenScale>());
				b.gameObject.AddComponent<UITexture>();
				b.Wake();
				Host.Frames(1);
				return b.GetComponent<UITexture>();
			}
			var first = Badge();
			Assert.True(first.enabled && first.GetComponent<TweenAlpha>().enabled);
			Assert.False(Badge().enabled);
		}

		static ChooseHeroLine Hero(Transform line, string number, int stars)
		{
			var h = Engine.Make<ChooseHeroLine>(number, line);
			h.gameObject.AddComponent<UITexture>();
			h.gameObject.AddComponent<TweenScale>();
			h.stars = stars;
			// locker and avatarPos are set before Wired, so Wired keeps them and fills only the
			// remaining empty fields.
			h.locker = new GameObject("lock", typeof(UISprite));
			h.avatarPos = new GameObject("avatar", typeof(UITexture), typeof(TweenAlpha)).AddComponent<TweenPosition>();
			return Wired(h).Wake();
		}

		[Fact]
		public void HeroesAreChosenAndThePlayButtonFollowsTheLock()
		{
			Runner("Story");
			// With 3 stars, hero "1" needing 0 is open and hero "2" needing 5 is locked.
			LevelSelect.stars = 3;
			LevelSelect.heroRunners = 0;
			var line = new GameObject("heroes").transform;
			var open = Hero(line, "1", 0);
			var locked = Hero(line, "2", 5);
			var play = Engine.Make<playModeButton>("play");
			var sprite = play.gameObject.AddComponent<UISprite>();
			play.gameObject.AddComponent<BoxCollider>();
			play.heroesLine = line.gameObject;
			play.Wake();
			Host.Frames(1);
			Assert.True(locked.locked && locked.locker.activeSelf);
			Assert.False(open.locked || sprite.enabled);

			// Choosing the open hero stores 1 in heroRunners and shows the play button sprite.
			open.ButtonClick();
			play.UpdatePlayButton();
			Assert.Equal(1, LevelSelect.heroRunners);
			Assert.True(sprite.enabled);

			// Choosing the locked hero switches heroRunners to 2, sets LevelSelect.locked and
			// gives the first hero its off texture. The play sprite then hides.
			locked.ButtonClick();
			play.UpdatePlayButton();
			Assert.Equal(2, LevelSelect.heroRunners);
			Assert.True(LevelSelect.locked);
			Assert.Same(open.off, open.GetComponent<UITexture>().mainTexture);
			Assert.False(open.chosen || sprite.enabled);
		}

		static LevelEnabled LevelButton(Transform menu, int current)
		{
			var b = Wired(Engine.Make<LevelEnabled>("level", menu));
			// next is current + 1. The skull Image goes under the Skulls transform that Wired
			// created.
			b.current = current;
			b.next = current + 1;
			b.Difficult = 1;
			New<Image>("skull").transform.SetParent(b.Skulls);
			var type = b.gameObject.AddComponent<GameTypeActivator>();
			type.GameType = 1;
			type.map = "game_Train";
			return b.Wake();
		}

		[Fact]
		public void LevelButtonSelectsItsLevelAndStartsIt()
		{
			var r = Runner("Story");
			// The scene is registered under build index 3 so the level button has something to
			// load.
			Host.RegisterScene("game_Train", 3, () => { });
			// Only level 2 is marked enabled, so the button for 3 shows its lock.
			PlayerPrefs.SetInt("level2enabled", 1);
			var menu = Engine.Make<LevelSelect>("LevelSelect");
			menu.tag = "Main";
			var open = LevelButton(menu.transform, 2);
			var shut = LevelButton(menu.transform, 3);
			menu.Wake();
			Host.Frames(1);
			Assert.Equal("350M", open.distLabel.text);
			Assert.True(shut.locker.activeSelf);
			Assert.False(open.locker.activeSelf || open.Flag.activeSelf);

			// A locked level only plays "menu_level_locked".
			shut.SelectLevel();
			Assert.Equal("menu_level_locked", Heard(r.sound));
			LevelSelect.heroRunners = 3;
			// The open level stores the hero count, level number and game type, then loads its
			// map.
			open.SelectLevel();
			Host.Frames(1);
			Assert.Equal(3, PlayerPrefs.GetInt("Heroes"));
			Assert.Equal(2, PlayerPrefs.GetInt("Level"));
			Assert.Equal(1, PlayerPrefs.GetInt("GameType"));
			Assert.Equal("game_Train", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
		}

		[Fact]
		public void ProgressSliderFillsToTheLevelsShare()
		{
			Engine.Fresh();
			var sound = Sounds("points");
			PlayerPrefs.SetInt("Level", 1);
			Engine.Make<GAME_CONTROLLER>().Wake();
			var menu = Engine.Make<LevelSelect>("LevelSelect");
			// Worked case: with Level 1 out of four level buttons, the slider fills to 1/4 = 0.25.
			// The upper bound leaves room for float error.
			for (int i = 0; i < 4; i++) Engine.Make<LevelEnabled>("level", menu.transform);
			menu.Wake();
			var bar = Engine.Make<SliderMove>("progress");
			var slider = bar.gameObject.AddComponent<UISlider>();
			bar.Wake();
			Host.Seconds(1.5f);
			Assert.InRange(slider.value, 0.25f, 0.2551f);
			Assert.Equal("points", Heard(sound));
		}

		[Fact]
		public void ShoesLoadTheBootsClassAndSpeed()
		{
			Engine.Fresh();
			PlayerPrefs.SetInt("Level", 2);
			// Both prefs are floats and are copied into Shoes' static fields after a frame.
			PlayerPrefs.SetFloat("Shoes_Class", 3);
			PlayerPrefs.SetFloat("Shoes_Speed", 1.5f);
			Engine.Make<GAME_CONTROLLER>().Wake();
			Engine.Make<Shoes>().Wake();
			Host.Frames(1);
			Assert.Equal(3f, Shoes.Shoes_Class);
			Assert.Equal(1.5f, Shoes.Shoes_Speed);
		}

		static BonesDamage Ragdoll(out AudioSource sound)
		{
			Engine.Fresh();
			// The ragdoll scene is registered and made active before any component is created.
			Host.RegisterScene("game_ragdoll", 2, () => { });
			Host.LoadScene("game_ragdoll");
			sound = Sounds("menu_buy", "wood_hit1", "wood_hit2", "wood_hit3", "wood_hit4", "wood_hit5", "wood_hit6");
			Engine.Make<GenerateRagdoll>().Wake();
			var pops = Wired(Engine.Make<BonesDamage>("pops"));
			pops.scoreTransform = new Transform[2];
			pops.scoreText = new Text[2];
			pops.scoreAlpha = new TweenAlphaCanvas[2];
			pops.scoreScale = new TweenScale[2];
			pops.scorePosition = new TweenPosition[2];
			// Only scoreTransform gets elements here, each object carrying Text and the three
			// tweens. The other four arrays are left empty at length two.
			for (int i = 0; i < 2; i++)
				pops.scoreTransform[i] = new GameObject("pop", typeof(Text), typeof(TweenAlphaCanvas), typeof(TweenScale), typeof(TweenPosition)).transform;
			return pops.Wake();
		}

		[Fact]
		public void PropsHitByTheBodyFallAndScoreWithPopups()
		{
			var pops = Ragdoll(out AudioSource sound);
			var sill = Zone<RagdollFallActivator>("sill", 10, false);
			sill.thing = RagdollFallActivator.Thing.podokonnik;
			var part = New<Rigidbody>("part");
			// The part starts frozen, so isKinematic turning false shows the sill released it.
			part.isKinematic = true;
			part.useGravity = false;
			sill.objects = new[] { part.gameObject };
			sill.Wake();
			Zone<BakBonus>("bin", 20).Wake();
			var body = Body("fall", 0).AddComponent<Rigidbody>();
			body.useGravity = false;
			Host.Frames(1);

			// The body is a "fall" object with a Rigidbody. Entering the solid sill plays a
			// wood_hit clip and writes "+10" into the first popup.
			MoveTo(body, 10);
			Assert.False(part.isKinematic);
			Assert.StartsWith("wood_hit", Heard(sound));
			Assert.Equal("+10", pops.scoreText[0].text);
			Assert.True(pops.scoreAlpha[0].enabled);
			// Leaving and re-entering the sill leaves the score at 10, so it counts once.
			MoveTo(body, 0);
			MoveTo(body, 10);
			Assert.Equal(10, GenerateRagdoll.currentScore);

			// The bin adds 50 into the second popup, and the total reads 60, which is 10 + 50.
			MoveTo(body, 20);
			Assert.Equal("menu_buy", Heard(sound));
			Assert.Equal("+50", pops.scoreText[1].text);
			Assert.Equal("60", pops.totalScoreText.text);
		}

		[Fact]
		public void PropsForcePushesWhatEntersItInRagdollMode()
		{
			Runner("Ragdoll");
			var fan = Zone<PropsForce>("fan", 10, false);
			fan.force = 10;
			fan.Wake();
			var body = Body("fall", 0).AddComponent<Rigidbody>();
			body.useGravity = false;
			Host.Frames(1);
			MoveTo(body, 10);
			Host.Frames(1);
			// The fan is created solid, yet it ends up a trigger, and the body that enters it
			// reaches at least force 10 along z.
			Assert.True(fan.GetComponent<BoxCollider>().isTrigger);
			Assert.True(body.velocity.z >= 10);
		}

		[Fact]
		public void EndPanelShowsScoreAndRecordBadgeAndTakesTheName()
		{
			Runner("Story");
			// With no Record stored, 60 counts as a new record, so the badge and the name panel
			// show.
			NewBehaviourScript.Scores = 60;
			var panel = Wired(Engine.Make<ScoreResultActivator>("result"));
			panel.gameObject.AddComponent<TweenAlpha>();
			panel.gameObject.AddComponent<TweenScale>();
			panel.gameObject.AddComponent<TweenRotation>();
			panel.Wake();
			Assert.Equal("60", panel.starsResult.text);
			Assert.True(panel.newRec.activeSelf && panel.recordPanel.activeSelf);

			// An empty name keeps the OK button hidden. After a name is typed, Ok stores it and
			// closes the record panel.
			panel.EnterName();
			Assert.False(panel.okButton.activeSelf);
			panel.playerName.text = "Ann";
			panel.EnterName();
			panel.Ok();
			Assert.True(panel.okButton.activeSelf);
			Assert.False(panel.recordPanel.activeSelf);
			Assert.Equal("Ann", PlayerPrefs.GetString("YourName"));
		}

		[Fact]
		public void DeathStoresOnlyABetterScoreAndDistanceForTheChosenHero()
		{
			var r = Runner("Runners");
			PlayerPrefs.SetInt("Record", 60);
			PlayerPrefs.SetInt("Distance", 50);
			PlayerPrefs.SetInt("Heroes", 2);
			PlayerPrefs.SetInt("Heroes2Record", 30);
			Zone<fall_level_2>("drop", 40).Wake();
			Zone<Collisions>("wall", 70).Wake();
			Host.Frames(1);
			NewBehaviourScript.Scores = 50;
			// Worked case: dying at z 40 with 50 points keeps Record 60 and Distance 50.
			// Heroes2Record for the chosen hero rises from 30 to the distance 40.
			MoveTo(r.hero, 40);
			Assert.Equal(new[] { 60, 50, 40 }, new[] { PlayerPrefs.GetInt("Record"), PlayerPrefs.GetInt("Distance"), PlayerPrefs.GetInt("Heroes2Record") });

			// The flag is static and must be cleared by hand so the wall at 70 can count as a
			// second death.
			CollideControl.death = false;
			NewBehaviourScript.Scores = 80;
			MoveTo(r.hero, 70);
			Assert.Equal(new[] { 80, 70, 70 }, new[] { PlayerPrefs.GetInt("Record"), PlayerPrefs.GetInt("Distance"), PlayerPrefs.GetInt("Heroes2Record") });
		}

		[Fact]
		public void RecordsTableSortsRowsByScoreAndNumbersThem()
		{
			Engine.Fresh();
			PlayerPrefs.SetInt("Record", 77);
			var panel = new GameObject("panel");
			var table = Wired(Engine.Make<back>("table", panel.transform));
			foreach (string score in new[] { "30", "90", "60" })
			{
				var row = new GameObject("row").transform;
				row.SetParent(table.transform);
				// Each row is placed after parenting, so childCount gives y -1, -2 and -3 for
				// scores 30, 90 and 60.
				row.position = new Vector3(0, -table.transform.childCount, 0);
				for (int i = 0; i < 4; i++) New<UILabel>("n").transform.SetParent(row);
				var label = New<LocalizedUILabel>("s");
				label.text = score;
				label.transform.SetParent(row);
			}
			table.Wake();
			Assert.False(panel.activeSelf);
			table.OpenRecord();
			Host.Frames(1);
			// The children keep their index order: 30, 90, 60.
			Transform low = table.transform.GetChild(0), high = table.transform.GetChild(1), mid = table.transform.GetChild(2);
			Assert.Equal("77", table.recLabel.text);
			// After sorting, 90 takes the top slot at -1 and 60 the second at -2, numbered 1 and
			// 2, while 30 is hidden.
			Assert.Equal(-1f, high.position.y);
			Assert.Equal(-2f, mid.position.y);
			Assert.Equal("1", high.GetChild(0).GetComponent<UILabel>().text);
			Assert.Equal("2", mid.GetChild(0).GetComponent<UILabel>().text);
			Assert.False(low.gameObject.activeSelf);
			table.BackRecord();
			Assert.False(panel.activeSelf);
		}

		[Fact]
		public void MenuLabelsShowTheSavedRecords()
		{
			Engine.Fresh();
			PlayerPrefs.SetInt("Heroes2Record", 42);
			PlayerPrefs.SetInt("Distance", 120);
			var record = Engine.Make<recordmenu>();
			record.heroIndex = 2;
			// recordLength 5 pads 42 to "00042".
			record.recordLength = 5;
			var text = record.gameObject.AddComponent<Text>();
			record.Wake();
			var best = Engine.Make<UILabel>();
			best.gameObject.AddComponent<ScoreView>();
			best.Wake();
			Host.Frames(1);
			Assert.Equal("00042 m", text.text);
			Assert.Equal("Best Distance: \n120 m", best.text);
		}

		static void SwitchHint()
		{
			var settings = Wired(Engine.Make<SettingsPanel>("settings"));
			settings.HintSwitcher();
			// The panel is destroyed at once so only the toggled hint state is left behind.
			UnityEngine.Object.DestroyImmediate(settings.gameObject);
		}

		[Fact]
		public void LaneArrowsColourForTheLaneWarnAndHideWithTheHint()
		{
			Runner("Story");
			// Select 0.5 shows up as the alpha of both arrow colours.
			PlayerPrefs.SetFloat("Select", 0.5f);
			PlayerPrefs.SetInt("Line", 1);
			var block = New<DestroyBlock>("block");
			block.jumpAble = new float[] { 0, 0, 1 };
			var lanes = new GameObject("arrows").transform;
			lanes.SetParent(block.transform);
			Material Arrow(string lane)
			{
				var a = Engine.Make<ArrowColor>(lane, lanes);
				a.gameObject.AddComponent<MeshRenderer>();
				Off(a.gameObject.AddComponent<TweenColor>());
				Off(a.gameObject.AddComponent<TweenScale>());
				return a.Wake().GetComponent<MeshRenderer>().material;
			}
			// Arrow "2" turns green and arrow "3" red under a block whose jumpAble is {0, 0, 1}.
			Material mine = Arrow("2"), blocked = Arrow("3");
			var hint = Wired(Engine.Make<ArrowNew>()).Wake();
			Host.Seconds(2);
			Assert.True(hint.arrow2.activeSelf);
			Assert.Equal(new Color(0, 1, 0, 0.5f), mine.color);
			Assert.Equal(new Color(1, 0, 0, 0.5f), blocked.color);

			SwitchHint();
			// After the hint is switched off, both arrows fade to alpha 0 and arrow2 hides.
			Host.Seconds(1.5f);
			Assert.Equal(0f, mine.color.a);
			Assert.Equal(0f, blocked.color.a);
			Assert.False(hint.arrow2.activeSelf);
		}

		[Fact]
		public void ControlOpensOnlyTheLaneItStandsIn()
		{
			Engine.Fresh();
			var ctrl = Wired(Engine.Make<ChangeMovements>());
			ctrl.transform.position = new Vector3(3, 0, 0);
			ctrl.Wake();
			Host.Frames(2);
			// Worked case: at x 3, only the third entry is opened, as 2, and the rest are -2. At x
			// 0, the middle one is.
			Assert.Equal(new float[] { -2, -2, 2 }, ctrl.dest.jumpAble);
			ctrl.transform.position = Vector3.zero;
			Host.Frames(1);
			Assert.Equal(new float[] { -2, 2, -2 }, ctrl.dest.jumpAble);
		}

		[Fact]
		public void SwipesMoveTheHeroALaneOrJumpOrSlideAndBlocksWarnOfAClosedLane()
		{
			var r = Runner("Story");
			PlayerPrefs.SetFloat("Select", 0.5f);
			// The hero gets this tag and a collider of its own so the swipe zones detect it.
			r.hero.tag = "PlayerAnimator";
			r.hero.gameObject.AddComponent<BoxCollider>();
			foreach (var (move, x, z) in new[] { ("Right", 0, 10), ("Right", 2, 15), ("Left", 2, 30), ("Up", 0, 45), ("Down", 0, 50) })
			{
				var swipe = Zone<action>(move, z);
				swipe.transform.position = new Vector3(x, 0, z);
				// Each zone switches on the public bool field named after its move, through
				// reflection.
				typeof(action).GetField(move).SetValue(swipe, true);
				swipe.Wake();
			}
			var heard = new System.Collections.Generic.List<string>();
			DestroyBlock.WarningEvent street = w => heard.Add("street " + w);
			DestroyTrainBlock.WarningEvent train = w => heard.Add("train " + w);
			DestroyBlock.WarningChanged += street;
			DestroyTrainBlock.WarningChanged += train;
			var block = New<DestroyBlock>("block");
			block.jumpAble = new float[] { 0, 0, 1 };
			block.transform.position = new Vector3(0, 0, 40);
			var trainBlock = New<DestroyTrainBlock>("train");
			trainBlock.jumpAble = new float[] { 1, 0, 0 };
			trainBlock.transform.position = new Vector3(0, 0, 40);
			Host.Frames(1);

			MoveTo(r.hero, 10);
			MoveTo(r.hero, 15);
			// Two Right swipes put the hero on way 3 at x 2, and no warning has been raised yet.
			Assert.Equal(3, NewBehaviourScript.way);
			Assert.Equal(2f, r.hero.transform.position.x);
			Assert.False(r.hero.mobR);
			Assert.Empty(heard);
			MoveTo(r.hero, 25);
			// Moving on raises one warning from each block: the street block reports True, the
			// train block False.
			Assert.Equal(new[] { "street True", "train False" }, heard);
			MoveTo(r.hero, 30);
			// The Left swipe returns to way 2 and both blocks report False.
			Assert.Equal(2, NewBehaviourScript.way);
			Assert.Equal(new[] { "street True", "train False", "street False", "train False" }, heard);

			MoveTo(r.hero, 45);
			Assert.True(NewBehaviourScript.animator.GetCurrentAnimatorStateInfo(0).IsName("Jump"));
			MoveTo(r.hero, 50);
			Assert.True(NewBehaviourScript.animator.GetCurrentAnimatorStateInfo(0).IsName("Slide"));
			DestroyBlock.WarningChanged -= street;
			DestroyTrainBlock.WarningChanged -= train;
		}

		[Fact]
		public void PlayersActionNearTheBallKicksIt()
		{
			Engine.Fresh();
			var player = Engine.Make<Animator>("player");
			player.tag = "Player";
			player.gameObject.AddComponent<BoxCollider>();
			player.transform.position = new Vector3(0, 0, -10);
			player.Wake();
			var zone = Zone<AVD>("kick zone", 0);
			// The zone reacts only to objects tagged "Player".
			zone.ForWho = "Player";
			zone.Wake();
			var ball = Zone<SoccerGame>("ball", 0);
			var rb = ball.gameObject.AddComponent<Rigidbody>();
			rb.useGravity = false;
			ball.Wake();
			Host.Frames(1);
			MoveTo(player, 0);
			// Entering the zone sets both animator bools. The next frame then kicks the ball up
			// and forward, and leaving clears ReadyToSoccer.
			Assert.True(player.GetBool("Action") && player.GetBool("ReadyToSoccer"));
			Host.Frames(1);
			Assert.True(rb.velocity.y > 0 && rb.velocity.z > 0);
			MoveTo(player, -10);
			Assert.False(player.GetBool("ReadyToSoccer"));
		}
	}
}
