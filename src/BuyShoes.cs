/*
 * Booster shop tile numbered by its object name, with the price read from its child label. The
 * LevelSelect INAPP flag picks between two display modes. FixedUpdate polls PlayerPrefs every
 * physics step to hide the price of owned boosters and mark the equipped one, and in INAPP mode it
 * also drives the collider and the no-network icon. Buy purchases and equips an unowned booster
 * when PayScores covers the price, or toggles an owned one between equipped and unequipped.
 */
using UnityEngine;

public class BuyShoes : MonoBehaviour
{

    public GameObject boot;

    public GameObject gal;

    public GameObject coin;

    public GameObject noNet;

    //вкладка LevelSelect 
    bool _INAPP;

    //индекс покупаемой вещи
    int number;

    //цена названия покупаемой вещи 
    int praise;

    //продукт
    public string Id;

    //старт
    void Start()
    {
        // The lookup needs an active object named LevelSelect carrying a LevelSelect component.
        _INAPP = GameObject.Find("LevelSelect").GetComponent<LevelSelect>().INAPP;
        number = int.Parse((gameObject).name);

        if (_INAPP == false)
        {
            // The price is parsed only when this booster is not the equipped one; otherwise praise
            // stays 0.
            if (PlayerPrefsHelper.GetFloat("Shoes_Class", 0) != number)
            {
                praise = int.Parse(gameObject.GetComponentInChildren<UILabel>().text);
            }
        }
        else
        {
            // In INAPP mode booster 3 never parses its label, so its praise stays 0.
            if (number != 3)
            {
                if (PlayerPrefsHelper.GetFloat("Shoes_Class", 0) != number)
                {
                    praise = int.Parse(gameObject.GetComponentInChildren<UILabel>().text);
                }
            }
        }
    }

    //фикс апдейт
    void FixedUpdate()
    {
        if (_INAPP == false)
        {
            if (PlayerPrefsHelper.GetInt("boot" + number + "enabled", 0) == 1) //если предмет куплен
            {
                gameObject.GetComponentInChildren<UILabel>().enabled = false;
                if (coin != null) coin.SetActive(false);
                // Shoes_Class is stored as a float, so the int number is compared as a float: 3
                // matches 3.0.
                if (number == PlayerPrefsHelper.GetFloat("Shoes_Class", 0)) //если надет
                {
                    gal.SetActive(true);
                }
                else //если не надет
                {
                    gal.SetActive(false);
                }
            }
            else //если предмет не куплен
            {
                gameObject.GetComponentInChildren<UILabel>().enabled = true;
                if (coin != null) coin.SetActive(true);
                if (gal != null) gal.SetActive(false);
            }
        }
        else
        {
            if (PlayerPrefsHelper.GetInt("boot" + number + "enabled", 0) == 1) //если предмет куплен
            {
                gameObject.GetComponentInChildren<UILabel>().enabled = false;
                // Only the INAPP mode re-enables the collider for owned items and hides the
                // no-network icon.
                gameObject.GetComponent<BoxCollider>().enabled = true;
                if (coin != null) coin.SetActive(false);
                if (noNet != null) noNet.SetActive(false);
                if (number == PlayerPrefsHelper.GetFloat("Shoes_Class", 0)) //если надет
                {
                    gal.SetActive(true);
                }
                else //если не надет
                {
                    gal.SetActive(false);
                }
            }
            else //если предмет не куплен
            {
                gameObject.GetComponentInChildren<UILabel>().enabled = true;
                if (coin != null) coin.SetActive(true);
                if (gal != null) gal.SetActive(false);
                if (noNet != null) noNet.SetActive(true);
            }
        }
    }

    //купить
    public void Buy()
    {
        if (PlayerPrefsHelper.GetInt("boot" + number + "enabled", 0) == 0)
        {
            if (PlayerPrefsHelper.GetInt("PayScores", 0) >= praise)
            {
                SoundPlayer.Instance.Play("menu_buy", 1f);
                PlayerPrefsHelper.SetFloat("Shoes_Class", number);
                PlayerPrefsHelper.SetInt("boot" + number + "enabled", 1); //куплен
                // Buying also equips the booster and resets Shoes_Speed to 1.
                PlayerPrefsHelper.SetFloat("Shoes_Speed", 1);
                gameObject.GetComponent<TweenScale>().enabled = true;
                gameObject.GetComponent<TweenScale>().ResetToBeginning();
                gameObject.GetComponent<TweenScale>().Play();

                // The price is deducted by rewriting PayScores directly.
                PlayerPrefsHelper.SetInt("PayScores", PlayerPrefsHelper.GetInt("PayScores", 0) - praise);
            }
            else
            {
                SoundPlayer.Instance.Play("menu_buy_fail", 1f);
            }
        }
        else
        {
            // The stored float is cast back to int before comparing; clicking the equipped booster
            // sets Shoes_Class to 0, unequipping it.
            if (number != (int)PlayerPrefsHelper.GetFloat("Shoes_Class", 0))
            {
                PlayerPrefsHelper.SetFloat("Shoes_Class", number);
            }
            else
            {
                PlayerPrefsHelper.SetFloat("Shoes_Class", 0);
            }
        }
        print(PlayerPrefsHelper.GetFloat("Shoes_Class", 0));
    }


}
