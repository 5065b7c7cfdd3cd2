/*
 * Plays the free-run level through input and its buttons. Level wipes host state, registers the
 * scenes, writes the prefs that pick the mode, loads the level, runs one frame and, unless told
 * not to, closes the start window; it then returns the level's singleton. Press holds a key for
 * one frame and releases it for one, and Run holds forward for a count of frame steps. Assertions
 * read the global controller's state, score and checkpoint prefs, and UI objects found by path
 * under Level/UI. Static values a test changes are restored in finally blocks so they do not carry
 * over.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using Actions = ActionEvents.Actions;
using State = GlobalControllerFR.GlobalControllerFRState;

namespace Tests
{
	/// <summary>
	/// The free-run level, built by the example's scene builders (a street along +z: respawn
	/// points at z 10, 25..; find-mode points at 15, 30, 45; combo-mode points at 20, 40, 60; one-combo
	/// tracks with points at 12, 24, 36), played through input and the game's buttons.
	/// </summary>
	public class LevelTests
	{
		// ---------- the host's part ----------

		static FREERUN_GAME Level(int mode, bool close = true, int firstStart = 1)
		{
			Engine.Fresh();
			Scenes.Register();
			Scenes.Persistent();
			// ChosenMode picks the mode under test; by the test names below, 0 is find, 1 scores,
			// 2 combos, 3 one-combo and 8 bot. FirstStart stays 1 except in the tutorial test,
			// which passes 0.
			PlayerPrefs.SetInt("notFirst2", 1);
			PlayerPrefs.SetInt("ChosenMode", mode);
			PlayerPrefs.SetInt("FirstStart", firstStart);
			Host.LoadScene(Scenes.Level);
			// One frame lets the scene's objects wake before the start window is looked up.
			Host.Frames(1);
			if (close) CloseStartWindow();
			return FREERUN_GAME.instance;
		}

		/// <summary>
		/// FindObjectOfType skips inactive objects and returns null when no window is left, so this
		/// throws if the window was already closed; call it once per load.
		/// </summary>
		static void CloseStartWindow() { Click(Object.FindObjectOfType<StartWindow>().gameObject); }

		static GameObject UI(string path) { return GameObject.Find("Level").transform.Find("UI/" + path).gameObject; }

		static void Click(GameObject button)
		{
			// Invokes the button's listeners directly, then runs one frame so whatever they start
			// gets an update.
			button.GetComponent<Button>().onClick.Invoke();
			Host.Frames(1);
		}

		static void Press(KeyCode key)
		{
			Host.SetKey(key, true);
			Host.Frames(1);
			Host.SetKey(key, false);
			Host.Frames(1);
		}

		// Holds forward for the given seconds, with a trick at the start of each second if asked.
		static void Run(float seconds, bool tricks = false)
		{
			Host.SetAxis("Vertical", 1);
			// The frame count is seconds over the host frame time. With tricks on, Space is down
			// on frames 0, 50, 100 and so on, which falls at the start of each second only at a
			// 0.02 s frame time.
			for (int frame = 0; frame < seconds / Host.frameTime; frame++)
			{
				Host.SetKey(KeyCode.Space, tricks && frame % 50 == 0);
				Host.Frames(1);
			}
			// Both inputs are released at the end so the next step starts from rest.
			Host.SetKey(KeyCode.Space, false);
			Host.SetAxis("Vertical", 0);
		}

		// Off a 30 m roof: the landing is faster than DeathVelocity.
		static void FallToDeath()
		{
			Transform player = Player;
			// Keeps z so the player falls back onto the same part of the street; five seconds
			// covers the fall and the landing.
			player.position = new Vector3(0, 30, player.position.z);
			Host.Seconds(5);
		}

		static Transform Player { get { return GameObject.FindWithTag("Player").transform; } }
		static State Now { get { return GlobalControllerFR.Instance.State; } }
		static float Score { get { return PlayerPrefs.GetFloat("FR_ScoreGlobal"); } }

		// ---------- playing the level ----------

		[Fact]
		public void FindModeWaitsForItsStartWindowThenIsWonAtItsCheckpointsAndBanksTheScore()
		{
			// close: false leaves the start window up, so the state is Waiting, time scale is 0
			// and the player is still at z 0 until it closes.
			FREERUN_GAME game = Level(0, close: false);
			Host.Seconds(1);
			Assert.Equal(State.Waiting, Now);
			Assert.Equal(0f, Time.timeScale);
			Assert.Equal(0f, Player.position.z);
			CloseStartWindow();
			Assert.Equal(State.Normal, Now);

			// Eight seconds of tricks passes all three find-mode points; one more second brings
			// the win screen.
			Run(8, tricks: true);
			Assert.Equal(3, PlayerPrefs.GetInt("FR_CheckpointCurrent"));
			Host.Seconds(1);
			Assert.Equal(State.Win, Now);
			Assert.True(UI("Win").activeSelf);
			Assert.True(Score > 0);
			Assert.Equal(Score.ToString(), game.scoreTextWin.text);

			Click(UI("Win/Menu"));
			// Going to the menu banks the round score into PayScores as an int.
			Assert.Equal((int)Score, PlayerPrefs.GetInt("PayScores"));
			Host.Frames(3);
			Assert.Equal(Scenes.Menu, SceneManager.GetActiveScene().name);
			// Time runs in the menu again: its repeated check hides the no-ads button once ads are removed.
			PlayerPrefsHelper.SetInt("NoAds", 1);
			// After 2.1 s of menu time, Find no longer returns the no-ads button.
			Host.Seconds(2.1f);
			Assert.Null(GameObject.Find("Canvas/PanelBottom/NoAds"));
		}

		[Fact]
		public void ATrickScoresItsPointsTimesTheComboFactorAndShowsIt()
		{
			FREERUN_GAME game = Level(1);
			// The first trick scores 50 at factor 1; after a second of running the next scores 2 x
			// 50, for a total of 150 with x2 shown.
			Press(KeyCode.Space);
			Assert.Equal(50f, Score);
			Run(1);
			Press(KeyCode.Space);
			Assert.Equal(50f + 2 * 50, Score);
			Assert.Equal("x2", BonusControllerFR.instance.bonusText.text);

			// After 1.1 s the HUD shows 150 against 1000, the last gain as +100, and the earlier
			// +50 in the score animation's second slot.
			Host.Seconds(1.1f);
			Assert.Equal("150/1000", game.scoreText.text);
			Assert.Equal("+100", game.scoreTempText.text);
			Assert.Equal("+50", ScoreAnimation.instance.scoreTransform[1].GetComponent<Text>().text);
		}

		[Fact]
		public void ACheckpointCountsShowsPlusOneAndTheRespawnPointIsHandedOn()
		{
			FREERUN_GAME game = Level(0);
			var respawn = Object.FindObjectOfType<CheckPoinController>();
			// Two seconds of running reaches the respawn point at z 10; 1.2 s more reaches the
			// first find-mode point at 15 and counts it.
			Run(2);
			Assert.Equal(10f, respawn.currentCheckPoint.position.z);
			Run(1.2f);
			Assert.Equal(1, PlayerPrefs.GetInt("FR_CheckpointCurrent"));
			Assert.Equal("+1", CheckpointAnimation.instance.scoreTransform[0].GetComponent<Text>().text);
			Host.Seconds(1.1f);
			// The counter is shown zero-padded, over the mode's total of 3.
			Assert.Equal("01 / 3", game.checkpointText.text);
		}

		[Fact]
		public void DeathOffersTheContinueAndTheWatchedVideoResurrectsAtTheLastCheckpoint()
		{
			Level(0);
			Run(2);
			// The trick ends in the run state, which gives gravity back.
			Press(KeyCode.Space);
			Host.Seconds(1.1f);
			// With a rewarded video available, death leads to the Reward state and its panel
			// instead of a loss.
			FallToDeath();
			Assert.Equal(State.Reward, Now);
			Assert.True(UI("Reward").activeSelf);

			Click(UI("Reward/Continue"));
			// Continue puts the player back on the last respawn point at z 10 and stays paused
			// until Resume.
			Assert.Equal(new Vector3(0, 0, 10), Player.position);
			Assert.Equal(State.Pause, Now);
			Click(UI("PausePanel/Resume"));
			Run(1);
			Assert.True(Player.position.z > 14);
		}

		[Fact]
		public void EscapePausesAndResumesSettingsGoBackToPauseAndTheMenuAndRestartLoad()
		{
			FREERUN_GAME game = Level(0, close: false);
			// While the start window is open, the first Escape closes it and starts the run
			// instead of pausing.
			Press(KeyCode.Escape);
			Assert.Equal(State.Normal, Now);
			Assert.Null(Object.FindObjectOfType<StartWindow>());
			Press(KeyCode.Escape);
			Assert.Equal(State.Pause, Now);
			Assert.Equal(0f, Time.timeScale);
			Assert.True(UI("PausePanel").activeSelf);
			Press(KeyCode.Escape);
			Assert.Equal(State.Normal, Now);
			Assert.Equal(1f, Time.timeScale);
			Assert.False(UI("PausePanel").activeSelf);

			Press(KeyCode.Escape);
			Click(UI("PausePanel/Settings"));
			Assert.Equal(State.Settings, Now);
			Assert.True(UI("SettingsPanel").activeSelf);
			// Moving the graphics slider shows a spinner for less than 1.1 s; slider value 1 is
			// saved as 2.
			UI("SettingsPanel/GraphicsSlider").GetComponent<Slider>().value = 1;
			Assert.True(UI("SettingsPanel/Spinner").activeSelf);
			Host.Seconds(1.1f);
			Assert.False(UI("SettingsPanel/Spinner").activeSelf);
			Assert.Equal(2, PlayerPrefs.GetInt("SettingsSelectedGraphics"));
			Click(UI("SettingsPanel/Close"));
			Assert.False(UI("SettingsPanel").activeSelf);
			Assert.True(UI("PausePanel").activeSelf);
			Click(UI("PausePanel/Resume"));
			Assert.Equal(1f, Time.timeScale);
			// Waiting entered while paused resumes into running time.
			Press(KeyCode.Escape);
			// OnWaiting is entered while paused; the next Escape must still reach Normal with time
			// scale back at 1.
			GlobalControllerFR.Instance.OnWaiting();
			Press(KeyCode.Escape);
			Assert.Equal(State.Normal, Now);
			Assert.Equal(1f, Time.timeScale);

			Press(KeyCode.Escape);
			Click(UI("PausePanel/Restart"));
			// Three frames let the reload finish; the level singleton is then a new instance.
			Host.Frames(3);
			Assert.NotSame(game, FREERUN_GAME.instance);
			Assert.Equal(Scenes.Level, SceneManager.GetActiveScene().name);
			CloseStartWindow();
			Press(KeyCode.Escape);
			Click(UI("PausePanel/Menu"));
			Host.Frames(3);
			Assert.Equal(Scenes.Menu, SceneManager.GetActiveScene().name);
		}

		[Fact]
		public void TheThirdTapOnTheFpsSwitchTurnsOnTheCheatThatCollectsCheckpoints()
		{
			Level(0);
			Press(KeyCode.Escape);
			Click(UI("PausePanel/Settings"));
			// The third tap turns on cheat mode, sets coins to 999999 and shows the cheat button;
			// each cheat tap collects the next checkpoint.
			for (int i = 0; i < 3; i++) Click(UI("SettingsPanel/FPSSwitch"));
			Assert.Equal(999999, PlayerPrefs.GetInt("PayScores"));
			Assert.Equal(1, PlayerPrefs.GetInt("CheatMode"));
			Assert.True(UI("SettingsPanel/Cheat").activeSelf);

			Click(UI("SettingsPanel/Cheat"));
			Assert.Equal(1, PlayerPrefs.GetInt("FR_CheckpointCurrent"));
			Click(UI("SettingsPanel/Cheat"));
			Assert.Equal(2, PlayerPrefs.GetInt("FR_CheckpointCurrent"));
		}

		// ---------- the rules ----------

		[Fact]
		public void ScoresModeWinsAtItsTargetAndRaisesTheRoundItsTimerRunsOutIntoTheContinue()
		{
			Level(1);
			// The scores-mode timer starts from the balance setting, 02:00 here.
			Assert.Equal("02:00", UI("HUD/TimerPanel/Timer").GetComponent<Text>().text);
			Run(6, tricks: true);
			// Six tricks one second apart with the factor rising each time give 50 x (1 + 2 + ...
			// + 6) = 1050, past 1000, and record round 1.
			Assert.Equal(50f * (1 + 2 + 3 + 4 + 5 + 6), Score);
			Assert.Equal(1, PlayerPrefs.GetInt("FR_ScoresMode_Loc_0_Round"));
			// A trick in the second before the win screen wins no second round.
			Press(KeyCode.Space);
			Assert.True(Score > 50f * (1 + 2 + 3 + 4 + 5 + 6));
			Host.Seconds(1);
			Assert.Equal(State.Win, Now);
			Assert.Equal(1, PlayerPrefs.GetInt("FR_ScoresMode_Loc_0_Round"));

			int time = CustomeBalance.TimeLevel_ForScores;
			// The static round time is lowered to 3 s only while the level loads, then restored in
			// finally so other tests keep the default.
			CustomeBalance.TimeLevel_ForScores = 3;
			try { Level(1); }
			finally { CustomeBalance.TimeLevel_ForScores = time; }
			Text timer = UI("HUD/TimerPanel/Timer").GetComponent<Text>();
			Assert.Equal("00:03", timer.text);
			Host.Seconds(1);
			Assert.Equal("00:02", timer.text);
			// Under ten seconds each tick lasts 8% longer: the next one comes after 1.08 s.
			Host.Seconds(1);
			Assert.Equal("00:02", timer.text);
			// After 3.3 s in all, the timer has run out: Reward state with the timer logo, and
			// Continue restarts the timer at 00:15.
			Host.Seconds(1.3f);
			Assert.Equal(State.Reward, Now);
			Assert.True(UI("Reward/TimerLogo").activeSelf);
			Click(UI("Reward/Continue"));
			Assert.Equal("00:15", timer.text);
		}

		[Fact]
		public void CombosModeOpensACheckpointAtTheComboThresholdAndATakenOneAddsTime()
		{
			FREERUN_GAME game = Level(2);
			// Four seconds without tricks takes no checkpoint and shows -5. Then 2.9 s of tricks
			// reaches the combo threshold, takes a point, shows +10 and resets the factor to x0.
			Run(4);
			Assert.Equal(0, PlayerPrefs.GetInt("FR_CheckpointCurrent"));
			Assert.Equal("-5", game.textTimeBonus.text);
			Run(2.9f, tricks: true);
			Assert.Equal(1, PlayerPrefs.GetInt("FR_CheckpointCurrent"));
			Assert.Equal("+10", game.textTimeBonus.text);
			Assert.Equal("x0", BonusControllerFR.instance.bonusText.text);
		}

		[Fact]
		public void OneComboModeGoesFromTheTutorialToTheNumberedTrackWhichEndsWhenTheComboRunsOut()
		{
			// FirstStart 0 runs the tutorial track; winning it sets FirstStart to 1 and shows
			// greatjob in place of a score.
			FREERUN_GAME game = Level(3, firstStart: 0);
			Assert.Equal("tutorial", game.RoundLabel.text);
			Run(6.5f, tricks: true);
			Assert.Equal(State.Win, Now);
			Assert.Equal("greatjob", game.scoreTextWin.text);
			Assert.Equal(1, PlayerPrefs.GetInt("FirstStart"));

			// Continue loads round 1, with track 1 active and track 0 not. Ten idle seconds let
			// the combo run out into the Reward offer, and closing that offer loses.
			Click(UI("Win/Continue"));
			Host.Frames(3);
			game = FREERUN_GAME.instance;
			Assert.Equal(1, PlayerPrefs.GetInt("FR_ModeCheckpointForOneCombo_Round"));
			Assert.True(game.tracks[1].activeSelf);
			Assert.False(game.tracks[0].activeSelf);
			CloseStartWindow();
			Host.Seconds(10);
			Assert.Equal(State.Reward, Now);
			Click(UI("Reward/Close"));
			Assert.Equal(State.Loss, Now);
			Assert.True(UI("Loss").activeSelf);
		}

		[Fact]
		public void ARepeatedTrickInPlaceOrAnotherAnimatorsTrickScoresNothingAndTheComboFallsBackInTime()
		{
			FREERUN_GAME game = Level(0);
			// Repeating the same trick in place scores nothing the second time and shows " + 0".
			Press(KeyCode.Space);
			Press(KeyCode.Space);
			Assert.Equal(50f, Score);
			Assert.Equal(" + 0", game.scoreTempText.text);

			// A second Animator entering the trick state runs the same kind of ActionEvents
			// behaviour, yet the score stays 50 because the animator is not the player's.
			var bot = new GameObject("bot").AddComponent<Animator>();
			var trick = ScriptableObject.CreateInstance<ActionEvents>();
			trick.action = Actions.JumpTrick2;
			bot.AddStateBehaviour("Base Layer.JumpTrick2", trick);
			bot.Play("Base Layer.JumpTrick2");
			Assert.Equal(50f, Score);

			// Fourteen idle seconds drop the factor to x0, so a new trick after running scores 50
			// again, for a total of 100.
			Host.Seconds(14);
			Assert.Equal("x0", BonusControllerFR.instance.bonusText.text);
			Run(1);
			Press(KeyCode.Space);
			Assert.Equal(100f, Score);
		}

		[Fact]
		public void WithoutAVideoDeathLosesAndClosingTheContinueLoses()
		{
			Level(0);
			// Video availability is static and is restored in finally, so a failed assert does not
			// leak into later tests.
			AMEvents.Ad.RewardedVideo.Available = false;
			try { FallToDeath(); }
			finally { AMEvents.Ad.RewardedVideo.Available = true; }
			Assert.Equal(State.Loss, Now);
			Assert.True(UI("Loss").activeSelf);

			Level(0);
			FallToDeath();
			Click(UI("Reward/Close"));
			Assert.Equal(State.Loss, Now);
		}

		[Fact]
		public void TheX2OfferOfTheWinWindowDoublesTheRoundOnlyWhenAVideoIsAtHand()
		{
			FREERUN_GAME game = Level(0);
			Run(2, tricks: true);
			// Collecting every win point by hand wins the round without running the track.
			foreach (PointForWin point in Object.FindObjectsOfType<PointForWin>()) point.CollectCheckpoint();
			Host.Seconds(1.1f);
			float won = Score;
			Assert.True(UI("Win/Reward2x/Watch").activeSelf);

			// With no video, Watch changes nothing and stays offered. With a video, the round
			// score doubles, the win text shows it and the offer disappears.
			AMEvents.Ad.RewardedVideo.Available = false;
			try { Click(UI("Win/Reward2x/Watch")); Host.Seconds(3); }
			finally { AMEvents.Ad.RewardedVideo.Available = true; }
			Assert.Equal(won, Score);
			Assert.True(UI("Win/Reward2x/Watch").activeSelf);

			Click(UI("Win/Reward2x/Watch"));
			Host.Seconds(3);
			Assert.Equal(2 * won, Score);
			Assert.Equal((2 * won).ToString(), game.scoreTextWin.text);
			Assert.False(UI("Win/Reward2x/Watch").activeSelf);
		}

		[Fact]
		public void AnAppPauseOrAnInterstitialPausesAndAWinAsksForARating()
		{
			Level(0);
			// Both an OnApplicationPause(true) broadcast and a shown interstitial pause the game.
			Host.Broadcast("OnApplicationPause", true);
			Assert.Equal(State.Pause, Now);
			Click(UI("PausePanel/Resume"));
			AMEvents.Ad.Interstitial.Show();
			Assert.Equal(State.Pause, Now);
			Click(UI("PausePanel/Resume"));

			foreach (PointForWin point in Object.FindObjectsOfType<PointForWin>()) point.CollectCheckpoint();
			Host.Seconds(1.1f);
			Assert.Equal(State.Win, Now);
			Assert.True(UI("RateUs").activeSelf);
			// Five stars, then GoToStore after 0.6 s, should set the RateUs pref, open the iOS
			// URL, close the window and put time scale back to 1.
			Click(UI("RateUs/Star5"));
			Host.Seconds(0.6f);
			Click(UI("RateUs/GoToStore"));
			Assert.Equal(1, PlayerPrefs.GetInt("RateUs"));
			Assert.Equal(GlobalControllerFR.Instance.URLIos, Application.openedUrls[Application.openedUrls.Count - 1]);
			Assert.False(UI("RateUs").activeSelf);
			Assert.Equal(1f, Time.timeScale);
			// Under the prompt's own time scale, a rating closes it after half a second too.
			GlobalControllerFR.Instance.OpenRateUsWindow();
			GlobalControllerFR.Instance.NoLongerOpenRateUs(5);
			Host.Seconds(0.6f);
			Assert.False(UI("RateUs").activeSelf);
			Assert.Equal(1f, Time.timeScale);

			GlobalControllerFR.Instance.OpenRateUsWindow();
			Click(UI("RateUs/Later"));
			Assert.False(UI("RateUs").activeSelf);
			Assert.Equal(1f, Time.timeScale);
		}

		[Fact]
		public void BotModeShowsItsPanels()
		{
			// Mode 8 with the start window left up shows the fourth start window, both bot HUD
			// panels and the bot objects in the world.
			Level(8, close: false);
			Assert.True(UI("StartWindow4").activeSelf);
			Assert.True(UI("HUD/BotScore").activeSelf);
			Assert.True(UI("HUD/BotCheckpointsPanel").activeSelf);
			Assert.True(GameObject.Find("Level/World/BotObjects").activeSelf);
		}
	}
}
