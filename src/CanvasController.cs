/*
 * Controls the main menu. It steps the free-run panels from location to mode to character, with
 * Back going the other way, and shows the PayScores balance. It also applies the no-ads purchase
 * and restores owned items, and runs a countdown for the rewarded no-ads period, whose start time
 * is saved in prefs. Awake sets up panels and timer state. OnEnable subscribes to ad and shop
 * events and polls CheckRestore each second. Start shows coins and polls CheckInappBought every
 * two seconds. Static events let other scripts react to the cheat check, restored characters and
 * the end of the timer.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class CanvasController : MonoBehaviour
{
    /// <summary>
    /// Set in Awake; if several instances exist, the last one awakened is the one held here.
    /// </summary>
    public static CanvasController instance;
    /// <summary>
    /// Each static event starts with an empty handler, so raising it with no subscribers does not
    /// throw.
    /// </summary>
    public static event CheatEvent CheckCheat = () => { };
    public delegate void CheatEvent();
    /// <summary>
    /// Raised by CheckRestore with the character number 1 to 5 whose purchase was just restored.
    /// </summary>
    public static event RestoreEvent Restore = (int a) => { };
    public delegate void RestoreEvent(int id);

    /// <summary>
    /// Raised when the no-ads countdown reaches zero; this class listens with ReCalculate.
    /// </summary>
    public static event TimeUpEvent TimeIsUp = () => { };
    public delegate void TimeUpEvent();

    private Color inactiveControlColor = Color.white;
    private Color inactiveControlColorBlack = Color.black;

    [Header("Menu State")]
    public State MenuState;

    [Header("MenuHeader")]
    public Text PanelName;

    [Header("MainPanels")]
    public Transform PanelTop;
    public Transform PanelMain;
    public Transform PanelBottom;

    [Header("Freerun Locations")]
    public Transform PanelFreerunLocations;

    [Header("Freerun Location Constraction Modes")]
    public Transform PanelFreerunConstractionModes;
	public Transform PanelFreerunConstractionModes2;

	[Header("Freerun characters")]
	public Transform PanelFreerunCharacters;



	[Header("Achieves")]
	public Transform PanelAchieves;


    [Header("Coins")]
    public Text Coins;

    [Header("NoNet Panel")]
    public Transform PanelNoNet;

    [Header("Settings")]
    public Transform PanelSettings;

    [Header("Buttons")]
    public Transform ButtonBack;
    public Transform ButtonSettings;

    public Transform ButtonNoAds;

    [Header("Colors for Control")]
    public Color activeControlColor;

    [Header("RemoveADSPanel")]
    public GameObject removeADSPanel;

    [HideInInspector]
    public EnergyTimerControllerCanvas currentETCC;

    /// <summary>
    /// True while a rewarded no-ads period is running; it switches the timer on and keeps the
    /// reward panel from opening.
    /// </summary>
    [Header("NoAds Block Preferences")]
    private bool isNoAdsBlocked;

    [Header("NoAds Message Object")]
    [SerializeField]
    private GameObject noAdsMessageObject;

    [Header("NoAds Timer Object")]
    [SerializeField]
    private GameObject noAdsTimerObject;

    [Header("NoAds Timer")]
    [SerializeField]
    private Text noAdsTimer;

    /// <summary>
    /// Start of the current no-ads period, parsed from the "NoAdsBlockStartTime" pref.
    /// </summary>
    private DateTime startDate;
    private DateTime now;

    private TimeSpan elapsed;
    /// <summary>
    /// Length of the no-ads period in seconds, 86400 (one day) unless CustomeBalance supplies
    /// NoADSTime.
    /// </summary>
    private ProtectedInt ActivationPeriod = 86400;
    private TimeSpan ActivationPeriodSpan;

    private long timeSeconds;
    /// <summary>
    /// Set while a Timer chain is running, so a second chain is never started alongside it.
    /// </summary>
    private bool ticking;

    /// <summary>
    /// Remembered so that Back from the character panel reopens the mode panel for the same
    /// location.
    /// </summary>
    private int LocationIndex;

    #region Event_Subscription

    /// <summary>
    /// Paired with UnSubscribe in OnEnable and OnDisable, so a disabled menu gets no ad, shop or
    /// timer callbacks.
    /// </summary>
    private void Subscribe()
    {
        AMEvents.Ad.CrossClicked += RemoveAds;
        UnityIAPShop.BuyInapp += UnityIAPShopSecond_BuyInapp;
        ChooseFRMode.PurchaseModeCheck += ViewCoins;
        AMEvents.Ad.RewardedVideo.Success += RefreshCoinsDelay;
        AMEvents.Ad.RewardedVideo.Impression += MusicOff;
        AMEvents.Ad.RewardedVideo.Closed += MusicOn;
        GetCoinsElement.TestReward += RefreshCoinsDelay;
        TimeIsUp += ReCalculate;
    }

    private void UnSubscribe()
    {
        AMEvents.Ad.CrossClicked -= RemoveAds;
        UnityIAPShop.BuyInapp -= UnityIAPShopSecond_BuyInapp;
        ChooseFRMode.PurchaseModeCheck -= ViewCoins;
        AMEvents.Ad.RewardedVideo.Success -= RefreshCoinsDelay;
        AMEvents.Ad.RewardedVideo.Impression -= MusicOff;
        AMEvents.Ad.RewardedVideo.Closed -= MusicOn;
        GetCoinsElement.TestReward -= RefreshCoinsDelay;
        TimeIsUp -= ReCalculate;
    }


    private void OnEnable()
    {
        Subscribe();
        // CheckRestore first runs half a second after enabling, then once per second until
        // OnDisable cancels it.
        InvokeRepeating("CheckRestore", 0.5f, 1f);
    }

    private void OnDisable()
    {
        UnSubscribe();
        if (IsInvoking("CheckRestore"))
        {
            CancelInvoke("CheckRestore");
        }
    }


    #endregion Event_Subscription
    void Awake()
    {
        instance = this;
        // Builds the panels and the no-ads state before this object's Start reads coins.
        StartPreferences();
    }

    void Start()
    {
        Initialization();
        // Rechecks every two seconds, so the no-ads button hides soon after a purchase flag is
        // written anywhere.
        InvokeRepeating("CheckInappBought", 0f, 2);
    }

    //Init Reward UI
    private void InitRewardButtonElements()
    {
        if (CustomeBalance.instance)
        {
            ActivationPeriod = CustomeBalance.NoADSTime;
        }

        // The countdown span comes from the same seconds value that isActivationPeriodOver
        // compares against, so both agree on when the period ends.
        ActivationPeriodSpan = TimeSpan.FromSeconds(ActivationPeriod);
        ReCalculate();
        
        
    }

    /// <summary>
    /// Block state must be computed first, because both following calls read isNoAdsBlocked.
    /// </summary>
    public void ReCalculate()
    {
        Init_BlockedByTimer();
        CheckNoAdsButton();
        Init_Timer();
        
    }

    private void Init_BlockedByTimer()
    {
        
        // The key exists only while a period has been started and not yet cleared.
        if (PlayerPrefsHelper.HasKey("NoAdsBlockStartTime"))
        {
            startDate = Convert.ToDateTime(PlayerPrefsHelper.GetString("NoAdsBlockStartTime", string.Empty));


            // Expired: the key is removed and interstitials are unblocked; still running:
            // interstitials stay blocked through the static flag.
            if (isActivationPeriodOver())
            {
                isNoAdsBlocked = false;

                Clear();
            }
            else
            {
                isNoAdsBlocked = true;
                CustomeInterstitial.blockInterstitial = true;
            }
        }
        else
        {
            isNoAdsBlocked = false;
        }
    }

    private void Clear()
    {
        PlayerPrefsHelper.DeleteKey("NoAdsBlockStartTime");

        CustomeInterstitial.blockInterstitial = false;

        // Also zeroes ADSRewardCount whenever a period ends or is found expired.
        PlayerPrefsHelper.SetInt("ADSRewardCount", 0);
    }

    private bool isActivationPeriodOver()
    {
        // Example: with a period of 86400, starting 86400 seconds ago still counts as blocked,
        // while 86401 seconds ago is over, since the test is strictly greater.
        now = DateTime.Now;
        elapsed = now.Subtract(startDate);

        timeSeconds = (long)DateTime.Now.Subtract(startDate).TotalSeconds;
        return timeSeconds > ActivationPeriod;
    }

    private void Init_Timer()
    {
        // ReCalculate may run again while counting, for instance from TimeIsUp; this return keeps
        // it from starting a second chain.
        if (ticking)
            return;

        if (isNoAdsBlocked)
        {
            noAdsTimerObject.SetActive(true);
            StartCoroutine(Timer());
        }
        else
        {
            noAdsTimerObject.SetActive(false);
        }

    }

    /// <summary>
    /// Each call draws the remaining time once, then waits one real second and starts a fresh
    /// coroutine rather than looping, until the remaining time is no longer positive.
    /// </summary>
    private IEnumerator Timer()
    {
        ticking = true;

        timeSeconds++;

        elapsed = DateTime.Now.Subtract(startDate);


        elapsed.Add(-TimeSpan.FromSeconds(1));


        // Remaining time is the period minus the elapsed time: with one day and 1:30:05 elapsed,
        // it shows 22:29:55.
        elapsed = ActivationPeriodSpan.Subtract(elapsed);


        // TimeSpan.Hours excludes whole days, so a span of one day or more shows only the part
        // beyond full days.
        var localTime = string.Format("{0:D2}:{1:D2}:{2:D2}",
                                      elapsed.Hours,
                                      elapsed.Minutes,
                                      elapsed.Seconds);

        noAdsTimer.text = string.Empty + localTime;

        if (elapsed.TotalSeconds > 0)
        {
            // Uses real time, so the countdown keeps going when Time.timeScale is 0.
            yield return new WaitForSecondsRealtime(1);
            StartCoroutine(Timer());
            
        }
        else
        {
            // Clears the saved start first, so the ReCalculate raised next finds no block. Because
            // ticking is still true during that call, Init_Timer returns early instead of starting
            // another chain.
            Clear();
            TimeIsUp();    
            
            StopCoroutine(Timer());
            ticking = false;
            noAdsTimerObject.SetActive(false);

            yield return true;
        }
    }

    /// <summary>
    /// Shows either the countdown or the free no-ads offer message, never both.
    /// </summary>
    public void CheckNoAdsButton()
    {
        if (isNoAdsBlocked)
        {
            noAdsTimerObject.SetActive(true);
            noAdsMessageObject.SetActive(false);
        }
        else
        {
            noAdsTimerObject.SetActive(false);
            noAdsMessageObject.SetActive(true);
        }
    }
    /// <summary>
    /// Display Chosen Menu
    /// </summary>

    void StartPreferences()
    {
        // ShowFreeRun runs here and again inside CheckFirstStart on a later launch; the reward
        // timer state is set up last.
        MenuState = State.Chooselocation;
        PanelName.text = Localizator.Localize("[parkour_23]");

        PanelTop.gameObject.SetActive(true);
        PanelMain.gameObject.SetActive(true);
        PanelBottom.gameObject.SetActive(true);
        PanelAchieves.gameObject.SetActive(false);
        PanelSettings.gameObject.SetActive(false);
        PanelNoNet.gameObject.SetActive(false);
        ButtonSettings.gameObject.SetActive(true);
        ShowFreeRun();
        CheckFirstStart();
        InitRewardButtonElements();
    }

    void CheckFirstStart()
    {
        // Runs only on the first launch: it sets the flag, stores ChosenMode 3 and loads the
        // FREERUN_GAME scene directly, skipping the menu.
        if (PlayerPrefsHelper.GetInt("notFirst2", 0) == 0)
        {
            PlayerPrefsHelper.SetInt("notFirst2", 1);
            PlayerPrefsHelper.SetInt("ChosenMode",3);
            CustomLevelLoader.LoadLevel("FREERUN_GAME");
        }
        else ShowFreeRun();
    }

    /// <summary>
    /// Coins Preferences
    /// </summary>
    void Initialization()
    {
        Coins.text = "" + PlayerPrefsHelper.GetInt("PayScores", 0);
    }

    /// <summary>
    /// The int argument is ignored; the balance is read one second after the event rather than at
    /// once.
    /// </summary>
    void RefreshCoinsDelay(int empty)
    {
        Invoke("RefreshCoins", 1f);
    }
    void RefreshCoins()
    {
        Coins.text = "" + PlayerPrefsHelper.GetInt("PayScores", 0);
    }

    /// <summary>
    /// Subtracts without a funds check, so a cost above the balance leaves a negative value.
    /// </summary>
    public void CoinsDecrement(int cost)
    {
        PlayerPrefsHelper.SetInt("PayScores", PlayerPrefsHelper.GetInt("PayScores", 0) - cost);
        Coins.text = "" + PlayerPrefsHelper.GetInt("PayScores", 0);

    }

    public void ViewCoins()
    {
        Coins.text = "" + PlayerPrefsHelper.GetInt("PayScores", 0);
    }

    /// <summary>
    /// Either flag hides the no-ads button; nothing here shows it again.
    /// </summary>
    void CheckInappBought()
    {
        if (PlayerPrefsHelper.GetInt("NoAds", 0) == 1)
            ButtonNoAds.gameObject.SetActive(false);

        if (PlayerPrefsHelper.GetInt("FullPack", 0) == 1)
            ButtonNoAds.gameObject.SetActive(false);
    }

    /// <summary>
    /// No Net Connection Preferences
    /// </summary>
    public void ShowNoNetPanel()
    {
        PanelNoNet.gameObject.SetActive(true);
    }

    public void CloseNoNetPanel()
    {
        PanelNoNet.gameObject.SetActive(false);
    }

    /// <summary>
    /// Show Settings
    /// </summary>
    public void ShowSettings()
    {
        // Subscribers to CheckCheat run before the settings panel appears.
        CheckCheat();
        PanelSettings.gameObject.SetActive(true);
        CustomeAnality.button_settings();
    }

    public void CloseSettings()
    {
        PanelSettings.gameObject.SetActive(false);
    }

    /// <summary>
    /// Show FreeRun ModeSelect & Hide Other Panels
    /// </summary>
    public void ShowFreeRun()
    {
        // Resets to the location step and hides every later free-run panel along with the Back
        // button.
        LevelSelect.GameMode = "FreeRun";
        MenuState = State.Chooselocation;
        PanelName.text = Localizator.Localize("[parkour_23]");
        PanelFreerunCharacters.gameObject.SetActive(false);
        PanelFreerunConstractionModes.gameObject.SetActive(false);
		PanelFreerunConstractionModes2.gameObject.SetActive(false);
		PanelFreerunLocations.gameObject.SetActive(true);

        ButtonBack.gameObject.SetActive(false);
    }

    /// <summary>
    /// Show Freerun Constraction Mode & Hide Location Selection, Other Panels
    /// </summary>
    public void ShowFreerunConstraction(int locationIndex)
    {
        // Only indexes 0 and 1 switch panels; any other index still saves ChosenLocation, sets
        // Choosemode and shows Back.
        MenuState = State.Choosemode;
        LocationIndex = locationIndex;
        PlayerPrefsHelper.SetInt("ChosenLocation", locationIndex);
        switch (locationIndex)
        {
            case 0:
                PanelFreerunConstractionModes.gameObject.SetActive(true);
                PanelFreerunLocations.gameObject.SetActive(false);
                break;
            case 1:
                PanelFreerunConstractionModes2.gameObject.SetActive(true);
                PanelFreerunLocations.gameObject.SetActive(false);
                break;
        }
        ButtonBack.gameObject.SetActive(true);
    } 

	public void ShowFreerunCharacters()
	{
		MenuState = State.ChooseCharacter;

		PanelFreerunCharacters.gameObject.SetActive(true);
		PanelFreerunConstractionModes.gameObject.SetActive(false);
        PanelFreerunConstractionModes2.gameObject.SetActive(false);
        ButtonBack.gameObject.SetActive(true);
    }

    /// <summary>
    /// Back to Freerun Constraction Mode Selection
    /// </summary>
    void ReturnToChooseModes()
    {
        PanelFreerunCharacters.gameObject.SetActive(false);
        // Reopens the mode panel for the stored location, since each location has its own mode
        // panel.
        ShowFreerunConstraction(LocationIndex);
        ButtonBack.gameObject.SetActive(true);
    }

    /// <summary>
    /// Back to Freerun Location Selection
    /// </summary>
    void ReturnToChooseLocations()
    {
        ShowFreeRun();
    }

    /// <summary>
    /// Back steps one level up from the mode or character step; in any other state it does nothing.
    /// </summary>
    public void Back()
    {
        if (MenuState == State.Choosemode)
            ReturnToChooseLocations();
        else if (MenuState == State.ChooseCharacter)
            ReturnToChooseModes();
    }

    /// <summary>
    /// Only product 0 is handled here, with the parameterless RemoveAdsComplete.
    /// </summary>
    private void UnityIAPShopSecond_BuyInapp(int id)
    {
        if (id == 0)
        {
            RemoveAdsComplete();
        }
    }

    public void RestorePurchasing()
    {
        // Only carrier data or a local network counts as online; NotReachable opens the no-net
        // panel instead.
        if (Application.internetReachability == NetworkReachability.ReachableViaCarrierDataNetwork ||
                Application.internetReachability == NetworkReachability.ReachableViaLocalAreaNetwork)
        {
            UnityIAPShop.Instance.RestorePurchases();


        }
        else
        {
            ShowNoNetPanel();
        }
    }

    /// <summary>
    /// ADS preferences
    /// </summary>
    public void RemoveAds()
    {
        if (Application.internetReachability == NetworkReachability.ReachableViaCarrierDataNetwork ||
                Application.internetReachability == NetworkReachability.ReachableViaLocalAreaNetwork)
        {
            // Product 0 is the one whose BuyInapp event triggers RemoveAdsComplete.
            UnityIAPShop.Instance.BuyNonConsumable(0);

            CustomeAnality.inapp_start(0);

        }
        else
        {
            ShowNoNetPanel();
        }
        // This analytics call runs whether or not the device is online.
        CustomeAnality.button_ads_remove();
    }

    /// <summary>
    /// The item argument is ignored; unlike the parameterless version, this one leaves the reward
    /// panel open.
    /// </summary>
    public void RemoveAdsComplete(PELLATORItemBase temp)
    {

        SoundPlayer.Instance.Play("menu_buy", 1);

        PlayerPrefsHelper.SetInt("NoAds", 1);
        AMEvents.Ad.Banner.DisableAd();
        ButtonNoAds.gameObject.SetActive(false);
        CheckInappBought();

        CustomeAnality.inapp_success(0);

    }

    public void RemoveAdsComplete()
    {

        SoundPlayer.Instance.Play("menu_buy", 1);

        PlayerPrefsHelper.SetInt("NoAds", 1);
        AMEvents.Ad.Banner.DisableAd();
        ButtonNoAds.gameObject.SetActive(false);
        if (removeADSPanel.activeSelf)
        {
            removeADSPanel.SetActive(false);
        }
        CheckInappBought();

        CustomeAnality.inapp_success(0);

    }

    /// <summary>
    /// A failed purchase shows an interstitial and logs the failure for product 0.
    /// </summary>
    public void BuyFail(PELLATORItemBase temp)
    {
        CustomeInterstitial.instance.Show();
        CustomeAnality.inapp_fail(0);
    }

    /// <summary>
    /// Runs every second. For each owned non-consumable it copies the purchase into prefs once,
    /// guarded by that item's flag. Product 0 disables ads, 1 marks energy bought, and 2 does both
    /// and sets FullPack. Products 3 to 7 set Character1Bought to Character5Bought and raise
    /// Restore with 1 to 5.
    /// </summary>
    void CheckRestore()
    {
        if (UnityIAPShop.Instance)
        {
            if (Application.internetReachability == NetworkReachability.ReachableViaCarrierDataNetwork ||
                Application.internetReachability == NetworkReachability.ReachableViaLocalAreaNetwork)
            {
                if (UnityIAPShop.Instance.IsNonConsumablePurchased(0))
                {
                    if (PlayerPrefsHelper.GetInt("NoAds", 0) == 0)
                    {
                        AMEvents.Ad.Banner.DisableAd();

                        PlayerPrefsHelper.SetInt("NoAds", 1);
                    }

                }
                if (UnityIAPShop.Instance.IsNonConsumablePurchased(1))
                {
                    if (PlayerPrefsHelper.GetInt("EnergyBought", 0) == 0)
                    {
                        PlayerPrefsHelper.SetInt("Energy", 0);
                        PlayerPrefsHelper.SetInt("EnergyBought", 1);
                    }

                }

                if (UnityIAPShop.Instance.IsNonConsumablePurchased(2))
                {
                    if (PlayerPrefsHelper.GetInt("FullPack", 0) == 0)
                    {
                        PlayerPrefsHelper.SetInt("Energy", 0);
                        PlayerPrefsHelper.SetInt("EnergyBought", 1);
                        AMEvents.Ad.Banner.DisableAd();

                        PlayerPrefsHelper.SetInt("NoAds", 1);

                        PlayerPrefsHelper.SetInt("FullPack", 1);
                    }
                }

                if (UnityIAPShop.Instance.IsNonConsumablePurchased(3))
                {
                    if (PlayerPrefsHelper.GetInt("Character1Bought", 0) == 0)
                    {
                        PlayerPrefsHelper.SetInt("Character1Bought", 1);
                        Restore(1);
                    }
                }
                if (UnityIAPShop.Instance.IsNonConsumablePurchased(4))
                {
                    if (PlayerPrefsHelper.GetInt("Character2Bought", 0) == 0)
                    {
                        PlayerPrefsHelper.SetInt("Character2Bought", 1);
                        Restore(2);
                    }
                }
                if (UnityIAPShop.Instance.IsNonConsumablePurchased(5))
                {
                    if (PlayerPrefsHelper.GetInt("Character3Bought", 0) == 0)
                    {
                        PlayerPrefsHelper.SetInt("Character3Bought", 1);
                        Restore(3);
                    }
                }
                if (UnityIAPShop.Instance.IsNonConsumablePurchased(6))
                {
                    if (PlayerPrefsHelper.GetInt("Character4Bought", 0) == 0)
                    {
                        PlayerPrefsHelper.SetInt("Character4Bought", 1);
                        Restore(4);
                    }
                }
                if (UnityIAPShop.Instance.IsNonConsumablePurchased(7))
                {
                    if (PlayerPrefsHelper.GetInt("Character5Bought", 0) == 0)
                    {
                        PlayerPrefsHelper.SetInt("Character5Bought", 1);
                        Restore(5);
                    }
                }
            }
        }
    }

    public void OpenRewardADSPanel()
    {
        // The free no-ads offer opens only when no period is already running.
        if (!isNoAdsBlocked)
        {
            CustomeAnality.OnFreeRemoveADSButtonClick();
            removeADSPanel.SetActive(true);
        }
    }

    /// <summary>
    /// Mutes music when a rewarded video is shown; MusicOn restores it when the video closes.
    /// </summary>
    void MusicOff()
    {
        if (MusicPlayer.Instance != null)
        {
            MusicPlayer.Instance.Volume = 0;
            if (MusicPlayer.Instance.GetComponentInChildren<AudioSource>() != null)
            {
                MusicPlayer.Instance.GetComponentInChildren<AudioSource>().volume = 0;
            }
        }
    }

    void MusicOn()
    {
        if (MusicPlayer.Instance != null)
        {
            // Player volume goes back to 0.3 and is scaled by the user setting: a MusicVolume of
            // 0.5 gives an AudioSource volume of 0.15.
            MusicPlayer.Instance.Volume = 0.3f;

            if (MusicPlayer.Instance.GetComponentInChildren<AudioSource>() != null)
            {
                MusicPlayer.Instance.GetComponentInChildren<AudioSource>().Play();
                MusicPlayer.Instance.GetComponentInChildren<AudioSource>().volume = UserSettings.MusicVolume * MusicPlayer.Instance.Volume;
            }
        }
    }

    /// <summary>
    /// Of these values, only Chooselocation, Choosemode and ChooseCharacter are set or read here.
    /// </summary>
    public enum State : int
    {
        main = 0,
        shop = 1,
        achieves = 2,
        settings = 3,
        freerun = 4,
        Chooselocation = 5,
        Choosemode= 6,
        ChooseCharacter = 7
    }

}
