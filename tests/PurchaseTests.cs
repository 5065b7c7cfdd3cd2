/*
 * Tests the purchase and ad flow of a Unity game with xUnit: buying and restoring products, price
 * labels, the ad-free period earned with rewarded videos, interstitial blocking and pausing, the
 * doubled reward and the store switch. Each test builds its components through Engine and the
 * static builders below, then moves time on with Host.Frames or Host.Seconds. The constructor
 * resets the engine and subscribes counters to log messages, interstitial impressions and failed
 * purchases. Dispose removes those handlers and puts the network back online. In these tests a
 * purchase is declined unless UnityPurchasing.PayNextPurchase is called just before it.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using AMEvents;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
	/// <summary>Remove ads, restore, prices, ad-free period, interstitials, reward x2, store switch.</summary>
	public class PurchaseTests : IDisposable
	{
		/// <summary>
		/// Holds the text of every Unity log message, so tests can look for markers such as
		/// "inapp_start" or "Reward2x_Success".
		/// </summary>
		readonly List<string> log = new List<string>();
		/// <summary>
		/// shown counts interstitial impressions and failed counts FailInapp events; xUnit makes a
		/// new instance for each test, so both start at zero.
		/// </summary>
		int shown, failed;

		public PurchaseTests()
		{
			Engine.Fresh();
			// blockInterstitial is static, so an ad-free period started by an earlier test would
			// otherwise keep blocking interstitials here.
			CustomeInterstitial.blockInterstitial = false;
			Application.logMessageReceived += OnLog;
			Ad.Interstitial.Impression += OnShown;
			UnityIAPShop.FailInapp += OnFailed;
		}

		public void Dispose()
		{
			Application.logMessageReceived -= OnLog;
			Ad.Interstitial.Impression -= OnShown;
			UnityIAPShop.FailInapp -= OnFailed;
			// Several tests switch the network off; resetting it here keeps the next test online
			// even when an assertion stopped this one early.
			Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
		}

		void OnLog(string text, string trace, LogType type) { log.Add(text); }
		void OnShown() { shown++; }
		void OnFailed() { failed++; }

		/// <summary>
		/// Reads an instance field by name, private ones included; a misspelled name makes GetField
		/// return null and the call throw.
		/// </summary>
		static object Get(object o, string field)
		{
			return o.GetType().GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).GetValue(o);
		}

		/// <summary>The scene's part: every inspector field (public or [SerializeField]) gets its own object, arrays start empty.</summary>
		static T Build<T>(string name, Action<T> set = null, Transform parent = null) where T : Component
		{
			// Only fields that are public or marked SerializeField and still null get filled: a
			// GameObject named after the field, an empty array, the Transform of a new GameObject,
			// or a new component of the field's own type.
			T c = Engine.Make<T>(name, parent);
			foreach (FieldInfo f in typeof(T).GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
			{
				// Fields that are not inspector fields, or that already hold a value, are left
				// alone.
				if (!(f.IsPublic || f.IsDefined(typeof(SerializeField))) || f.GetValue(c) != null) continue;
				Type t = f.FieldType;
				if (t == typeof(GameObject)) f.SetValue(c, new GameObject(f.Name));
				else if (t.IsArray) f.SetValue(c, Array.CreateInstance(t.GetElementType(), 0));
				else if (t == typeof(Transform)) f.SetValue(c, new GameObject(f.Name).transform);
				else if (typeof(Component).IsAssignableFrom(t) && !t.IsAbstract) f.SetValue(c, new GameObject(f.Name).AddComponent(t));
			}
			// The callback runs after the fields are filled and before Wake, so it can change
			// objects that Build created and Awake will see the result.
			set?.Invoke(c);
			return c.Wake();
		}

		static UnityIAPShop Shop()
		{
			var shop = Engine.Make<UnityIAPShop>("iap");
			shop.logDebug = true;
			shop.Wake();
			// One frame lets the shop finish its first update before a test buys anything; the
			// store-switch test checks that it is initialized after one frame.
			Host.Frames(1);
			return shop;
		}

		static CustomeInterstitial Ads()
		{
			Engine.Make<SoundPlayer>("sound").Wake();
			return Engine.Make<CustomeInterstitial>("ads").Wake();
		}

		static CanvasController Menu(Action<CanvasController> set = null)
		{
			// notFirst2 is stored before the canvas is built and woken, so its Awake already reads
			// it.
			PlayerPrefsHelper.SetInt("notFirst2", 1);
			return Build("canvas", set);
		}

		static GlobalControllerFR Global() { return Build<GlobalControllerFR>("global"); }

		/// <summary>A level with no mode chosen: just what FREERUN_GAME's Awake and Start dereference.</summary>
		static FREERUN_GAME Level()
		{
			// ChosenMode is stored before Build wakes the level, so Awake reads this value and not
			// one left by an earlier test.
			PlayerPrefsHelper.SetInt("ChosenMode", 10);
			// The Animator-carrying, Player-tagged object becomes the only entry of the private
			// Characters array set below.
			var player = new GameObject("player") { tag = "Player" };
			player.AddComponent<Animator>();
			new GameObject("StartCheckPoint");
			return Build<FREERUN_GAME>("level", g =>
			{
				g.gameMode = FREERUN_GAME.FRGameMode.Tutor;
				// Build leaves Characters as an empty array, so it is replaced here by reflection
				// with a one-element array.
				typeof(FREERUN_GAME).GetField("Characters", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(g, new[] { player.transform });
				((Component)Get(g, "timerLabelBack")).gameObject.AddComponent<TweenAlphaCanvas>();
			});
		}

		// The menu's No-Ads button.
		[Fact]
		public void RemoveAdsButtonBuysOnlyWhenThePurchasePays()
		{
			// Shop, ads and menu must all exist before the frame runs so that each can find the
			// others.
			Shop();
			Ads();
			var menu = Menu();
			Host.Frames(1);

			// Without PayNextPurchase the purchase is declined: it logs inapp_start, raises
			// FailInapp once, shows one interstitial and leaves NoAds unset.
			menu.RemoveAds();
			Assert.Equal(0, PlayerPrefsHelper.GetInt("NoAds", 0));
			Assert.Equal(1, failed);
			Assert.Equal(1, shown);
			Assert.Contains(log, l => l.Contains("inapp_start"));
			Assert.True(menu.ButtonNoAds.gameObject.activeSelf);

			UnityPurchasing.PayNextPurchase();
			menu.RemoveAds();
			// Once paid, NoAds is stored, the banner is disabled and the button hides, while
			// failed stays at 1.
			Assert.Equal(1, PlayerPrefsHelper.GetInt("NoAds", 0));
			Assert.True(Ad.Banner.Disabled);
			Assert.False(menu.ButtonNoAds.gameObject.activeSelf);
			Assert.Contains(log, l => l.Contains("inapp_success"));
			Assert.Equal(1, failed);
		}

		[Fact]
		public void NoAdsRequestsGoOnlineOnlyAndStopOnceOwned()
		{
			Shop();
			Ads();
			var menu = Menu();
			var label = Engine.Make<UILabel>("price");
			// The price label is made a child of the BuyINAPP button before Build wakes it, so the
			// button can reach the label when it updates.
			var button = Build<BuyINAPP>("1", b => { b.gameObject.AddComponent<BoxCollider>(); label.transform.SetParent(b.transform, false); });
			label.Wake();
			Host.Frames(2);
			Assert.True(label.enabled);

			// Offline: the menu opens the no-net panel and nothing is asked.
			Application.internetReachability = NetworkReachability.NotReachable;
			menu.RemoveAds();
			Ad.ClickCross();
			button.BuyINAPPItemsAds("no_ads");
			Assert.True(menu.PanelNoNet.gameObject.activeSelf);
			// failed still 0 shows that none of the three offline paths sent a request to the
			// store.
			Assert.Equal(0, failed);

			// Online: the ad's cross click and the BuyINAPP button both ask for product 0.
			Application.internetReachability = NetworkReachability.ReachableViaCarrierDataNetwork;
			Ad.ClickCross();
			button.BuyINAPPItemsAds("no_ads");
			// Both online requests are declined, so failed goes from 0 to 2.
			Assert.Equal(2, failed);
			Assert.Equal(0, PlayerPrefsHelper.GetInt("NoAds", 0));

			UnityPurchasing.PayNextPurchase();
			button.BuyINAPPItemsAds("no_ads");
			Assert.Equal(1, PlayerPrefsHelper.GetInt("NoAds", 0));
			// Two frames pass before the owned state shows: the label and the collider are
			// disabled and gal becomes active.
			Host.Frames(2);
			Assert.False(label.enabled);
			Assert.False(button.GetComponent<BoxCollider>().enabled);
			Assert.True(button.gal.activeSelf);

			// Owned: the BuyINAPP button asks nothing more; the menu's button still asks, and its
			// declined answer shows no interstitial.
			button.BuyINAPPItemsAds("no_ads");
			// failed stays at 2, so the owned button sent no request; the menu's request then
			// raises it to 3.
			Assert.Equal(2, failed);
			menu.RemoveAds();
			Assert.Equal(3, failed);
			Assert.Equal(2, shown);
		}

		// Restore.
		[Fact]
		public void RestoreFindsNothingAndTheRestoreCheckStaysQuiet()
		{
			Shop();
			var menu = Menu();
			int restored = 0;
			// Counts Restore events; the handler is removed in finally so it never outlives this
			// test.
			CanvasController.RestoreEvent onRestore = id => restored++;
			CanvasController.Restore += onRestore;
			try
			{
				menu.RestorePurchasing();
				// Three seconds give the restore check time to run; with nothing paid it logs a
				// failure and stores neither key.
				Host.Seconds(3);
				Assert.Contains(log, l => l.StartsWith("RestorePurchases FAIL"));
				Assert.Equal(0, restored);
				Assert.False(PlayerPrefsHelper.HasKey("NoAds"));
				Assert.False(PlayerPrefsHelper.HasKey("EnergyBought"));
			}
			finally { CanvasController.Restore -= onRestore; }
		}

		[Fact]
		public void RestoreCheckAppliesAPaidProductOnceAndOnlyOnline()
		{
			var shop = Shop();
			var menu = Menu();
			int restored = 0;
			// Adds up the ids passed to Restore, so a total of 1 means a single event carrying id
			// 1.
			CanvasController.RestoreEvent onRestore = id => restored += id;
			CanvasController.Restore += onRestore;
			try
			{
				UnityPurchasing.PayNextPurchase();
				// Buying product 3 with payment due results in one Restore event with id 1 and
				// sets Character1Bought.
				shop.BuyNonConsumable(3);
				Host.Seconds(3);
				Assert.Equal(1, restored);
				Assert.Equal(1, PlayerPrefsHelper.GetInt("Character1Bought"));

				// Offline, RestorePurchasing opens the no-net panel, and a paid product 1 is not
				// applied while the network stays down.
				Application.internetReachability = NetworkReachability.NotReachable;
				menu.RestorePurchasing();
				Assert.True(menu.PanelNoNet.gameObject.activeSelf);
				UnityPurchasing.PayNextPurchase();
				shop.BuyNonConsumable(1);
				Host.Seconds(2);
				Assert.False(PlayerPrefsHelper.HasKey("EnergyBought"));

				Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
				Host.Seconds(2);
				// After two online seconds product 1 is applied: EnergyBought is 1 and Energy is
				// 0. restored stays 1, so product 3 is not restored a second time.
				Assert.Equal(1, PlayerPrefsHelper.GetInt("EnergyBought"));
				Assert.Equal(0, PlayerPrefsHelper.GetInt("Energy", -1));
				Assert.Equal(1, restored);
			}
			finally { CanvasController.Restore -= onRestore; }
		}

		// Prices.
		[Fact]
		public void PriceLabelsShowTheStorePriceOrTheNoNetLookOffline()
		{
			var shop = Shop();
			// Product 2's price string drives the fullpack label below; the noads label shows the
			// price stored for its own product.
			shop.GetNonConsumableData(2).metadata.localizedPriceString = "$4.99";
			var priceCanvas = Engine.Make<LabelPriceCanvas>("noads price");
			priceCanvas.gameObject.AddComponent<Text>();
			priceCanvas.noads = true;
			priceCanvas.noNet = new GameObject("noNet");
			priceCanvas.Wake();
			var ngui = Engine.Make<LabelPrice>("pack price");
			var label = ngui.gameObject.AddComponent<UILabel>();
			ngui.fullpack = true;
			ngui.noNet = new GameObject("noNet").AddComponent<UITexture>();
			ngui.Wake();
			Host.Frames(1);
			Assert.Equal("$0.99", priceCanvas.GetComponent<Text>().text);
			Assert.False(priceCanvas.noNet.activeSelf);
			Assert.Equal("$4.99", label.text);
			Assert.False(ngui.noNet.enabled);

			// One offline frame swaps both labels for their no-net objects: the objects show and
			// the text labels are disabled.
			Application.internetReachability = NetworkReachability.NotReachable;
			Host.Frames(1);
			Assert.True(priceCanvas.noNet.activeSelf);
			Assert.False(priceCanvas.GetComponent<Text>().enabled);
			Assert.True(ngui.noNet.enabled);
			Assert.False(label.enabled);
			// Back online, the price is shown again.
			Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
			Host.Frames(1);
			Assert.False(priceCanvas.noNet.activeSelf);
			Assert.True(priceCanvas.GetComponent<Text>().enabled);
		}

		// The ad-free period bought with rewarded videos.
		[Fact]
		public void TenthVideoStartsTheAdFreePeriod()
		{
			var ads = Ads();
			var panel = new GameObject("removeAdsPanel");
			var holder = new GameObject("holder");
			holder.transform.SetParent(panel.transform, false);
			// With the count at 9, a single reward press makes the tenth video and starts the
			// period.
			PlayerPrefsHelper.SetInt("ADSRewardCount", 9);
			var menu = Menu(c => c.removeADSPanel = panel);
			var element = Build<RemoveADSForRewardElement>("element", null, holder.transform);
			var counter = (Text)Get(element, "rewardCount");
			Assert.Equal("9/10", counter.text);

			element.OnRewardButtonPress();
			Assert.Equal("10/10", counter.text);
			Assert.True(PlayerPrefsHelper.HasKey("NoAdsBlockStartTime"));
			Assert.True(CustomeInterstitial.blockInterstitial);
			Assert.False(panel.activeSelf);
			var timer = (Text)Get(menu, "noAdsTimer");
			Assert.True(((GameObject)Get(menu, "noAdsTimerObject")).activeSelf);
			// The countdown starts just under the full period, so right after the start it reads
			// 23:59 and some seconds.
			Assert.StartsWith("23:59:", timer.text);

			// While the period runs, Show raises no impression and reopening the reward panel
			// keeps it hidden.
			ads.Show();
			Assert.Equal(0, shown);
			menu.OpenRewardADSPanel();
			Assert.False(panel.activeSelf);
			Host.Seconds(2);
			Assert.StartsWith("23:59:", timer.text);
			Assert.True(PlayerPrefsHelper.HasKey("NoAdsBlockStartTime"));
		}

		[Fact]
		public void AdFreePeriodBlocksAcrossLaunchesAndEndsWithItsTime()
		{
			var ads = Ads();
			// A launch inside a running period: the menu finds it and interstitials stay blocked.
			PlayerPrefsHelper.SetString("NoAdsBlockStartTime", DateTime.Now.AddHours(-1).ToString());
			var menu = Menu();
			Assert.True(CustomeInterstitial.blockInterstitial);
			ads.Show();
			Assert.Equal(0, shown);
			Assert.StartsWith("22:59:", ((Text)Get(menu, "noAdsTimer")).text);

			// A launch after the period: the key goes, the count resets, interstitials come back.
			Host.Reset();
			ads = Ads();
			// A start two days old has run out, so the menu deletes the key, sets the count to 0
			// and turns interstitials back on.
			PlayerPrefsHelper.SetString("NoAdsBlockStartTime", DateTime.Now.AddDays(-2).ToString());
			PlayerPrefsHelper.SetInt("ADSRewardCount", 10);
			menu = Menu();
			Assert.False(PlayerPrefsHelper.HasKey("NoAdsBlockStartTime"));
			Assert.Equal(0, PlayerPrefsHelper.GetInt("ADSRewardCount"));
			Assert.False(CustomeInterstitial.blockInterstitial);
			Assert.False(((GameObject)Get(menu, "noAdsTimerObject")).activeSelf);
			Assert.True(((GameObject)Get(menu, "noAdsMessageObject")).activeSelf);
			ads.Show();
			Assert.Equal(1, shown);

			// TimerADS clears an old period the same way.
			PlayerPrefsHelper.SetString("NoAdsBlockStartTime", DateTime.Now.AddDays(-2).ToString());
			CustomeInterstitial.blockInterstitial = true;
			// Waking a TimerADS on its own removes the expired key and clears the static block.
			Engine.Make<TimerADS>().Wake();
			Assert.False(PlayerPrefsHelper.HasKey("NoAdsBlockStartTime"));
			Assert.False(CustomeInterstitial.blockInterstitial);

			// The countdown itself ends a period whose time is up (a zero-length one from the balance).
			Host.Reset();
			// NoADSTime is static; it is saved here and restored in finally so other tests keep
			// the normal period.
			int period = CustomeBalance.NoADSTime;
			CustomeBalance.NoADSTime = 0;
			try
			{
				Engine.Make<CustomeBalance>().Wake();
				Ads();
				var holder = new GameObject("holder");
				holder.transform.SetParent(new GameObject("panel").transform, false);
				PlayerPrefsHelper.SetInt("ADSRewardCount", 9);
				menu = Menu();
				// With a zero-length period, the tenth press starts a period that the countdown
				// ends right away.
				Build<RemoveADSForRewardElement>("element", null, holder.transform).OnRewardButtonPress();
				Assert.False(PlayerPrefsHelper.HasKey("NoAdsBlockStartTime"));
				Assert.Equal(0, PlayerPrefsHelper.GetInt("ADSRewardCount"));
				Assert.False(CustomeInterstitial.blockInterstitial);
				Assert.False(((GameObject)Get(menu, "noAdsTimerObject")).activeSelf);
			}
			finally { CustomeBalance.NoADSTime = period; }
		}

		// Interstitials.
		[Fact]
		public void InterstitialDuringPlayPausesTheLevel()
		{
			var global = Global();
			var level = Level();
			Ads();
			Host.Frames(1);
			Assert.Equal(GlobalControllerFR.GlobalControllerFRState.Normal, global.State);

			// A failed purchase inside a level shows an interstitial, which pauses the game:
			// timeScale 0 and the pause panel shown.
			level.BuyFail();
			Assert.Equal(1, shown);
			Assert.Contains(log, l => l.Contains("inapp_fail"));
			Assert.Equal(GlobalControllerFR.GlobalControllerFRState.Pause, global.State);
			Assert.Equal(0f, Time.timeScale);
			Assert.True(global.pausePanel.activeSelf);
		}

		[Fact]
		public void InterstitialIsBlockedByNoAdsOrTheAdFreePeriod()
		{
			var global = Global();
			var ads = Ads();
			var panel = new GameObject("panel");
			// closeX is a child of panel, so Close can hide it.
			var close = Engine.Make<closeX>("close", panel.transform).Wake();
			Host.Frames(1);

			PlayerPrefsHelper.SetInt("NoAds", 1);
			close.Close();
			Assert.False(panel.activeSelf);
			PlayerPrefsHelper.DeleteKey("NoAds");
			CustomeInterstitial.blockInterstitial = true;
			// With the static block on, StoryWin shows nothing and the state stays Normal even
			// after 0.2 seconds.
			ads.StoryWin();
			Host.Seconds(0.2f);
			Assert.Equal(0, shown);
			Assert.Equal(GlobalControllerFR.GlobalControllerFRState.Normal, global.State);

			// Unblocked: GlobalControllerFR alone pauses a tenth of a second after the impression.
			CustomeInterstitial.blockInterstitial = false;
			ads.StoryWin();
			Assert.Equal(1, shown);
			Assert.Equal(GlobalControllerFR.GlobalControllerFRState.Normal, global.State);
			// The pause arrives only after time moves on, a tenth of a second after the
			// impression.
			Host.Seconds(0.2f);
			Assert.Equal(GlobalControllerFR.GlobalControllerFRState.Pause, global.State);
		}

		// Reward x2 on the final window.
		static Reward2x Reward2xWindow(Image second)
		{
			return Build<Reward2x>("reward2x", r =>
			{
				r.buttonSecond = new[] { second };
				r.orangeTextureForButton = new Sprite();
				r.greenTextureForButton = new Sprite();
				// textScore was filled by Build; it needs a TweenScale for the score animation.
				r.textScore.gameObject.AddComponent<TweenScale>();
			});
		}

		[Fact]
		public void Reward2xDoublesTheRoundScoreAfterTheVideo()
		{
			var global = Global();
			Level();
			Ads();
			PlayerPrefsHelper.SetFloat("FR_ScoreGlobal", 500);
			var second = Build<Image>("second");
			var reward = Reward2xWindow(second);
			Host.Frames(1);
			// Winning colours the second button orange before the reward is played.
			global.OnWon();
			Assert.Same(reward.orangeTextureForButton, second.sprite);

			reward.PlayReward2x();
			// The label reads 550 at once while the stored score stays 500; after three seconds
			// the video pays out and both read 1000, twice 500.
			Assert.Equal("550", reward.textScore.text);
			Assert.False(reward.button.activeSelf);
			Assert.Same(reward.greenTextureForButton, second.sprite);
			Assert.Equal(500f, PlayerPrefsHelper.GetFloat("FR_ScoreGlobal"));
			Host.Seconds(3);
			Assert.Equal(1000f, PlayerPrefsHelper.GetFloat("FR_ScoreGlobal"));
			Assert.Equal("1000", reward.textScore.text);
			Assert.Contains(log, l => l.Contains("Reward2x_Success"));
		}

		[Fact]
		public void VideoWhileTheReward2xWindowIsHiddenLeavesTheScore()
		{
			Global();
			var ads = Ads();
			PlayerPrefsHelper.SetFloat("FR_ScoreGlobal", 500);
			var reward = Reward2xWindow(Build<Image>("second"));
			Host.Frames(1);
			// With the window inactive the video does not change the score and the reward button
			// stays active.
			reward.gameObject.SetActive(false);
			ads.PlayReward();
			Host.Seconds(2);
			Assert.Equal(500f, PlayerPrefsHelper.GetFloat("FR_ScoreGlobal"));
			Assert.True(reward.button.activeSelf);
		}

		// Store switch.
		static ShopSwitcher Switcher(bool unityIAP)
		{
			var s = Engine.Make<ShopSwitcher>("store");
			s.UnityIAPShop = unityIAP;
			s.DDDStore = !unityIAP;
			// The store manager gets empty item arrays, so it has no null lists to read when it
			// wakes.
			var store = s.gameObject.AddComponent<PELLATORStoreManager>();
			store.consumables = new PELLATORItemConsumable[0];
			store.nonconsumables = new PELLATORItemNonconsumable[0];
			store.subscriptions = new PELLATORItemSubscription[0];
			s.gameObject.AddComponent<UnityIAPShop>();
			return s.Wake();
		}

		[Fact]
		public void ShopSwitcherKeepsOnePersistentStore()
		{
			// Loading the same scene twice builds a second switcher, yet only the first stays;
			// with UnityIAP chosen its store manager is removed and its shop is the static
			// instance.
			Host.RegisterScene("menu_desktop", 0, () => Switcher(true));
			Host.LoadScene("menu_desktop");
			var first = ShopSwitcher.Instance;
			Host.Frames(1);
			Assert.False(first.GetComponent<PELLATORStoreManager>());
			Assert.True(first.GetComponent<UnityIAPShop>().IsInitialized());

			Host.LoadScene("menu_desktop");
			Host.Frames(1);
			Assert.Same(first, ShopSwitcher.Instance);
			Assert.Single(UnityEngine.Object.FindObjectsOfType<ShopSwitcher>());
			Assert.Same(first.GetComponent<UnityIAPShop>(), UnityIAPShop.Instance);
		}

		[Fact]
		public void ShopSwitcherCanKeepTheStoreFrontInstead()
		{
			var s = Switcher(false);
			Host.Frames(1);
			// With UnityIAP not chosen the opposite holds: the shop component is removed and the
			// store manager stays.
			Assert.False(s.GetComponent<UnityIAPShop>());
			Assert.True(s.GetComponent<PELLATORStoreManager>());
		}
	}
}
