/*
 * Runs the freerun tutorial scene: it spawns the chosen character, resets the saved score and
 * checkpoint counters, and then steps through a numbered tutorial script in Update while also
 * scoring tricks and counting checkpoints. Totals are kept in PlayerPrefsHelper keys such as
 * FR_ScoreGlobal, FR_CheckpointCurrent, FR_CheckpointMax and FR_Round2, which the handlers read
 * and write instead of holding them in fields. Trick, checkpoint, death, ad, purchase, waypoint
 * and settings events are subscribed in OnEnable and removed in OnDisable, and their handlers move
 * the score, the lose and win flow or currentTutorState forward. The class raises its own static
 * events (waypoint activation, score, checkpoint, win, lose, rate-us, reward test) for other
 * components. Most waiting states in Update only log, so the script moves on only when an event
 * handler or a delayed Invoke calls NextTutorState.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityStandardAssets.CrossPlatformInput;

/// <summary>
///   FREERUN_TUTOR
///   Класс обучения в режиме фрираннинг
/// </summary>
public class FREERUN_TUTOR : MonoBehaviour
{
	/// <summary> Мод фрираннинга, напр.бесконечный режим или с таймером </summary>
	private enum FreerunMode
	{
		Normal,
		Timer
	}


	#region Lose Buttons in Premium and Normal States
	/// <summary>
	/// Only one of these two button groups is shown on the lose screen, chosen by the premium flag
	/// in InitActualLoseButtons.
	/// </summary>
	[Header("Premium/Normal Lose Buttons")]
	[SerializeField] GameObject loseButtonsPremium;
	[SerializeField] GameObject loseButtonsNormal;
	#endregion

	#region Init Character In Freerun
	[Header("Characters")]
	[SerializeField] Transform[] Characters;
	/// <summary>
	/// Set in PlayerFirstSpawn: true unless the saved "Character&lt;index&gt;Bought" key for the
	/// chosen character equals 1.
	/// </summary>
	bool premium = false;

	[Header("First spawn point of character")]
	[SerializeField] Transform startPoint;
	#endregion

	/// <summary>
	/// Set once in Awake by InitFreerunMode; Timer only when a CustomeBalance instance exists and
	/// its FreerunTimeMode is on.
	/// </summary>
	private FreerunMode CurrentMode;

	#region Params Ignor Tricks	
	/// <summary>
	/// With the check on, the same trick repeated within this distance of where it last counted
	/// scores nothing; Cling uses half the distance and JumpOnTheSpot a hundred times it.
	/// </summary>
	[Header("Params Ignor Tricks")]
	/// <summary>
	///   Нужно ли включить игнорирование повторяющегося трика
	/// </summary>
	public Boolean isNeedCheckingRecurringTrick;
	/// <summary>
	///  Расстояние, внутри которог одинаковый трик не будет считаться
	/// </summary>
	public float distToIgnorTrick;
	#endregion

	#region Scores for tricks
	/// <summary>
	/// Base points per trick; the amount added to the saved total is (int)(base * factor), so the
	/// bonus factor scales every trick.
	/// </summary>
	[Header("Scores For Tricks")]
	/// <summary>
	///   Кол-во очков за трюк.
	/// </summary>
	public int scoreForSlide;
	public int scoreForDive;
	public int scoreForFlip;
	public int scoreForJump0;
	public int scoreForJump1;
	public int scoreForJump2;
	public int scoreForCling;
	public int scoreForJumpDown;
	public int scoreForJumpOnTheSpot;
	#endregion
	#region Interface
	[Header("Interface")]
	public Text scoreText;
	public Text scoreTempText;
	public Text checkpointText;
	public Text newPointsText;
	public Text scoreTextLose;
	public Text scoreTextWin;
	public GameObject textBeginRound;
	public GameObject round2Text;
	#endregion

	#region Conditions for victory
	/// <summary>
	/// The run is won when FR_CheckpointCurrent reaches checkpointStart exactly while FR_Round2 is
	/// 0; checkpointSecond replaces checkpointMax as the shown maximum when FR_Round2 is 1.
	/// </summary>
	[Header("Conditions Of Victory")]
	/// <summary>
	///   Максимальное кол-во чекпоинтов в 1-ом заезде.
	/// </summary>
	public int checkpointMax;
	/// <summary>
	///   Максимальное кол-во чекпоинтов в 2-ом заезде.
	/// </summary>
	public int checkpointSecond;
	/// <summary>
	///   Минимальное кол-во чекпоинтов для начала 2-ого заезда.
	/// </summary>
	public int checkpointStart;
	#endregion

	#region Tutor
	/// <summary>
	/// Tutorial objects: waypoints are activated in array order by NextWayPoint, and the text
	/// arrays are cycled by NextRotateText and NextActionText.
	/// </summary>
	[Header("Tutor")]
	public GameObject skip;
	public GameObject whiteScreen;
	public Transform[] wayPoints;
	public Transform cameraTransform;
	public Camera cameraGlobal;
	public TweenAlphaCanvas[] tweenAlphaControl;
	public ThirdPersonCharacter thirdPersonCharacter;
	public ThirdPersonUserControl thirdPersonUserControl;
	public string[] rotateText;
	public string[] actionText;
	public string rotateTextFor2Stick;
	public string actionTextFor2Stick;
	public GameObject enemy;
	public Text textTutor;
	/// <summary>
	/// Index of the next waypoint to activate; never reset, so each waypoint is activated at most
	/// once.
	/// </summary>
	private int currentWayPoint;
	/// <summary>
	/// Step of the script in Update; only NextTutorState changes it, by one each call.
	/// </summary>
	public int currentTutorState;
	int wait = 60;
	public GameObject board1;
	public GameObject board2;
	public GameObject joystick2;
	#endregion
	#region Debuging
	private DateTime dt;
	private DateTime dt2;
	private List<GameObject> pointsSecond2 = new List<GameObject>();
	private List<GameObject> pointsFirst2 = new List<GameObject>();
	int seconds;
	int currentPointSeconds;
	#endregion
	/// <summary>
	/// Alpha tween on the per-trick score label, restarted each time a "+N" or " + 0" popup is
	/// shown.
	/// </summary>
	private TweenAlphaCanvas scoreTempAlpha;

	private Transform playerTransform;
	/// <summary>
	/// Starting "last trick position" placed far away so the first trick is farther than any
	/// ordinary ignore distance from it and counts as new.
	/// </summary>
	private Vector3 farOffStartPosition = new Vector3(1000, 1000, 1000);
	private Vector3 playerOldPosition;
	private ActionEvents.Actions trickOld;
	/// <summary>
	/// Stays true until CheckingRecurringTrick marks a repeat; with the recurring check off it
	/// never changes, so every trick scores.
	/// </summary>
	private Boolean isTrickNew = true;

	private Boolean isDead = false;
	private float scoreTemp;
	/// <summary>
	/// Bonus multiplier supplied by BonusControllerFR.factorCheck; it holds 0 until that event
	/// fires, and then trick points add 0.
	/// </summary>
	private float factor;
	private float deltaDecrementTimer = 1f;

	private Animator m_Animator;


	/// <summary>
	///   OnApplicationQuit - вызывается при выходе из игры.
	/// </summary>
	private void OnApplicationQuit()
	{
		// Reports the saved score and checkpoint count on quit, reading them back from preferences
		// since no field holds the totals.
		CustomeAnality.OnExitFreerun_Scores_Time_and_Checkpoints(PlayerPrefsHelper.GetFloat("FR_ScoreGlobal", 0), PlayerPrefsHelper.GetInt("FR_CheckpointCurrent", 0));
	}

	#region	Подписка на евенты	
	void OnEnable()
	{
		Subscribe();
	}
	void OnDisable()
	{
		UnSubscribe();
	}
	/// <summary>
	/// Every subscription here has a matching removal in UnSubscribe; both NextTutorState overloads
	/// and both text cyclers hang off events, so disabling the object freezes the tutorial.
	/// </summary>
	private void Subscribe()
	{
		ThirdPersonCharacter.DeadOrAlive += ActiveLose;
		ActionEvents.ScoringChecking += TrickChange;
		PointForWin.CheckPoint += PlusCheckpoint;

		AMEvents.Ad.RewardedVideo.Success += SuccessReward;
		AMEvents.Ad.CrossClicked += BuyAds;
		AMEvents.Ad.Interstitial.Impression += CustomePause;

		BonusControllerFR.factorCheck += NewFactor;

		CustomeInterstitial.ReadyRewardCheck += ViewReward;

		GlobalControllerFR.PlayRewardCheck += PlayReward;
		GlobalControllerFR.CloseRewardWindowCheck += Lose;

		UnityIAPShop.BuyInapp += UnityIAPShopSecond_BuyInapp;

		// Waypoint passes and closing the start window both advance the script by one step.
		WayPoint.NextTutorActionCheck += NextTutorState;
		StartWindow.CheckCloseStartWindow += NextTutorState;
		// A control setting change restarts the text cycles, which switch to the two-stick text
		// when ControlOption is 2.
		SettingsPanelFR.CheckControl += NextRotateText;
		SettingsPanelFR.CheckControl += NextActionText;
	}

	private void UnSubscribe()
	{
		ActionEvents.ScoringChecking -= TrickChange;
		PointForWin.CheckPoint -= PlusCheckpoint;
		ThirdPersonCharacter.DeadOrAlive -= ActiveLose;

		AMEvents.Ad.RewardedVideo.Success -= SuccessReward;
		AMEvents.Ad.CrossClicked -= BuyAds;
		AMEvents.Ad.Interstitial.Impression -= CustomePause;

		BonusControllerFR.factorCheck -= NewFactor;

		CustomeInterstitial.ReadyRewardCheck -= ViewReward;

		GlobalControllerFR.PlayRewardCheck -= PlayReward;
		GlobalControllerFR.CloseRewardWindowCheck -= Lose;


		UnityIAPShop.BuyInapp -= UnityIAPShopSecond_BuyInapp;


		WayPoint.NextTutorActionCheck -= NextTutorState;

		StartWindow.CheckCloseStartWindow -= NextTutorState;
		SettingsPanelFR.CheckControl -= NextRotateText;
		SettingsPanelFR.CheckControl -= NextActionText;
	}
	#endregion

	/// <summary>
	///   Выставляем коэфф.
	/// </summary>
	/// <param name="_factor">Коэфф.</param>
	private void NewFactor(float _factor)
	{
		factor = _factor;
	}

	/// <summary>
	///   Покупка рекламы
	/// </summary>
	void BuyAds()
    {
        // The purchase starts only on a Wi-Fi/LAN or mobile data connection; offline the tap does
        // nothing.
        if (Application.internetReachability == NetworkReachability.ReachableViaLocalAreaNetwork ||
                Application.internetReachability == NetworkReachability.ReachableViaCarrierDataNetwork)
        {
            UnityIAPShop.Instance.BuyNonConsumable(0);
            CustomeAnality.inapp_start(0);
        }
    }

	void UnityIAPShopSecond_BuyInapp(int id)
    {
        // Product 0 is the ad removal, started by BuyAds; other product ids are ignored here.
        if (id == 0)
        {
			BuyINAPPAds();
		}
	}
	/// <summary>
	///   Начало продажи.
	/// </summary>
	public void BuyINAPPAds()
	{
		// Hides the banner right away and stores NoAds = 1 so the purchase persists.
		AMEvents.Ad.Banner.DisableAd();
		SoundPlayer.Instance.Play("menu_buy");
		PlayerPrefsHelper.SetInt("NoAds", 1);

		CustomeAnality.inapp_success(0);
	}
	/// <summary>
	///    Не удалось осуществить продажу.
	/// </summary>
	public void BuyFail()
	{
		CustomeInterstitial.instance.Show();
		CustomeAnality.inapp_fail(0);
	}

	/// <summary>
	///   Кастомная пауза.
	/// </summary>
	void CustomePause()
	{
		// An interstitial impression pauses the game only from the Normal state, so an already
		// paused or ended run is left as is.
		if (GlobalControllerFR.Instance.State == GlobalControllerFR.GlobalControllerFRState.Normal)
			GlobalControllerFR.Instance.OnPauseButton_Click();
	}

	/// <summary>
	///   Инициализация мода фрираннинга.
	/// </summary>
	private void InitFreerunMode()
	{
		if (CustomeBalance.instance)
		{
			if (CustomeBalance.FreerunTimeMode)
			{
				CurrentMode = FreerunMode.Timer;
			}
			else
			{
				CurrentMode = FreerunMode.Normal;
			}
		}
		else
		{
			CurrentMode = FreerunMode.Normal;
		}
	}

	/// <summary>
	///	  Запуск таймера потраченного на уровень.
	/// </summary>
	private void ActivateTimer()
	{
		InvokeRepeating("DecrementTimer", 1, 1);
	}

	/// <summary>
	///   Спавн игрока.
	/// </summary>
	private void PlayerFirstSpawn()
	{
		// The chosen character index from preferences picks the prefab; the spawn is placed at
		// startPoint.
		playerTransform = Instantiate(Characters[PlayerPrefsHelper.GetInt("ChosenCharacter", 0)],
					startPoint.position, startPoint.rotation);

		premium = (PlayerPrefsHelper.GetInt("Character" + PlayerPrefsHelper.GetInt("ChosenCharacter", 0)
				+ "Bought", 0) == 1) ? false : true;

		// These component references replace any assigned in the inspector and are later used by
		// StopPlayer and ActivePlayer.
		thirdPersonCharacter = playerTransform.GetComponent<ThirdPersonCharacter>();
		thirdPersonUserControl = playerTransform.GetComponent<ThirdPersonUserControl>();
	}

	private void Awake()
	{
		// Controls are made transparent first so they are invisible before the tutorial fades them
		// in.
		ConcealControl();

		InitFreerunMode();

		PlayerFirstSpawn();

		// Resets the saved counters and writes checkpointMax before CheckRoundsCompletion may
		// overwrite FR_CheckpointMax with checkpointSecond; swapping these would lose the round-2
		// maximum.
		InitOtherSettings();

		CheckRoundsCompletion();

		// Runs after both so the label shows "( 00/max )" with the final maximum.
		ViewCheckpoint();

		InitTutorParam();
	}

	private void InitTutorParam()
	{
		// Invoke calls the parameterless overload, which hides all controls half a second after
		// start.
		Invoke("ActiveControl", 0.5f);

		// TrickChange compares incoming animators with this one, so only tricks of the object
		// tagged Player score.
		m_Animator = GameObject.FindGameObjectWithTag("Player").GetComponent<Animator>();
		enemy = GameObject.FindGameObjectWithTag("Enemy");

		textTutor.text = string.Empty;
	}

	private void UpText()
	{
		textTutor.transform.position = new Vector3(textTutor.transform.position.x, textTutor.transform.position.y + 60, textTutor.transform.position.z);
	}

	private void InitOtherSettings()
	{
		PlayerPrefsHelper.SetFloat("FR_ScoreGlobal", 0);
		PlayerPrefsHelper.SetInt("FR_CheckpointCurrent", 0);
		PlayerPrefsHelper.SetInt("FR_CheckpointMax", checkpointMax);

		scoreText.text = "0";
		scoreTempText.text = string.Empty;

		scoreTempAlpha = scoreTempText.GetComponent<TweenAlphaCanvas>();

		playerOldPosition = farOffStartPosition;
	}

	/// <summary>
	///	  Проверка на завершенность 2-х кругов.
	/// </summary>
	private void CheckRoundsCompletion()
	{
		// When a second round is flagged, the maximum switches and round-one points give way to
		// round-two points.
		if (PlayerPrefsHelper.GetInt("FR_Round2", 0) == 1)
		{
			PlayerPrefsHelper.SetInt("FR_CheckpointMax", checkpointSecond);
			DeactivateFirstPoints();
			ActivateSecondPoints();
		}
	}

	/// <summary>
	///   Start - эта функция выполняется перед обновлением первого кадра.
	/// </summary>
	private void Start()
	{
		// Replaces the spawned reference with whatever object carries the Player tag.
		playerTransform = GameObject.FindWithTag("Player").transform;
	}

	/// <summary>
	///   ActiveLose - команда на проигрыш.
	/// </summary>
	/// <param name="ident"> Identification. </param>
	/// <param name="isDeath"> Is Death. </param>
	/// <param name="trans"> Trans. </param>
	public void ActiveLose(Character.Identification ident, bool isDeath, Transform trans)
	{
		// Deaths of other characters are ignored; for the player the reward offer follows two
		// seconds later through TestRewardCheck.
		if (ident == Character.Identification.Player)
		{
			isDead = true;

			Invoke("TestReward", 2f);
		}
	}

	private void TestReward()
	{
		TestRewardCheck();
	}

	/// <summary>
	///   ViewReward - Показываем наличие рекламы
	/// </summary>
	/// <param name="isReady"> Is Ready Video Ad.</param>
	private void ViewReward(bool isReady)
	{
		// Answers TestRewardCheck: with a rewarded video ready the reward window opens, otherwise
		// the run ends at once.
		if (isReady)
		{
			GlobalControllerFR.Instance.OnReward();
		}
		else
		{
			Lose();
		}
	}

	/// <summary>
	///   Инициализация актуальных кнопок поражения.
	/// </summary>
	private void InitActualLoseButtons()
	{
		if (premium)
		{
			loseButtonsPremium.SetActive(true);
			loseButtonsNormal.SetActive(false);
		}
		else
		{
			loseButtonsPremium.SetActive(false);
			loseButtonsNormal.SetActive(true);
		}
	}

	/// <summary>
	///   Lose - вызывается при проигрыще.
	/// </summary>
	private void Lose()
	{
		// The button group must be chosen before LoseCheck and OnLost show the lose screen.
		InitActualLoseButtons();

		LoseCheck();
		scoreTextLose.text = PlayerPrefsHelper.GetFloat("FR_ScoreGlobal", 0).ToString();

		CustomeAnality.freerun_end();

		GlobalControllerFR.Instance.OnLost();
	}

	/// <summary>
	///   Меняем трик за который идет начисление очков.
	/// </summary>
	/// <param name="_animator"> Animator. </param>
	/// <param name="action"> Action. </param>
	private void TrickChange(Animator _animator, ActionEvents.Actions action)
	{
		// если объекты не совпадают, то выход
		if (_animator.GetInstanceID() != m_Animator.GetInstanceID())
			return;

		// Each case loads the trick's base points into scoreTemp and, if enabled, runs the repeat
		// check, which sets isTrickNew; actions not listed keep the previous scoreTemp.
		switch (action)
		{
			case ActionEvents.Actions.Dive:
				scoreTemp = scoreForDive;
				if (isNeedCheckingRecurringTrick == true)
					CheckingRecurringTrick(action, distToIgnorTrick);
				break;
			case ActionEvents.Actions.JumpTrick0:
				scoreTemp = scoreForJump0;
				if (isNeedCheckingRecurringTrick == true)
					CheckingRecurringTrick(action, distToIgnorTrick);
				break;
			case ActionEvents.Actions.JumpTrick1:
				scoreTemp = scoreForJump1;
				if (isNeedCheckingRecurringTrick == true)
					CheckingRecurringTrick(action, distToIgnorTrick);
				break;
			case ActionEvents.Actions.JumpTrick2:
				scoreTemp = scoreForJump2;
				if (isNeedCheckingRecurringTrick == true)
					CheckingRecurringTrick(action, distToIgnorTrick);
				break;
			case ActionEvents.Actions.Slide:
				scoreTemp = scoreForSlide;
				if (isNeedCheckingRecurringTrick == true)
					CheckingRecurringTrick(action, distToIgnorTrick);
				break;
			case ActionEvents.Actions.Flip:
				scoreTemp = scoreForFlip;
				if (isNeedCheckingRecurringTrick == true)
					CheckingRecurringTrick(action, distToIgnorTrick);
				break;
			case ActionEvents.Actions.Cling:
				scoreTemp = scoreForCling;
				if (isNeedCheckingRecurringTrick == true)
					CheckingRecurringTrick(action, distToIgnorTrick / 2);
				break;
			case ActionEvents.Actions.JumpDown:
				scoreTemp = scoreForJumpDown;
				if (isNeedCheckingRecurringTrick == true)
					CheckingRecurringTrick(action, distToIgnorTrick);
				break;
			case ActionEvents.Actions.JumpOnTheSpot:
				scoreTemp = scoreForJumpOnTheSpot;
				if (isNeedCheckingRecurringTrick == true)
					CheckingRecurringTrick(action, distToIgnorTrick * 100);
				break;
			default:
				break;
		}

		// A repeat was already shown as " + 0" by CheckingRecurringTrick, so nothing is added.
		if (isTrickNew == false)
			return;

		// Если трик совсем новый, то начисляем очки
		if (action != ActionEvents.Actions.Normal)
		{
			// With the score animation present, ScoreCheck starts it and the popup waits a second;
			// otherwise the popup appears almost at once.
			if (ScoreAnimation.instance)
			{
				ScoreCheck(scoreTemp);
				Invoke("ViewScore", 1);
			}
			else
			{
				Invoke("ViewScore", 0.01f);
			}

			// The total is saved before ViewScore runs, so the popup and label already show the
			// new sum; example: base 10, factor 1.5 adds 15.
			PlayerPrefsHelper.SetFloat("FR_ScoreGlobal", PlayerPrefsHelper.GetFloat("FR_ScoreGlobal", 0) + (int)(scoreTemp * factor));
		}
	}

	/// <summary>
	///   Проверка повторного трика. Если трик новый. То исполняем его, если нет то говорим,
	///   что трик был и показываем 0 очков.
	/// </summary>
	/// <param name="trickNew"> _action следующего трика. </param>
	/// <param name="_distToIgnorTrick"> _distToIgnorTrick расстояние, внутри которого трик игнорится. </param>
	private void CheckingRecurringTrick(ActionEvents.Actions trickNew, float _distToIgnorTrick)
	{
		// Distance from where the last counted trick happened, whatever kind that trick was.
		float dist = Vector3.Distance(playerTransform.position, playerOldPosition);

		// Only the same trick close to its last counted spot is a repeat; a different trick or a
		// farther position counts and becomes the new reference.
		if (trickNew == trickOld && dist < _distToIgnorTrick)
		{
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
			trickOld = trickNew;
			playerOldPosition = playerTransform.position;
			isTrickNew = true;
			// Raised only for counted tricks, before TrickChange adds the points.
			TrickCheck();
		}
	}

	private void PlusCheckpoint()
	{
		// The counter is kept only in preferences, so it is read, incremented by one and written
		// back.
		PlayerPrefsHelper.SetInt("FR_CheckpointCurrent", PlayerPrefsHelper.GetInt("FR_CheckpointCurrent", 0) + 1);
		SoundPlayer.Instance.Play("points");

		CheckpointCheck();

		// With the checkpoint animation present the label update waits a second for it; otherwise
		// it updates now.
		if (CheckpointAnimation.instance)
		{
			Invoke("ViewCheckpoint", 1);
		}
		else
		{
			ViewCheckpoint();
		}


		if (PlayerPrefsHelper.GetInt("FR_Round2", 0) == 0)
		{
			// Exact equality: the win fires once, on the checkpoint that brings the count to
			// checkpointStart, and only while FR_Round2 is 0.
			if (PlayerPrefsHelper.GetInt("FR_CheckpointCurrent", 0) == checkpointStart)
			{
				ActiveWin();
			}
		}
	}

	private void ActiveWin()
	{
		// The win screen waits one second; the analytics event is sent immediately.
		Invoke("Win", 1);
		CustomeAnality.Freerun_Round2Complete();
	}

	private void Win()
	{
		// если уже голосовали, то не выводим окно
		if (PlayerPrefsHelper.GetInt("RateUs", 0) == 1)
		{
			WinCheck();
		}
		else
		{
			// если есть интернет показываем
			if (Application.internetReachability == NetworkReachability.ReachableViaLocalAreaNetwork ||
				Application.internetReachability == NetworkReachability.ReachableViaCarrierDataNetwork)
			{
				RateUsCheck();
			}
			else
			{
				WinCheck();
			}
		}

		SoundPlayer.Instance.Play("vozglas3");

		CustomeAnality.freerun_win();

		// Runs after whichever window event was raised, then fills the win score from the saved
		// total.
		GlobalControllerFR.Instance.OnWon();

		scoreTextWin.text = PlayerPrefsHelper.GetFloat("FR_ScoreGlobal", 0).ToString();
	}

	/// <summary>
	///   Оформление чекпоинтов.
	/// </summary>
	private void ViewCheckpoint()
	{
		// Pads single digits with a zero: with max 12, counts 0, 7 and 11 give "( 00/12 )", "(
		// 07/12 )" and "( 11/12 )".
		if (PlayerPrefsHelper.GetInt("FR_CheckpointCurrent", 0) == 0)
		{
			checkpointText.text = "( 00/" +
			PlayerPrefsHelper.GetInt("FR_CheckpointMax", 0).ToString() + " )";
		}
		else if (PlayerPrefsHelper.GetInt("FR_CheckpointCurrent", 0) < 10)
		{
			checkpointText.text = "( 0" +
			PlayerPrefsHelper.GetInt("FR_CheckpointCurrent", 0).ToString() +
			"/" + PlayerPrefsHelper.GetInt("FR_CheckpointMax", 0).ToString() + " )";
		}
		else
		{
			checkpointText.text = "( "
			+ PlayerPrefsHelper.GetInt("FR_CheckpointCurrent", 0).ToString() +
			"/" + PlayerPrefsHelper.GetInt("FR_CheckpointMax", 0).ToString() + " )";
		}
	}

	/// <summary>
	///   Победа в первом раунде.
	/// </summary>
	private void RoundOneWin()
	{
		SoundPlayer.Instance.Play("vozglas3");
	}

	/// <summary>
	///   Деактивируем точки с 1-го раунда.
	/// </summary>
	private void DeactivateFirstPoints()
	{
		// Hides every object in the round-one list at once.
		for (int i = 0; i < pointsFirst2.Count; i++)
		{
			pointsFirst2[i].SetActive(false);
		}
	}

	/// <summary>
	///   Активируем точки для 2-го раунда.
	/// </summary>
	private void ActivateSecondPoints()
	{
		// Shows one round-two point per call and schedules itself 0.01 s later, so points appear
		// in list order until currentPointSeconds reaches the list size.
		if (currentPointSeconds < pointsSecond2.Count)
		{
			pointsSecond2[currentPointSeconds].SetActive(true);
			currentPointSeconds++;
			Invoke("ActivateSecondPoints", 0.01f);
		}
	}

	/// <summary>
	///   Вывод очков за трюк.
	/// </summary>
	private void ViewScore()
	{
		// Green marks a counted trick; CheckingRecurringTrick paints repeats red.
		if (scoreTempText.color != Color.green)
		{
			scoreTempText.color = Color.green;
		}

		// Shows the truncated value the saved total adds: with scoreTemp 10 and factor 1.25, "+12".
		scoreTempText.text = "+" + ((int)(scoreTemp * factor)).ToString();
		scoreTempAlpha.enabled = true;
		scoreTempAlpha.ResetToBeginning();

		scoreText.text = PlayerPrefsHelper.GetFloat("FR_ScoreGlobal", 0).ToString();
	}

	/// <summary>
	///   Воскрешение.
	/// </summary>
	public void Resurrect()
	{
		isDead = false;
	}

	/// <summary>
	///   Play Reward Video.
	/// </summary>
	public void PlayReward()
	{
		// показатели аналитики
		if (isDead)
		{
			CustomeAnality.Freerun_Death_Reward("Free_run_mode");
		}
		else
		{
			CustomeAnality.Freerun_EndedResource_Reward("Free_run_mode");
		}
	}

	/// <summary>
	///   Успех вознаграждения.
	/// </summary>
	/// <param name="amount">Reward amount.</param>
	void SuccessReward(int amount)
	{
		if (isDead)
		{
			CustomeAnality.Freerun_Death_RewardFinish("Free_run_mode");
		}
		else
		{
			CustomeAnality.Freerun_EndedResource_RewardFinish("Free_run_mode");
		}
		// Resurrection!
		Resurrect();
		GlobalControllerFR.Instance.OnPauseButton_Click();
	}

	private void Update()
	{
		// Scripted tutorial, one case per step. Even steps from 6 to 12 wait for
		// WayPoint.NextTutorActionCheck; states whose case calls NextTutorState advance one step
		// at once and sometimes schedule a second step by Invoke.
		switch (currentTutorState)
		{
			case 0:
				// Ждем нажатия скип-кнопки
				break;
			case 1:
				// Step 1 shows the skip button and first rotation hint, moves to 2 now and to 3
				// after one second; the hint starts cycling after five seconds.
				skip.SetActive(true);

				textTutor.text = rotateText[0];

				Invoke("NextRotateText", 5f);
				NextTutorState();
				Invoke("NextTutorState", 1f);
				break;
			case 2:
				// Ожидаем нажатия на кнопку с камерой
				break;
			case 3:
				// Step 3 passes once the enemy is within 100 pixels of the left or right screen
				// edge, meaning the camera was turned away from it; the next step follows two
				// seconds later.
				if (cameraGlobal.WorldToScreenPoint(enemy.transform.position).x < 100 || cameraGlobal.WorldToScreenPoint(enemy.transform.position).x > Screen.width - 100)
				{
					textTutor.text = "Good!";
					NextTutorState();
					Invoke("NextTutorState", 2f);
				}
				Debug.LogError("Ожидаем вращения камеры");
				break;
			case 4:
				break;
			case 5:
				// Step 5 enables and fades in controls, resets the camera, activates the first
				// waypoint and starts the action hints.
				ActiveControl(true);
				ViewControl();
				NormalCameraCheck();
				NextWayPoint();
				Invoke("NextActionText", 5f);

				textTutor.text = actionText[0];
				NextTutorState();

				// Recentres the second joystick now that controls are shown.
				joystick2.GetComponent<UnityStandardAssets.CrossPlatformInput.Joystick2>().InitStartPosition();
				break;
			case 6:
				Debug.LogError("Ожидаем прохождения первого вэйпоинта");
				break;
			case 7:
				// Odd steps 7, 9 and 11 activate the next waypoint and wait in the following even
				// step.
				NextWayPoint();
				NextTutorState();
				break;
			case 8:
				Debug.LogError("Ожидаем прохождения второго вэйпоинта");
				break;
			case 9:
				NextWayPoint();
				NextTutorState();
				break;
			case 10:
				Debug.LogError("Ожидаем прохождения третьего вэйпоинта");
				break;
			case 11:
				NextWayPoint();
				NextTutorState();
				break;
			case 12:
				Debug.LogError("Ожидаем прохождения 4 вэйпоинта");
				break;
			case 13:
				// Step 13 freezes the player and hands the camera to step 14, which turns it
				// toward the enemy every frame until an event advances the script.
				StopPlayer();

				textTutor.text = string.Empty;
				cameraTransform.GetComponent<CameraController>().enabled = false;

				NextWayPoint();
				NextTutorState();
				break;
			case 14:
				Debug.LogError("Ждем пока китаец сделает сальто");
				cameraTransform.LookAt(enemy.transform.position);
				break;
			case 15:
				// Step 15 gives control back, flashes the white screen and swaps the first board
				// for the second.
				cameraTransform.GetComponent<CameraController>().enabled = true;

				ActivePlayer();
				textTutor.text = "Kick the board off";

				ActiveControl(true);

				NextTutorState();
				whiteScreen.SetActive(true);
				whiteScreen.GetComponent<TweenAlphaCanvas>().ResetToBeginning();
				whiteScreen.GetComponent<TweenAlphaCanvas>().enabled = true;
				board1.SetActive(false);
				board2.SetActive(true);
				break;
			case 16:
				Debug.LogError("Ждем выполнения сальто");
				break;
			case 17:
				NextTutorState();
				// Step 17 waits five seconds in step 18, then step 19 shows the win screen and
				// step 21 leaves for the menu three seconds later.
				cameraTransform.GetComponent<CameraController>().waitIdle = 0;
				SoundPlayer.Instance.Play("vozglas3");
				textTutor.text = string.Empty;
				Invoke("NextTutorState", 5f);
				break;
			case 18:
				Debug.LogError("Вращается камера, ожидаем победы");
				break;
			case 19:
				NextTutorState();
				GlobalControllerFR.Instance.OnWon();
				Invoke("NextTutorState", 3f);
				break;
			case 20:
				break;
			case 21:
				// Step 21 is reached last and calls the menu every frame until the scene changes.
				GlobalControllerFR.Instance.OnMenuButton_Click();
				break;
			default:
				Debug.LogError("Закончились состояния в туторе!");
				break;
		}
	}

	void StopPlayer()
	{
		// Hides the left controls and the right control that matches the current setting: index 1
		// for two sticks (ControlOption 2), otherwise index 0.
		for (int i = 0; i < GlobalControllerFR.Instance.leftControl.Length; i++)
		{
			GlobalControllerFR.Instance.leftControl[i].gameObject.SetActive(false);
		}

		if (PlayerPrefsHelper.GetInt("ControlOption", 0) == 2) //2 стика
		{
			GlobalControllerFR.Instance.rightControl[1].gameObject.SetActive(false);
		}
		else
		{
			GlobalControllerFR.Instance.rightControl[0].gameObject.SetActive(false);
		}
        
		// Input axes are zeroed and the Forward parameter set to 0 so the character stops instead
		// of keeping its last movement.
		thirdPersonUserControl.h = 0;
		thirdPersonUserControl.v = 0;
		thirdPersonUserControl.enabled = false;
		playerTransform.GetComponent<Animator>().SetFloat("Forward", 0);
	}

	void ActivePlayer()
	{
		for (int i = 0; i < GlobalControllerFR.Instance.leftControl.Length; i++)
		{
			GlobalControllerFR.Instance.leftControl[i].gameObject.SetActive(true);
		}

		if (PlayerPrefsHelper.GetInt("ControlOption", 0) == 2) //2 стика
		{
			GlobalControllerFR.Instance.rightControl[1].gameObject.SetActive(true);
		}
		else
		{
			GlobalControllerFR.Instance.rightControl[0].gameObject.SetActive(true);
		}
		// Only the input component is re-enabled; h and v come back from fresh input.
		thirdPersonUserControl.enabled = true;
	}
    
    void NextTutorState()
    {
	    currentTutorState++;
	    Debug.LogError("currentTutorState = " + currentTutorState);
    }
    
	/// <summary>
	/// Overload with event arguments; the values are ignored and the step advances by one like the
	/// parameterless one.
	/// </summary>
	void NextTutorState(string j, bool i)
	{
		currentTutorState++;
		Debug.LogError("currentTutorState = " + currentTutorState);
	}

	void NextRotateText()
	{
		Debug.LogError("NextRotateText");
		// Rotation hints cycle only during step 3; later calls, scheduled or from settings, end
		// the chain.
		if (currentTutorState != 3)
			return;
		// A pending call is dropped, so a restart runs one chain only.
		CancelInvoke("NextRotateText");
		// Finds the shown hint and shows the next after five seconds; example with three hints:
		// [0] then [1] then [2], and at the last one no call is scheduled, ending the cycle.
		if (PlayerPrefsHelper.GetInt("ControlOption", 0) != 2)
		{
			for (int i = 0; i < rotateText.Length; i++)
			{
				if (textTutor.text != rotateText[rotateText.Length - 1])
				{
					if (textTutor.text == rotateText[i] || textTutor.text == rotateTextFor2Stick)
					{
						textTutor.text = rotateText[i + 1];
						Invoke("NextRotateText", 5);
						return;
					}
				}
			}
		}
		else
		{
			// With two sticks the same two-stick hint is shown again every five seconds while step
			// 3 lasts.
			textTutor.text = rotateTextFor2Stick;
			Invoke("NextRotateText", 5);
		}
	}

	void NextActionText()
	{
		Debug.LogError("NextActionText");
		// Action hints cycle from step 4 through step 12 and stop after that.
		if (currentTutorState < 4 || currentTutorState > 12)
			return;
		CancelInvoke("NextActionText");

		// Same stepping as the rotation hints: advance to the next entry every five seconds until
		// the last entry is shown.
		if (PlayerPrefsHelper.GetInt("ControlOption", 0) != 2)
		{
			for (int i = 0; i < actionText.Length; i++)
			{
				if (textTutor.text != actionText[actionText.Length - 1])
				{
					if (textTutor.text == actionText[i] || textTutor.text == actionTextFor2Stick)
					{
						textTutor.text = actionText[i + 1];
						Invoke("NextActionText", 5);
						return;
					}
				}
			}
		}
		else
		{
			textTutor.text = actionTextFor2Stick;
			Invoke("NextActionText", 5);
		}
	}

	/// <summary>
	///   Нажимаем переход в меню.
	/// </summary>
	public void OnMenuButton_Click()
	{
		// передаем параметры перед выходом
		CustomeAnality.OnExitFreerun_Scores_Time_and_Checkpoints(PlayerPrefsHelper.GetFloat("FR_ScoreGlobal", 0), PlayerPrefsHelper.GetInt("FR_CheckpointCurrent", 0));

		GlobalControllerFR.Instance.OnMenuButton_Click();
	}

	/// <summary>
	///   Нажимаем рестарт игры.
	/// </summary>
	public void OnRestartButton_Click()
	{
		GlobalControllerFR.Instance.OnRestartButton_Click();

		CustomeAnality.OnFreerunRestart(PlayerPrefsHelper.GetFloat("FR_ScoreGlobal", 0), PlayerPrefsHelper.GetInt("FR_CheckpointCurrent", 0));
	}

	private void NextWayPoint()
	{
		// Stops silently once every waypoint has been activated.
		if (currentWayPoint < wayPoints.Length)
		{
			ActivateNextWayPoint ( wayPoints [ currentWayPoint ] , 1f , false , true);
			currentWayPoint++;
		}

	}
	private void NextTutorAction()
	{
		NextWayPoint();
	}
	public delegate void NormalCameraEvent();
	/// <summary>
	/// Events start with empty handlers so they can be raised without a null check even with no
	/// subscriber.
	/// </summary>
	public static event NormalCameraEvent NormalCameraCheck = () => { };
	private void ConcealControl()
	{
		// Sets alpha to 0 on each control's Image (white) or, failing that, its Text (black);
		// objects with neither keep their color.
		for (int i = 0; i < tweenAlphaControl.Length; i++)
		{
			if (tweenAlphaControl[i].transform.GetComponent<Image>())
			{
				tweenAlphaControl[i].transform.GetComponent<Image>().color = new Color(1f, 1f, 1f, 0);
			}
			else if (tweenAlphaControl[i].transform.GetComponent<Text>())
			{
				tweenAlphaControl[i].transform.GetComponent<Text>().color = new Color(0f, 0f, 0f, 0);
			}
		}
	}
	private void ViewControl()
	{
		for (int i = 0; i < tweenAlphaControl.Length; i++)
		{
			// Restarts every control's alpha tween from its start.
			tweenAlphaControl[i].ResetToBeginning();
			tweenAlphaControl[i].enabled = true;
		}
	}
	private void ActiveControl()
	{
		ActiveControl(false);
	}
	/// <summary>
	/// Shows or hides the left controls and the right control chosen by ControlOption, and sets the
	/// second joystick's isActiveAction to match; showing also restarts the fade-in.
	/// </summary>
	private void ActiveControl(bool _active)
	{
		for (int i = 0; i < GlobalControllerFR.Instance.leftControl.Length; i++)
		{
			GlobalControllerFR.Instance.leftControl[i].gameObject.SetActive(_active);
		}
		if (PlayerPrefsHelper.GetInt("ControlOption", 0) == 2) //2 стика
		{
			GlobalControllerFR.Instance.rightControl[1].gameObject.SetActive(_active);
		}
		else
		{
			GlobalControllerFR.Instance.rightControl[0].gameObject.SetActive(_active);
		}


		joystick2.GetComponent<Joystick2>().isActiveAction = _active;

		if (_active)
			ViewControl();

	}



	/// <summary> Событие, проверки включения WayPonit. </summary>
	public delegate void WayPointEvent(Transform nextWaypoint, float _forward, bool _NoAction, bool _isAcceleration);
	/// <summary>
	/// Raised by NextWayPoint with the next waypoint, 1 as the forward value, false for no-action
	/// and true for acceleration.
	/// </summary>
	public static event WayPointEvent ActivateNextWayPoint = (a, b, c, d) => { };
	/// <summary> Событие, показа рекламы. </summary>
	public delegate void TestRewardEvent();
	/// <summary>
	/// Raised two seconds after the player's death; its answer comes back through
	/// CustomeInterstitial.ReadyRewardCheck to ViewReward.
	/// </summary>
	public static event TestRewardEvent TestRewardCheck = () => { };
	/// <summary> Событие, проигрыша. </summary>
	public delegate void LoseEvent();
	public static event LoseEvent LoseCheck = () => { };

	/// <summary> Событие, начисления очков. </summary>
	public delegate void ScoreEvent(float scoreCheck);
	/// <summary>
	/// Raised with the base trick points, before any factor, when the score animation is present.
	/// </summary>
	public static event ScoreEvent ScoreCheck = (a) => { };
	public delegate void CheckpointEvent();
	/// <summary> Событие, начисления чекпоинтов. </summary>
	public static event CheckpointEvent CheckpointCheck = () => { };
	/// <summary> Событие, показа рейтинга. </summary>
	public delegate void RateUsEvent();
	public static event RateUsEvent RateUsCheck = () => { };

	/// <summary> Событие, рестарта. </summary>
	public delegate void RestartEvent();
	public static event RestartEvent RestartChanged = () => { };

	public delegate void TrickEvent();
	/// <summary>
	/// Raised for each counted trick when the repeat check is enabled.
	/// </summary>
	public static event TrickEvent TrickCheck = () => { };

	/// <summary> Событие, показа окна победы. </summary>
	public delegate void WinEvent();
	public static event WinEvent WinCheck = () => { };



}
