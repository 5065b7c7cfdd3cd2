/*
 * Shows a product's localized price on an NGUI label every frame, or a no-network texture instead
 * when the device reports no internet reachability. Start turns the first set category flag into a
 * product index. Update looks that index up in the shop singleton's non-consumable data and
 * switches the label, the no-network texture and the optional stroke texture on or off together.
 */
using UnityEngine;

public class LabelPrice : MonoBehaviour {

    private int iapNumber;
    [Header("Price Catergroy")]
    public bool noads;
    public bool energy;
    public bool fullpack;

    public UITexture noNet;
    public UITexture stroke;

    [Header("Custom Price")]
    public bool CustomePrice;
    public float factor;

	// Use this for initialization
	void Start () {
        // Flags are checked in order, so if several are set the earliest wins. If none is set the
        // index keeps its default of 0, the same as noads.
        if (noads) {
            iapNumber = 0;
        }
        else if (energy) {
            iapNumber = 1;
        }
        else if (fullpack) {
            iapNumber = 2;
        }
	}
	
	// Update is called once per frame
	void Update () {
        if (!CustomePrice)
        {
            // Reachability is checked on every frame, so the display changes as soon as the
            // connection comes back or drops.
            if (Application.internetReachability != NetworkReachability.NotReachable)
            {
                noNet.enabled = false;
                GetComponent<UILabel>().enabled = true;
                GetComponent<UILabel>().text = UnityIAPShop.Instance.GetNonConsumableData(iapNumber).metadata.localizedPriceString;
                // Stroke is optional, and the check lets it be left unassigned.
                if (stroke) { stroke.enabled = true; }
            }
            else
            {
                noNet.enabled = true;
                GetComponent<UILabel>().enabled = false;
                if (stroke) { stroke.enabled = false; }
            }             
        }
        else
        {
            if(Application.internetReachability != NetworkReachability.NotReachable)
            {
                noNet.enabled = false;
                GetComponent<UILabel>().enabled = true;
                GetComponent<UILabel>().text = UnityIAPShop.Instance.GetNonConsumableData(iapNumber).metadata.localizedPriceString;
                if (stroke) { stroke.enabled = true; }
            }
            else
            {
                noNet.enabled = true;
                GetComponent<UILabel>().enabled = false;
                if (stroke) { stroke.enabled = false; }
            }
        }
	}
}
