/*
 * Runs one shop button for a trick. The trick number comes from the object's name and the price
 * from its child label. Each physics step re-reads the saved state, so the price, coin and
 * selection marker follow purchases and selections made by any button. Buy spends PayScores the
 * first time the trick is bought. After that, each click toggles whether this trick is the
 * selected one. Tricks 1 and 2 share the "Select" key and tricks 3 and 4 share "Select_slide", so
 * selecting one trick deselects its partner.
 */
using UnityEngine;

public class BuyTricks : MonoBehaviour
{

    /// <summary>
    /// Read from the object's name; it picks both the save key and which selection key the trick
    /// uses.
    /// </summary>
    private int number;
    /// <summary>
    /// Price read from the label, but only while the trick is unbought; otherwise it stays 0, and
    /// Buy reads it only on the unbought path.
    /// </summary>
    private int praise;

    public GameObject gal;

    public GameObject coin;

    // Use this for initialization
    void Start()
    {
        // The object's name must be a plain integer, or int.Parse throws a FormatException.
        number = int.Parse(gameObject.name); 
        if (PlayerPrefsHelper.GetInt("trick"+number+"enabled", 0) != 1)
        {
            // The child label must hold only the integer price at this point.
            praise = int.Parse(gameObject.GetComponentInChildren<UILabel>().text);
        }
    }
    /// <summary>
    /// Polled rather than event-driven, so a purchase or selection made by a partner button shows
    /// here within one step.
    /// </summary>
    void FixedUpdate()
    {
        if (PlayerPrefsHelper.GetInt("trick"+number+ "enabled", 0) == 1)
        {
            gameObject.GetComponentInChildren<UILabel>().enabled = false;
            if(coin != null)
            {
                coin.SetActive(false);
            }
            if(number ==1 || number == 2)
            {
                // Selection value is number / 2: trick 1 maps to 0.5 and trick 2 to 1.0, while 0
                // means neither is selected.
                if (PlayerPrefsHelper.GetFloat("Select", 0) == number / 2f)
                {
                    if (gal != null)
                    {
                        gal.SetActive(true);
                    }
                }
                else
                {
                    if (gal != null)
                    {
                        gal.SetActive(false);
                    }
                }
                
            }
            if(number == 3 || number == 4)
            {
                // Same scheme shifted by two: trick 3 maps to (3 - 2) / 2 = 0.5 and trick 4 to
                // 1.0.
                if (PlayerPrefsHelper.GetFloat("Select_slide", 0) == (number - 2) / 2f)
                {
                    if (gal != null)
                    {
                        gal.SetActive(true);
                    }
                }
                else
                {
                    if (gal != null)
                    {
                        gal.SetActive(false);
                    }
                }
                 
            }
        }
        else
        {
            // Unbought: show the price and coin and make the button clickable again.
            gameObject.GetComponentInChildren<UILabel>().enabled = true;
            gameObject.GetComponent<BoxCollider>().enabled = true;
            if (gal != null)
            {
                gal.SetActive(false);
            }
            if(coin != null)
            {
                coin.SetActive(true);
            }
        }
        }
    public void Buy()
    {
        
        if (PlayerPrefsHelper.GetInt("trick"+number+"enabled", 0) != 1)
        {
            
            // Buys only when the saved balance covers the price; an equal balance is enough and
            // leaves 0.
            if (PlayerPrefsHelper.GetInt("PayScores", 0) >= praise)
            {
                SoundPlayer.Instance.Play("menu_buy", 1);
                PlayerPrefsHelper.SetInt("trick"+number+"enabled", 1);
                // A new purchase also selects the trick; any number other than 1 or 2 writes to
                // "Select_slide".
                if(number == 1 || number == 2)
                {
                    PlayerPrefsHelper.SetFloat("Select", number / 2f);
                }
                else
                {
                    PlayerPrefsHelper.SetFloat("Select_slide", (number - 2) / 2f);
                }
                    
                // Rewinds the scale tween so it replays from the start on every purchase.
                gameObject.GetComponent<TweenScale>().enabled = true;
                gameObject.GetComponent<TweenScale>().ResetToBeginning();
                gameObject.GetComponent<TweenScale>().Play();
                // Coins are deducted after the purchase flag and selection are written, reading
                // the balance fresh from prefs.
                PlayerPrefsHelper.SetInt("PayScores",PlayerPrefsHelper.GetInt("PayScores",0)-praise);
            }
            else
            {
                SoundPlayer.Instance.Play("menu_buy_fail", 1);
            }
        }
        else
        {
            // Already owned: clicking the selected trick clears its key to 0, and clicking any
            // other owned trick selects it instead.
            if (number == 1 || number == 2)
            {
                if (PlayerPrefsHelper.GetFloat("Select", 0) == number / 2f)
                {
                    PlayerPrefsHelper.SetFloat("Select", 0);
                }
                else
                {
                    PlayerPrefsHelper.SetFloat("Select", number / 2f);
                }
                
            }
            else
            {
                if(PlayerPrefsHelper.GetFloat("Select_slide",0) == (number - 2) / 2f)
               {
                    PlayerPrefsHelper.SetFloat("Select_slide", 0);
                }
                else
                {
                    PlayerPrefsHelper.SetFloat("Select_slide", (number - 2) / 2f);
                }
            }
        }
        print(PlayerPrefsHelper.GetFloat("Select", 0));
        print(PlayerPrefsHelper.GetFloat("Select_slide", 0));
    }
}
