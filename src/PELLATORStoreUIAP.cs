/*
 * Adapts the PELLATOR store base class to Unity IAP. Init registers each item that has a Windows
 * Store ID and starts asynchronous initialization. OnInitialized keeps the controller and passes
 * localized titles, descriptions and prices to the store manager. Buy starts a purchase, and the
 * isPurchasing flag keeps it to one at a time. The outcome arrives through ProcessPurchase or
 * OnPurchaseFailed, each of which clears the flag and maps the product ID back to an item.
 */
using UnityEngine;
using UnityEngine.Purchasing;
using System;

public class PELLATORStoreUIAP : PELLATORStoreBase, IStoreListener
{
    // store object
    private IStoreController m_StoreController;
    private IExtensionProvider m_StoreExtensionProvider;
    // apple
    private IAppleExtensions m_AppleExtensions;

    public PELLATORStoreUIAP() : base() { }

    public override void Init(PELLATORItemBase[] items)
    {
        ConfigurationBuilder builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());

        // Turns on the Microsoft store's mock billing and sets the fake-store UI mode; the later
        // StandardUser assignment is the one in effect.
        builder.Configure<IMicrosoftConfiguration>().useMockBillingSystem = true;
        StandardPurchasingModule.Instance().useFakeStoreUIMode = FakeStoreUIMode.DeveloperUser;
        StandardPurchasingModule.Instance().useFakeStoreUIMode = FakeStoreUIMode.StandardUser;

        foreach (PELLATORItemBase i in items)
        {
            // Items with an empty Windows Store ID are not registered, so they get no metadata and
            // cannot be bought. Each product maps its own id to the store-specific id under
            // "WinRT".
            if (i.idWindowsStore != string.Empty)
                builder.AddProduct(i.id, i.type, new IDs() { { i.idWindowsStore, "WinRT" } });
        }

        Debug.Log("[DDDSTORE]: initialization");
        // This returns before initialization completes; the result arrives later in OnInitialized
        // or OnInitializeFailed on this object.
        UnityPurchasing.Initialize(this, builder);
    }

    public override void Buy(PELLATORItemBase i, Action<PELLATORItemBase> c, Action<PELLATORItemBase> f)
    {
        // A second Buy while a purchase is pending is dropped without calling either callback.
        if (isPurchasing)
        {
            return;
        }

        isPurchasing = true;

        base.Buy(i, c, f);

        // m_StoreController is set only in OnInitialized, so Buy throws here if called before
        // initialization succeeds.
        Product product = m_StoreController.products.WithID(i.id);

        if (product != null && product.availableToPurchase)
        {
            Debug.Log("[DDDSTORE]: initiating purchase of " + product.definition.id);
            m_StoreController.InitiatePurchase(product);
        }
        else
        {
            Debug.LogError("[DDDSTORE]: cant buy product");
        }
    }

    // metod called when billing init fails
    public void OnInitializeFailed(InitializationFailureReason error)
    {
        InitializeFailed();

        Debug.Log("[DDDSTORE]: Billing failed to initialize!");
        switch (error)
        {
            case InitializationFailureReason.AppNotKnown:
                Debug.LogError("[DDDSTORE]: Is your App correctly uploaded on the relevant publisher console?");
                break;
            case InitializationFailureReason.PurchasingUnavailable:
                Debug.Log("[DDDSTORE]: Billing disabled!");
                break;
            case InitializationFailureReason.NoProductsAvailable:
                Debug.Log("[DDDSTORE]: No products available for purchase!");
                break;
        }
    }

    // metod called when purchase completes
    public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e)
    {
        base.Purchase(PELLATORStoreManager.Instance.FindItemByID(e.purchasedProduct.definition.id));

        isPurchasing = false;

        // Returning Complete tells Unity IAP the purchase has been handled and need not be
        // delivered again.
        return PurchaseProcessingResult.Complete;
    }

    // metod called when purchase of item is failed
    public void OnPurchaseFailed(Product i, PurchaseFailureReason p)
    {
        // The flag is cleared before the failure handler runs, so that handler can start another
        // purchase.
        isPurchasing = false;
        PurchaseFailed(PELLATORStoreManager.Instance.FindItemByID(i.definition.id));
    }

    // metod called when billing is inited
    public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
    {
        m_StoreController = controller;
        m_StoreExtensionProvider = extensions;

        base.Initialized();

        Debug.Log("[DDDSTORE]: Available items:");
        foreach (var item in controller.products.all)
        {
            // Only products available to purchase are logged and passed to the store manager;
            // other products are not updated.
            if (item.availableToPurchase)
            {
                Debug.Log(string.Join(" - ",
                    new[]
                    {
                        item.metadata.localizedTitle,
                        item.metadata.localizedDescription,
                        item.metadata.isoCurrencyCode,
                        item.metadata.localizedPrice.ToString(),
                        item.metadata.localizedPriceString,
                        item.definition.type.ToString()
                    }));

                PELLATORStoreManager.Instance.UpdateItemInformation(
                    PELLATORStoreManager.Instance.FindItemByID(item.definition.id),
                    item.metadata.localizedTitle,
                    item.metadata.localizedDescription,
                    item.metadata.localizedPriceString);
            }
        }
    }

    private void OnDeferred(Product item)
    {
        Debug.Log("[DDDSTORE]: Purchase deferred: " + item.definition.id);
    }

    public override bool Restore()
    {
        bool result = false;

        // This uses the Apple extension; the callback records the outcome in result and logs it.
        m_StoreExtensionProvider.GetExtension<IAppleExtensions>().RestoreTransactions((bool r) =>
        {
            if (r)
            {
                result = true;
                Debug.Log("[DDDSTORE]: restoration process succeeded");
            }
            else
            {
                result = false;
                Debug.Log("[DDDSTORE]: restoration failed");
            }
        });

        return result;
    }
}
