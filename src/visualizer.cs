/*
 * Shows the state of one store item in a Text on the same object every frame. The item is looked
 * up by id once, in Start. Consumables show the shared PELLATORGold total rather than a per-item
 * value, while non-consumables and subscriptions show their bought flag.
 */
using UnityEngine;
using UnityEngine.UI;


public class visualizer : MonoBehaviour
{
    public string id;
    PELLATORItemBase item;
    Text t;

    void Start()
    {
        t = GetComponent<Text>();
        // Depends on PELLATORStoreManager's Awake having built its item list before this Start
        // runs.
        item = PELLATORStoreManager.Instance.FindItemByID(id);
    }

    void Update()
    {
        string text = "not bought";

        if (item.type == UnityEngine.Purchasing.ProductType.Consumable)
        {
            text = "value= " + PELLATORGold.Value;


        }
        else if (item.type == UnityEngine.Purchasing.ProductType.NonConsumable)
        {
            var c = item as PELLATORItemNonconsumable;
            text = "bought= " + c.bought;
        }
        else if (item.type == UnityEngine.Purchasing.ProductType.Subscription)
        {
            var c = item as PELLATORItemSubscription;
            text = "bought= " + c.bought;
        }

        t.text = text;
    }
}
