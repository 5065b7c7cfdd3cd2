/*
 * Costume shop tile that takes its costume number from the object name and its price from its
 * child label text. FixedUpdate polls PlayerPrefs every physics step to hide the price of owned
 * costumes and show the marker on the equipped one. Buy either toggles equipping or, if the
 * costume is unowned and affordable, buys and equips it and deducts PayScores directly.
 */
using UnityEngine;

public class BuyCostume : MonoBehaviour {
    public GameObject gal;

    public GameObject coin;

    public GameObject noNet;

    private bool _INAPP;
    private int number;
    private int praise;
    public string Id;

    // Use this for initialization
    private void Start()
    {
        // int.Parse throws if the object name is not a plain integer.
        number = int.Parse((gameObject).name);
        _INAPP = GameObject.Find("LevelSelect").GetComponent<LevelSelect>().INAPP;
        if (PlayerPrefsHelper.GetInt("cos" + number + "enabled", 0) != 1)
        {
            // The price is read only for unowned costumes; for owned ones it stays 0, and Buy
            // never reaches the purchase branch for them.
            praise = int.Parse(gameObject.GetComponentInChildren<UILabel>().text);
        }
    }

    private void FixedUpdate()
    {
        if (PlayerPrefsHelper.GetInt("cos" + number + "enabled", 0) == 1)
        {
            gameObject.GetComponentInChildren<UILabel>().enabled = false;
            gameObject.GetComponent<BoxCollider>().enabled = true;
            if (coin != null) coin.SetActive(false);
            if (noNet != null) noNet.SetActive(false);
        }
        if (number == PlayerPrefsHelper.GetInt("Costume", 0))
        {
            gal.SetActive(true);
        }
        else
        {
            gal.SetActive(false);
        }
    }

    public void Buy()
    {
        if (PlayerPrefsHelper.GetInt("cos" + number + "enabled", 0) == 1)
        {
            // Clicking the equipped costume unequips it by setting Costume to 0.
            if (number != PlayerPrefsHelper.GetInt("Costume", 0))
            {
                PlayerPrefsHelper.SetInt("Costume", number);
            }
            else
            {
                PlayerPrefsHelper.SetInt("Costume", 0);
            }
        }
        else
        {
            if (PlayerPrefsHelper.GetInt("PayScores", 0) >= praise)
            {
                SoundPlayer.Instance.Play("menu_buy", 1f);
                PlayerPrefsHelper.SetInt("cos" + number + "enabled", 1);
                PlayerPrefsHelper.SetInt("Costume", number);
                gameObject.GetComponent<TweenScale>().enabled = true;
                gameObject.GetComponent<TweenScale>().ResetToBeginning();
                gameObject.GetComponent<TweenScale>().Play();
                PlayerPrefsHelper.SetInt("PayScores", PlayerPrefsHelper.GetInt("PayScores", 0) - praise);
            }
            else
            {
                SoundPlayer.Instance.Play("menu_buy_fail", 1f);
            }
        }
    }
}
