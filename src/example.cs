/*
 * Sample component that drives PELLATORStoreManager from UI calls. It logs restore results, prints
 * an item's title, description and price, and buys items by id. When the item with id gold
 * completes, it adds that consumable's value to PELLATORGold. PELLATORStoreManager.Instance must
 * exist before any of these methods is called.
 */
using UnityEngine;


public class example : MonoBehaviour
{
    void Start()
    {
        PELLATORStoreManager.onRestorePurchases += OnRestorePurchases;
    }

    void Update()
    {

    }

    public void ResetPlayerPrefs()
    {
        PlayerPrefsHelper.DeleteAll();
    }

    public void GetInfo(string id)
    {
        var item = PELLATORStoreManager.Instance.FindItemByID(id);
        var t = item.Title;
        var d = item.description;
        var p = item.price;

        if (item.type == UnityEngine.Purchasing.ProductType.Consumable)
        {
            var c = item as PELLATORItemConsumable;
            var v = c.value.ToString();
        }
        else if (item.type == UnityEngine.Purchasing.ProductType.NonConsumable)
        {
           var c = item as PELLATORItemNonconsumable;
           var v = c.bought.ToString();
        }

        Debug.Log("Item " + t + "\n" + d + " price = " + p);
    }

    public void Buy(string id)
    {
        var item = PELLATORStoreManager.Instance.FindItemByID(id);
        if (item != null)
        {
            // No failure callback is passed, so only successful purchases are reported back to
            // this component.
            PELLATORStoreManager.Instance.BuyItem(item, OnDone, null);
        }
        else
        {
            Debug.LogError("Айтемы то назначь сначала");
        }
    }

    void OnDone(PELLATORItemBase item)
    {
        // Only the item with in-app id gold credits currency; the as cast stops a non-consumable
        // with that id from adding anything.
        if (item.id == "gold")
        {
            var cons = item as PELLATORItemConsumable;
            if (cons != null)
            {
                PELLATORGold.Value += cons.value;
            }
        }

        Debug.Log("done");
    }

    void OnFail(PELLATORItemBase item)
    {
        Debug.Log("fail with " + item.id);
    }

    void OnRestorePurchases(bool result)
    {
        if (result)
        {
            Debug.Log("succesfully restored");
        }
        else
        {
            Debug.Log("failed to restore");
        }
    }
}
