/*
 * A menu tile for one freerun mode that is open or bought with the "PayScores" balance. Its index
 * comes from the GameObject name and selects the price and the PlayerPrefsHelper key
 * "ChosenMode_<index>_UnLocked", which keeps a purchase across sessions. Awake subscribes first,
 * then reads index, price, lock view and intro tween in that order, each later step using the
 * index and price. A purchase raises the static PurchaseModeCheck, so every tile re-checks its
 * lock icon tween.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ChooseFRMode : MonoBehaviour {

    private enum lockState {
        Open = 0,
        Lock = 1
    }

    private int index;
    [SerializeField]
    private lockState locked;
    [SerializeField]
    private bool isAnimimation;
    [SerializeField]
    private int price;
    public GameObject lockedObject;
    public Text priceText;

    public TweenScale tweenScaleLockIcon;
    private TweenColorCanvas tweenColorLockIcon;
    public Color colorLock;
    /// <summary>
    /// Filled from child TweenAlphaCanvas components while the tile shows as locked; ChooseMode
    /// enables them after a purchase.
    /// </summary>
    private List<TweenAlphaCanvas> tweenAlphaLockElements = new List<TweenAlphaCanvas>();

    #region EVENT

    /// <summary>
    /// Static, so one event serves all tiles; the empty delegate lets it be raised without a null
    /// check.
    /// </summary>
    public static event PurchaseModeEvent PurchaseModeCheck = delegate { };

    public delegate void PurchaseModeEvent();

    #endregion

    private void Awake()
    {
        Subscribe();

        GetIndex();
        InitBalance();
        Init();
        InitAnimation();
    }

    private void InitBalance()
    {
        // Without a balancer instance, or for an index outside 0 to 7, the serialized price stays.
        if (CustomeBalance.instance)
        {
            Debug.LogError("Инициализировались стоимости режимов из балансера!");
            switch (index)
            {
                case 0:
                    price = CustomeBalance.CostMode_FindCheckPoints;
                    break;
                case 1:
                    price = CustomeBalance.CostMode_ForScores;
                    break;
                case 2:
                    price = CustomeBalance.CostMode_CheckpointsForCombos;
                    break;
                case 3:
                    price = CustomeBalance.CostMode_CheckpointsForOneCombo;
                    break;
                case 4:
                    price = CustomeBalance.CostMode_FindCheckPoints2;
                    break;
                case 5:
                    price = CustomeBalance.CostMode_ForScores2;
                    break;
                case 6:
                    price = CustomeBalance.CostMode_CheckpointsForCombos2;
                    break;
                case 7:
                    price = CustomeBalance.CostMode_CheckpointsForOneCombo2;
                    break;

            }
        }
    }

    private void OnDestroy()
    {
        UnSubscribe();
    }

    private void Subscribe()
    {
        PurchaseModeCheck += Init2;

        GetCoinsElement.RewardDone += Init;
    }

    private void UnSubscribe()
    {
        PurchaseModeCheck -= Init2;
        GetCoinsElement.RewardDone -= Init;
 
    }

    private void Init()
    {
        // The lock overlay and price show only while the mode is configured locked and its unlock
        // flag is not stored.
        if (locked == lockState.Lock && !PlayerPrefsHelper.GetBool("ChosenMode_" + index + "_UnLocked"))
        {
            lockedObject.SetActive(true);
            priceText.text = price.ToString();
            tweenAlphaLockElements.AddRange(GetComponentsInChildren<TweenAlphaCanvas>());
        }
        if (locked == lockState.Open || PlayerPrefsHelper.GetBool("ChosenMode_" + index + "_UnLocked"))
        {
            locked = lockState.Open;
            lockedObject.SetActive(false);
        }
        tweenColorLockIcon = tweenScaleLockIcon.gameObject.GetComponent<TweenColorCanvas>();
        // A mode without a stored unlock flag that the player can afford gets its lock icon scale
        // and color tweens on, e.g. PayScores 500 against price 400.
        if (!PlayerPrefsHelper.GetBool("ChosenMode_" + index + "_UnLocked") && PlayerPrefsHelper.GetInt("PayScores", 0) >= price)
        {
            tweenScaleLockIcon.enabled = true;
            tweenColorLockIcon.enabled = true;
        }
    }
    /// <summary>
    /// Repeats Init() step for step; the int argument is not read.
    /// </summary>
    private void Init(int empty)
    {
        if (locked == lockState.Lock && !PlayerPrefsHelper.GetBool("ChosenMode_" + index + "_UnLocked"))
        {
            lockedObject.SetActive(true);
            priceText.text = price.ToString();
            tweenAlphaLockElements.AddRange(GetComponentsInChildren<TweenAlphaCanvas>());
        }
        if (locked == lockState.Open || PlayerPrefsHelper.GetBool("ChosenMode_" + index + "_UnLocked"))
        {
            locked = lockState.Open;
            lockedObject.SetActive(false);
        }
        tweenColorLockIcon = tweenScaleLockIcon.gameObject.GetComponent<TweenColorCanvas>();
        if (!PlayerPrefsHelper.GetBool("ChosenMode_" + index + "_UnLocked") && PlayerPrefsHelper.GetInt("PayScores", 0) >= price)
        {
            tweenScaleLockIcon.enabled = true;
            tweenColorLockIcon.enabled = true;
        }
    }

    private void Init2()
    {
        // Runs on every tile after any purchase: if this mode is still locked and the balance no
        // longer covers it, the tweens stop and color and scale are reset. E.g. 500 minus a 300
        // purchase leaves 200, so a 400 tile stops. Uses tweenColorLockIcon set in Init.
        if (!PlayerPrefsHelper.GetBool("ChosenMode_" + index + "_UnLocked") && PlayerPrefsHelper.GetInt("PayScores", 0) < price)
        {
            tweenColorLockIcon.enabled = false;
            tweenColorLockIcon.GetComponent<Image>().color = Color.white;
            tweenScaleLockIcon.enabled = false;
            tweenScaleLockIcon.GetComponent<Transform>().localScale = Vector3.one;
        }
    }

    private void InitAnimation() {
        GetComponent<TweenColorCanvas>().enabled = false;
        // The tile's own color tween runs only when isAnimimation is set and the "_FirstStart"
        // flag for this index is not stored.
        if (isAnimimation && !PlayerPrefsHelper.GetBool("ChosenMode_" + index + "_FirstStart")) {
            GetComponent<TweenColorCanvas>().enabled = true;
        }
    }

    private void GetIndex() {
        // The GameObject must be named by a plain integer such as "3"; int.Parse throws otherwise.
        index = int.Parse(name);
    }

    public void ChooseMode() {
        if (locked == lockState.Open) {
            CanvasController.instance.ShowFreerunCharacters();
            PlayerPrefsHelper.SetInt("ChosenMode", index);
            SoundPlayer.Instance.PlayClick();
        }
        else if (PlayerPrefsHelper.GetInt("PayScores", 0) >= price) {
            // A locked mode is bought here but not chosen until the next tap. The unlock is stored
            // before PurchaseModeCheck, so this tile's own Init2 skips it; e.g. 1200 minus 1000
            // leaves 200.
            PlayerPrefsHelper.SetInt("PayScores", PlayerPrefsHelper.GetInt("PayScores", 0) - price);
            locked = lockState.Open;
            PlayerPrefsHelper.SetBool("ChosenMode_" + index + "_UnLocked", true);
            tweenColorLockIcon.enabled = false;
            PurchaseModeCheck();
            for (int i = 0; i < tweenAlphaLockElements.Count; i++) {
                tweenAlphaLockElements[i].enabled = true;
            }
            SoundPlayer.Instance.Play("menu_buy", 1f);
        }
        else
        {
            SoundPlayer.Instance.PlayFail();
        }

    }

}
