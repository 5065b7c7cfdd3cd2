/*
 * Runs a level's pause, win, loss, reward and loading flow through a private state property whose
 * setter changes cursor visibility, Time.timeScale and panel visibility, and raises the static
 * Controlable and ChangeState events. Buttons, the Escape key, app pause and resume events and ad
 * events all lead into that setter, often through OnEscapeClick. Pause saves the running time
 * scale in cachedTimeScale and Normal puts it back. Pauses from app or ad events are scheduled
 * with Invoke and held off by the force_pause flag, which Update clears after a set time. The
 * class also runs the rate-us prompt, the reward window, music volume and the mirroring of
 * on-screen controls for left-handed play.
 */
using UnityEngine;
using System;
using AMEvents;

public class GlobalControllerFR : MonoBehaviour
{
	public delegate void WinLoseEvent();

	/// <summary>
	/// Each static event starts with an empty delegate, so raising it needs no null check even with
	/// no subscribers.
	/// </summary>
	public static event WinLoseEvent CloseRateUsCheck = delegate(){};
	public static event PlayRewardEvent PlayRewardCheck = delegate(){};
	public static event CloseRewardWindowEvent CloseRewardWindowCheck = delegate(){};
	public delegate void PlayRewardEvent();
	public delegate void CloseRewardWindowEvent();
	public delegate void LeftRightChangeEvent();
	public static event LeftRightChangeEvent ChangeLeftRightControl = delegate(){};
	public delegate void ControlTypeEvent();
	public static event ControlTypeEvent CheckControlType = delegate(){};
	#region Singleton

	/// <summary>
	/// Set by the first instance to run Awake; later instances remove their own component.
	/// </summary>
	public static GlobalControllerFR Instance;

	#endregion

	public bool DebugMode = false;
	public bool AutoResume = false;


	#region ControlableEvent

	public delegate void ChangeStateEvent(GlobalControllerFRState _state);

	public static event ControlableEvent Controlable = delegate(bool a){};
	public static event ChangeStateEvent ChangeState = delegate(GlobalControllerFRState a){};

	#endregion

	/// <summary>
	/// Backing field for state. Until Start assigns Normal through the setter, it holds the enum
	/// default, Normal, without that branch having run.
	/// </summary>
	private GlobalControllerFRState st;

	public delegate void ControlableEvent(bool controlable);


	public enum GlobalControllerFRState
	{
		Normal,
		Pause,
		Win,
		Loss,
		Loading,
		Reward,
		Waiting,
		Settings
	}

	/// <summary>
	/// The setter has no early return, so assigning the current state runs its branch again.
	/// Callers such as OnEscapeClick decide the target from the current state first.
	/// </summary>
	GlobalControllerFRState state
	{
		get
		{
			return st;
		}

		set
		{
			GlobalControllerFRState _oldState = st;
			if (DebugMode)
				CDebug.Log("Change NGameMenu State to " + value + " (from " + st + ")");
			
			st = value;

			switch (st)
			{
				case GlobalControllerFRState.Normal:
				
				
					ChangeCursorVisible(false);

					if (_oldState == GlobalControllerFRState.Pause || _oldState == GlobalControllerFRState.Waiting)
					{
						// A ForcePause scheduled by Invoke may still be pending. Since ForcePause
						// acts only in Normal, it would pause the game again just after resuming.
						CancelInvoke("ForcePause");
					}
				
					// cachedTimeScale starts at 1, so the Normal set in Start gives a time scale
					// of 1.
					UnityEngine.Time.timeScale = cachedTimeScale;
				
					if (DebugMode)
						CDebug.Log("TimeScale changed to " + Time.timeScale);
				
					ShowNormal();

					Controlable(true);
					ChangeState(GlobalControllerFRState.Normal);
					break;

			 	case GlobalControllerFRState.Pause:
			    	
					ChangeCursorVisible(true);
			    	
					// Settings is entered from Pause with the time scale already 0, so caching
					// here would store 0. Example: play at 1, Pause caches 1, Settings, Escape
					// back to Pause keeps 1, and Normal restores 1.
					if (_oldState != GlobalControllerFRState.Settings)
						cachedTimeScale = UnityEngine.Time.timeScale;

					UnityEngine.Time.timeScale = 0f;

					if (DebugMode)
						CDebug.Log("TimeScale changed to " + Time.timeScale);

					ShowPause();

					Controlable(false);
					ChangeState(GlobalControllerFRState.Pause);
					break;

				// Win and Loss set the time scale from inspector fields (0.5 by default), so the
				// scene keeps running slowed under their panels.
				case GlobalControllerFRState.Win:
					ChangeCursorVisible(true);
					
					UnityEngine.Time.timeScale = winTimeScale;
					
					ShowWin();
					break;

				case GlobalControllerFRState.Loss:
					ChangeCursorVisible(true);
					
					UnityEngine.Time.timeScale = lossTimeScale;
					
					ShowLoss();
					
					Controlable(false);
					break;

				case GlobalControllerFRState.Loading:
					UnityEngine.Time.timeScale = 0f;
					
					ShowLoading();
					
					Controlable(false);
					break;

				case GlobalControllerFRState.Reward:
					ChangeCursorVisible(true);
					
					// Reward saves the time scale but leaves it unchanged.
					cachedTimeScale = UnityEngine.Time.timeScale;
					
					ShowReward();
					
					Controlable(false);
					break;

				case GlobalControllerFRState.Waiting:
					ChangeCursorVisible(true);

					// Entered from Pause, timeScale is already 0: the scale Pause saved stays, for
					// a later Normal to restore.
					if (_oldState != GlobalControllerFRState.Pause)
						cachedTimeScale = UnityEngine.Time.timeScale;
					UnityEngine.Time.timeScale = 0f;
				
					// Cancels a ForcePause still pending from Pause, which would otherwise fire
					// once Waiting returns to Normal.
					if (_oldState == GlobalControllerFRState.Pause)
						CancelInvoke("ForcePause");
				
					Controlable(false);
					// Waiting has no Show method; hiding the interface panel is its only panel
					// change.
					interfacePanel.SetActive(false);
				
					ChangeState(GlobalControllerFRState.Waiting);
					break;

				case GlobalControllerFRState.Settings:
					// Settings leaves the time scale as it was. When reached from Pause it stays
					// 0.
					ChangeCursorVisible(true);
					
					ChangeState(GlobalControllerFRState.Settings);
					break;
			}
		}
	}

	private void ToPause()
	{
		UnityEngine.Time.timeScale = 0f;
	}

	public GlobalControllerFRState State{
        get{ return state; }
	}

	int _nextLevel;
	string _nextLevelName = string.Empty;
	public string LevelMode = "Standard";
	
	/// <summary>
	/// An index the build cannot load is logged and ignored, and the previous value is kept.
	/// </summary>
	public int NextLevel
	{
		set
		{
			if (Application.CanStreamedLevelBeLoaded (value)) {
				_nextLevel = value;
			} else {
				CDebug.LogError(String.Format("Level {0} not found!", value));
			}
		}

		get
		{
			return _nextLevel;
		}
	}

	/// <summary>
	/// The empty string clears the name without a lookup. OnNextLevelButton_Click loads by name
	/// when one is set and by index otherwise.
	/// </summary>
	public string NextLevelName
	{
		set
		{
			if(value != string.Empty)
			{
				if (Application.CanStreamedLevelBeLoaded (value)) {
					_nextLevelName = value;
				} else {
					CDebug.LogError(String.Format("Level {0} not found!", value));
				}
			}
			else
			{
				_nextLevelName = string.Empty;
			}
		}

		get
		{
			return _nextLevelName;
		}
	}
	
	public bool IsStandalone
	{
		get
		{
			return Application.platform == RuntimePlatform.WindowsEditor ||
				Application.platform == RuntimePlatform.WindowsPlayer ||
				Application.platform == RuntimePlatform.OSXEditor ||
				Application.platform == RuntimePlatform.OSXPlayer ||
				Application.platform == RuntimePlatform.OSXWebPlayer ||
				Application.platform == RuntimePlatform.WindowsWebPlayer;
		}
	}
	
	void OnEnable()
	{
		SubscribeOnEnable();
	}
	
	void OnDisable()
	{
		UnsubscribeOnDisable();
	}

	private void SubscribeOnEnable()
	{

	}

	private void UnsubscribeOnDisable()
	{

	}

	#region Behaviour

	[Header("Basic")]
	public bool UseKeyboardEvents = true;
	
	/// <summary>
	/// The lines after this branch run whether or not this instance became Instance.
	/// </summary>
	void Awake()
	{
		if(Instance == null)
		{
			Instance = this;
			Subscribe();
			CheckBannerFromLoading();
		}
		else
		{
			Destroy(this);
		}
		
		// Both control groups and the pause button start hidden. ChangeControl later shows one of
		// the first two right-side controls, depending on the saved option.
		whiteScreen.SetActive(true);

		for(int i = 0; i < leftControl.Length; i++)
		{
			leftControl[i].gameObject.SetActive(false);
		}
		
		for(int i = 0; i < rightControl.Length; i++)
		{
			rightControl[i].gameObject.SetActive(false);
		}

		pauseButton.SetActive(false);
	}

	/// <summary>
	/// Each call moves every control up another 60 units, so repeated calls add up.
	/// </summary>
	private void UpControlForBigBanner()
	{
		for(int i = 0; i < leftControl.Length; i++)
		{
			leftControl[i].position = new Vector3(leftControl[i].position.x, leftControl[i].position.y + 60f, leftControl[i].position.z);
		}
		
		for(int i = 0; i < rightControl.Length; i++)
		{
			rightControl[i].position = new Vector3(rightControl[i].position.x, rightControl[i].position.y + 60f, rightControl[i].position.z);
		}
	}
	
	void OnDestroy()
	{
		Unsubscribe();
	}


	/// <summary>
	/// status is true when the application is paused. This pauses at once, with no Invoke delay,
	/// when UnityAppPause is set, or in the editor when EditorPause is set.
	/// </summary>
	void OnApplicationPause (bool status)
	{
		if (status && (UnityAppPause || (Application.isEditor && EditorPause)))
		{
			ForcePause();
		}
	}
	#endregion

	/// <summary>
	/// The three optional subscriptions depend on inspector flags read here. Unsubscribe reads the
	/// same flags again, so they must not change in between or the handlers will not be removed in
	/// pairs.
	/// </summary>
	void Subscribe()
	{
		if (DebugMode)
			CDebug.Log("Set Handlers");
		if (EventAppPause) 
		{
			AMEvents.AMEvents.PauseEvent += HandlePauseEvent;
			if (DebugMode)
				CDebug.Log("Set Pause Event Handler");
		}
		if (AutoResume) 
		{
			AMEvents.AMEvents.ResumeEvent += HandleResumeEvent;
			if (DebugMode)
				CDebug.Log("Set Resume Event Handler");
		}
		if (FullscreenShowPause)
		{
			AMEvents.Ad.Interstitial.Impression += HandleInterstitialImpression;
			if (DebugMode)
				CDebug.Log("Set Fullscreen Handler");
		}

		SettingsPanelFR.CloseSettingsChanged += OffSettingsPanel;
		Ad.RewardedVideo.Closed += CloseReward;
		SettingsPanelFR.CheckLeftRightControl += ChangeLeftHanded;
		SettingsPanelFR.CheckControl += ChangeControl;

		FREERUN_GAME.RateUsCheck += OpenRateUsWindow;
		FREERUN_TUTOR.RateUsCheck += OpenRateUsWindow;
	}

	void Unsubscribe()
	{
		if (EventAppPause) 
		{
			AMEvents.AMEvents.PauseEvent -= HandlePauseEvent;
			if (DebugMode)
				CDebug.Log("Disable Pause Event Handler");
		}
		if (AutoResume) 
		{
			AMEvents.AMEvents.ResumeEvent -= HandleResumeEvent;
			if (DebugMode)
				CDebug.Log("Disable Resume Event Handler");
		}
		if (FullscreenShowPause)
		{
			AMEvents.Ad.Interstitial.Impression -= HandleInterstitialImpression;
			if (DebugMode)
				CDebug.Log("Disable Fullscreen Handler");
		}

		SettingsPanelFR.CloseSettingsChanged -= OffSettingsPanel;
		Ad.RewardedVideo.Closed -= CloseReward;
		SettingsPanelFR.CheckLeftRightControl -= ChangeLeftHanded;
		SettingsPanelFR.CheckControl -= ChangeControl;

		FREERUN_GAME.RateUsCheck -= OpenRateUsWindow;
		FREERUN_TUTOR.RateUsCheck -= OpenRateUsWindow;
	}


	void ChangeCursorVisible(bool active)
	{
		Cursor.visible = active;
	}

	public void OnSettingsPanel()
	{
        pausePanel.SetActive(false);
        settingsPanel.SetActive(true);
        state = GlobalControllerFRState.Settings;
	}
	
	/// <summary>
	/// Only swaps the panels. The state stays Settings until OnEscapeClick moves it to Pause.
	/// </summary>
	public void OffSettingsPanel()
	{
        pausePanel.SetActive(true);
        settingsPanel.SetActive(false);
	}

	#region Pause and Focus handlers

	/// <summary>
	/// Several events within 0.1 seconds can queue several ForcePause calls. After the first one
	/// sets force_pause, the rest do nothing.
	/// </summary>
	private void HandlePauseEvent()
	{
		if (DebugMode)
			CDebug.Log("Handle Pause Event");
		if (!force_pause)
		{
			Invoke("ForcePause", 0.1f);
		}
	}
	/// <summary>
	/// Resumes only a pause that ForcePause made, never one the player chose.
	/// </summary>
	private void HandleResumeEvent()
	{
		if (DebugMode)
			CDebug.Log("Handle Resume Event");
		if (force_pause)
		{
			ForceResume();
		}
	}
	
	/// <summary>
	/// Takes the pause request left by CustomLevelLoader and clears NeedPause, so the request
	/// applies only once.
	/// </summary>
	private void CheckBannerFromLoading()
	{
		app_pause = CustomLevelLoader.AppPause;
		if (CustomLevelLoader.NeedPause)
		{
			HandleBannerFromLoading();
		}
	}
	private void HandleBannerFromLoading()
	{
		CustomLevelLoader.NeedPause = false;
		if (DebugMode)
			CDebug.Log("HandleBannerFromLoading");
		if (!force_pause)
		{
			Invoke("ForcePause", 0.1f);
		}
	}
	
	private void HandleBannerClick()
	{
		if (DebugMode)
			CDebug.Log("HandleBannerClick");
		if (!force_pause)
		{
			Invoke("ForcePause", 0.1f);
		}
	}
	
	private void HandleInterstitialImpression()
	{
		if (DebugMode)
			CDebug.Log("HandleInterstitialImpression");
		if (!force_pause)
		{
			Invoke("ForcePause", 0.1f);
		}
	}
	
	/// <summary>
	/// force_pause marks a pause made by ForcePause. force_pause_timer counts toward
	/// force_pause_time, and when it is reached UpdateForcePause clears the flag.
	/// </summary>
	bool force_pause = false;
	float force_pause_timer = 0f;
	
	bool app_pause = false;
	
	/// <summary>
	/// Acts only from Normal. OnEscapeClick then turns Normal into Pause.
	/// </summary>
	private void ForcePause()
	{
		if (DebugMode)
			CDebug.Log("ForcePause try call");
		if (state == GlobalControllerFRState.Normal && !force_pause)
		{
			if (DebugMode)
				CDebug.Log("ForcePause called");
			force_pause = true;
			force_pause_timer = 0f;
			OnEscapeClick();
		}
	}
	
	/// <summary>
	/// From Pause, OnEscapeClick calls OnPlayBackButton_Click, which sets Normal and restores the
	/// cached time scale.
	/// </summary>
	private void ForceResume()
	{
		if (DebugMode)
			CDebug.Log("ForceResume try call");
		if (state == GlobalControllerFRState.Pause && force_pause)
		{
			if (DebugMode)
				CDebug.Log("ForceResume called");
			app_pause = false;
			force_pause = false;
			force_pause_timer = 0f;
			OnEscapeClick();
		}
	}
	#endregion

	[Header("Parameters")]
	public float winTimeScale = 0.5f;
	public float lossTimeScale = 0.5f;
	
	// Use this for initialization
	void Start()
	{
        Screen.sleepTimeout = SleepTimeout.NeverSleep;

        // With AutoUnlock the next level is the current build index plus one, set straight on the
        // field and skipping NextLevel's check.
        if (NMenu.AutoUnlock)
		{
			_nextLevel = Application.loadedLevel + 1;
		}
		
		state = GlobalControllerFRState.Normal;

		// The scene's control layout is treated as right-handed, so a saved left-handed setting is
		// applied by one mirroring pass.
		if(PlayerPrefsHelper.GetBool("isLeftHanded"))
		{
			LeftRightChange();
		}
	}
	
	private void SetWidgets()
	{

	}
	
	// Update is called once per frame
	void Update()
	{
		UpdateForcePause();
		CheckEscape();
		CheckMusic();
	}
	
	#region update functions
	
	/// <summary>
	/// Time.deltaTime is scaled, so while Pause holds the time scale at 0 the timer stands still.
	/// If the player resumes with Escape, it then runs 1.5 seconds of game time, and ForcePause
	/// does nothing during that window.
	/// </summary>
	private void UpdateForcePause()
	{
		if (force_pause)
		{
			if (force_pause_timer < force_pause_time)
				force_pause_timer += Time.deltaTime;
			else
			{
				app_pause = false;
				force_pause = false;
			}
		}
	}
	
	[Header("Pause Events")]
	public bool EventAppPause = true;
	public bool UnityAppPause = true;
	public bool EditorPause = true;
	public bool BannerClickPause = true;
	public bool FullscreenShowPause = true;
	
	private float cachedTimeScale = 1f;
	private float force_pause_time = 1.5f;

	private void CheckMusic()
	{
	}
	
	private void CheckEscape()
	{
		// While hidden, the Escape key is ignored. Calls into OnEscapeClick from ForcePause and
		// ForceResume still work.
		if (hidden)
			return;
		
		if (UseKeyboardEvents && Input.GetKeyDown(KeyCode.Escape))
		{
			Debug.LogError("state = " + state);
			OnEscapeClick();
		}
	}
	
	/// <summary>
	/// Loading and Reward have no branch here, so Escape does nothing in those states.
	/// </summary>
	private void OnEscapeClick()
	{
		if (state == GlobalControllerFRState.Normal)
			state = GlobalControllerFRState.Pause;
		else if (state == GlobalControllerFRState.Loss ||
		         state == GlobalControllerFRState.Win)
			OnMenuButton_Click();
		else if (state == GlobalControllerFRState.Pause)
			OnPlayBackButton_Click();
		else if (state == GlobalControllerFRState.Waiting)
			OnPlayBackButton_Click();
		else if (state == GlobalControllerFRState.Settings)
		{
			// Going to Pause from Settings keeps the cached time scale, because the Pause branch
			// skips caching when the old state is Settings.
			OffSettingsPanel();
            settingsPanel.SetActive(false);
            state = GlobalControllerFRState.Pause;
		}
	}
	
	#endregion
	
	void ShowNormal()
	{
		// Normal locks the cursor, and every other Show method unlocks it.
		Screen.lockCursor = true;

		rewardPanel.SetActive(false);

		globalBackground.SetActive(false);
        pausePanel.SetActive(false);
        winFR.SetActive(false);
        lossFR.SetActive(false);
        interfacePanel.SetActive(true);
	}
	
	void ShowPause()
	{
		Screen.lockCursor = false;
		
		globalBackground.SetActive(true);
        pausePanel.SetActive(true);
		interfacePanel.SetActive(false);
		rewardPanel.SetActive(false);
	}
	
	void ShowReward()
	{
		Screen.lockCursor = false;

		interfacePanel.SetActive(false);
		globalBackground.SetActive(true);
		rewardPanel.SetActive(true);
	}

	void ShowWin()
	{
		Screen.lockCursor = false;
		
		interfacePanel.SetActive(false);
		globalBackground.SetActive(true);
        winFR.SetActive(true);
	}

	void ShowLoss()
	{
		Screen.lockCursor = false;
		
		interfacePanel.SetActive(false);
		globalBackground.SetActive(true);
		lossFR.SetActive(true);
		rewardPanel.SetActive(false);
	}
	
	void ShowLoading()
	{
		
	}
	
	void DisableAllControls(bool enabled = true)
	{
	}
	
	void LoadNewLevel(string levelName)
	{
		CustomLevelLoader.LoadLevel(levelName);
	}

	public GameObject winFR;
	public GameObject lossFR;
	public GameObject interfacePanel;
	public GameObject globalBackground;
	public GameObject pausePanel;
	public GameObject settingsPanel;


	public void LoadNextLevel(string levelName)
	{
		// Loading sets the time scale to 0 before the load starts.
		state = GlobalControllerFRState.Loading;
		LoadNewLevel (levelName);
	}
	
	#region UI Event Handlers
	
	public void OnPauseButton_Click()
	{
		state = GlobalControllerFRState.Pause;
	}

	public void OnReward()
	{
		state = GlobalControllerFRState.Reward;
	}
	
	public void OnWaiting()
	{
		Screen.lockCursor = false;
		// Unlocks the cursor directly, because the Waiting branch calls no Show method.
		state = GlobalControllerFRState.Waiting;
	}
	
	public void OnMenuButton_Click()
	{
		state = GlobalControllerFRState.Loading;
		// Escape from Win or Loss comes here as well.
		LoadNewLevel("menu_desktop");
	}
	
	public void OnRestartButton_Click()
	{
		state = GlobalControllerFRState.Loading;
		
		CustomLevelLoader.LoadLevel(Application.loadedLevelName);
	}
	
	public void OnPlayBackButton_Click()
	{
        state = GlobalControllerFRState.Normal;
	}
	
	public void RepeatMusicOn()
	{
		if (MusicPlayer.Instance.GetComponentInChildren<AudioSource>() != null)
			MusicPlayer.Instance.GetComponentInChildren<AudioSource>().Play();
	}
	
	public void OnNextLevelButton_Click()
	{
		// Whichever level loads, the scene is already frozen by Loading.
		state = GlobalControllerFRState.Loading;


		if(NextLevelName != string.Empty)
		{
			CustomLevelLoader.LoadLevel(NextLevelName);
		}
		else
		{
			CustomLevelLoader.LoadLevel(NextLevel);
		}
	}
	
	public void OnWon()
	{
		state = GlobalControllerFRState.Win;
	}
	
	public void OnLost()
	{
		state = GlobalControllerFRState.Loss;
	}


	#region Consonance exports

	/// <summary>
	/// Read only by CheckEscape. The four methods below just set or clear it.
	/// </summary>
	bool hidden = false;

	public void Hide()
	{
		hidden = true;
	}
		
	public void HideAll()
	{
		hidden = true;
	}
	
	public void Show()
	{
		hidden = false;
	}
	
	public void ShowAll()
	{
		hidden = false;
	}
	
	#endregion
	public void OnClickSound()
	{
		if (SoundPlayer.Instance != null)
		{
			SoundPlayer.Instance.PlayClick();
		}
	}
	
	#endregion

	#region RateUs

	[Header("Rate us")]
	public GameObject rateUsWindow;
	public TweenAlphaCanvas[] rateUsStars;
	public GameObject openURLWindow;

	public void OpenRateUsWindow()
	{
		// The time scale is set to 0.01 rather than 0, because Invoke runs on scaled time. The
		// prompt's delayed calls would never fire at 0.
		Time.timeScale = 0.01f;

		if(rateUsWindow)
		{
			rateUsWindow.SetActive(true);
		}
	}

	private void CloseRateUs()
	{
		CloseRateUsCheck();

		// Closing resets the time scale to 1, not to cachedTimeScale.
		Time.timeScale = 1;

		if(rateUsWindow)
		{
			rateUsWindow.SetActive(false);
		}

		PlayerPrefsHelper.SetInt("RateUs", 1);
	}

	public void OpenURLWindow(int i)
	{
		// Half a second of real time under the prompt's time scale.
		Invoke("_OpenURLWindow", 0.5f * Time.timeScale);
		// Enables the first i star tweens. Example: i = 3 enables stars 0, 1 and 2. At a time
		// scale of 0.01 the delay above is 0.005 scaled seconds.
		for(int j = 1; j < i + 1; j++)
		{
			rateUsStars[j - 1].enabled = true;
		}
	}

	public void _OpenURLWindow()
	{
		openURLWindow.SetActive(true);
		
		// marketUrl is set only here, so GoToURL opens URLIos once this window has been shown.
		marketUrl = URLIos;
	}

	private string marketUrl;

	public string URLGoogle;
	public string URLIos;

	/// <summary>
	/// Records the RateUs preference, opens the store page and closes the prompt the same way
	/// CloseRateUs does.
	/// </summary>
	public void GoToURL()
	{
		PlayerPrefsHelper.SetInt("RateUs", 1);
		
		Application.OpenURL(marketUrl);

		CloseRateUsCheck();

		Time.timeScale = 1;
		
		if(rateUsWindow)
		{
			rateUsWindow.SetActive(false);
		}
	}

	/// <summary>
	/// Closes the prompt without recording the RateUs preference.
	/// </summary>
	public void LaterRateUs()
	{
        CloseRateUsCheck();

        Time.timeScale = 1;

        if (rateUsWindow)
		{
			rateUsWindow.SetActive(false);
		}
	}

	public void NoLongerOpenRateUs(int i)
	{
		// With a rating above 0, the window closes after half a second of real time under the
		// prompt's time scale. A rating of 0 closes at once.
		if(i > 0)
		{
			Invoke("CloseRateUs", 0.5f * Time.timeScale);
			// The same star fill as OpenURLWindow. Example: i = 5 enables stars 0 through 4 before
			// the delayed close.
			for(int j = 1; j < i + 1; j++)
			{
				rateUsStars[j - 1].enabled = true;
			}
		}
		else
		{
			CloseRateUs();
		}
	}
	#endregion

	#region SettingsPanel

	[Header("LeftHanded")]
	public Transform[] leftControl;
	public Transform[] rightControl;

	private void CheckLeftHanded()
	{
	}

	public void ChangeLeftHanded()
	{
		LeftRightChange();
	}

	/// <summary>
	/// Each pass mirrors every control's x position across the screen width, x' = Screen.width − x.
	/// Example: width 1920 and x 200 give 1720, and a second pass gives 200 again.
	/// ChangeLeftRightControl is raised afterwards.
	/// </summary>
	void LeftRightChange()
	{
		if(PlayerPrefsHelper.GetBool("isLeftHanded"))
		{
			for(int i = 0; i < leftControl.Length; i++)
			{
				leftControl[i].position = new Vector3(Screen.width - leftControl[i].position.x, leftControl[i].position.y, leftControl[i].position.z);
			}
			
			for(int i = 0; i < rightControl.Length; i++)
			{
				rightControl[i].position = new Vector3(Screen.width - rightControl[i].position.x, rightControl[i].position.y, rightControl[i].position.z);
			}
		}
		else
		{
			for (int i = 0; i < leftControl.Length; i++)
			{
				leftControl[i].position = new Vector3(Screen.width - leftControl[i].position.x, leftControl[i].position.y, leftControl[i].position.z);
			}
			
			for (int i = 0; i < rightControl.Length; i++)
			{
				rightControl[i].position = new Vector3(Screen.width - rightControl[i].position.x, rightControl[i].position.y, rightControl[i].position.z);
			}
		}
		ChangeLeftRightControl();
	}

	/// <summary>
	/// Subscribers to CheckControlType are told first, then the matching right-side control is
	/// shown.
	/// </summary>
	public void ChangeControl()
	{
		CheckControlType();
		ActiveControl();
	}

	/// <summary>
	/// Options 0 and 1 both show rightControl[0], and option 2 shows rightControl[1]. Any other
	/// value changes no visibility but still raises ChangeLeftRightControl. rightControl needs at
	/// least two elements.
	/// </summary>
	private void ActiveControl()
	{
		if(PlayerPrefsHelper.GetInt("ControlOption") == 0)
		{
			ActiveOneStickControl();
		}
		else if(PlayerPrefsHelper.GetInt("ControlOption") == 1)
		{
			_ActiveOneStickControl();
		}
		else if(PlayerPrefsHelper.GetInt("ControlOption") == 2)
		{
			ActiveTwoStickControl();
		}
		
		ChangeLeftRightControl();
	}

	private void ActiveTwoStickControl()
	{
		rightControl[0].gameObject.SetActive(false);
		rightControl[1].gameObject.SetActive(true);
	}

	private void _ActiveOneStickControl()
	{
		rightControl[0].gameObject.SetActive(true);
		rightControl[1].gameObject.SetActive(false);
	}

	private void ActiveOneStickControl()
	{
		rightControl[0].gameObject.SetActive(true);
		rightControl[1].gameObject.SetActive(false);
	}

	#endregion

	#region Music

	/// <summary>
	/// Zeroes both the player's stored volume and the child AudioSource volume.
	/// </summary>
	void MusicOff()
	{
		if (MusicPlayer.Instance != null)
		{
			MusicPlayer.Instance.Volume = 0f;
			if (MusicPlayer.Instance.GetComponentInChildren<AudioSource>() != null)
				MusicPlayer.Instance.GetComponentInChildren<AudioSource>().volume = 0f;
		}
	}
	
	void MusicOn()
	{
		if (MusicPlayer.Instance != null)
		{
			MusicPlayer.Instance.Volume = 0.3f;
			if (MusicPlayer.Instance.GetComponentInChildren<AudioSource>() != null)
			{
				MusicPlayer.Instance.GetComponentInChildren<AudioSource>().Play();
				// The source volume is the user setting times 0.3. Example: MusicVolume 0.5 gives
				// 0.15.
				MusicPlayer.Instance.GetComponentInChildren<AudioSource>().volume = UserSettings.MusicVolume * MusicPlayer.Instance.Volume;
			}
		}
	}
	#endregion

	#region reward

	[Header("Reward")]
	[SerializeField] GameObject rewardPanel;
	[SerializeField] GameObject TimerLogo;
	[SerializeField] GameObject LifeLogo;

	/// <summary>
	/// A positive time shows the life logo. Zero or a negative time shows the timer logo.
	/// </summary>
	public void InitActualRewardWindow(float _currentTime)
	{
        if (_currentTime > 0)
		{
			LifeLogo.SetActive(true);
			TimerLogo.SetActive(false);
		}
		else
		{
			LifeLogo.SetActive(false);
			TimerLogo.SetActive(true);
		}
    }

    /// <summary>
    /// Music is muted here and turned back on by CloseReward, which runs when
    /// Ad.RewardedVideo.Closed is raised.
    /// </summary>
    public void PlayReward()
    {
        PlayRewardCheck();
        MusicOff();
    }

    void CloseReward()
    {
        MusicOn();
    }

	/// <summary>
	/// Only raises CloseRewardWindowCheck and leaves the state alone. A separate call must move the
	/// game out of Reward.
	/// </summary>
	public void CloseRewardWindow()
	{
        CloseRewardWindowCheck();
    }

    #endregion

	[Header("Other")]
	public GameObject whiteScreen;
	public GameObject pauseButton;
}
