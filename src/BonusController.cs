/*
 * Runs a combo multiplier for the runner game. BonusUp, raised by trick events when combos count
 * for coins, raises the multiplier and refills a timer. Each physics step drains the timer, faster
 * at higher multipliers and the longer the drain runs. An empty timer either drops one stacked
 * level or resets everything through BonusDown, which collision and fall events also call.
 * ShowBonus displays bonusPart and pushes bonusFull into the static coefficients used for score
 * and coins.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class BonusController : MonoBehaviour
{   
    public static BonusController instance;
    public bool isbonusForCoints;
    public bool isbonusForScore;

    public float bonusFull;
    public float bonusPart;
    public float bonusStart;
    public float bonusStep;
    public float lifeTimeIndicator;
    public float timeIndicator;
    public float timeXfactor;
    public float timeDeltaXFactor;

    public Image bonusIndicator;
    public Text bonusText;

    public bool isBonus;
    public bool isUseTime;
    public bool isUseStackBonus;
    public bool isUseFullBonus;

    void Awake()
    {
        // Destroy takes effect at the end of the frame, so the rest of Awake still runs and sets
        // instance even in these scenes.
        if (UnityEngine.SceneManagement.SceneManager.GetActiveScene().name == "game_ragdoll")
        {
            Destroy(gameObject);
        }

        if (UnityEngine.SceneManagement.SceneManager.GetActiveScene().name == "game_Train")
        {
            Destroy(gameObject);
        }

        if (UnityEngine.SceneManagement.SceneManager.GetActiveScene().name == "game_Const")
        {
            Destroy(gameObject);
        }

        // Until the tutorial preference is set, the controller is kept only in Runners mode.
        if (PlayerPrefsHelper.GetInt("tutorial", 0) == 0)
            if (GAME_CONTROLLER.GameMode != "Runners")
                Destroy(gameObject);

        instance = this;
        // Balance values override the inspector values when a CustomeBalance instance exists.
        // Awake runs before OnEnable, so the subscription check sees the overridden
        // isbonusForCoints.
        if (CustomeBalance.instance)
        {
            bonusStart = CustomeBalance.ComboXStart;
            timeXfactor = CustomeBalance.ComboSpeedDownCoef;
            bonusStep = CustomeBalance.ComboStep;
            isbonusForCoints = CustomeBalance.ComboForCoins;
            isbonusForScore = CustomeBalance.ComboForScore;
        }

        // bonusPart is the multiplier shown to the player, and bonusFull is the value applied to
        // scoring.
        bonusPart = bonusStart;
        bonusFull = bonusStart;
        bonusIndicator.fillAmount = 0;

        ShowBonus();
    }

    void Start()
    {

    }

    void OnEnable()
    {
        Subscribe();
    }

    void OnDisable()
    {
        UnSubscribe();
    }

    void Subscribe()
    {
        if (isbonusForCoints)
            Timefortrick.ScoreChange += new Timefortrick.ScoreUpEvent(BonusUp);
        Collisions.ScoreChange += new Collisions.ScoreDownEvent(BonusDown);
        fall_level_2.HeroFall += new fall_level_2.HeroFallEvent(BonusDown);
    }

    void UnSubscribe()
    {
        if (isbonusForCoints)
            Timefortrick.ScoreChange -= new Timefortrick.ScoreUpEvent(BonusUp);
        Collisions.ScoreChange -= new Collisions.ScoreDownEvent(BonusDown);
        fall_level_2.HeroFall -= new fall_level_2.HeroFallEvent(BonusDown);
    }

    void FixedUpdate()
    {
        if (isBonus) ShowIndicator();
    }

    void TimeIndicatorDown()
    {
        // Inside FixedUpdate, deltaTime is the fixed step. The drain scales with bonusFull and
        // speeds up by 0.1*bonusFull per second until BonusUp or BonusDown resets the factor to
        // 0.5. At x2 with timeXfactor 1, a 0.02 step removes 0.02 and raises the factor to 0.504.
        timeIndicator -= Time.deltaTime * bonusFull * timeXfactor * timeDeltaXFactor;
        timeDeltaXFactor += Time.deltaTime * 0.1f * bonusFull;
    }

    void ShowIndicator()
    {
        if (isUseTime)
        {
            if (timeIndicator > 0)
            {
                // In stack mode the timer drains only while it is at or below its lifetime.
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
                // When the stack timer empties, the multiplier drops one level and the bar
                // refills. At bonusPart 1 or below, the timer stays empty and isBonus stays true.
                if (isUseStackBonus)
                {
                    if (bonusPart > 1)
                    {
                        bonusPart -= 1;
                        bonusFull = Mathf.Floor(bonusPart);
                        timeIndicator = lifeTimeIndicator;

                        bonusIndicator.fillAmount = 1;

                        ShowBonus();
                    }
                }
                else
                {
                    BonusDown();
                }
            }
        }
        // The bar shows the timer as a fraction of its lifetime, which replaces the 1 set above.
        bonusIndicator.fillAmount = timeIndicator / lifeTimeIndicator;
    }

    public void BonusUp()
    {
        // In stack mode each call adds bonusStep of a full bar, and any overflow adds one level
        // and carries the remainder. With lifetime 1, step 0.4 and timer 0.8, the timer reaches
        // 1.2, bonusPart rises by 1 and the timer becomes 0.2. A full bar is reset to a single
        // step.
        if (isUseStackBonus)
        {
            if (timeIndicator >= lifeTimeIndicator)
            {
                timeIndicator = lifeTimeIndicator * bonusStep;
            }
            else
            {
                timeIndicator += lifeTimeIndicator * bonusStep;

                if (timeIndicator >= lifeTimeIndicator)
                {
                    bonusPart += 1;
                    timeIndicator -= lifeTimeIndicator;
                }
            }
        }
        else
        {
            // Without stacking, bonusStep is added and the result rounded to one decimal.
            // Mathf.Round sends halves to the even integer, so 1.0 + 0.25 gives 12.5, then 12,
            // then 1.2. The timer refills fully.
            bonusPart = Mathf.Round((bonusPart + bonusStep) * 10) / 10;
            timeIndicator = lifeTimeIndicator;
        }

        if (isUseFullBonus)
        {
            // Flooring means a shown x1.2 applies as 1.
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
        timeIndicator = 0;
        bonusPart = bonusStart;
        bonusFull = bonusStart;
        bonusIndicator.fillAmount = 0;

        ShowBonus();

        isBonus = false;
    }

    /// <summary>
    /// This overload performs the same reset as BonusDown() but matches the fall event's int
    /// argument, which is ignored.
    /// </summary>
    public void BonusDown(int i)
    {
        timeDeltaXFactor = 0.5f;
        timeIndicator = 0;
        bonusPart = bonusStart;
        bonusFull = bonusStart;
        bonusIndicator.fillAmount = 0;

        ShowBonus();

        isBonus = false;
    }

    public void ShowBonus()
    {
        bonusText.text = "x" + bonusPart;
        NewCoefficient();
    }

    void NewCoefficient()
    {
        // Runners mode or isbonusForScore sends the multiplier to Timefortrick; isbonusForCoints
        // sends it to NewBehaviourScript.
        if (GAME_CONTROLLER.GameMode == "Runners")
            Timefortrick.coefficient = bonusFull;
        if (isbonusForScore)
            Timefortrick.coefficient = bonusFull;
        if (isbonusForCoints)
            NewBehaviourScript.coefficient = bonusFull;
    }
}
