/*
 * Drives one character card in the selection menu: the object's name is parsed as the character
 * index, which keys the saved bought flag and the rewarded-video count. A card stays locked until
 * the character is bought or its video count reaches rewardCount; locked cards show the reward and
 * purchase buttons, open ones the play buttons. Ad and store events update the count or mark the
 * purchase, and both paths end in InappBought, which unlocks the card and raises OpenCharacter.
 * While locked, button visibility is refreshed each second from ad readiness and network
 * reachability.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Purchasing;
public class CharacterChoose : MonoBehaviour
{
	private int index;
	private bool locked;

	[Header("Buttons Group")]
	[SerializeField]
	private GameObject buttonsGroupForOpenChar;
	[SerializeField]
	private GameObject buttonsGroupForCloseChar;

	[Header("Reward Button")]
	[SerializeField]
	private GameObject buttonReward;
	[Header("INAPP Button")]
	[SerializeField]
	private GameObject buttonInapp;

	[Header("INAPP id")]
	[SerializeField]
	private int inappId;

	[Header("RewardVideo Count to Unlock")]
	[SerializeField]
	private int rewardCount;
	[SerializeField]
	private Text rewardCountLabel;

	[Header("Hint Preferences")]
	[SerializeField]
	private bool hint;
	[SerializeField]
	private GameObject hintObject;
	[SerializeField]
	private Text hintText;

	private Color alphaColor;
	private TweenScale RewardTween;
	private TweenScale InappTween;

	/// <summary>
	/// Raised from InappBought each time a matching id arrives, including repeated store or restore
	/// events for a card that is already open.
	/// </summary>
	public delegate void OpenCharacterEvent();
	public static event OpenCharacterEvent OpenCharacter = delegate { };

	public delegate void _showRewardinEditor(int temp);
	public static event _showRewardinEditor showRewardinEditor = delegate { };

	void Subscribe()
	{
		AMEvents.Ad.RewardedVideo.Impression += DeActivateRewardButton;
		AMEvents.Ad.RewardedVideo.Closed += InitButtonsActivation;
		AMEvents.Ad.RewardedVideo.Ready += InitButtonsActivation;
		AMEvents.Ad.RewardedVideo.Success += RewardVideoShown;

		UnityIAPShop.BuyInapp += InappBought;
		CanvasController.Restore += AfterRestore;

		// The static editor event goes to the same handler as a real rewarded-video success.
		showRewardinEditor += RewardVideoShown;
	}

	void UnSubscribe()
	{
		AMEvents.Ad.RewardedVideo.Impression -= DeActivateRewardButton;
		AMEvents.Ad.RewardedVideo.Closed -= InitButtonsActivation;
		AMEvents.Ad.RewardedVideo.Ready -= InitButtonsActivation;
		AMEvents.Ad.RewardedVideo.Success -= RewardVideoShown;

		UnityIAPShop.BuyInapp -= InappBought;
		CanvasController.Restore -= AfterRestore;

		showRewardinEditor -= RewardVideoShown;
	}

	void OnEnable()
	{
		Subscribe();
	}
	void OnDisable()
	{
		UnSubscribe();
	}

	void Awake()
	{
		GetIndex();
		InitLocked();
		InitButtonsGroup();
		Buffer();
	}

	void Start()
	{
		InitHint();
	}

	void OnDestroy()
	{
		if (IsInvoking("InitButtonsActivation")) CancelInvoke("InitButtonsActivation");
	}

	void Buffer()
	{
		alphaColor = Color.white;
		alphaColor.a = 0f;
		RewardTween = buttonReward.GetComponent<TweenScale>();
		InappTween = buttonInapp.GetComponent<TweenScale>();
	}

	void InitButtonsActivation()
	{
		// Buttons are hidden by a transparent tint rather than deactivated, so they still take
		// clicks; ShowReward and BuyInapp check again and play the fail sound.
		if (AMEvents.Ad.RewardedVideo.IsReady()) buttonReward.GetComponent<Image>().color = Color.white;
		else buttonReward.GetComponent<Image>().color = alphaColor;

		if (UnityIAPShop.Instance)
		{
			if (Application.internetReachability == NetworkReachability.ReachableViaCarrierDataNetwork ||
				Application.internetReachability == NetworkReachability.ReachableViaLocalAreaNetwork)
				buttonInapp.GetComponent<Image>().color = Color.white;
			else buttonInapp.GetComponent<Image>().color = alphaColor;
		}
		else buttonInapp.GetComponent<Image>().color = alphaColor;
	}

	void DeActivateRewardButton()
	{
		buttonReward.GetComponent<Image>().color = alphaColor;
	}

	void GetIndex()
	{
		// The GameObject must be named with a plain integer such as 3; any other name makes
		// int.Parse throw and stops Awake before the card is set up.
		index = int.Parse(name);
	}

	void InitLocked() //Определяет был ли куплен персонаж
	{
		if (CustomeBalance.instance) rewardCount = CustomeBalance.RewardMaxCountForCharacter;
		// Character 0 is always marked bought, so its card never locks.
		PlayerPrefsHelper.SetInt("Character0Bought", 1);

		// Example: rewardCount 3 and a saved count of 2 keep the card locked with the label 2/3,
		// while a count of 3 unlocks it without a bought flag.
		if (PlayerPrefsHelper.GetInt("Character" + index + "Bought", 0) == 0) locked = CheckRewardUnlockStatus();
		else locked = false;
		SetRewardCountLabel();
	}

	void InitButtonsGroup() //Определяем какую группу кнопок включить
	{
		if (!locked)
		{
			buttonsGroupForOpenChar.SetActive(true);
			buttonsGroupForCloseChar.SetActive(false);
		}
		else
		{
			buttonsGroupForOpenChar.SetActive(false);
			buttonsGroupForCloseChar.SetActive(true);
			InitButtonsActivation();
			// Repeats every second after a one-second delay; the IsInvoking check stops a second
			// call from starting another, and OnDestroy cancels it.
			if (!IsInvoking("InitButtonsActivation")) InvokeRepeating("InitButtonsActivation", 1f, 1.0f);
		}
	}

	#region ButtonClick

	public void StartFreerun()
	{
		PlayerPrefsHelper.SetInt("FirstStart", 1);
		string loadScene = string.Empty;

		PlayerPrefsHelper.SetInt("ChosenCharacter", index); //We need to set current character index in preferences
		MenuModeElement.ChooseCharacter(index);
		PlayerPrefsHelper.SetInt("GameType", 0);
		PlayerPrefsHelper.SetString("GameMode", "FreeRun");

		int locationIndex = PlayerPrefsHelper.GetInt("ChosenLocation", 0);

		// Only locations 0 and 1 load a scene; any other saved value writes the preferences and
		// stays in the menu.
		switch (locationIndex)
		{
			case 0:
				CustomLevelLoader.LoadLevel("FREERUN_GAME");
				break;
			case 1:
				CustomLevelLoader.LoadLevel("hangar_location");
				break;
			default:
				break;
		}
	}

	public void ShowReward()
	{
		if (AMEvents.Ad.RewardedVideo.IsReady())
		{
			// Records which card asked for the video, because the success event reaches every card
			// and only this one should count it.
			PlayerPrefsHelper.SetInt("RewardForCharacter", index);
			DeActivateRewardButton();
			CustomeAnality.RewardVideoRequest();
			AMEvents.Ad.RewardedVideo.Show();
			SoundPlayer.Instance.PlayClick();
			CustomeAnality.Freerun_TryCharacter_Reward();
		}
		else SoundPlayer.Instance.PlayFail();
	}

	void RewardVideoShown(int value)
	{
		// Every card refreshes its buttons, but only the requesting, active card adds a view.
		if (PlayerPrefsHelper.GetInt("RewardForCharacter", 0) == index && isActiveAndEnabled)
		{
			IncrementRewardWatchCounter();
			CustomeAnality.Freerun_TryCharacter_RewardFinish();
		}
		InitButtonsActivation();
	}

	public void BuyInapp()
	{
		if (UnityIAPShop.Instance)
		{
			if (Application.internetReachability == NetworkReachability.ReachableViaCarrierDataNetwork ||
				Application.internetReachability == NetworkReachability.ReachableViaLocalAreaNetwork)
			{
				UnityIAPShop.Instance.BuyNonConsumable(inappId);
				SoundPlayer.Instance.PlayClick();
			}
			else SoundPlayer.Instance.PlayFail();
		}
		else SoundPlayer.Instance.PlayFail();
	}

	public void InappBought(int id)
	{
		if (id == inappId)
		{
			PlayerPrefsHelper.SetInt("Character" + index + "Bought", 1);
			locked = false;
			InitButtonsGroup();
			OpenCharacter();
		}
	}

	void AfterRestore(int id)
	{
		InappBought(id);
	}

	public void BigButtonClick()
	{
		if (!locked) StartFreerun();
		else ShowReward();
	}

	public void AnimationButtonClick(GameObject button)
	{
		var tween = button.GetComponent<TweenScale>();
		tween.ResetToBeginning();
		tween.enabled = true;
		tween.PlayForward();
	}
	#endregion

	bool CheckRewardUnlockStatus()
	{
		return (PlayerPrefsHelper.GetInt("Character" + index + "RewardWatched", 0) >= rewardCount) ? false : true;
	}

	void SetRewardCountLabel()
	{
		if (!locked) rewardCountLabel.text = string.Empty;
		else rewardCountLabel.text = PlayerPrefsHelper.GetInt("Character" + index + "RewardWatched", 0) + "/" + rewardCount.ToString();
	}

	void IncrementRewardWatchCounter()
	{
		PlayerPrefsHelper.SetInt("LastRewardOnCharacter", index);
		PlayerPrefsHelper.SetInt("Character" + index + "RewardWatched", PlayerPrefsHelper.GetInt("Character" + index + "RewardWatched", 0) + 1);

		// Reaching the target unlocks through the same path as a purchase, so the bought flag is
		// saved and OpenCharacter fires, e.g. on the third view of three.
		if (PlayerPrefsHelper.GetInt("Character" + index + "RewardWatched", 0) >= rewardCount)
		{
			InappBought(inappId);
			PlayerPrefsHelper.SetInt("StopOpenCharacters", 1);
		}
		SetRewardCountLabel();
	}

	[ContextMenu("Clear Prefs")]
	public void ClearPrefs()
	{
		PlayerPrefsHelper.SetInt("LastRewardOnCharacter", 0);
		PlayerPrefsHelper.SetInt("Character" + index + "RewardWatched", 0);
		PlayerPrefsHelper.SetInt("Character" + index + "Bought", 0);
	}

	void InitHint()
	{
		CheckLastWatchedReward();
		if (!hint)
		{
			Destroy(hintObject);
		}
		else
		{
			if (PlayerPrefsHelper.GetInt("Character" + index + "Bought", 0) == 1)
			{
				Destroy(hintObject);
			}
			else
			{
				// The localized text is used as a format string filled with the views still
				// needed, e.g. rewardCount 5 with 2 watched gives 3.
				hintText.text = string.Format(Localizator.Localize(hintText.text), rewardCount - PlayerPrefsHelper.GetInt("Character" + index + "RewardWatched", 0));
			}
		}
	}

	void CheckLastWatchedReward()
	{
		int lastWatchedCharacter = PlayerPrefsHelper.GetInt("LastRewardOnCharacter", 0);
		// A saved 0 means no card has been rewarded and leaves the inspector hint flag alone;
		// otherwise only the last rewarded card keeps its hint.
		if (lastWatchedCharacter != 0)
		{
			hint = (index == lastWatchedCharacter) ? true : false;
		}
	}
}
