/*
 * Shows a product's localized price in a uGUI Text, or a no-network object instead. Start caches
 * the Text on this object and turns the first set category flag into a product index from 0 to 7.
 * Every frame, PriceParser fills the text from the shop singleton's non-consumable data.
 */
using UnityEngine;
using UnityEngine.UI;

public class LabelPriceCanvas : MonoBehaviour
{

    private int iapNumber;
    private Text price;
    [Header("Price Catergroy")]
    public bool noads;
    public bool energy;
    public bool fullpack;
    public bool traceur1;
    public bool traceur2;
    public bool traceur3;
    public bool traceur4;
    public bool traceur5;
    public GameObject noNet;

    // Use this for initialization
    void Start()
    {
        price = GetComponent<Text>();
        // The earliest set flag wins, and with none set the index stays 0. For example, energy and
        // traceur2 both set gives index 1.
        if (noads)
        {
            iapNumber = 0;
        }
        else if (energy)
        {
            iapNumber = 1;
        }
        else if (fullpack)
        {
            iapNumber = 2;
        }
        else if (traceur1)
        {
            iapNumber = 3;
        }
        else if (traceur2)
        {
            iapNumber = 4;
        }
        else if (traceur3)
        {
            iapNumber = 5;
        }
        else if (traceur4)
        {
            iapNumber = 6;
        }
        else if (traceur5)
        {
            iapNumber = 7;
        }
    }

    // Update is called once per frame
    void Update()
    {
        PriceParser();
    }

    private void PriceParser()
    {
        // If the shop singleton is missing, the price is hidden and the no-network object shown,
        // just as when offline.
        if (UnityIAPShop.Instance)
        {
            if (Application.internetReachability != NetworkReachability.NotReachable)
            {
                noNet.SetActive(false);
                price.enabled = true;
                price.text = UnityIAPShop.Instance.GetNonConsumableData(iapNumber).metadata.localizedPriceString;
            }
            else
            {
                noNet.SetActive(true);
                price.enabled = false;
            }
        }
        else
        {
            noNet.SetActive(true);
            price.enabled = false;
        }
    }
}
