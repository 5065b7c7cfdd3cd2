/*
 * Runs the game's in-app store on Unity IAP and acts as the store listener that UnityPurchasing
 * calls back. InitBiller registers each logical product ID together with its per-store IDs, which
 * are paired by array position, and then starts asynchronous initialization. OnInitialized stores
 * the controller and extensions that every buy, query and restore call needs first.
 * ProcessPurchase checks the receipt on some platforms and then finds the product's index in its
 * logical ID array. It saves ownership of non-consumables in PlayerPrefs and signals the result
 * through BuyInapp, purchaseDone and the inspector event. Instance is a single persistent object
 * kept by Awake.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Purchasing;
using UnityEngine.Purchasing.Security;

public class UnityIAPShop : MonoBehaviour, IStoreListener
{
    /// <summary>
    /// ProcessPurchase uses this to check receipts; an IAPSecurityException from Validate makes it
    /// treat the purchase as invalid.
    /// </summary>
    private CrossPlatformValidator validator;

    /// <summary>
    /// Logical consumable IDs. Position i here pairs with position i of every per-store consumable
    /// array in InitBiller. BuyConsumable and ProcessConsumableProduct use that same index, so
    /// BuyConsumable(1) buys "medium_gold_pack".
    /// </summary>
    public readonly static string[] idConsumable = new string[] { "small_gold_pack",
                                                                  "medium_gold_pack",
                                                                  "large_gold_pack",
                                                                  };

    /// <summary>
    /// Starts with an empty handler so it can be raised without a null check. Callers receive the
    /// index of the non-consumable.
    /// </summary>
    public static event BuyEvent BuyInapp = delegate { };
    /// <summary>
    /// Starts with an empty handler as well. OnPurchaseFailed raises it only for non-consumables.
    /// </summary>
    public static event FailEvent FailInapp = delegate { };
    /// <summary>
    /// Google Play consumable IDs, matched to idConsumable by position, so changing the order
    /// changes which product is bought.
    /// </summary>
    readonly string[] idGPConsumable = new string[] { "small_gold_pack",
                                                      "medium_gold_pack",
                                                      "large_gold_pack",
                                                      };
    /// <summary>
    /// Amazon consumable IDs, matched to idConsumable by position.
    /// </summary>
    readonly string[] idAmazonConsumable = new string[] { "com.pridanix.RobotFighting2MinibotBattle3D.small",
                                                          "com.pridanix.RobotFighting2MinibotBattle3D.medium",
                                                          "com.pridanix.RobotFighting2MinibotBattle3D.large",
                                                          };
    /// <summary>
    /// Apple App Store consumable IDs, matched to idConsumable by position.
    /// </summary>
    readonly string[] idIOSConsumable = new string[] { "mobi.zensaria.RobotFighting2MinibotBattle3D.medgp",
                                                       "mobi.zensaria.RobotFighting2MinibotBattle3D.largegp",
                                                       "mobi.zensaria.RobotFighting2MinibotBattle3D.enorgp",
                                                       };
    /// <summary>
    /// Mac App Store consumable IDs, matched to idConsumable by position.
    /// </summary>
    readonly string[] idMacConsumable = new string[] { "mobi.zensaria.RobotFighting2MinibotBattle3Dinapp.small",
                                                       "mobi.zensaria.RobotFighting2MinibotBattle3Dinapp.med",
                                                       "mobi.zensaria.RobotFighting2MinibotBattle3Dinapp.large",
                                                       };
    /// <summary>
    /// Windows store consumable IDs, matched to idConsumable by position.
    /// </summary>
    readonly string[] idWPConsumable = new string[] { "com.pridanix.RobotFighting2.mediumpack",
                                                      "com.pridanix.RobotFighting2.largepack",
                                                      "com.pridanix.RobotFighting2.enourmouspack",
                                                       };

    /// <summary>
    /// Logical non-consumable IDs. The index is passed to BuyInapp, and each ID also forms the
    /// PlayerPrefs key "IsPurchased_" + id.
    /// </summary>
    public static readonly string[] idNonConsumable = new string[] { "no_ads", 
                                                                     "energy",
                                                                     "full_pack",
                                                                     "traceur1",
                                                                     "traceur2",
                                                                     "traceur3",
                                                                     "traceur4",
                                                                     "traceur5"
                                                                     };
    /// <summary>
    /// Google Play non-consumable IDs, one for each logical ID in the same order.
    /// </summary>
    readonly string[] idGPNonConsumable = new string[] { "no_ads",
                                                        "energy",
                                                        "full_pack",
                                                        "traceur1",
                                                        "traceur2",
                                                        "traceur3",
                                                        "traceur4",
                                                        "traceur5"
                                                        };
    /// <summary>
    /// Has only one entry, so the Length &gt; i guard in InitBiller gives an Amazon ID only to
    /// index 0 ("no_ads"). The other seven get no Amazon override.
    /// </summary>
    readonly string[] idAmazonNonConsumable = new string[] { "com.pridanix.RobotFighting2MinibotBattle3D.largenoads",
                                                              };
    /// <summary>
    /// Eight Apple IDs, matched by position to the eight logical non-consumables.
    /// </summary>
    readonly string[] idIOSNonConsumable = new string[] { "mobi.zensaria.ParkourSimulator3Damzmpb.noads",
                                                          "mobi.zensaria.ParkourSimulator3Damzmpb.energy",
                                                          "mobi.zensaria.ParkourSimulator3Damzmpb.unlimited",
                                                          "mobi.zensaria.ParkourSimulator3Damzmpb.tr1",
                                                          "mobi.zensaria.ParkourSimulator3Damzmpb.tr2",
                                                          "mobi.zensaria.ParkourSimulator3Damzmpb.tr3",
                                                          "mobi.zensaria.ParkourSimulator3Damzmpb.tr4",
                                                          "mobi.zensaria.ParkourSimulator3Damzmpb.tr5"
                                                          };
    /// <summary>
    /// Has only one entry, so only "no_ads" gets a Mac App Store ID.
    /// </summary>
    readonly string[] idMacNonConsumable = new string[] { "mobi.zensaria.RobotFighting2MinibotBattle3D.removeads",
                                                           };
    /// <summary>
    /// Has only one entry, so only "no_ads" gets a Windows store ID.
    /// </summary>
    readonly string[] idWPNonConsumable = new string[] { "com.pridanix.RobotFighting2.noads",
                                                          };
    /// <summary>
    /// Logical subscription IDs. Index 0 is the only case that ProcessSubscriptionProduct
    /// recognises.
    /// </summary>
    public static readonly string[] idSubscription = new string[] { "Subscription #1" };
    readonly string[] idIOSSubscription = new string[] { "com.example.exampleApp.iossubscription1" };
    readonly string[] idMacSubscription = new string[] { "com.example.exampleApp.macsubscription1" };

    /// <summary>
    /// Set by the first Awake and kept across scene loads.
    /// </summary>
    public static UnityIAPShop Instance = null;
    private readonly float reinitTime = 10f;

    /// <summary>
    /// Never assigned elsewhere here, so the Unity Channel branch of the validation test in
    /// ProcessPurchase depends on this value.
    /// </summary>
    private bool m_IsUnityChannelSelected = false;
    /// <summary>
    /// Set in Awake. It is one of the conditions that turns on receipt validation in
    /// ProcessPurchase.
    /// </summary>
    private bool m_IsGooglePlayStoreSelected;
    private bool m_FetchReceiptPayloadOnPurchase;
    /// <summary>
    /// Written in ProcessPurchase together with m_LastReceipt, holding the data of the most recent
    /// purchase.
    /// </summary>
    private string m_LastTransationID;
    private string m_LastReceipt;
    private bool m_PurchaseInProgress;

    /// <summary>
    /// Gates most of the diagnostic logging. Error logs and the receipt dumps in ProcessPurchase
    /// are written regardless.
    /// </summary>
    public bool logDebug;
    [Space]
    public bool disableInAppPurchase;
    /// <summary>
    /// When set, OnInitializeFailed calls InitBiller again straight away, with no delay.
    /// </summary>
    public bool reinitOnFail;
    [Space]
    public UnityPurchaseEvent onProductPurchased;

    [System.Serializable]
    public class UnityPurchaseEvent : UnityEvent<Product>
    {
    }

    /// <summary>
    /// Has no default handler, so it is checked for null before it is raised. It carries false
    /// after a consumable and true after a non-consumable.
    /// </summary>
    public static event System.Action<bool> purchaseDone;

    /// <summary>
    /// Set to true by OnInitialized, and to false when purchasing is disabled or initialization
    /// fails.
    /// </summary>
    public bool shopPresent
    {
        get
        {
            return _shopPresent;
        }
        set
        {
            _shopPresent = value;
        }
    }


    /// <summary>
    /// Only logs for indices 0 to 2. It raises purchaseDone(false) after the switch for every
    /// index, including an unknown one. Any reward for a consumable therefore has to come from
    /// purchaseDone or onProductPurchased subscribers.
    /// </summary>
    private void ProcessConsumableProduct(int consumableIndex)
    {
        switch (consumableIndex)
        {
            case 0:
                Debug.Log("Consumable Product #1 added!");
                break;

            case 1:
                Debug.Log("Consumable Product #2 added!");
                break;

            case 2:
                Debug.Log("Consumable Product #2 added!");
                break;

            default:
                Debug.LogError("Incorrect consumable product index! [" + consumableIndex + "]");
                break;
        }
        if (purchaseDone != null)
            purchaseDone(false);
    }

    /// <summary>
    /// Passes the index unchanged to BuyInapp for 0 to 7; for example "traceur3" is at position 5
    /// and raises BuyInapp(5). purchaseDone(true) follows even when the index falls to the default
    /// case.
    /// </summary>
    private void ProcessNonConsumableProduct(int nonConsumableIndex)
    {
        switch (nonConsumableIndex)
        {

            case 0:
                BuyInapp(0);
                break;

            case 1:
                BuyInapp(1);
                break;

            case 2:
                BuyInapp(2);
                break;

            case 3:
                BuyInapp(3);
                break;

            case 4:
                BuyInapp(4);
                break;

            case 5:
                BuyInapp(5);
                break;

            case 6:
                BuyInapp(6);
                break;

            case 7:
                BuyInapp(7);
                break;


            default:
                Debug.LogError("Incorrect non-consumable product index! [" + nonConsumableIndex + "]");
                break;
        }
        if (purchaseDone != null)
            purchaseDone(true);
    }

    /// <summary>
    /// Only logs and raises no event, so subscription purchases reach other code only through
    /// onProductPurchased.
    /// </summary>
    private void ProcessSubscriptionProduct(int subscriptionIndex)
    {
        switch (subscriptionIndex)
        {
            case 0:
                Debug.Log("Subscription Product #1 unlocked!");
                break;

            default:
                Debug.LogError("Incorrect subscription product index! [" + subscriptionIndex + "]");
                break;
        }
    }

    /// <summary>
    /// Stays null until OnInitialized. IsInitialized requires both this and extensions.
    /// </summary>
    private IStoreController controller;
    private IExtensionProvider extensions;
    private bool _shopPresent;

    #region Unity Methods
    /// <summary>
    /// Keeps one instance alive across scenes. Any later copy destroys its own GameObject and
    /// leaves Instance unchanged.
    /// </summary>
    void Awake()
    {
        var module = StandardPurchasingModule.Instance();
        // True only on Android with the purchasing module set to Google Play. Other Android stores
        // do not count.
        m_IsGooglePlayStoreSelected = Application.platform == RuntimePlatform.Android && module.androidStore == AndroidStore.GooglePlay;

        string pkgName = UnityEngine.Application.identifier;

        if (Instance == null)
        {
            Instance = this;
            DontDestroyOnLoad(gameObject);
        }
        else
        {
            Destroy(gameObject);
        }
    }

    /// <summary>
    /// Initialization happens here instead of in Awake, so a duplicate that Awake has destroyed
    /// does not rely on being the singleton.
    /// </summary>
    void Start()
    {
        if (disableInAppPurchase)
        {
            shopPresent = false;
            return;
        }
        InitBiller();
    }


    /// <summary>
    /// Writes PlayerPrefs to disk so the IsPurchased_ flags set in ProcessPurchase survive after
    /// the app closes.
    /// </summary>
    void OnDestroy()
    {
        UnityEngine.PlayerPrefs.Save();
    }
    #endregion



    /// <summary>
    /// Returns at once if already initialized. Otherwise it registers every product and starts
    /// UnityPurchasing, whose result comes back later through OnInitialized or OnInitializeFailed.
    /// Calling it again before that result arrives starts another initialization.
    /// </summary>
    public void InitBiller()
    {

        if (IsInitialized())
            return;
        if (logDebug)
            Debug.Log("Starting shop initialization");
        var module = StandardPurchasingModule.Instance();

        var builder = ConfigurationBuilder.Instance(module);

        // Add Consumable
        for (int i = 0; i < idConsumable.Length; i++)
        {
            // Each Length > i check adds a store ID only when that store's array reaches this
            // position. A shorter array leaves later products with no override for that store.
            IDs ids = new IDs();

            if (idGPConsumable != null && idGPConsumable.Length > i)
                ids.Add(idGPConsumable[i], GooglePlay.Name);
            if (idIOSConsumable != null && idIOSConsumable.Length > i)
                ids.Add(idIOSConsumable[i], AppleAppStore.Name);
            if (idMacConsumable != null && idMacConsumable.Length > i)
                ids.Add(idMacConsumable[i], MacAppStore.Name);
            if (idWPConsumable != null && idWPConsumable.Length > i)
                ids.Add(idWPConsumable[i], WinRT.Name);
            if (idAmazonConsumable != null && idAmazonConsumable.Length > i)
                ids.Add(idAmazonConsumable[i], AmazonApps.Name);

            builder.AddProduct(idConsumable[i], ProductType.Consumable, ids);
        }

        // Same pairing by position for non-consumables. Because of the one-entry Amazon, Mac and
        // Windows arrays, only index 0 gets those store IDs.
        for (int i = 0; i < idNonConsumable.Length; i++)
        {
            IDs ids = new IDs();
            if (idGPNonConsumable != null && idGPNonConsumable.Length > i)
                ids.Add(idGPNonConsumable[i], GooglePlay.Name);
            if (idIOSNonConsumable != null && idIOSNonConsumable.Length > i)
                ids.Add(idIOSNonConsumable[i], AppleAppStore.Name);
            if (idMacNonConsumable != null && idMacNonConsumable.Length > i)
                ids.Add(idMacNonConsumable[i], MacAppStore.Name);
            if (idWPNonConsumable != null && idWPNonConsumable.Length > i)
                ids.Add(idWPNonConsumable[i], WinRT.Name);
            if (idAmazonNonConsumable != null && idAmazonNonConsumable.Length > i)
                ids.Add(idAmazonNonConsumable[i], AmazonApps.Name);

            builder.AddProduct(idNonConsumable[i], ProductType.NonConsumable, ids);
        }

        // Same pairing for subscriptions. The Google Play, Amazon and Windows subscription arrays
        // are empty, so only the Apple and Mac IDs are added.
        for (int i = 0; i < idSubscription.Length; i++)
        {
            IDs ids = new IDs();

            if (idGPSubscription != null && idGPSubscription.Length > i)
                ids.Add(idGPSubscription[i], GooglePlay.Name);
            if (idIOSSubscription != null && idIOSSubscription.Length > i)
                ids.Add(idIOSSubscription[i], AppleAppStore.Name);
            if (idMacSubscription != null && idMacSubscription.Length > i)
                ids.Add(idMacSubscription[i], MacAppStore.Name);
            if (idWPSubscription != null && idWPSubscription.Length > i)
                ids.Add(idWPSubscription[i], WinRT.Name);
            if (idAmazonSubscription != null && idAmazonSubscription.Length > i)
                ids.Add(idAmazonSubscription[i], AmazonApps.Name);

            builder.AddProduct(idSubscription[i], ProductType.Subscription, ids);
        }
        // Passes this object as the listener, so every store callback in this class runs on this
        // instance.
        UnityPurchasing.Initialize(this, builder);
    }

    /// <summary>
    /// Empty arrays, so the Length &gt; i guard adds no Google Play, Amazon or Windows subscription
    /// override.
    /// </summary>
    private readonly string[] idAmazonSubscription = new string[] { };
    private readonly string[] idGPSubscription = new string[] { };
    private readonly string[] idWPSubscription = new string[] { };

    #region Buy Methods
    /// <summary>
    /// Translates an index into idConsumable. An out-of-range index is ignored, and is logged only
    /// when logDebug is set.
    /// </summary>
    public void BuyConsumable(int consumableIndex)
    {
        if (consumableIndex >= 0 && consumableIndex < idConsumable.Length)
            BuyProductID(idConsumable[consumableIndex]);
        else
        if (logDebug)
            Debug.Log("Buy Consumable FAIL. Incorrect consumable product index");
    }

    /// <summary>
    /// Translates an index into idNonConsumable. Valid values are 0 to 7.
    /// </summary>
    public void BuyNonConsumable(int nonConsumableIndex)
    {
        if (nonConsumableIndex >= 0 && nonConsumableIndex < idNonConsumable.Length)
            BuyProductID(idNonConsumable[nonConsumableIndex]);
        else
        if (logDebug)
            Debug.Log("Buy Non-Consumable FAIL. Incorrect non-consumable product index");
    }

    /// <summary>
    /// Translates an index into idSubscription. Only 0 is valid at present.
    /// </summary>
    public void BuySubscription(int subscriptionIndex)
    {
        if (subscriptionIndex >= 0 && subscriptionIndex < idSubscription.Length)
            BuyProductID(idSubscription[subscriptionIndex]);
        else
        if (logDebug)
            Debug.Log("Buy Non-Consumable FAIL. Incorrect non-consumable product index");
    }

    /// <summary>
    /// Starts a purchase only after initialization, and only if the product exists and is available
    /// to purchase. InitiatePurchase returns at once; the outcome arrives later in ProcessPurchase
    /// or OnPurchaseFailed. Any exception is caught and logged instead of reaching the caller.
    /// </summary>
    public void BuyProductID(string productId)
    {
        try
        {
            if (IsInitialized())
            {
                Product p = controller.products.WithID(productId);
                if (p != null && p.availableToPurchase)
                {
                    if (logDebug)
                        Debug.Log(string.Format("Purchasing product asychronously: {0}", p.definition.id));

                    controller.InitiatePurchase(p);
                }
                else
                if (logDebug)
                    Debug.Log("BuyProductID: FAIL. Not purchasing product, either is not found or is not available for purchase");
            }
            else
            if (logDebug)
                Debug.Log("BuyProductID FAIL. Not initialized.");
        }
        catch (Exception e)
        {
            Debug.LogError("BuyProductID: FAIL. Exception during purchase. " + e);
        }
    }


    /// <summary>
    /// Runs only on iPhone and macOS players, using the Apple extension. Restored transactions are
    /// delivered again to ProcessPurchase, while the callback result here is only logged.
    /// </summary>
    public void RestorePurchases()
    {
        Debug.Log("restoreClick");
        if (!IsInitialized())
        {
            Debug.LogError("RestorePurchases FAIL. Not initialized.");
            return;
        }

        // for Apple App Store
        if (Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.OSXPlayer)
        {
            if (logDebug) Debug.Log("RestorePurchases started ...");

            var apple = extensions.GetExtension<IAppleExtensions>();
            apple.RestoreTransactions((result) =>
            {
                if (logDebug)
                    Debug.Log("RestorePurchases continuing: " + result + ". If no further messages, no purchases available to restore.");
            });
        }
        else
        {
            if (logDebug)
                Debug.Log("RestorePurchases FAIL. Not supported on this platform. Current platform: " + Application.platform);
        }
    }
    #endregion

    /// <summary>
    /// Both references are set together in OnInitialized, so this turns true only after a
    /// successful initialization.
    /// </summary>
    public bool IsInitialized()
    {
        return controller != null && extensions != null;
    }


    /// <summary>
    /// Keeps the controller and extensions that BuyProductID, RestorePurchases and the Get*Data
    /// methods rely on.
    /// </summary>
    public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
    {

        this.controller = controller;
        this.extensions = extensions;
        shopPresent = true;

        if (logDebug)
            Debug.Log("Shop initialization completed");
    }

    /// <summary>
    /// The failure reason is not inspected. With reinitOnFail set, every failure starts a new
    /// initialization at once.
    /// </summary>
    public void OnInitializeFailed(InitializationFailureReason error)
    {
        shopPresent = false;

        if (logDebug)
            Debug.Log("Shop initialization failed!");

        if (reinitOnFail)
            InitBiller();
    }

    /// <summary>
    /// Called by Unity IAP for every completed or restored purchase. It first validates the receipt
    /// on platforms that support it, then finds the product by type and exact ordinal ID. It
    /// records and dispatches the purchase, and finally raises onProductPurchased.
    /// </summary>
    public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e)
    {
        Debug.Log("Purchase OK: " + e.purchasedProduct.definition.id);
        Debug.Log("Receipt: " + e.purchasedProduct.receipt);
        m_LastTransationID = e.purchasedProduct.transactionID;
        m_LastReceipt = e.purchasedProduct.receipt;
        m_PurchaseInProgress = false;
        // Stays true on platforms outside the check below, so their purchases are processed
        // without a receipt check.
        bool validPurchase = true; // Presume valid for platforms with no R.V.

        // Unity IAP's validation logic is only included on these platforms.
        if (m_IsGooglePlayStoreSelected ||
            (m_IsUnityChannelSelected && m_FetchReceiptPayloadOnPurchase) ||
            Application.platform == RuntimePlatform.IPhonePlayer ||
            Application.platform == RuntimePlatform.OSXPlayer ||
            Application.platform == RuntimePlatform.tvOS)
        {
            // Only Google Play, Apple iPhone, macOS and tvOS, or Unity Channel with payload
            // fetching, reach validation. The receipts are only logged; no check of their contents
            // is made here.
            try
            {
                // On Google Play, result has a single product ID.
                // On Apple stores, receipts contain multiple products.
                var result = validator.Validate(e.purchasedProduct.receipt);
                // For informational purposes, we list the receipt(s)
                Debug.Log("Receipt is valid. Contents:");
                Debug.Log("AHFAHGIAGIOAVIA");
                foreach (IPurchaseReceipt productReceipt in result)
                {
                    Debug.Log(productReceipt.productID);
                    Debug.Log(productReceipt.purchaseDate);
                    Debug.Log(productReceipt.transactionID);

                    GooglePlayReceipt google = productReceipt as GooglePlayReceipt;
                    if (null != google)
                    {
                        Debug.Log(google.purchaseState);
                        Debug.Log(google.purchaseToken);
                    }
                }
            }
            catch (IAPSecurityException ex)
            {
                Debug.Log("Invalid receipt, not unlocking content. " + ex);
                validPurchase = false;
                // Returns Complete, so the store closes the transaction without the content being
                // granted and without onProductPurchased being raised.
                return PurchaseProcessingResult.Complete;
            }
        }

        // Matching uses exact ordinal comparison of the logical ID. The loops do not break, but
        // the IDs in each array are distinct, so at most one index matches.
        if (validPurchase)
        {
            if (logDebug)
                Debug.Log("ProcessPurchase: " + e.purchasedProduct.definition.type.ToString() + " " + e.purchasedProduct.definition.id);

            if (e.purchasedProduct.definition.type == ProductType.Consumable)
            {
                for (int i = 0; i < idConsumable.Length; i++)
                {
                    if (String.Equals(e.purchasedProduct.definition.id, idConsumable[i], StringComparison.Ordinal))
                    {
                        if (logDebug) Debug.Log("Purchase recieved: " + e.purchasedProduct.definition.id + " receipt: " + e.purchasedProduct.receipt);
                        ProcessConsumableProduct(i);
                    }
                }
            }
            else if (e.purchasedProduct.definition.type == ProductType.NonConsumable)
            {
                for (int i = 0; i < idNonConsumable.Length; i++)
                {
                    if (String.Equals(e.purchasedProduct.definition.id, idNonConsumable[i], StringComparison.Ordinal))
                    {
                        if (logDebug) Debug.Log("Purchase recieved: " + e.purchasedProduct.definition.id + " receipt: " + e.purchasedProduct.receipt);

                        // Set before ProcessNonConsumableProduct, so a BuyInapp or purchaseDone
                        // handler that calls IsNonConsumablePurchased already sees the flag.
                        PlayerPrefs.SetInt("IsPurchased_" + idNonConsumable[i], 1);

                        ProcessNonConsumableProduct(i);
                    }
                }
            }
            else if (e.purchasedProduct.definition.type == ProductType.Subscription)
            {
                for (int i = 0; i < idSubscription.Length; i++)
                {
                    if (String.Equals(e.purchasedProduct.definition.id, idSubscription[i], StringComparison.Ordinal))
                    {
                        if (logDebug) Debug.Log("Purchase recieved: " + e.purchasedProduct.definition.id + " receipt: " + e.purchasedProduct.receipt);

                        // Writes 0. IsSubscriptionPurchsed compares its PlayerPrefs value with 1,
                        // so there only the product receipt can make it true.
                        PlayerPrefs.SetInt("IsPurchased_" + idSubscription[i], 0);

                        ProcessSubscriptionProduct(i);
                    }
                }
            }
            else
                Debug.LogError("ProcessPurchase: FAIL. Unrecognized product: " + e.purchasedProduct.definition.id);
        }

        // Starts a coroutine that only waits 30 end-of-frame points and then finishes.
        StartCoroutine(ClosePurchaseProgressPopup());

        // Reached for every purchase that passes validation, including products of an unrecognised
        // type.
        onProductPurchased.Invoke(e.purchasedProduct);
        // Complete tells Unity IAP the purchase is finished, so the store does not deliver it
        // again on the next launch.
        return PurchaseProcessingResult.Complete;
    }

    /// <summary>
    /// The failure reason is ignored. Only non-consumables raise FailInapp and show the
    /// interstitial; consumable and subscription failures are only logged.
    /// </summary>
    public void OnPurchaseFailed(Product i, PurchaseFailureReason p)
    {
        if (logDebug)
            Debug.Log("Purchase failed!");
        if (i.definition.type == ProductType.NonConsumable)
        {
            FailInapp();
            CustomeInterstitial.instance.Show();
        }
    }

    #region Public-Service
    /// <summary>
    /// Gets the consumable product data
    /// </summary>
    /// <param name="consumableIndex">Consumable index</param>
    public Product GetConsumableData(int consumableIndex)
    {
        // Needs a finished initialization, because controller is null before it, and an index
        // within idConsumable. Neither is checked here.
        return controller.products.WithID(idConsumable[consumableIndex]);
    }

    /// <summary>
    /// Gets the non-consumable product data
    /// </summary>
    /// <param name="nonConsumableIndex">Product index</param>
    public Product GetNonConsumableData(int nonConsumableIndex)
    {
        // Has the same preconditions: the shop must be initialized and the index must be 0 to 7.
        return controller.products.WithID(idNonConsumable[nonConsumableIndex]);
    }

    // True if non-consumable product is's purchased
    public bool IsNonConsumablePurchased(int nonConsumableIndex)
    {
        // True if the store product has a receipt or the saved flag equals 1. For example, after
        // "energy" is bought at index 1, the key "IsPurchased_energy" is 1, so this returns true
        // even if there is no receipt.
        return GetNonConsumableData(nonConsumableIndex).receipt != null || PlayerPrefs.GetInt("IsPurchased_" + idNonConsumable[nonConsumableIndex], 0) == 1;
    }

    /// <summary>
    /// Gets the subscription product data
    /// </summary>
    /// <param name="subscriptionIndex">Subscription index</param>
    public Product GetSubscriptionData(int subscriptionIndex)
    {
        // Has the same preconditions as the other lookups: the shop must be initialized and the
        // index must be valid.
        return controller.products.WithID(idSubscription[subscriptionIndex]);
    }

    // True if subscription product is's purchased
    public bool IsSubscriptionPurchsed(int subscriptionIndex)
    {
        // Uses the same two-part test as IsNonConsumablePurchased, the receipt or a saved value of
        // 1.
        return GetSubscriptionData(subscriptionIndex).receipt != null || PlayerPrefs.GetInt("IsPurchased_" + idSubscription[subscriptionIndex], 0) == 1;
    }
    #endregion

    #region Inspector-Editor Test Methods
    /// <summary>
    /// Yields WaitForEndOfFrame 30 times and does nothing else.
    /// </summary>
    IEnumerator ClosePurchaseProgressPopup()
    {
        for (int i = 0; i < 30; i++)
        {
            yield return new WaitForEndOfFrame();
        }
    }
    #endregion

    #region DELEGATES
    /// <summary>
    /// The id is the position in idNonConsumable passed on by ProcessNonConsumableProduct.
    /// </summary>
    public delegate void BuyEvent(int id);
    public delegate void FailEvent();
    #endregion DELEGATES
}
