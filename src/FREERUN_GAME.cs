/*
 * Runs a freerun parkour session in one of five modes chosen from stored ChosenMode: find
 * checkpoints, reach a score, open checkpoints with combos, one combo per track, or race a bot.
 * Awake loads balance values, sets up the mode's UI and stored counters, and spawns the character.
 * After that, static events from checkpoints, tricks, ads, the bonus controller and character
 * death drive scoring, timers, checkpoint counts and win or lose. Progress lives in
 * PlayerPrefsHelper keys such as FR_ScoreGlobal, FR_CheckpointCurrent and the round keys, which
 * many methods read and write in turn. Win, lose and reward outcomes are handed to
 * GlobalControllerFR and announced through the static events at the end.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using static Character;
using static ActionEvents;
using UnityEngine.SocialPlatforms;

/// <summary>
/// Singleton scene component: instance is set in Awake, and every handler reaches shared progress
/// through PlayerPrefsHelper keys rather than fields. So the order in which handlers write and read
/// those keys matters.
/// </summary>
public class FREERUN_GAME : MonoBehaviour
{
    // ССылка
    public static FREERUN_GAME instance;

    // Экран с чекпоинтами
    [Header("Checkpoints panel")]
    [SerializeField] GameObject UICheckpointsPanel;
    [SerializeField] GameObject UICheckpointsBotPanel;

    // ParAM 4 Bot
    [Header("Bot")]
    public List<GameObject> botPrefab = new List<GameObject>();
    int wait = 60;

    // Экран с таймером
    [Header("Timer panel")]
    [SerializeField] GameObject UITimerPanel;
    [SerializeField] Text timerLabel;
    [SerializeField] Image timerLabelBack;
    [SerializeField] GameObject TimerLogo;
    [SerializeField] GameObject LifeLogo;
    /// <summary>
    /// Seconds left on the countdown in the timed modes. It is set from balance or stored values in
    /// InitFreerunMode, lowered by DecrementTimer, and raised or lowered by combo checkpoints and
    /// Resurrect.
    /// </summary>
    [SerializeField] int currentTime;

    // Кнопки для перехода к продлению/завершению
    [Header("ToContinue/ToFinal Win Buttons")]
    [SerializeField] GameObject ToContinueWinButton;
    [SerializeField] GameObject ToFinalWinButton;

    // Стартовое окно
    [Header("Start Windows")]
    [SerializeField] GameObject[] startWindows;
    [SerializeField] GameObject startWindowsTutor;

    // Персонажи
    [Header("Characters")]
    [SerializeField] Transform[] Characters;
    Transform startPoint;

    // Настройки трюков, не учитываемых повторно пройденными за тем же чекпоинтом
    [Header("Params Ignor Tricks")]
    public bool isNeedCheckingRecurringTrick;
    public float distToIgnorTrick;

    // Кол-во очков за трюки
    [Header("Scores For Tricks")]
    public int scoreForSlide;
    public int scoreForDive;
    public int scoreForFlip;
    public int scoreForJump0;
    public int scoreForJump1;
    public int scoreForJump2;
    public int scoreForCling;
    public int scoreForJumpDown;
    public int scoreForJumpOnTheSpot;

    // Вывод очков
    [Header("Interface")]
    public Text scoreText;
    public Text scoreTempText;
    public Text checkpointText;
    public Text scoreTextLose;
    public Text scoreTextWin;
    public Text RoundLabel;
    public Text textTimeBonus;
    public GameObject whiteScreen;
    public GameObject iconInWinWindow;

    // Bot
    [Header("BotInterface")]
    public GameObject interfaceBotScore;
    public Transform checkPointBotPrefab;

    List<GameObject> pointsFirst2 = new List<GameObject>();
    // Таймеры для подсчета времени в определенных режимах
    System.DateTime dt = new System.DateTime(), dt2;
    int seconds;
    int currentPointSeconds;
    /// <summary>
    /// Starts far from any plausible spawn point, so the first trick of a run is never judged a
    /// repeat by CheckingRecurringTrick.
    /// </summary>
    Vector3 playerOldPosition = new Vector3(1000, 1000, 1000);
    /// <summary>
    /// Cleared by CheckingRecurringTrick when the same trick is repeated close by. While false,
    /// TrickChange awards nothing.
    /// </summary>
    bool isTrickNew = true;

    // Счетчик комбо
    int _incrementCombo = 0;

    // Эффекты для UI
    [Header("Animation for scores and checkpoints")]
    public GameObject checkpointAnimation;
    public GameObject scoreAnimation;
    TweenAlphaCanvas scoreTempAlpha;
    TweenAlphaCanvas RoundLabelTweenAlpha;
    TweenAlphaCanvas timerLabelBackTweenAlpha;
    TweenAlphaCanvas whiteScreenTweenAlpha;
    TweenScale timerLabelTweenScale;
    TweenAlphaCanvas textTimeBonusTweenAlpha;

    // Reward x2 for Final
    [Header("Reward x2 in final")]
    public GameObject reward2xForWin;
    public GameObject reward2xForLose;

    // Для контроллера камер
    [Header("CheckpointsForRespawn")]
    public GameObject checkpointsForRespawn;

    Transform playerTransform;
    /// <summary>
    /// Last trick that scored. CheckingRecurringTrick compares against it, and
    /// NextRound_CheckpointsForOneCombo resets it to Normal so the first trick on a new track
    /// always counts.
    /// </summary>
    ActionEvents.Actions trickOld;
    bool isUseReward = false;
    /// <summary>
    /// Set when the player character dies and cleared in Resurrect. PlayReward and SuccessReward
    /// use it to report death rewards apart from out-of-time rewards.
    /// </summary>
    bool isDead;
    /// <summary>
    /// Base points of the latest trick, before the multiplier. ViewScore shows it multiplied by
    /// factor.
    /// </summary>
    float scoreTemp;
    /// <summary>
    /// Score multiplier pushed by BonusControllerFR.factorCheck. It stays 0 until the first push,
    /// and while it is 0 tricks add 0 points.
    /// </summary>
    float factor;
    /// <summary>
    /// The player's Animator. TrickChange compares incoming animators against it by instance id, so
    /// scoring events from other animators are dropped.
    /// </summary>
    Animator m_Animator;
    /// <summary>
    /// Static, so it outlives the scene reload that SuccessReward starts in the one-combo mode. The
    /// next InitFreerunMode then keeps FR_ScoreGlobal instead of zeroing it, and clears the flag.
    /// </summary>
    public static bool saveScores;

    /// <summary>
    /// Set in InitFreerunMode from ChosenMode. Nearly every handler branches on it.
    /// </summary>
    public FRGameMode gameMode;

    // Настройки для режимов
    [Header("--------SETTINS FOR MODES--------")]
    //-----------------------------------Для FindCheckPoints----------------
    [Header("FOR FindCheckPointsMode")]
    public GameObject PointsForWin_FindCheckPointsMode;
    public int checkpointForWin_FindCheckPointsMode;
    public int timeUpForReward_FindCheckPointsMode;

    //-----------------------------------Для ForScores----------------------
    [Header("FOR ForScores")]
    public int scoresForWin;
    public int timeLevel_ForScores;
    public int scoresForWinUp;
    public int timeLevelUp_ForScores;
    public int timeUpForReward_ForScores;

    //-----------------------------------Для CheckpointsForCombos-----------
    [Header("FOR CheckpointsForCombos")]
    public GameObject Checkpoints_CheckpointsForCombos;
    public Transform startPoint_CheckpointsForCombos;
    public int comboToActiveCheckpoint;
    public int timeLevel_CheckpointsForCombos;
    public int checkpointsForWin_CheckpointsForCombos;
    public int incrementCombo;
    public int timeUp_CheckpointsForCombos;
    public int timeDown_CheckpointsForCombos;
    public int timeUpForReward_CheckpointsForCombos;

    //----------------------------------Для CheckpointsForOneCombo----------
    [Header("FOR CheckpointsForOneCombo")]
    public GameObject Checkpoints_CheckpointsForOneCombo;
    public int checkpointsForWin_CheckpointsForOneCombo;
    public GameObject[] tracks;

    //--------------------------------Для FreerunWithBot----------
    [Header("FOR First mod with bot")]
    public GameObject botObjects;

    /// <summary>
    /// SAVE AND UNSAVE SCORES, TIMER, CHECKPOINTS ON SCREEN FREERUN WITHOUT STOP IN PROGRESS
    /// </summary>
    void OnApplicationQuit()
    {
        // Reports exit analytics for the running mode with the current progress. The one-combo
        // mode also stores round 1, so the next launch starts on the first non-tutorial track. Bot
        // mode drops the RandomBot key.
        switch (gameMode)
        {
            case FRGameMode.FindCheckPoints:
                CustomeAnality.OnExitFreerun_Scores_Time_and_Checkpoints(PlayerPrefsHelper.GetFloat("FR_ScoreGlobal"), PlayerPrefsHelper.GetInt("FR_CheckpointCurrent"));
                break;
            case FRGameMode.ForScores:
                CustomeAnality.OnFreerunGameOfGlassesExit(PlayerPrefsHelper.GetInt("FR_ScoresMode_Loc_" + PlayerPrefsHelper.GetInt("ChosenLocation") + "_Round") + 1);
                break;
            case FRGameMode.CheckpointsForCombos:
                CustomeAnality.OnFreerunChecpointsForComboExit(PlayerPrefsHelper.GetInt("FR_CheckpointCurrent"), PlayerPrefsHelper.GetInt("FR_CheckpointCurrent"));
                break;
            case FRGameMode.CheckpointsForOneCombo:
                PlayerPrefsHelper.SetInt("FR_ModeCheckpointForOneCombo_Round", 1);
                NVisualLogger.Log("Round = 1 on OnApplicationQuit");
                CustomeAnality.OnFreerunChecpointsForOneComboExit(PlayerPrefsHelper.GetInt("FR_CheckpointCurrent"));
                break;
            case FRGameMode.RunWithBot:
                CustomeAnality.OnFreerunRunWithBotExit();
                PlayerPrefsHelper.DeleteKey("RandomBot");
                break;
        }
    }
    /// <summary>
    /// Слушаем события
    /// </summary>
    void OnEnable()
    {
        // Subscribing here and unsubscribing in OnDisable keeps the two lists paired. This matters
        // because the events are static and would otherwise keep calling this component after it
        // is gone.
        Subscribe();
    }
    /// <summary>
    /// Отписываемся от событий
    /// </summary>
    void OnDisable()
    {
        UnSubscribe();
    }
    /// <summary>
    /// Подписка на события
    /// </summary>
    void Subscribe()
    {
        // Every += in this method has a matching -= in UnSubscribe. When adding a handler, add
        // both lines.
        UnityIAPShop.BuyInapp += UnityIAPShopSecond_BuyInapp;
        AMEvents.Ad.RewardedVideo.Success += SuccessReward;
        AMEvents.Ad.CrossClicked += BuyAds;
        AMEvents.Ad.Interstitial.Impression += CustomePause;

        // CustomeInterstitial reports whether a rewarded ad is ready. ViewReward either shows it
        // or ends the run.
        CustomeInterstitial.ReadyRewardCheck += ViewReward;

        CustomeInterstitial.ReadyReward2xCheck += ViewReward2xWin;
        CustomeInterstitial.ReadyReward2xCheck += ViewReward2xLose;

        GlobalControllerFR.PlayRewardCheck += PlayReward;

        PointForWin.CheckPoint += Checkpoint_FindCheckPoints;

        PointForWin_ModeCombo.CheckPoint += Checkpoint_CheckpointsForCombos;

        PointForWin_ModeCheckpointsForCombo.CheckPoint += Checkpoint_CheckpointsForOneCombo;

        // Keeps the score multiplier current. In the one-combo mode a zero factor also ends the
        // run.
        BonusControllerFR.factorCheck += NewFactor;
        
        ActionEvents.ScoringChecking += TrickChange;

        // Fires for any character's death. ActiveLose filters for the player.
        ThirdPersonCharacter.DeadOrAlive += ActiveLose;

        GlobalControllerFR.CloseRewardWindowCheck += Lose;

        // Test is raised by TestInvoke five seconds after the call. It routes to SuccessReward
        // with amount 0.
        Test += SuccessReward;
    }
    /// <summary>
    /// Отписка от событий
    /// </summary>
    void UnSubscribe()
    {
        // Mirrors Subscribe one to one, so the static events drop every handler this component
        // added.
        UnityIAPShop.BuyInapp -= UnityIAPShopSecond_BuyInapp;
        AMEvents.Ad.RewardedVideo.Success -= SuccessReward;
        AMEvents.Ad.CrossClicked -= BuyAds;
        AMEvents.Ad.Interstitial.Impression -= CustomePause;

        CustomeInterstitial.ReadyRewardCheck -= ViewReward;

        CustomeInterstitial.ReadyReward2xCheck -= ViewReward2xWin;
        CustomeInterstitial.ReadyReward2xCheck -= ViewReward2xLose;

        GlobalControllerFR.PlayRewardCheck -= PlayReward;

        PointForWin.CheckPoint -= Checkpoint_FindCheckPoints;

        PointForWin_ModeCombo.CheckPoint -= Checkpoint_CheckpointsForCombos;

        PointForWin_ModeCheckpointsForCombo.CheckPoint -= Checkpoint_CheckpointsForOneCombo;
        
        BonusControllerFR.factorCheck -= NewFactor;
        
        ActionEvents.ScoringChecking -= TrickChange;

        ThirdPersonCharacter.DeadOrAlive -= ActiveLose;

        GlobalControllerFR.CloseRewardWindowCheck -= Lose;

        Test -= SuccessReward;
    }

    void ActivateTestEvent()
    {
        // Passes amount 0 to SuccessReward. SuccessReward still does nothing unless the controller
        // is in the Reward state.
        Test?.Invoke(0);
    }

    public void TestInvoke()
    {
        // Delays the test event by five seconds through Unity's string-based Invoke, so the method
        // name must stay ActivateTestEvent.
        Invoke("ActivateTestEvent", 5);
    }

    void BuyAds()
    {
        // Starts the purchase only when the device reports LAN or carrier connectivity. Offline,
        // the click does nothing.
        if(Application.internetReachability == NetworkReachability.ReachableViaLocalAreaNetwork || Application.internetReachability == NetworkReachability.ReachableViaCarrierDataNetwork)
        {
            // Product index 0 is the one UnityIAPShopSecond_BuyInapp treats as the ad-removal
            // purchase.
            UnityIAPShop.Instance.BuyNonConsumable(0);
            CustomeAnality.inapp_start(0);
        }
    }

    void UnityIAPShopSecond_BuyInapp(int id)
    {
        // Only purchase id 0 is handled. Other ids are ignored by this component.
        if (id == 0)
        {
            BuyINAPPAds();
        }
    }

    public void BuyINAPPAds()
    {
        // Turns the banner off at once and stores NoAds as 1 for later checks, then logs the
        // success.
        AMEvents.Ad.Banner.DisableAd();
        SoundPlayer.Instance.Play("menu_buy");
        PlayerPrefsHelper.SetInt("NoAds", 1);
        CustomeAnality.inapp_success(0);
    }

    public void BuyFail()
    {
        CustomeInterstitial.instance.Show();
        CustomeAnality.inapp_fail(0);
    }

    private void CustomePause()
    {
        // Pauses on an interstitial impression only from the Normal state. If the reward window or
        // another state is open, it is left alone.
        if (GlobalControllerFR.Instance.State == GlobalControllerFR.GlobalControllerFRState.Normal)
        {
            GlobalControllerFR.Instance.OnPauseButton_Click();
        }
    }

    /// <summary>
    /// Считываем мод из PlayerPrefs, а так же в зависимости от мода устанавливаем время в триггере активации
    /// </summary>
    void Awake()
    {
        // Set first so that anything reached during the init calls below can already use
        // FREERUN_GAME.instance.
        instance = this;

        // Must run before InitFreerunMode, because the mode setup reads scoresForWin,
        // timeLevel_ForScores and the combo values that this may overwrite.
        InitBalance();
        InitFreerunMode();

        // Comes after InitFreerunMode because the combos mode sets startPoint there. Otherwise the
        // spawn falls back to the StartCheckPoint object.
        PlayerFirstSpawn();

        // Needs gameMode already set, since it picks which checkpoint counters to show.
        ViewCheckpoint();

        m_Animator = GameObject.FindGameObjectWithTag("Player").GetComponent<Animator>();
    }

    void InitBalance()
    {
        // Without a CustomeBalance instance the inspector values stay. Only locations 0 and 1 have
        // balance sets, so any other ChosenLocation also keeps the inspector values.
        if (CustomeBalance.instance)
        {
            switch (PlayerPrefsHelper.GetInt("ChosenLocation"))
            {
                case 0:
                    scoresForWin = CustomeBalance.ScoresForWin;
                    timeLevel_ForScores = CustomeBalance.TimeLevel_ForScores;
                    scoresForWinUp = CustomeBalance.ScoresForWinUp;
                    timeLevelUp_ForScores = CustomeBalance.TimeLevelUp_ForScores;
                    timeUpForReward_ForScores = CustomeBalance.TimeUpForReward_ForScores;

                    comboToActiveCheckpoint = CustomeBalance.ComboToActiveCheckpoint;
                    timeLevel_CheckpointsForCombos = CustomeBalance.TimeLevel_CheckpointsForCombos;
                    incrementCombo = CustomeBalance.IncrementCombo;
                    timeUp_CheckpointsForCombos = CustomeBalance.TimeUp;
                    timeDown_CheckpointsForCombos = CustomeBalance.TimeDown;
                    timeUpForReward_CheckpointsForCombos = CustomeBalance.TimeUpForReward_CheckpointsForCombos;
                    break;
                case 1:
                    scoresForWin = CustomeBalance.ScoresForWin1;
                    timeLevel_ForScores = CustomeBalance.TimeLevel_ForScores1;
                    scoresForWinUp = CustomeBalance.ScoresForWinUp1;
                    timeLevelUp_ForScores = CustomeBalance.TimeLevelUp_ForScores1;
                    timeUpForReward_ForScores = CustomeBalance.TimeUpForReward_ForScores1;

                    comboToActiveCheckpoint = CustomeBalance.ComboToActiveCheckpoint1;
                    timeLevel_CheckpointsForCombos = CustomeBalance.TimeLevel_CheckpointsForCombos1;
                    incrementCombo = CustomeBalance.IncrementCombo1;
                    timeUp_CheckpointsForCombos = CustomeBalance.TimeUp1;
                    timeDown_CheckpointsForCombos = CustomeBalance.TimeDown1;
                    timeUpForReward_CheckpointsForCombos = CustomeBalance.TimeUpForReward_CheckpointsForCombos1;
                    break;
            }
        }
    }

    void SetBotUIActive(bool active)
    {
        // Toggles the bot score UI and the bot checkpoint panel together. Only the bot mode turns
        // them on.
        interfaceBotScore.SetActive(active);
        UICheckpointsBotPanel.SetActive(active);
    }
    
    void InitFreerunMode()
    {
        // Caches the tween components that the score, timer, bonus, round and white-flash effects
        // restart later. These must exist on those UI objects or later calls will fail.
        scoreTempAlpha = scoreTempText.GetComponent<TweenAlphaCanvas>();
        timerLabelTweenScale = timerLabel.GetComponent<TweenScale>();
        timerLabelBackTweenAlpha = timerLabelBack.GetComponent<TweenAlphaCanvas>();
        textTimeBonusTweenAlpha = textTimeBonus.GetComponent<TweenAlphaCanvas>();
        whiteScreenTweenAlpha = whiteScreen.GetComponent<TweenAlphaCanvas>();
        RoundLabelTweenAlpha = RoundLabel.GetComponent<TweenAlphaCanvas>();
        // The timer background stays hidden until UpdateTimer reaches ten seconds or fewer.
        timerLabelBack.enabled = false;
        timerLabelBackTweenAlpha.enabled = false;

        scoreTempText.text = string.Empty;
        // Every mode starts with the checkpoint counter at 0, whatever an earlier run left there.
        PlayerPrefsHelper.SetInt("FR_CheckpointCurrent", 0);

        textTimeBonus.text = string.Empty;

        // Hidden for all modes first. Only the combos branch turns it back on.
        Checkpoints_CheckpointsForCombos.SetActive(false);

        // ChosenMode values come in pairs (0/4, 1/5, 2/6, 3/7, 8/9), each pair mapping to one game
        // mode. Any other value opens no start window and leaves gameMode at its inspector value.
        if (PlayerPrefsHelper.GetInt("ChosenMode") == 0 || PlayerPrefsHelper.GetInt("ChosenMode") == 4)
        {
            gameMode = FRGameMode.FindCheckPoints;

            // Stores the FirstStart flag under the raw ChosenMode value, so both members of a pair
            // keep separate flags.
            PlayerPrefsHelper.SetBool("ChosenMode_" + PlayerPrefsHelper.GetInt("ChosenMode") + "_FirstStart", true);
            PlayerPrefsHelper.SetFloat("FR_ScoreGlobal", 0);
            scoreText.text = string.Empty + PlayerPrefsHelper.GetFloat("FR_ScoreGlobal");

            startWindows[0].SetActive(true);

            PointsForWin_FindCheckPointsMode.SetActive(true);

            // CheckWin wins this mode when FR_CheckpointCurrent equals this stored maximum.
            PlayerPrefsHelper.SetInt("FR_CheckpointMax", checkpointForWin_FindCheckPointsMode);

            // This mode has no countdown, so the checkpoint panel takes the timer panel's screen
            // position and the timer is hidden.
            UICheckpointsPanel.transform.position = UITimerPanel.transform.position;
            UITimerPanel.SetActive(false);
            checkpointAnimation.SetActive(true);
            checkpointsForRespawn.SetActive(true);

            ToContinueWinButton.SetActive(false);
            ToFinalWinButton.SetActive(true);

            SetBotUIActive(false);

            CustomeAnality.Freerun_Start();
        }
        else if (PlayerPrefsHelper.GetInt("ChosenMode") == 1 || PlayerPrefsHelper.GetInt("ChosenMode") == 5)
        {
            gameMode = FRGameMode.ForScores;
            PlayerPrefsHelper.SetBool("ChosenMode_" + PlayerPrefsHelper.GetInt("ChosenMode") + "_FirstStart", true);

            startWindows[1].SetActive(true);

            checkpointsForRespawn.SetActive(true);

            UICheckpointsPanel.SetActive(false);

            SetBotUIActive(false);

            // The target grows with the stored per-location round. For example, scoresForWin 1000,
            // round 2 and scoresForWinUp 250 give 1000 + 2 * 250 = 1500 points.
            PlayerPrefsHelper.SetInt("FR_ScoresMode_ScoresForWin", scoresForWin + PlayerPrefsHelper.GetInt("FR_ScoresMode_Loc_" + PlayerPrefsHelper.GetInt("ChosenLocation") + "_Round") * scoresForWinUp);
            // Time allowed grows the same way: timeLevel_ForScores 60, round 2 and
            // timeLevelUp_ForScores 15 give 90 seconds.
            PlayerPrefsHelper.SetInt("FR_ScoresMode_TimeLevel", timeLevel_ForScores + PlayerPrefsHelper.GetInt("FR_ScoresMode_Loc_" + PlayerPrefsHelper.GetInt("ChosenLocation") + "_Round") * timeLevelUp_ForScores);
            currentTime = PlayerPrefsHelper.GetInt("FR_ScoresMode_TimeLevel");
            PlayerPrefsHelper.SetFloat("FR_ScoreGlobal", 0);
            // Shown as "score/target", for example "0/1500". ViewScore keeps this format for the
            // mode.
            scoreText.text = PlayerPrefsHelper.GetFloat("FR_ScoreGlobal") + "/" + PlayerPrefsHelper.GetInt("FR_ScoresMode_ScoresForWin");
            scoreTempText.text = string.Empty;

            scoreAnimation.SetActive(true);

            UITimerPanel.SetActive(true);

            // Draws the starting time before the first tick. ActivateTimer then schedules that
            // tick one deltaDecrementTimer later.
            UpdateTimer();
            ActivateTimer();

            // The stored round is 0-based, so the label shows round + 1.
            RoundLabel.text = string.Format(Localizator.Localize("[parkour_4]"), PlayerPrefsHelper.GetInt("FR_ScoresMode_Loc_" + PlayerPrefsHelper.GetInt("ChosenLocation") + "_Round") + 1);
            RoundLabel.color = new Color32(252, 210, 0, 255);
            RoundLabel.gameObject.SetActive(true);

            ToContinueWinButton.SetActive(true);
            ToFinalWinButton.SetActive(false);

            CustomeAnality.Freerun_game_of_glasses_Start();
        }
        else if (PlayerPrefsHelper.GetInt("ChosenMode") == 2 || PlayerPrefsHelper.GetInt("ChosenMode") == 6)
        {
            gameMode = FRGameMode.CheckpointsForCombos;
            PlayerPrefsHelper.SetBool("ChosenMode_" + PlayerPrefsHelper.GetInt("ChosenMode") + "_FirstStart", true);

            PlayerPrefsHelper.SetFloat("FR_ScoreGlobal", 0);
            scoreText.text = string.Empty + PlayerPrefsHelper.GetFloat("FR_ScoreGlobal");
            
            startWindows[2].SetActive(true);

            // The countdown starts from the balance value. Each opened checkpoint adds timeUp, and
            // each locked one subtracts timeDown.
            currentTime = timeLevel_CheckpointsForCombos;

            Checkpoints_CheckpointsForCombos.SetActive(true);
            UITimerPanel.SetActive(true);
            checkpointAnimation.SetActive(true);
            checkpointsForRespawn.SetActive(true);
            // These stored values are read back by Checkpoint_CheckpointsForCombos and CheckWin
            // during play, not from the fields.
            PlayerPrefsHelper.SetInt("FR_CheckpointMax", checkpointsForWin_CheckpointsForCombos);
            PlayerPrefsHelper.SetInt("FR_CheckpointComboMode_timeUp", timeUp_CheckpointsForCombos);
            PlayerPrefsHelper.SetInt("FR_CheckpointComboMode_timeDown", timeDown_CheckpointsForCombos);
            // Combo length currently needed to open a checkpoint. Checkpoint_CheckpointsForCombos
            // raises it by one every incrementCombo activations.
            PlayerPrefsHelper.SetInt("FR_ScoresMode_ComboToActiveCheckpoint", comboToActiveCheckpoint);
            _incrementCombo = 0;
            // Makes PlayerFirstSpawn place the character at this mode's own start point.
            startPoint = startPoint_CheckpointsForCombos;

            ToFinalWinButton.SetActive(true);
            ToContinueWinButton.SetActive(false);

            SetBotUIActive(false);
            UpdateTimer();
            ActivateTimer();

            CustomeAnality.Freerun_checkpoints_for_combo_Start();
        }
        else if (PlayerPrefsHelper.GetInt("ChosenMode") == 3 || PlayerPrefsHelper.GetInt("ChosenMode") == 7)
        {
            gameMode = FRGameMode.CheckpointsForOneCombo;

            // Fires ZeroComboCheck before play starts, clearing combo state for the first track.
            ZeroComboCheck();

            checkpointAnimation.SetActive(true);
            // After a reward reload, SuccessReward sets saveScores, so the score earned before the
            // reload is kept, and the flag is cleared for the next start.
            if (!saveScores)
            {
                PlayerPrefsHelper.SetFloat("FR_ScoreGlobal", 0);
            }
            else
            {
                saveScores = false;
            }
            scoreText.text = string.Empty + PlayerPrefsHelper.GetFloat("FR_ScoreGlobal");
            // The one-combo mode keeps its own checkpoint keys, separate from FR_CheckpointCurrent
            // and FR_CheckpointMax.
            PlayerPrefsHelper.SetInt("FR_ModeCheckpointForOneCombo_CheckpointMax", checkpointsForWin_CheckpointsForOneCombo);
            PlayerPrefsHelper.SetInt("FR_ModeCheckpointForOneCombo_CheckpointCurrent", 0);
            scoreTempText.text = string.Empty;
            textTimeBonus.text = string.Empty;
            
            scoreTempAlpha = scoreTempText.GetComponent<TweenAlphaCanvas>();
            timerLabelTweenScale = timerLabel.GetComponent<TweenScale>();

            Debug.Log("FirstStart = " + PlayerPrefsHelper.GetInt("FirstStart"));

            // FirstStart 1 means the tutorial track is done. The stored round is used and shown
            // directly, because track 0 is only for the tutorial, so round indexes from 1 upward
            // match the shown numbers.
            if(PlayerPrefsHelper.GetInt("FirstStart") == 1)
            {
                PlayerPrefsHelper.SetBool("ChosenMode_" + PlayerPrefsHelper.GetInt("ChosenMode") + "_FirstStart", true);
                RoundLabel.text = string.Format(Localizator.Localize("[parkour_4]"), PlayerPrefsHelper.GetInt("FR_ModeCheckpointForOneCombo_Round"));
                Debug.Log("!!!!!");
                ToContinueWinButton.SetActive(false);
                ToFinalWinButton.SetActive(true);
                startWindows[3].SetActive(true);
            }
            else
            {
                // Without FirstStart set, the run starts on track 0 as the tutorial, with the
                // continue button instead of the final one.
                PlayerPrefsHelper.SetInt("FR_ModeCheckpointForOneCombo_Round", 0);
                NVisualLogger.Log("Round = 0 on InitFreerunMode");
                RoundLabel.text = Localizator.Localize("[tutorial]");
                ToContinueWinButton.SetActive(true);
                ToFinalWinButton.SetActive(false);

                // Uses the tutorial start window when one is assigned, otherwise the mode's normal
                // start window.
                if (startWindowsTutor)
                {
                    startWindowsTutor.SetActive(true);
                }
                else
                {
                    startWindows[3].SetActive(true);
                }
            }
            
            Checkpoints_CheckpointsForOneCombo.SetActive(true);

            // Disables every track and then enables only the current round's. The stored round
            // must be a valid index into tracks.
            for (int i = 0; i < tracks.Length; i++)
            {
                tracks[i].SetActive(false);
            }
            tracks[PlayerPrefsHelper.GetInt("FR_ModeCheckpointForOneCombo_Round")].SetActive(true);

            // Like FindCheckPoints, this mode shows the checkpoint counter where the timer would
            // be and runs no countdown.
            UICheckpointsPanel.transform.position = UITimerPanel.transform.position;
            UITimerPanel.SetActive(false);

            SetBotUIActive(false);

            RoundLabel.gameObject.SetActive(true);
            RoundLabel.color = new Color32(252, 210, 0, 255);

            CustomeAnality.Freerun_checkpoints_for_one_combo_Start();
        }
        else if (PlayerPrefsHelper.GetInt("ChosenMode") == 8 || PlayerPrefsHelper.GetInt("ChosenMode") == 9)
        {
            gameMode = FRGameMode.RunWithBot;
            PlayerPrefsHelper.SetBool("ChosenMode_" + PlayerPrefsHelper.GetInt("ChosenMode") + "_FirstStart", true);

            PlayerPrefsHelper.SetFloat("FR_ScoreGlobal", 0);
            scoreText.text = string.Empty + PlayerPrefsHelper.GetFloat("FR_ScoreGlobal");

            startWindows[4].SetActive(true);

            // The bot race uses no countdown, no checkpoint counter and no respawn checkpoints.
            // Only the bot UI and botObjects are shown.
            UITimerPanel.SetActive(false);
            checkpointAnimation.SetActive(false);
            checkpointsForRespawn.SetActive(false);

            ToContinueWinButton.SetActive(false);
            ToFinalWinButton.SetActive(true);

            UICheckpointsPanel.SetActive(false);

            SetBotUIActive(true);

            botObjects.SetActive(true);

            CustomeAnality.Freerun_run_with_bot_Start();
        }
    }

    /// <summary>
    /// Активируем таймер, декремент времени будет происходить раз в секунду
    /// </summary>
    float deltaDecrementTimer = 1;
    void ActivateTimer()
    {
        // Schedules the first DecrementTimer tick. After that, DecrementTimer reschedules itself
        // while time remains.
        Invoke("DecrementTimer", deltaDecrementTimer);
    }

    /// <summary>
    /// Спавн игрока при старте игры
    /// </summary>
    void PlayerFirstSpawn()
    {
        // Only the combos mode sets startPoint beforehand. All other modes look up the
        // StartCheckPoint scene object.
        if(startPoint == null)
        {
            startPoint = GameObject.Find("StartCheckPoint").transform;
        }
        // ChosenCharacter must be a valid index into Characters.
        playerTransform = Instantiate(Characters[PlayerPrefsHelper.GetInt("ChosenCharacter")], startPoint.position, startPoint.rotation);
    }

    void NewFactor(float _factor)
    {
        // Later tricks are worth (int)(base * factor). For example, 150 * 1.5 = 225.
        factor = _factor;
        if (gameMode == FRGameMode.CheckpointsForOneCombo)
        {
            // In this mode a zero factor opens the reward window (or loss) through TestReward.
            // Other modes just score 0 until the factor changes.
            if(factor == 0)
            {
                TestReward();
            }
        }
    }

    void Start()
    {
        // Re-reads the player transform by tag. Tricks, checkpoints and round moves use this
        // transform.
        playerTransform = GameObject.FindWithTag("Player").transform;
        //если режим с тремя комбо, то открываем сразу первый
        if (gameMode == FRGameMode.CheckpointsForCombos)
        {
            // Announces the starting combo requirement so the first checkpoint can be opened.
            NewComboCheck(comboToActiveCheckpoint);
        }else if(gameMode == FRGameMode.CheckpointsForOneCombo)
        {
            // Raises TrickCheck at the start, the same event a new scoring trick or a new track
            // raises.
            TrickCheck();
        }
        // Marks the run's start. Freerun_PlayTime measures the win time from here.
        Freerun_StartTimer();
    }
    /// <summary>
    /// Активация окна с предложением продлить игру
    /// </summary>
    public void ActiveLose(Identification ident, bool isDeath, Transform trans)
    {
        // Deaths of other characters, such as a bot, are ignored.
        if (ident == Character.Identification.Player)
        {
            isDead = true;
            // The one-combo mode opens the reward window through NewFactor instead. The others
            // wait two seconds after the death before offering the reward.
            if(gameMode != FRGameMode.CheckpointsForOneCombo)
            {
                Invoke("TestReward", 2);
            }
        }
    }

    void TestReward()
    {
        // Only from the Normal state, so a second trigger (death and time-out together) doesn't
        // open the window twice.
        if (GlobalControllerFR.Instance.State == GlobalControllerFR.GlobalControllerFRState.Normal)
        {
            // Hands the remaining seconds to the controller's reward window, then raises FailCheck
            // for listeners.
            GlobalControllerFR.Instance.InitActualRewardWindow(currentTime);
            FailCheck();
        }
    }

    void ViewReward(bool isReady)
    {
        // A ready ad opens the reward flow. Otherwise the run is lost at once.
        if (isReady)
        {
            GlobalControllerFR.Instance.OnReward();
        }
        else
        {
            Lose();
            NVisualLogger.Log("Round: Lose on ViewReward");
        }
    }

    void LoseSound()
    {
        // Random.Range with int bounds excludes the upper bound, so it returns 0 to 4 and each
        // case has one clip.
        switch (UnityEngine.Random.Range(0, 5))
        {
            case 0:
                SoundPlayer.Instance.Play("i_dare_you2");
                break;
            case 1:
                SoundPlayer.Instance.Play("my_grandma_could_do_better");
                break;
            case 2:
                SoundPlayer.Instance.Play("is_that_all_youve_got");
                break;
            case 3:
                SoundPlayer.Instance.Play("not_even_close");
                break;
            case 4:
                SoundPlayer.Instance.Play("what_you_are_out_of_breath");
                break;
            default:
                break;
        }
    }

    public delegate void FailEvent();
    /// <summary>
    /// Static events start with an empty delegate, so they can be raised without a null check even
    /// when nothing subscribes.
    /// </summary>
    public static event FailEvent FailCheck = delegate { };

    public void Lose()
    {
        // LoseCheck is raised first, then the lose text shows the final FR_ScoreGlobal.
        LoseCheck();
        scoreTextLose.text = PlayerPrefsHelper.GetFloat("FR_ScoreGlobal").ToString();

        LoseSound();

        switch (gameMode)
        {
            case FRGameMode.FindCheckPoints:
                CustomeAnality.freerun_end();
                break;
            case FRGameMode.ForScores:
                CustomeAnality.freerun_game_of_glasses_end(currentTime);
                break;
            case FRGameMode.CheckpointsForCombos:
                CustomeAnality.freerun_checkpoint_for_combo_end(PlayerPrefsHelper.GetInt("FR_CheckpointCurrent"));
                break;
            case FRGameMode.CheckpointsForOneCombo:
                // Stores round 1 before reporting, so the analytics call receives 1 and the next
                // start resumes on the first non-tutorial track.
                PlayerPrefsHelper.SetInt("FR_ModeCheckpointForOneCombo_Round", 1);
                NVisualLogger.Log("Round = 1 on Lose()");
                CustomeAnality.freerun_checkpoint_for_one_combo_end(PlayerPrefsHelper.GetInt("FR_ModeCheckpointForOneCombo_Round"));
                break;
            case FRGameMode.RunWithBot:
                CustomeAnality.run_with_bot_lose();
                break;
        }
        // After the mode analytics, the controller switches to the lost state, and
        // TestReward2xCheck is raised last.
        GlobalControllerFR.Instance.OnLost();

        TestReward2xCheck();
    }
    /// <summary>
    /// Смена текущего трюка и начисление очков за него
    /// </summary>
    /// <param name="_animator"></param>
    /// <param name="action"></param>
    void TrickChange(Animator _animator, Actions action)
    {
        // Scoring events from any other animator are dropped before any state changes.
        if (_animator.GetInstanceID() != m_Animator.GetInstanceID())
            return;

        // Each trick sets its base score and, if enabled, runs the repeat check. Cling uses half
        // the ignore distance and JumpOnTheSpot a hundred times it. With distToIgnorTrick 5, a
        // cling repeated within 2.5 units or a spot jump within 500 units earns nothing.
        switch (action)
        {
            case Actions.Dive:
                scoreTemp = scoreForDive;
                if (isNeedCheckingRecurringTrick)
                {
                    CheckingRecurringTrick(action, distToIgnorTrick);
                }
                break;
            case Actions.JumpTrick0:
                scoreTemp = scoreForJump0;
                if (isNeedCheckingRecurringTrick)
                {
                    CheckingRecurringTrick(action, distToIgnorTrick);
                }
                break;
            case Actions.JumpTrick1:
                scoreTemp = scoreForJump1;
                if (isNeedCheckingRecurringTrick)
                {
                    CheckingRecurringTrick(action, distToIgnorTrick);
                }
                break;
            case Actions.JumpTrick2:
                scoreTemp = scoreForJump2;
                if (isNeedCheckingRecurringTrick)
                {
                    CheckingRecurringTrick(action, distToIgnorTrick);
                }
                break;
            case Actions.Slide:
                scoreTemp = scoreForSlide;
                if (isNeedCheckingRecurringTrick)
                {
                    CheckingRecurringTrick(action, distToIgnorTrick);
                }
                break;
            case Actions.Flip:
                scoreTemp = scoreForFlip;
                if (isNeedCheckingRecurringTrick)
                {
                    CheckingRecurringTrick(action, distToIgnorTrick);
                }
                break;
            case Actions.Cling:
                scoreTemp = scoreForCling;
                if (isNeedCheckingRecurringTrick)
                {
                    CheckingRecurringTrick(action, distToIgnorTrick / 2);
                }
                break;
            case Actions.JumpDown:
                scoreTemp = scoreForJumpDown;
                if (isNeedCheckingRecurringTrick)
                {
                    CheckingRecurringTrick(action, distToIgnorTrick);
                }
                break;
            case Actions.JumpOnTheSpot:
                scoreTemp = scoreForJumpOnTheSpot;
                if (isNeedCheckingRecurringTrick)
                {
                    CheckingRecurringTrick(action, distToIgnorTrick * 100);
                }
                break;
            default:
                break;
        }

        // When the repeat check is off, isTrickNew keeps its last value, which starts true.
        if (!isTrickNew)
            return;

        if (action != Actions.Normal)
        {
            // With a ScoreAnimation present, ScoreCheck is raised and the popup waits one second.
            // Otherwise the popup appears almost at once.
            if (ScoreAnimation.instance)
            {
                ScoreCheck(scoreTemp);
                Invoke("ViewScore", 1);
            }
            else
            {
                Invoke("ViewScore", 0.01f);
            }
            // The total is updated now, ahead of the delayed popup, and the multiplier is
            // truncated per trick. For example, 150 * 1.5 adds 225, and 150 * 0.5 adds 75.
            PlayerPrefsHelper.SetFloat("FR_ScoreGlobal", PlayerPrefsHelper.GetFloat("FR_ScoreGlobal") + (int)(scoreTemp * factor));

            // Only the score mode can be won by a trick. The checkpoint modes check for a win from
            // their checkpoint handlers.
            if(gameMode == FRGameMode.ForScores)
            {
                CheckWin();
            }
        }
    }
    /// <summary>
    /// Проверка, повторный ли трюк (если трюк такой же, как и предыдущий, начисляем 0 очков)
    /// </summary>
    /// <param name="trickNew"></param>
    void CheckingRecurringTrick(Actions trickNew, float _distToIgnorTrick)
    {
        // A trick is a repeat only if it matches the last scoring trick and the player is within
        // the given distance of where that trick happened.
        float dist = Vector3.Distance(playerTransform.position, playerOldPosition);
        if (trickNew == trickOld && dist < _distToIgnorTrick)
        {
            // Marks the trick as worth nothing and shows a red "+0" popup in place of the score.
            isTrickNew = false;
            scoreTempAlpha.enabled = true;
            scoreTempAlpha.ResetToBeginning();
            if (scoreTempText.color != Color.red)
            {
                scoreTempText.color = Color.red;
            }
            scoreTempText.text = " + 0";
        }
        else
        {
            // A new trick becomes the reference for the next comparison, and TrickCheck is raised
            // for listeners.
            trickOld = trickNew;
            playerOldPosition = playerTransform.position;
            isTrickNew = true;
            TrickCheck();
        }
    }

    /// <summary>
    /// Проверка, победил ли игрок
    /// </summary>
    void CheckWin()
    {
        if (gameMode == FRGameMode.ForScores)
        {
            // Tricks landed in the second before the win screen win nothing more.
            if (!IsInvoking("Win") && PlayerPrefsHelper.GetFloat("FR_ScoreGlobal") >= PlayerPrefsHelper.GetInt("FR_ScoresMode_ScoresForWin"))
            {
                ActiveWin();
                // The per-location round is incremented here, one second before Win runs and reads
                // it for analytics. The next run's target and time grow from this new value.
                PlayerPrefsHelper.SetInt("FR_ScoresMode_Loc_" + PlayerPrefsHelper.GetInt("ChosenLocation") + "_Round", PlayerPrefsHelper.GetInt("FR_ScoresMode_Loc_" + PlayerPrefsHelper.GetInt("ChosenLocation") + "_Round") + 1);
            }
        }
        else if (gameMode == FRGameMode.CheckpointsForCombos)
        {
            // Uses >= against the stored maximum. On reaching it, the countdown stops before the
            // delayed Win.
            if (PlayerPrefsHelper.GetInt("FR_CheckpointCurrent") >= PlayerPrefsHelper.GetInt("FR_CheckpointMax"))
            {
                StopTimer();
                ActiveWin();
            }
        }
        else if(gameMode == FRGameMode.CheckpointsForOneCombo)
        {
            // Equality with the stored maximum ends the track. Checkpoint_CheckpointsForOneCombo
            // increments by one, so the count meets the maximum exactly once.
            if(PlayerPrefsHelper.GetInt("FR_ModeCheckpointForOneCombo_CheckpointCurrent") == PlayerPrefsHelper.GetInt("FR_ModeCheckpointForOneCombo_CheckpointMax"))
            {
                ZeroComboCheck();

                SoundPlayer.Instance.Play("Parcour Win Final");

                // With three tracks, rounds 0 and 1 move on to the next track, and round 2 wins
                // the mode.
                if (PlayerPrefsHelper.GetInt("FR_ModeCheckpointForOneCombo_Round") < tracks.Length - 1)
                {
                    NextRound_CheckpointsForOneCombo();
                }
                else
                {
                    ActiveWin();
                }
            }
        }else if(gameMode == FRGameMode.FindCheckPoints)
        {
            // The count must equal FR_CheckpointMax exactly. Checkpoint_FindCheckPoints adds one
            // per call, so this is hit once.
            if (PlayerPrefsHelper.GetInt("FR_CheckpointCurrent") == PlayerPrefsHelper.GetInt("FR_CheckpointMax"))
            {
                SoundPlayer.Instance.Play("Parcour Win Final");
                ActiveWin();
            }
        }
    }
    /// <summary>
    /// Переход к следующему маршруту (режим с одним комбо)
    /// </summary>
    void NextRound_CheckpointsForOneCombo()
    {
        // If the tutorial isn't done, finishing track 0 shows a win window with the localized
        // praise text. It then raises FinishTutor and stores FirstStart 1, with no move to the
        // next track.
        if (PlayerPrefsHelper.GetInt("FirstStart") == 0)
        {
            scoreTextWin.text = Localizator.Localize("[greatjob]");
            GlobalControllerFR.Instance.OnWon();
            iconInWinWindow.SetActive(false);
            FinishTutor();
            PlayerPrefsHelper.SetInt("FirstStart", 1);
        }
        else
        {
            // Before switching tracks, other listeners reset the player and a white flash starts.
            CustomeInterstitial.instance.StoryWin();
            RestartPlayerCheck();
            whiteScreenTweenAlpha.enabled = true;
            whiteScreenTweenAlpha.ResetToBeginning();
            // Hides the finished track, advances the stored round, then shows the track at the new
            // index.
            tracks[PlayerPrefsHelper.GetInt("FR_ModeCheckpointForOneCombo_Round")].SetActive(false);
            PlayerPrefsHelper.SetInt("FR_ModeCheckpointForOneCombo_Round", PlayerPrefsHelper.GetInt("FR_ModeCheckpointForOneCombo_Round") + 1);
            NVisualLogger.Log("Round + 1 on NextRound_CheckpointsForOneCombo");
            tracks[PlayerPrefsHelper.GetInt("FR_ModeCheckpointForOneCombo_Round")].SetActive(true);
            // The player is moved to the first object tagged CheckPoint, so the newly enabled
            // track is expected to provide it.
            playerTransform.position = GameObject.FindGameObjectWithTag("CheckPoint").transform.position;
            playerTransform.rotation = GameObject.FindGameObjectWithTag("CheckPoint").transform.rotation;
            NormalCameraCheck();
            // The checkpoint count restarts at 0 for the new track and is redrawn at once.
            PlayerPrefsHelper.SetInt("FR_ModeCheckpointForOneCombo_CheckpointCurrent", 0);
            ViewCheckpoint();
            RoundLabel.text = string.Format(Localizator.Localize("[parkour_4]"), PlayerPrefsHelper.GetInt("FR_ModeCheckpointForOneCombo_Round"));
            RoundLabel.color = new Color32(252, 210, 0, 255);
            RoundLabelTweenAlpha.enabled = true;
            RoundLabelTweenAlpha.ResetToBeginning();
            trickOld = Actions.Normal;
            // Half a second later ActiveComboTimer realigns the player and raises TrickCheck for
            // the new track.
            Invoke("ActiveComboTimer", 0.5f);
        }
    }

    void ActiveComboTimer()
    {
        // Re-applies the checkpoint's rotation after the half-second delay, then raises TrickCheck
        // as at a new trick.
        playerTransform.rotation = GameObject.FindGameObjectWithTag("CheckPoint").transform.rotation;
        TrickCheck();
    }
    /// <summary>
    /// Получаем очки за чекпоинт (режим с одним комбо)
    /// </summary>
    void Checkpoint_CheckpointsForOneCombo()
    {
        // Counts one more checkpoint on the current track. CheckpointCheck is raised only for
        // checkpoints before the last one.
        PlayerPrefsHelper.SetInt("FR_ModeCheckpointForOneCombo_CheckpointCurrent", PlayerPrefsHelper.GetInt("FR_ModeCheckpointForOneCombo_CheckpointCurrent") + 1);
        if (PlayerPrefsHelper.GetInt("FR_ModeCheckpointForOneCombo_CheckpointCurrent") < PlayerPrefsHelper.GetInt("FR_ModeCheckpointForOneCombo_CheckpointMax"))
        {
            CheckpointCheck();
        }
        SoundPlayer.Instance.Play("points");
        // With the checkpoint animation present, the counter updates after one second. Otherwise
        // it updates at once.
        if (CheckpointAnimation.instance)
        {
            Invoke("ViewCheckpoint", 1);
        }
        else
        {
            ViewCheckpoint();
        }

        // After the count changes, CheckWin decides between the next track and the final win.
        CheckWin();
    }

    /// <summary>
    /// Получаем очки за чекпоинт (команда для режима с триками в определенных точках)
    /// </summary>
    void Checkpoint_FindCheckPoints()
    {
        // Adds one checkpoint, plays the sound and raises CheckpointCheck before the counter
        // refreshes and the win check.
        PlayerPrefsHelper.SetInt("FR_CheckpointCurrent", PlayerPrefsHelper.GetInt("FR_CheckpointCurrent") + 1);
        SoundPlayer.Instance.Play("points");
        CheckpointCheck();
        if (CheckpointAnimation.instance)
        {
            Invoke("ViewCheckpoint", 1);
        }
        else
        {
            ViewCheckpoint();
        }

        CheckWin();
    }

    /// <summary>
    /// Активация победы
    /// </summary>
    void ActiveWin()
    {
        // Win runs one second later. CheckWin uses IsInvoking("Win") during that second to avoid a
        // second ActiveWin in the score mode.
        Invoke("Win", 1);
        // Only these two modes run a countdown that needs stopping.
        if (gameMode == FRGameMode.ForScores || gameMode == FRGameMode.CheckpointsForCombos)
        {
            StopTimer();
        }
        if(gameMode == FRGameMode.FindCheckPoints)
        {
            CustomeAnality.Freerun_Round2Complete();
        }
    }

    public delegate void WinEvent();
    /// <summary>
    /// Static events with empty default delegates. WinModes is raised only the first time each mode
    /// is won, guarded by the stored Win_* flags.
    /// </summary>
    public static event WinEvent WinCheck_Event = delegate { };
    //---------Passing Freerun
    public delegate void WinModesEvent(FRGameMode mode);
    public static event WinModesEvent WinModes = delegate { };

    public void Win()
    {
        // Each mode reports its win. The first win of a mode also raises WinModes and stores its
        // Win_* flag, so later wins skip that. Bot wins only report analytics.
        switch (gameMode)
        {
            case FRGameMode.FindCheckPoints:
                CustomeAnality.freerun_win();
                if (PlayerPrefsHelper.GetInt("Win_FindCheckPoints") == 0)
                {
                    WinModes(FRGameMode.FindCheckPoints);
                    PlayerPrefsHelper.SetInt("Win_FindCheckPoints", 1);
                }
                break;
            case FRGameMode.ForScores:
                CustomeAnality.freerun_game_of_glasses_win(PlayerPrefsHelper.GetInt("FR_ScoresMode_Loc_" + PlayerPrefsHelper.GetInt("ChosenLocation") + "_Round") + 1, currentTime);
                if (PlayerPrefsHelper.GetInt("Win_ForScores") == 0)
                {
                    WinModes(FRGameMode.ForScores);
                    PlayerPrefsHelper.SetInt("Win_ForScores", 1);
                }
                break;
            case FRGameMode.CheckpointsForCombos:
                CustomeAnality.freerun_checkpoints_for_combo_win(currentTime);
                if (PlayerPrefsHelper.GetInt("Win_CheckpointsForCombos") == 0)
                {
                    WinModes(FRGameMode.CheckpointsForCombos);
                    PlayerPrefsHelper.SetInt("Win_CheckpointsForCombos", 1);
                }
                break;
            case FRGameMode.CheckpointsForOneCombo:
                // Stores round 1, so after a full clear the next start begins at the first
                // non-tutorial track.
                PlayerPrefsHelper.SetInt("FR_ModeCheckpointForOneCombo_Round", 1);
                NVisualLogger.Log("Round = 1 on Win()");
                CustomeAnality.freerun_checkpoints_for_one_combo_win();
                if (PlayerPrefsHelper.GetInt("Win_CheckpointsForOneCombo") == 0)
                {
                    WinModes(FRGameMode.CheckpointsForOneCombo);
                    PlayerPrefsHelper.SetInt("Win_CheckpointsForOneCombo", 1);
                }
                break;
            case FRGameMode.RunWithBot:
                CustomeAnality.run_with_bot_win();
                break;
        }
        // Saves the top score and best time for this location and mode before the win window
        // opens.
        SetTopScore();
        Freerun_PlayTime();
        SoundPlayer.Instance.Play("Parcour Win Final");
        // As FREERUN_TUTOR's win: the rate-us window once, when online.
        if (PlayerPrefsHelper.GetInt("RateUs", 0) == 0 && Application.internetReachability != NetworkReachability.NotReachable)
            RateUsCheck();
        GlobalControllerFR.Instance.OnWon();

        TestReward2xCheck();

        // Set after OnWon and TestReward2xCheck, so the win window shows the final FR_ScoreGlobal.
        scoreTextWin.text = PlayerPrefsHelper.GetFloat("FR_ScoreGlobal").ToString();
    }

    void ViewReward2xWin()
    {
    }

    void ViewReward2xLose()
    {
    }

    void ViewCheckpoint()
    {
        // These two modes share FR_CheckpointCurrent and FR_CheckpointMax. Counts below ten get a
        // leading zero: 0 of 10 shows "00 / 10", 7 shows "07 / 10", 12 of 15 shows "12 / 15".
        if (gameMode == FRGameMode.FindCheckPoints || gameMode == FRGameMode.CheckpointsForCombos)
        {
            if (PlayerPrefsHelper.GetInt("FR_CheckpointCurrent") == 0)
            {
                checkpointText.text = "00 / " + PlayerPrefsHelper.GetInt("FR_CheckpointMax");
            }
            else if (PlayerPrefsHelper.GetInt("FR_CheckpointCurrent") < 10)
            {
                checkpointText.text = "0" + PlayerPrefsHelper.GetInt("FR_CheckpointCurrent") + " / " + PlayerPrefsHelper.GetInt("FR_CheckpointMax");
            }
            else
            {
                checkpointText.text = PlayerPrefsHelper.GetInt("FR_CheckpointCurrent") + " / " + PlayerPrefsHelper.GetInt("FR_CheckpointMax");
            }
        }
        else if (gameMode == FRGameMode.CheckpointsForOneCombo)
        {
            // The one-combo mode formats its own per-track counter the same way.
            if (PlayerPrefsHelper.GetInt("FR_ModeCheckpointForOneCombo_CheckpointCurrent") == 0)
            {
                checkpointText.text = "00 / " + PlayerPrefsHelper.GetInt("FR_ModeCheckpointForOneCombo_CheckpointMax");
            }
            else if (PlayerPrefsHelper.GetInt("FR_ModeCheckpointForOneCombo_CheckpointCurrent") < 10)
            {
                checkpointText.text = "0" + PlayerPrefsHelper.GetInt("FR_ModeCheckpointForOneCombo_CheckpointCurrent") + " / " + PlayerPrefsHelper.GetInt("FR_ModeCheckpointForOneCombo_CheckpointMax");
            }
            else
            {
                checkpointText.text = PlayerPrefsHelper.GetInt("FR_ModeCheckpointForOneCombo_CheckpointCurrent") + " / " + PlayerPrefsHelper.GetInt("FR_ModeCheckpointForOneCombo_CheckpointMax");
            }
        }
    }
    /// <summary>
    /// Вывод очков
    /// </summary>
    void ViewScore()
    {
        // Resets the popup color, since CheckingRecurringTrick may have turned it red for a "+0".
        if (scoreTempText.color != new Color32(252, 210, 0, 255))
        {
            scoreTempText.color = new Color32(252, 210, 0, 255);
        }
        // Shows the multiplied points of the latest trick. The total below was already updated by
        // TrickChange.
        scoreTempText.text = "+" + ((int)(scoreTemp * factor)).ToString();
        scoreTempAlpha.enabled = true;
        scoreTempAlpha.ResetToBeginning();
        // The score mode keeps the "score/target" format set in InitFreerunMode. The others show
        // the bare total.
        if (gameMode == FRGameMode.ForScores)
        {
            scoreText.text = PlayerPrefsHelper.GetFloat("FR_ScoreGlobal") + "/" + PlayerPrefsHelper.GetInt("FR_ScoresMode_ScoresForWin");
        }
        else
        {
            scoreText.text = PlayerPrefsHelper.GetFloat("FR_ScoreGlobal").ToString();
        }
    }

    public delegate void ResurrectEvent();
    public static event ResurrectEvent ResurrectCheck = delegate { };

    /// <summary>
    /// Продление игры, если будет выигрыш в рекламе
    /// </summary>
    public void Resurrect()
    {
        // Clears the death flag and undoes the final-seconds slowdown, so the countdown ticks once
        // per second again.
        isDead = false;
        deltaDecrementTimer = 1;

        // ResurrectCheck is raised before the timer is restored, letting listeners revive the
        // player.
        ResurrectCheck();

        switch (gameMode)
        {
            case FRGameMode.FindCheckPoints:
                // This mode runs no countdown, so the new time only sets currentTime, with nothing
                // scheduled.
                if (currentTime <= 0)
                {
                    currentTime = timeUpForReward_FindCheckPointsMode + 1;
                }
                break;
            case FRGameMode.ForScores:
                if (currentTime <= 0)
                {
                    // Sets one second above the bonus, then ticks once at once. For example,
                    // timeUpForReward_ForScores 15 gives 16, and the tick shows "00:15". The
                    // Invoke below resumes the per-second countdown.
                    currentTime = timeUpForReward_ForScores + 1;
                    DecrementTimer();
                }
                ScaleTimer();
                Invoke("DecrementTimer", 1);
                break;
            case FRGameMode.CheckpointsForCombos:
                if (currentTime <= 0)
                {
                    // Same refill as the score mode, using this mode's reward time.
                    currentTime = timeUpForReward_CheckpointsForCombos + 1;
                    DecrementTimer();
                }
                ScaleTimer();
                Invoke("DecrementTimer", 1);
                break;
            case FRGameMode.CheckpointsForOneCombo:
                break;
        }
    }
    /// <summary>
    /// Показ рекламы: 1) после старта раунда; 2) после окончания раунда.
    /// Если игрок не досмотрит, то проиграет
    /// </summary>
    public void PlayReward()
    {
        // Only acts while the controller is in the Reward state. It reports whether the reward
        // follows a death or running out of time.
        if (GlobalControllerFR.Instance.State != GlobalControllerFR.GlobalControllerFRState.Reward)
        {
            return;
        }
        switch (gameMode)
        {
            case FRGameMode.FindCheckPoints:
                if (isDead)
                {
                    CustomeAnality.Freerun_Death_Reward("Free_run_mode");
                }
                else
                {
                    CustomeAnality.Freerun_EndedResource_Reward("Free_run_mode");
                }
                break;
            case FRGameMode.ForScores:
                if (isDead)
                {
                    CustomeAnality.Freerun_Death_Reward("Scores_mode");
                }
                else
                {
                    CustomeAnality.Freerun_EndedResource_Reward("Scores_mode");
                }
                break;
            case FRGameMode.CheckpointsForCombos:
                if (isDead)
                {
                    CustomeAnality.Freerun_Death_Reward("Checkpoints_for_combo_mode");
                }
                else
                {
                    CustomeAnality.Freerun_EndedResource_Reward("Checkpoints_for_combo_mode");
                }
                break;
            case FRGameMode.CheckpointsForOneCombo:
                if (isDead)
                {
                    CustomeAnality.Freerun_Death_Reward("Checkpoints_for_one_combo_mode");
                }
                else
                {
                    CustomeAnality.Freerun_EndedResource_Reward("Checkpoints_for_one_combo_mode");
                }
                break;
        }
    }

    void SuccessReward(int amount)
    {
        // Ignores ad rewards arriving outside the Reward state, including the test event.
        if(GlobalControllerFR.Instance.State != GlobalControllerFR.GlobalControllerFRState.Reward)
        {
            return;
        }
        switch (gameMode)
        {
            case FRGameMode.FindCheckPoints:
                if (isDead)
                {
                    CustomeAnality.Freerun_Death_RewardFinish("Free_run_mode");
                }
                else
                {
                    CustomeAnality.Freerun_EndedResource_RewardFinish("Free_run_mode");
                }
                break;
            case FRGameMode.ForScores:
                if (isDead)
                {
                    CustomeAnality.Freerun_Death_RewardFinish("Scores_mode");
                }
                else
                {
                    CustomeAnality.Freerun_EndedResource_RewardFinish("Scores_mode");
                }
                break;
            case FRGameMode.CheckpointsForCombos:
                if (isDead)
                {
                    CustomeAnality.Freerun_Death_RewardFinish("Checkpoints_for_combo_mode");
                }
                else
                {
                    CustomeAnality.Freerun_EndedResource_RewardFinish("Checkpoints_for_combo_mode");
                }
                break;
            case FRGameMode.CheckpointsForOneCombo:
                if (isDead)
                {
                    CustomeAnality.Freerun_Death_RewardFinish("Checkpoints_for_one_combo_mode");
                }
                else
                {
                    CustomeAnality.Freerun_EndedResource_RewardFinish("Checkpoints_for_one_combo_mode");
                }
                // This mode restarts by reloading the scene instead of resurrecting. saveScores
                // keeps the current score through the reload, and the early return skips Resurrect
                // below.
                CustomLevelLoader.LoadLevel(Application.loadedLevelName);
                saveScores = true;
                return;
        }
        // The other modes resume in place, then the pause button handler is called on the
        // controller.
        Resurrect();
        GlobalControllerFR.Instance.OnPauseButton_Click();
    }
    /// <summary>
    /// Таймер - декремент каждую секунду
    /// </summary>
    void DecrementTimer()
    {
        // In the last ten seconds each tick lengthens the next delay by 8 percent: 1, 1.08, about
        // 1.166, about 1.26 seconds. The final countdown slows until Resurrect or a combo
        // checkpoint resets it to 1.
        if (currentTime <= 10)
        {
            deltaDecrementTimer *= 1.08f;
        }
        currentTime--;
        UpdateTimer();
        // The chain continues only in the Normal state and while time remains. Pausing or opening
        // the reward window stops it, and Resurrect restarts it.
        if (GlobalControllerFR.Instance.State == GlobalControllerFR.GlobalControllerFRState.Normal)
        {
            if_TimeisUp();
            if (currentTime > 0)
            {
                Invoke("DecrementTimer", deltaDecrementTimer);
            }
        }
    }
    /// <summary>
    /// Проверка, если время исчерпало, то начисляем предложение о продлении
    /// </summary>
    void if_TimeisUp()
    {
        // Zero or below opens the reward window through TestReward, which also checks that the
        // controller is in the Normal state.
        if (currentTime <= 0)
        {
            TestReward();
        }
    }
    /// <summary>
    /// Обновление таймера
    /// </summary>
    void UpdateTimer()
    {
        // Sixty seconds or more are split into minutes and seconds. For example, 125 gives minutes
        // 2 and seconds 5, shown "02:05". The local seconds hides the field of the same name.
        if (currentTime >= 60)
        {
            int minutes = currentTime / 60;
            int seconds = currentTime - minutes * 60;
            string zeroMin = string.Empty;
            if (minutes < 10)
            {
                zeroMin = "0";
            }
            else
            {
                zeroMin = string.Empty;
            }
            string zeroSec = string.Empty;
            if (seconds < 10)
            {
                zeroSec = "0";
            }
            else
            {
                zeroSec = string.Empty;
            }
            timerLabel.text = string.Empty + zeroMin + minutes + ":" + zeroSec + seconds;
        }
        else
        {
            // Under a minute the seconds are padded by hand: 47 shows "00:47", and 7 shows
            // "00:07".
            if (currentTime < 10)
            {
                timerLabel.text = "00:0" + currentTime;
            }
            else
            {
                timerLabel.text = "00:" + currentTime;
            }
        }
        // From ten seconds down, the label pulses. Above that, the warning background is hidden
        // again.
        if (currentTime <= 10)
        {
            ScaleTimer();
        }
        else
        {
            timerLabelBackTweenAlpha.enabled = false;
            timerLabelBack.enabled = false;
        }
    }
    /// <summary>
    /// Настраиваем гул таймера в конце
    /// </summary>
    void ScaleTimer()
    {
        // Above five seconds, it plays a single pulse from 1.2 times size over 0.5 seconds.
        if (currentTime > 5)
        {
            timerLabelTweenScale.style = TweenScale.Style.Once;
            timerLabelTweenScale.from = Vector3.one * 1.2f;
            timerLabelTweenScale.duration = 0.5f;
            timerLabelTweenScale.ResetToBeginning();

            timerLabelBackTweenAlpha.style = TweenAlphaCanvas.Style.Once;
            timerLabelBackTweenAlpha.ResetToBeginning();
        }
        else
        {
            // At five seconds or fewer, the pulse loops and follows the slowed tick. With delta
            // 1.26 its length is 1 / 1.26 * 0.8, about 0.63 seconds, and each call enlarges the
            // start scale by 3 percent.
            timerLabelTweenScale.duration = 1 / deltaDecrementTimer * 0.8f;
            timerLabelTweenScale.from *= 1.03f;

            timerLabelTweenScale.style = TweenScale.Style.Loop;

            timerLabelBackTweenAlpha.duration = 1 / deltaDecrementTimer * 0.8f;
            timerLabelBackTweenAlpha.style = TweenAlphaCanvas.Style.Loop;
        }
        timerLabelBackTweenAlpha.enabled = true;
        timerLabelBack.enabled = true;
        timerLabelTweenScale.enabled = true;
    }
    /// <summary>
    /// Остановка таймера и выключение UI таймера
    /// </summary>
    void StopTimer()
    {
        // Cancels the pending tick so the countdown can't reopen the reward window, then hides the
        // timer UI.
        if (IsInvoking("DecrementTimer"))
        {
            CancelInvoke("DecrementTimer");
        }
        UITimerPanel.SetActive(false);
    }
    /// <summary>
    /// Активация чекпоинта в режиме с комбоочками
    /// </summary>
    void Checkpoint_CheckpointsForCombos(bool _isActive)
    {
        // The event reports true when the checkpoint opened, meaning the combo was long enough,
        // and false when it stayed locked.
        if (_isActive)
        {
            SoundPlayer.Instance.Play("points");

            // Counts activations and wraps. With incrementCombo 3, the first two only count, and
            // the third resets to 0 and raises the required combo by one. An incrementCombo of 1
            // or less raises it on every activation.
            if (_incrementCombo < incrementCombo - 1)
            {
                _incrementCombo++;
            }
            else
            {
                _incrementCombo = 0;
                PlayerPrefsHelper.SetInt("FR_ScoresMode_ComboToActiveCheckpoint", PlayerPrefsHelper.GetInt("FR_ScoresMode_ComboToActiveCheckpoint") + 1);
                NewComboCheck(PlayerPrefsHelper.GetInt("FR_ScoresMode_ComboToActiveCheckpoint"));
            }

            // Resets the final-seconds slowdown, adds timeUp seconds, counts the checkpoint and
            // re-runs the timer pulse for the new time.
            deltaDecrementTimer = 1;
            ViewTimeBonus(_isActive, PlayerPrefsHelper.GetInt("FR_CheckpointComboMode_timeUp"));
            CheckpointCheck();
            currentTime += PlayerPrefsHelper.GetInt("FR_CheckpointComboMode_timeUp");
            PlayerPrefsHelper.SetInt("FR_CheckpointCurrent", PlayerPrefsHelper.GetInt("FR_CheckpointCurrent") + 1);
            ScaleTimer();
            if (CheckpointAnimation.instance)
            {
                Invoke("ViewCheckpoint", 1);
            }
            else
            {
                ViewCheckpoint();
            }

            // Runs after the count increment, so the checkpoint that reaches FR_CheckpointMax wins
            // at once.
            CheckWin();
        }
        else
        {
            SoundPlayer.Instance.Play("menu_level_locked");
            RoundLabel.gameObject.SetActive(true);
            // Tells the player the combo length still needed, using the stored requirement.
            RoundLabel.text = string.Format(Localizator.Localize("[parkour_001]"), PlayerPrefsHelper.GetInt("FR_ScoresMode_ComboToActiveCheckpoint"));
            RoundLabelTweenAlpha.enabled = true;
            RoundLabelTweenAlpha.ResetToBeginning();
            // A penalty applies only when timeDown is positive. For example, 8 seconds left with
            // timeDown 10 leaves -2, and if_TimeisUp below then opens the reward window.
            if (PlayerPrefsHelper.GetInt("FR_CheckpointComboMode_timeDown") > 0)
            {
                ViewTimeBonus(_isActive, PlayerPrefsHelper.GetInt("FR_CheckpointComboMode_timeDown"));
                currentTime -= PlayerPrefsHelper.GetInt("FR_CheckpointComboMode_timeDown");
            }
        }
        // Either branch ends by redrawing the timer and checking for time-out, since both can
        // change currentTime.
        UpdateTimer();
        if_TimeisUp();
    }
    /// <summary>
    /// Вывод бонуса (прибавка или убавка времени в комбоочковом режиме)
    /// </summary>
    void ViewTimeBonus(bool plus, int _timeChange)
    {
        // Shows "+N" in the highlight color for gained time and "-N" in red for lost time, then
        // restarts the fade.
        if (plus)
        {
            textTimeBonus.text = "+" + _timeChange;
            textTimeBonus.color = new Color32(252, 210, 0, 255);
        }
        else
        {
            textTimeBonus.text = "-" + _timeChange;
            textTimeBonus.color = Color.red;
        }
        textTimeBonus.gameObject.SetActive(true);
        textTimeBonusTweenAlpha.enabled = true;
        textTimeBonusTweenAlpha.ResetToBeginning();
    }

    //-------------Из UIWinWindowFR
    public void OnToContinue_Click()
    {
        // The score mode restarts for its next, larger round. The one-combo mode stores round 1
        // and FirstStart 1 first, so the restart skips the tutorial track.
        switch (gameMode)
        {
            case FRGameMode.ForScores:
                GlobalControllerFR.Instance.OnRestartButton_Click();
                break;
            case FRGameMode.CheckpointsForOneCombo:
                PlayerPrefsHelper.SetInt("FR_ModeCheckpointForOneCombo_Round", 1);
                NVisualLogger.Log("Round = 1 on OnToContinue_Click");
                PlayerPrefsHelper.SetInt("FirstStart", 1);
                GlobalControllerFR.Instance.OnRestartButton_Click();
                break;
        }
        // Every click adds the run's truncated FR_ScoreGlobal to the stored PayScores total.
        PlayerPrefsHelper.SetInt("PayScores", PlayerPrefsHelper.GetInt("PayScores") + (int)PlayerPrefsHelper.GetFloat("FR_ScoreGlobal"));
    }
    public void OnToFinal_Click()
    {
        // The score mode isn't listed because InitFreerunMode shows it the continue button
        // instead. Every listed mode simply restarts.
        switch (gameMode)
        {
            case FRGameMode.FindCheckPoints:
                GlobalControllerFR.Instance.OnRestartButton_Click();
                break;
            case FRGameMode.CheckpointsForCombos:
                GlobalControllerFR.Instance.OnRestartButton_Click();
                break;
            case FRGameMode.CheckpointsForOneCombo:
                GlobalControllerFR.Instance.OnRestartButton_Click();
                break;
            case FRGameMode.RunWithBot:
                GlobalControllerFR.Instance.OnRestartButton_Click();
                break;
        }
        PlayerPrefsHelper.SetInt("PayScores", PlayerPrefsHelper.GetInt("PayScores") + (int)PlayerPrefsHelper.GetFloat("FR_ScoreGlobal"));
    }
    public void OnMenuButton_Click()
    {
        // Same per-mode exit reporting as OnApplicationQuit. It also adds the run's score to
        // PayScores before returning to the menu.
        switch (gameMode)
        {
            case FRGameMode.FindCheckPoints:
                CustomeAnality.OnExitFreerun_Scores_Time_and_Checkpoints(PlayerPrefsHelper.GetFloat("FR_ScoreGlobal"), PlayerPrefsHelper.GetInt("FR_CheckpointCurrent"));
                break;
            case FRGameMode.ForScores:
                CustomeAnality.OnFreerunGameOfGlassesExit(PlayerPrefsHelper.GetInt("FR_ScoresMode_Loc_" + PlayerPrefsHelper.GetInt("ChosenLocation") + "_Round") + 1);
                break;
            case FRGameMode.CheckpointsForCombos:
                CustomeAnality.OnFreerunChecpointsForComboExit(PlayerPrefsHelper.GetInt("FR_CheckpointCurrent"), PlayerPrefsHelper.GetInt("FR_CheckpointCurrent"));
                break;
            case FRGameMode.CheckpointsForOneCombo:
                PlayerPrefsHelper.SetInt("FR_ModeCheckpointForOneCombo_Round", 1);
                NVisualLogger.Log("Round = 1 on OnMenuButton_Click");
                CustomeAnality.OnFreerunChecpointsForOneComboExit(PlayerPrefsHelper.GetInt("FR_CheckpointCurrent"));
                break;
            case FRGameMode.RunWithBot:
                CustomeAnality.OnFreerunRunWithBotExit();
                PlayerPrefsHelper.DeleteKey("RandomBot");
                break;
        }
        PlayerPrefsHelper.SetInt("PayScores", PlayerPrefsHelper.GetInt("PayScores") + (int)PlayerPrefsHelper.GetFloat("FR_ScoreGlobal"));
        GlobalControllerFR.Instance.OnMenuButton_Click();
    }
    public void OnRestartButton_Click()
    {
        // Reports the restart for the running mode. The one-combo mode also stores round 1. Unlike
        // the win and menu buttons, no score is added to PayScores here.
        switch (gameMode)
        {
            case FRGameMode.FindCheckPoints:
                CustomeAnality.OnFreerunRestart(PlayerPrefsHelper.GetFloat("FR_ScoreGlobal"), PlayerPrefsHelper.GetInt("FR_CheckpointCurrent"));
                break;
            case FRGameMode.ForScores:
                CustomeAnality.OnFreerunGameOfGlassesRestart();
                break;
            case FRGameMode.CheckpointsForCombos:
                CustomeAnality.OnFreerunCheckpointsForComboRestart();
                break;
            case FRGameMode.CheckpointsForOneCombo:
                PlayerPrefsHelper.SetInt("FR_ModeCheckpointForOneCombo_Round", 1);
                NVisualLogger.Log("Round = 1 on OnRestartButton_Click");
                CustomeAnality.OnFreerunCheckpointsForOneComboRestart();
                break;
            case FRGameMode.RunWithBot:
                CustomeAnality.OnFreerunRunWithBotRestart();
                break;
        }
        GlobalControllerFR.Instance.OnRestartButton_Click();
    }

    private void SetTopScore()
    {
        // The record is kept per ChosenLocation and ChosenMode value. The float total is truncated
        // before the comparison.
        int loc = PlayerPrefsHelper.GetInt("ChosenLocation");
        int mode = PlayerPrefsHelper.GetInt("ChosenMode");
        int score = (int)PlayerPrefsHelper.GetFloat("FR_ScoreGlobal");
        int topScore = PlayerPrefsHelper.GetInt("TopScore_" + loc + "_" + mode);

        // Written only when this run's score is higher than the saved one.
        if (topScore < score)
            PlayerPrefsHelper.SetInt("TopScore_" + loc + "_" + mode, score);
    }

    System.DateTime timeStart;

    void Freerun_StartTimer()
    {
        // Wall-clock start of the run, set in Start. Freerun_PlayTime subtracts it when the run is
        // won.
        timeStart = DateTime.Now;
    }

    private void Freerun_PlayTime()
    {
        // Best times use the same location and mode key pattern as SetTopScore.
        int loc = PlayerPrefsHelper.GetInt("ChosenLocation");
        int mode = PlayerPrefsHelper.GetInt("ChosenMode");
        
        // Whole seconds since Start, truncated. Time spent paused or in reward windows is
        // included.
        int time = (int)(DateTime.Now - timeStart).TotalSeconds;
        int bestTime = PlayerPrefsHelper.GetInt("BestTime_" + loc + "_" + mode);

        // The length of this run, measured from Start, is saved when it beats the best time (0: no
        // win yet).
        if (bestTime == 0 || time < bestTime)
            PlayerPrefsHelper.SetInt("BestTime_" + loc + "_" + mode, time);
    }

    public delegate void NormalCameraEvent();
    /// <summary>
    /// Static notification events raised by this class and consumed elsewhere. Each starts with an
    /// empty delegate, so raising one needs no null check.
    /// </summary>
    public static event NormalCameraEvent NormalCameraCheck = delegate { };
    public delegate void RestartPlayerEvent();
    public static event RestartPlayerEvent RestartPlayerCheck = delegate { };
    public delegate void ZeroComboEvent();
    public static event ZeroComboEvent ZeroComboCheck = delegate { };
    public delegate void NewComboEvent(int NewCombo);
    /// <summary>
    /// Carries the combo length now needed to open a combos-mode checkpoint.
    /// </summary>
    public static event NewComboEvent NewComboCheck = delegate { };

    public delegate void TestReward2xEvent();
    public static event TestReward2xEvent TestReward2xCheck = delegate { };

    public delegate void CheckpointEvent();
    public static event CheckpointEvent CheckpointCheck = delegate { };
    public delegate void RateUsEvent();
    public static event RateUsEvent RateUsCheck = delegate { };
    public delegate void LoseEvent();
    public static event LoseEvent LoseCheck = delegate { };
    public delegate void ScoreEvent(float scoreCheck);
    public static event ScoreEvent ScoreCheck = delegate { };
    public delegate void TrickEvent();
    public static event TrickEvent TrickCheck = delegate { };
    public delegate void TestEvent(int test);
    /// <summary>
    /// Raised by ActivateTestEvent and handled here by SuccessReward.
    /// </summary>
    public static event TestEvent Test = delegate { };
    public delegate void FinishTutorEvent();
    public static event FinishTutorEvent FinishTutor = delegate { };
    /// <summary>
    /// Internal mode ids. They don't equal the ChosenMode values mapped in InitFreerunMode, and no
    /// branch there selects Tutor.
    /// </summary>
    public enum FRGameMode
    {
        FindCheckPoints = 0,
        ForScores = 1,
        CheckpointsForCombos = 2,
        CheckpointsForOneCombo = 3,
        RunWithBot = 4,
        Tutor = 5,
    }
}
