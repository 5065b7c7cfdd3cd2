/*
 * Keeps one persistent store manager that picks a store backend, gathers all configured items into
 * one list, and forwards buying and restoring to that backend. Awake keeps the first instance and
 * destroys later copies. Init then chooses the fake store or the Unity IAP store, hooks the static
 * onInit callback into it and passes every item to the backend. FindItemByID searches the combined
 * list, so lookups only find items after Init has run.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class PELLATORStoreManager : MonoBehaviour
{
    public static PELLATORStoreManager Instance;

    internal PELLATORStoreBase store;

    public bool inited
    {
        get
        {
            // Valid only after Init has assigned store; before that the read throws.
            return store.inited;
        }
    }

    public bool fakeStore = false;

    public PELLATORItemConsumable[] consumables;
    public PELLATORItemNonconsumable[] nonconsumables;
    public PELLATORItemSubscription[] subscriptions;

    public List<PELLATORItemBase> all = new List<PELLATORItemBase>();

    public static Action<bool> onRestorePurchases = delegate { };
    public static Action<bool> onInit = delegate { };

    /// <summary>
    /// Returns the first item, in consumable, non-consumable, subscription order, whose in-app id
    /// or any per-store id equals the argument, or null if none match.
    /// </summary>
    public PELLATORItemBase FindItemByID(string id)
    {
        foreach (var item in all)
        {
            if (item.id == id)
            {
                return item;
            } 

            if(item.idTVOS == id)
            {
                return item;
            }

            if(item.idAmazon == id)
            {
                return item;
            }

            if(item.idIOS == id)
            {
                return item;
            }

            if(item.idOSX == id)
            {
                return item;
            }

            if(item.idGooglePlay == id)
            {
                return item;
            }

            if(item.idWindowsStore == id)
            {
                return item;
            }
        }

        return null;
    }

    void Awake()
    {
        if (Instance)
        {
            Destroy(this.gameObject);
        }
        else
        {
            Instance = this;
            DontDestroyOnLoad(this.gameObject);
            Init();
        }
    }

    void Init()
    {
        if (fakeStore)
        {
            store = new PELLATORStoreFake();
        }
        else if (Application.platform == RuntimePlatform.Android)
        {
            store = new PELLATORStoreUIAP();
        }
        else
        {
            store = new PELLATORStoreUIAP();
        }
        
        // Adds the handlers that onInit holds at this moment; handlers added to the static field
        // afterwards are not passed on to the store.
        store.onInit += onInit;
  
        // AddRange throws on a null array, so all three arrays must be assigned, even if they are
        // empty.
        all.AddRange(consumables);
        all.AddRange(nonconsumables);
        all.AddRange(subscriptions);

        Debug.Log("[DDDSTORE]: trying to init store");
        store.Init(all.ToArray());
    }

    public void UpdateItemInformation(PELLATORItemBase item, string locTitle, string locDescription, string locPrice)
    {
        item.Title = locTitle;
        item.description = locDescription;
        item.price = locPrice;
    }

    public void BuyItem(PELLATORItemBase item, Action<PELLATORItemBase> success, Action<PELLATORItemBase> failure = null)
    {
        store.Buy(item, success, failure);
    }

    public void Restore()
    {
        bool val = store.Restore();
        // Sends the backend's restore result to every onRestorePurchases subscriber.
        onRestorePurchases(val);
    }
}
