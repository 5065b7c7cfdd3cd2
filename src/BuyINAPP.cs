/*
 * Shop tile for real-money products, identified by the number in the object name. FixedUpdate
 * polls PlayerPrefs every physics step and shows each tile as bought or buyable: tile 1 follows
 * NoAds, tile 2 costume 3, tile 3 booster 3, tile 4 needs both booster 3 and costume 3, and tile 5
 * needs those two plus NoAds. BuyINAPPItemsAds starts the no-ads purchase through UnityIAPShop,
 * and BuyINAPPAds records the no-ads purchase and hides the tile's price.
 */
using UnityEngine;

public class BuyINAPP : MonoBehaviour
{
    //продукт
    public string Id;

    //смонтированная вещь
    public GameObject gal;
    public GameObject coin;
    public GameObject noNet;
	
	private BoxCollider box;

	//индекс в массиве
	private int number;

    // Use this for initialization
    void Start()
    {
        // The name must parse as an integer; numbers outside 1 to 5 leave the tile untouched by
        // FixedUpdate.
        number = int.Parse((gameObject).name);
		box = gameObject.GetComponent<BoxCollider> ();
    }

    //FixedUpdate
    void FixedUpdate()
    {
        if (number == 1)
        {
            // Bought state: price label and collider off so the tile can no longer be clicked,
            // check marker shown, coin and no-network icons hidden.
            if (PlayerPrefsHelper.GetInt("NoAds", 0) == 1)
            {
                gameObject.GetComponentInChildren<UILabel>().enabled = false;
                gameObject.GetComponent<BoxCollider>().enabled = false;
                if (coin != null) coin.SetActive(false);
                if (gal != null) gal.SetActive(true);
                if (noNet != null) noNet.SetActive(false);
            }
            else
            {
                // Not bought: every element is set back, so clearing the pref re-opens the tile on
                // the next physics step.
                gameObject.GetComponentInChildren<UILabel>().enabled = true;
                gameObject.GetComponent<BoxCollider>().enabled = true;
                if (coin != null) coin.SetActive(true);
                if (gal != null) gal.SetActive(false);
                if (noNet != null) noNet.SetActive(true);
            }
        }
        else if (number == 2)
        {
            // Tile 2 is tied to the costume 3 ownership key, the same key the costume shop writes.
            if (PlayerPrefsHelper.GetInt("cos" + 3 + "enabled", 0) == 1)
            {
                gameObject.GetComponentInChildren<UILabel>().enabled = false;
                gameObject.GetComponent<BoxCollider>().enabled = false;
                if (coin != null) coin.SetActive(false);
                if (gal != null) gal.SetActive(true);
                if (noNet != null) noNet.SetActive(false);
            }
            else
            {
                gameObject.GetComponentInChildren<UILabel>().enabled = true;
                gameObject.GetComponent<BoxCollider>().enabled = true;
                if (coin != null) coin.SetActive(true);
                if (gal != null) gal.SetActive(false);
                if (noNet != null) noNet.SetActive(true);
            }
        }
        else if (number == 3)
        {
            if (PlayerPrefsHelper.GetInt("boot" + 3 + "enabled", 0) == 1)
            {
                gameObject.GetComponentInChildren<UILabel>().enabled = false;
                gameObject.GetComponent<BoxCollider>().enabled = false;
                if (coin != null) coin.SetActive(false);
                if (gal != null) gal.SetActive(true);
                if (noNet != null) noNet.SetActive(false);
            }
            else
            {
                gameObject.GetComponentInChildren<UILabel>().enabled = true;
                gameObject.GetComponent<BoxCollider>().enabled = true;
                if (coin != null) coin.SetActive(true);
                if (gal != null) gal.SetActive(false);
                if (noNet != null) noNet.SetActive(true);
            }
        }
        else if (number == 4)
        {
            // Bundle tiles count as bought only when every item they contain is owned, so owning
            // booster 3 alone still leaves tile 4 open.
            if (PlayerPrefsHelper.GetInt("boot" + 3 + "enabled", 0) == 1 && PlayerPrefsHelper.GetInt("cos" + 3 + "enabled", 0) == 1)
            {
                gameObject.GetComponentInChildren<UILabel>().enabled = false;
                gameObject.GetComponent<BoxCollider>().enabled = false;
                if (coin != null) coin.SetActive(false);
                if (gal != null) gal.SetActive(true);
                if (noNet != null) noNet.SetActive(false);
            }
            else
            {
                gameObject.GetComponentInChildren<UILabel>().enabled = true;
                gameObject.GetComponent<BoxCollider>().enabled = true;
                if (coin != null) coin.SetActive(true);
                if (gal != null) gal.SetActive(false);
                if (noNet != null) noNet.SetActive(true);
            }
        }
        else if (number == 5)
        {
            // Requires booster 3, costume 3 and NoAds together.
            if (PlayerPrefsHelper.GetInt("boot" + 3 + "enabled", 0) == 1 && PlayerPrefsHelper.GetInt("cos" + 3 + "enabled", 0) == 1 && PlayerPrefsHelper.GetInt("NoAds", 0) == 1)
            {
                gameObject.GetComponentInChildren<UILabel>().enabled = false;
                gameObject.GetComponent<BoxCollider>().enabled = false;
                if (coin != null) coin.SetActive(false);
                if (gal != null) gal.SetActive(true);
                if (noNet != null) noNet.SetActive(false);
            }
            else
            {
                gameObject.GetComponentInChildren<UILabel>().enabled = true;
                gameObject.GetComponent<BoxCollider>().enabled = true;
                if (coin != null) coin.SetActive(true);
                if (gal != null) gal.SetActive(false);
                if (noNet != null) noNet.SetActive(true);
            }
        }
    }

    void Update()
    {

    }
	
	//Buy INAPP Ads
	public void BuyINAPPAds(PELLATORItemBase temp)  {
		// Saving NoAds here means FixedUpdate's tile 1 branch keeps the tile in the bought state
		// from the next physics step on.
		AMEvents.Ad.Banner.DisableAd();
		PlayerPrefsHelper.SetInt("NoAds", 1);
		// Enabling, resetting and playing the TweenScale gives the bought tile a scale animation.
		gameObject.GetComponent<TweenScale>().enabled = true;
		gameObject.GetComponent<TweenScale>().ResetToBeginning();
		gameObject.GetComponent<TweenScale>().Play();
		gameObject.GetComponentInChildren<UILabel>().enabled = false;
		gameObject.GetComponent<BoxCollider>().enabled = false;
		if (coin != null) coin.SetActive(false);
    }
	
	//Buy INAPP list
	public void BuyINAPPItemsAds(string inId){
		// No purchase starts when NoAds is already saved or when neither a local network nor
		// carrier data is reachable; the tap then does nothing.
		if (PlayerPrefsHelper.GetInt("NoAds", 0) == 0) {
			if (Application.internetReachability == NetworkReachability.ReachableViaLocalAreaNetwork || Application.internetReachability == NetworkReachability.ReachableViaCarrierDataNetwork) {
				UnityIAPShop.Instance.BuyNonConsumable(PurchaseId.NoAds);
			}
		}
	}
}
