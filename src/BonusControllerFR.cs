/*
 * Runs the combo multiplier: tricks raise it, a draining timer lowers it, and deaths, checkpoints
 * and game resets set it back, all through static events hooked in Awake and removed in OnDestroy.
 * bonusPart is the value shown as "x..."; bonusFull is what factorCheck broadcasts, and it also
 * scales the drain. FixedUpdate drains only while isBonus is set.
 */
using UnityEngine;
using UnityEngine.UI;

public class BonusControllerFR : MonoBehaviour
{
    public static BonusControllerFR instance;

    public bool isbonusForCoints = false;
    public bool isbonusForScore = false;

    //если задем bonusStart то все будет с него отсчитывать - если хочешь x3 то укажи 2 и на первом фрике будет X3 и т д
    public float bonusFull = 0f;
    public float bonusPart = 0f;
    public float bonusStart = 0f;
    public float bonusStep = 0f;
    public float lifeTimeIndicator;
    public float timeIndicator;


    public float timeXfactor; // Скорость изменения комба когда он обновляется (пишется в стартованных событиях, сделал чтобы в лидерборде враги не так быстро выдавали комбо)
    public float timeDeltaXFactor;// (пишется в стартованных событиях, сделал чтобы в лидерборде враги не так быстро выдавали комбо)

    public Image bonusIndicator;
    public Text bonusText;
    public Text bonusTextBackground;
    public bool isBonus = false;
    public bool isUseTime = false;
    public bool isUseStackBonus = false;
    public bool isUseFullBonus = false;

    //Эффект покраснения экрана перед окончанием жизни комба
    [Header("Stress effect")]
    public Image redBack;

    public float coefficientRed;
    private TweenAlphaCanvas redBackTweenAlpha;

    /// <summary>
    /// Starts with an empty handler, so raising it with no subscribers does not throw.
    /// </summary>
    public static event FactorEvent factorCheck = (_factor) => { };

    public delegate void FactorEvent(float _factor);

    void Awake()
    {
        Subscribe();
        Init();
    }

    // init action references
    void Init()
    {
        instance = this;

        bonusPart = bonusStart;
        bonusFull = bonusStart;
        
        bonusIndicator.fillAmount = 0f;

        if (PlayerPrefsHelper.GetInt("ChosenMode", 0) == 3) // 3 - CheckpointsForOneCombo
        {
            Debug.LogError("В режиме CheckpointsForOneCombo уменьшаем скороcть комбо в 2 раза");
            // In this mode the inspector value of timeXfactor is replaced by 0.4.
            timeXfactor = 0.2f * 2;
        }

        if (redBack != null)
       {
            redBackTweenAlpha = redBack.GetComponent<TweenAlphaCanvas>();
            redBackTweenAlpha.enabled = false;
            redBack.enabled = false;
        }
        // RefreshBonusText updates the labels without raising factorCheck, so no factor is
        // broadcast during Awake.
        RefreshBonusText();
    }

    // unSubscribe from actions
    void OnDestroy()
    {
        // Static events keep references to their handlers, so leaving them subscribed would keep
        // calling this destroyed component.
        UnSubscribe();
    }

    void Start()
    {
        if(FREERUN_GAME.instance != null && FREERUN_GAME.instance.gameMode != FREERUN_GAME.FRGameMode.CheckpointsForOneCombo) // 3 - CheckpointsForOneCombo
        {
            if (redBack != null)
                redBack.gameObject.SetActive(false);
            // With redBack null, every red-overlay branch below is skipped; if
            // FREERUN_GAME.instance is missing, the overlay stays.
            redBack = null;
        }
    }

    void ActiveTimer(bool _isActive) { }

    // subscribe to actions
    void Subscribe()
    {
        ThirdPersonCharacter.DeadOrAlive += BonusDown;
        PointForWin_ModeCombo.CheckPoint += BonusDown;

        FREERUN_GAME.CheckpointCheck += TimeDeltaXFactorDown; // пишется в стартованныз событиях, сделал чтобы в лидерборде враги не так быстро выдавали комбо
        FREERUN_GAME.TrickCheck += _BonusUp;
        FREERUN_GAME.ResurrectCheck += ZeroCombo2;
        FREERUN_GAME.ZeroComboCheck += ZeroCombo;

        FREERUN_TUTOR.TrickCheck += _BonusUp;
    }

    // unSubscribe from actions
    void UnSubscribe()
    {
        ThirdPersonCharacter.DeadOrAlive -= BonusDown;
        PointForWin_ModeCombo.CheckPoint -= BonusDown;

        FREERUN_GAME.CheckpointCheck -= TimeDeltaXFactorDown; // пишется в стартованныз событиях, сделал чтобы в лидерборде враги не так быстро выдавали комбо
        FREERUN_GAME.TrickCheck -= _BonusUp;
        FREERUN_GAME.ResurrectCheck -= ZeroCombo2;
        FREERUN_GAME.ZeroComboCheck -= ZeroCombo;

        FREERUN_TUTOR.TrickCheck -= _BonusUp;
    }

    void TrickChange(ActionEvents.Actions action)
    {
        if (action == ActionEvents.Actions.Normal)
          return;
        else
            Invoke("_BonusUp", 0.001f);
        
    }

    void _BonusUp()
    {
        // A trick hides the red overlay at once; TimeIndicatorDown shows it again when the timer
        // falls back under the threshold.
        if (redBack != null)
        {
            redBackTweenAlpha.enabled = false;
            redBack.enabled = false;
        }
        BonusUp();
    }


    /// <summary>
    /// Time.deltaTime read inside FixedUpdate is the fixed step, so the drain does not depend on
    /// frame rate.
    /// </summary>
    void FixedUpdate()
    {
        if (isBonus)
        {
            ShowIndicator();
        }
    }

    void TimeDeltaXFactorDown()
    {
      timeDeltaXFactor = 0.5f;
    }
    void _TimeIndicatorDown()
    {
        timeIndicator = lifeTimeIndicator;
        timeDeltaXFactor = 0.5f;
    }

    void TimeIndicatorDown()
    {
        // The drain grows with bonusFull and with timeDeltaXFactor, which rises each step until a
        // trick, checkpoint or reset sets it back to 0.5; e.g. bonusFull 2, timeXfactor 0.4 and a
        // 0.02 s step drain 0.008 while timeDeltaXFactor climbs 0.004.
        timeIndicator -= Time.deltaTime * bonusFull * timeXfactor * timeDeltaXFactor;
        timeDeltaXFactor += Time.deltaTime * 0.1f * bonusFull;

        if (redBack != null && timeIndicator< lifeTimeIndicator * coefficientRed)
        {
            if (redBackTweenAlpha.enabled == false)
            {
                redBackTweenAlpha.enabled = true;
                redBack.enabled = true;
            }
            // The pulse period shrinks with the time left; e.g. lifeTimeIndicator 5 and
            // timeIndicator 1 give a duration of 0.4.
            redBackTweenAlpha.duration = timeIndicator * 2 / lifeTimeIndicator;
        }
        else if (redBack != null && timeIndicator >= lifeTimeIndicator * coefficientRed && redBackTweenAlpha.enabled == true)
        {
            
            redBackTweenAlpha.enabled = false;
            redBackTweenAlpha.duration = 2;
            redBack.enabled = false;
        }
    }

    void ShowIndicator()
    {
        if (isUseTime)
        {
            if (timeIndicator > 0)
            {
                if (isUseStackBonus)
                {
                    if (timeIndicator <= lifeTimeIndicator)
                    {
                        TimeIndicatorDown();
                    }
                }
                else
                {
                    TimeIndicatorDown();
                }
            }
            else
            {
                
                if (isUseStackBonus)
                {
                    // An emptied timer in stack mode costs one whole level and refills the bar. At
                    // bonusPart 1 or below, nothing changes: the timer stays empty while isBonus
                    // remains true.
                    if (bonusPart > 1) {
                       bonusPart--;
                        bonusFull = Mathf.Floor(bonusPart);
                        timeIndicator = lifeTimeIndicator;
                        bonusIndicator.fillAmount = 1f;
                        ShowBonus();
                    }
                }
                else
                {
                    BonusDown();
                }
            }
        }
        // This runs even when isUseTime is off, so the bar then shows whatever BonusUp last put in
        // timeIndicator.
        bonusIndicator.fillAmount = timeIndicator / lifeTimeIndicator;
    }

    public void BonusUp()
    {
        if (isUseStackBonus)
        {
            // In stack mode the timer is progress toward the next level, with overflow carried;
            // e.g. life 10, step 0.25 and timer 8 give 10.5, so bonusPart rises by 1 and the timer
            // becomes 0.5.
            if (timeIndicator >= lifeTimeIndicator)
            {
                timeIndicator = lifeTimeIndicator * bonusStep;
            }
            else
            {
                timeIndicator += lifeTimeIndicator * bonusStep;
                if (timeIndicator >= lifeTimeIndicator)
                {
                    bonusPart += 1f;
                    timeIndicator -= lifeTimeIndicator;
                }
            }
        }
        else
        {
            // Rounding to one decimal keeps repeated float steps readable; e.g. 1.2 plus 0.3 shows
            // as x1.5.
            bonusPart = Mathf.Round((bonusPart + bonusStep) * 10) / 10;
            timeIndicator = lifeTimeIndicator;
        }

        // With isUseFullBonus only the whole part is broadcast, so x1.5 on screen sends 1.
        if (isUseFullBonus)
        {
            bonusFull = Mathf.Floor(bonusPart);
        }
        else
        {
            bonusFull = bonusPart;
        }

        timeDeltaXFactor = 0.5f;
        ShowBonus();
        isBonus = true;
    }
    public void BonusDown()
    {
        timeDeltaXFactor = 0.5f;

        timeIndicator = 0f;
        // Each reset returns both values to bonusStart and restarts the drain acceleration at 0.5.
        bonusPart = bonusStart;
        bonusFull = bonusStart;
        bonusIndicator.fillAmount = 0f;
        ShowBonus();
        isBonus = false;
    }

     /// <summary>
     /// This is the same reset as above; the int argument is not read.
     /// </summary>
     public void BonusDown(int i)
    {
        timeDeltaXFactor = 0.5f;

        timeIndicator = 0f;
        bonusPart = bonusStart;
        bonusFull = bonusStart;
        bonusIndicator.fillAmount = 0f;
        ShowBonus();
        isBonus = false;
    }

    public void BonusDown(bool isActive)
    {
        if (isActive)
        {
            timeDeltaXFactor = 0.5f;

            timeIndicator = 0f;
            bonusPart = bonusStart;
            bonusFull = bonusStart;
            bonusIndicator.fillAmount = 0f;
            ShowBonus();
            isBonus = false;
        }
    }

    public void BonusDown(Character.Identification ident, bool dead, Transform rig)
    {
        // The reset runs only for the Player identification, whatever the value of dead.
        if (ident != Character.Identification.Player)
            return;

        timeDeltaXFactor = 0.5f;

        timeIndicator = 0f;
        bonusPart = bonusStart;
        bonusFull = bonusStart;
        bonusIndicator.fillAmount = 0f;
        ShowBonus();
        isBonus = false;
    }

    public void ShowBonus()
    {
        // The label shows bonusPart, which may be fractional, while NewCoefficient sends
        // bonusFull.
        bonusText.text = "x" + bonusPart;
        bonusTextBackground.text = bonusText.text;
        NewCoefficient();
    }
    void RefreshBonusText()
    {
        bonusText.text = "x" + bonusPart;
        bonusTextBackground.text = bonusText.text;
    }

    void NewCoefficient()
    {
        factorCheck(bonusFull);
    }

    void ZeroCombo()
    {
        timeDeltaXFactor = 0.5f;

        timeIndicator = 0f;
        // ZeroCombo shows x0 yet broadcasts a factor of 1, while ZeroCombo2 broadcasts 0.
        bonusPart = 0;
        bonusFull = 1;
        bonusIndicator.fillAmount = 0f;
        ShowBonus();
        isBonus = false;
    }

    void ZeroCombo2()
    {
        timeDeltaXFactor = 0.5f;

        timeIndicator = 0f;
        bonusPart = 0;
        bonusFull = 0;
        bonusIndicator.fillAmount = 0f;
        ShowBonus();
        isBonus = false;
    }

}
