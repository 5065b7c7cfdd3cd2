/*
 * Defines purchasable store items: a base class holds the in-app id, the per-store product ids and
 * the display text, and three subclasses map to Unity IAP product types. Ownership goes through
 * the abstract bought property. Consumables never report ownership, while non-consumables and
 * subscriptions keep a boolean in PlayerPrefs keyed by their in-app id.
 */
using UnityEngine.Purchasing;
using System;

public abstract class PELLATORItemBase
{
    public ProductType type{get{return GetItemType();}}

    [UnityEngine.Header("ID в аппе")]
    public string id;
    [UnityEngine.Header("ID на маркете")]
    public string idOSX;
    public string idIOS;
    public string idAmazon;
    public string idTVOS;
    public string idGooglePlay;
    public string idWindowsStore;
    public string Title;

    /// <summary>
    /// Not serialized, so description and price are not saved with the asset; they are filled at
    /// runtime, for example by PELLATORStoreFake.Init or
    /// PELLATORStoreManager.UpdateItemInformation.
    /// </summary>
    [NonSerialized]
    public string description;
    [NonSerialized]
    public string price;

    public bool bought
    {
        get
        {
            return GetBought();
        }

        set
        {
            SetBought(value);
        }
        
    }

    protected abstract ProductType GetItemType();

    protected abstract bool GetBought();

    protected abstract void SetBought(bool val);
}

[Serializable]
public class PELLATORItemConsumable : PELLATORItemBase
{
    [UnityEngine.Space]
    public int value;

    protected override ProductType GetItemType()
    {
        return ProductType.Consumable;
    }

    /// <summary>
    /// Always reads false and the setter below discards writes, so a consumable never shows as
    /// owned.
    /// </summary>
    protected override bool GetBought()
    {
        return false;
    }

    protected override void SetBought(bool val)
    {
    }
}

[Serializable]
public class PELLATORItemNonconsumable : PELLATORItemBase
{
    protected override ProductType GetItemType()
    {
        return ProductType.NonConsumable;
    }

    protected override bool GetBought()
    {
        // The key includes the id, so items sharing an id share one flag; the prefix keeps it
        // separate from a subscription with the same id.
        return PlayerPrefsHelper.GetBool("InApp.NonConsumable." + id);
    }

    protected override void SetBought(bool val)
    {
        PlayerPrefsHelper.SetBool("InApp.NonConsumable." + id, val);
    }
}

[Serializable]
public class PELLATORItemSubscription : PELLATORItemBase
{
    protected override ProductType GetItemType()
    {
        return ProductType.Subscription;
    }

    protected override bool GetBought()
    {
        return PlayerPrefsHelper.GetBool("InApp.Subscription." + id);
    }

    protected override void SetBought(bool val)
    {
        PlayerPrefsHelper.SetBool("InApp.Subscription." + id, val);
    }
}
