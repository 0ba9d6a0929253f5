/*
 * Wraps Unity IAP as a singleton store listener. On singleton initialisation it registers each row
 * of _items as a consumable product and starts Unity Purchasing; OnInitialized keeps the
 * controller, starts an Apple restore and builds the AppProduct list that the lookups return.
 * purchase stores the caller's handlers and starts the store purchase; ProcessPurchase validates
 * the receipt on Android, iOS and macOS, reports each receipt entry to analytics and then calls
 * the stored handler. _wasInitialized turns true after failed as well as successful
 * initialisation.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.Purchasing.Security;


/// <summary>
/// 課金を管理するシングルトンクラス
/// </summary>
public class IAPManager : VALVINOR.SingletonMonoBehaviour<IAPManager>, IStoreListener
{
    #region Delegate Method
    public delegate void OnInitializeFailedHandler(InitializationFailureReason error);
    public delegate void OnInitializedHandler(IStoreController controller, IExtensionProvider extensions);
    public delegate void ProcessPurchaseHandler(PurchaseEventArgs e);
    public delegate void OnPurchaseFailedHandler(Product i, PurchaseFailureReason p);

    private static System.Action<bool> bk;
    #endregion

    #region Const String
    /// <summary>
    /// Passed to the Google Play configuration in InitializeList before Unity Purchasing is
    /// initialised.
    /// </summary>
    private readonly string m_GooglePlayPublicKey = "YOUR_GOOGLE_PLAY_PUBLIC_KEY";
    #endregion

    #region Variable Define
    private IStoreController m_Controller;
    private IAppleExtensions m_AppleExtensions;
    private AppProduct[] m_AppProducts;

    public IAPItems _items;
    private bool m_PurchaseInProgress = false;
    private CrossPlatformValidator validator;
    #endregion

    #region Event Method
    /// <summary>
    /// Public hooks; purchase overwrites processPurchase and onPurchaseFailed on every call, so
    /// only the handlers from the most recent purchase call are notified.
    /// </summary>
    public OnInitializeFailedHandler onInitializeFailed;
    public ProcessPurchaseHandler processPurchase;
    public OnPurchaseFailedHandler onPurchaseFailed;
    public OnInitializedHandler onInitialized;
    #endregion

    #region Property
    public bool _wasInitialized { get; private set; }
    #endregion

    #region IStoreListener's method
    /// <summary>
    /// 初期化処理失敗時のイベント
    /// </summary>
    public void OnInitializeFailed(InitializationFailureReason error)
    {
        Debug.Log("Initialize failed : " + error.ToString());

        // 継承先の処理を送る
        if (this.onInitializeFailed != null)
        {
            onInitializeFailed(error);
        }

        // Set even on failure, so it marks that the store has answered; m_Controller stays null in
        // this case, so both lookup methods keep returning null.
        _wasInitialized = true;
    }

    /// <summary>
    /// 適切なタイミングでアイテムを渡す為の処理が書かれてあるメソッド
    /// </summary>
    /// <param name="e"></param>
    /// <returns></returns>
    public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e)
    {
        Debug.Log("Purchase OK: " + e.purchasedProduct.definition.id);
        Debug.Log("Receipt: " + e.purchasedProduct.receipt);
        Debug.Log("PurchaseProccesing! " + e.purchasedProduct.definition.id);

        // Cleared before validation, so a rejected receipt still ends the in-progress state.
        m_PurchaseInProgress = false;

        // レシート検証	

        if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.OSXPlayer)
        {
            Debug.Log("RECEIPT_CALIDATION");
            // Validate throws IAPSecurityException for a receipt that fails the check; the catch
            // then returns Complete without calling processPurchase, so the transaction is closed
            // and the handler is never told.
            try
            {
                Debug.Log("RECEIP_VALIDATION");
                var result = validator.Validate(e.purchasedProduct.receipt);
                Debug.Log("Receipt is valid. Contents:");
                foreach (IPurchaseReceipt productReceipt in result)
                {
                    Debug.Log(productReceipt.productID);
                    Debug.Log(productReceipt.purchaseDate);
                    Debug.Log(productReceipt.transactionID);

                    // The as casts give null for the other store's receipt type, so only the block
                    // matching this entry's store logs its fields.
                    GooglePlayReceipt google = productReceipt as GooglePlayReceipt;
                    if (null != google)
                    {
                        Debug.Log(google.purchaseState);
                        Debug.Log(google.purchaseToken);
                    }

                    AppleInAppPurchaseReceipt apple = productReceipt as AppleInAppPurchaseReceipt;
                    if (null != apple)
                    {
                        Debug.Log(apple.originalTransactionIdentifier);
                        Debug.Log(apple.subscriptionExpirationDate);
                        Debug.Log(apple.cancellationDate);
                        Debug.Log(apple.quantity);
                    }

                    // Finds the _items row by product id to get the name and price used in the
                    // reports below.
                    AppProduct product = getAppProductByItemId(productReceipt.productID);

                    GoogleAnalyticsV3.instance.LogItem(productReceipt.transactionID, product._item.item_name, product._item.iap_id, "ITEM", product._item.price, 1);

                    if (GameController.GetInstance()._useApplovinTracking)
                    {
                        Dictionary<string, string> iap = new Dictionary<string, string>();
                        // Holds the same values as the analytics call, joined by commas:
                        // transaction id, item name, item id, the literal ITEM, the price and 1.
                        string parameter = productReceipt.transactionID + "," + product._item.item_name + "," + product._item.iap_id + ",ITEM," + product._item.price + "," + 1;
                        iap.Add("iap", parameter);

                        AppLovin.TrackEvent("iap", iap);
                    }
                }
            }
            catch (IAPSecurityException)
            {
                Debug.Log("Invalid receipt, not unlocking content");
                return PurchaseProcessingResult.Complete;
            }
        }


        // 継承先のアイテムを渡す為の処理を送る
        if (this.processPurchase != null)
        {
            // Reached only for receipts that passed validation, or on any other platform, where
            // validation is skipped.
            processPurchase(e);
        }


        // Complete tells Unity IAP the purchase is finished, so the store does not deliver it to
        // ProcessPurchase again.
        return PurchaseProcessingResult.Complete;
    }

    /// <summary>
    /// 購入失敗した場合のメソッド
    /// </summary>
    /// <param name="i"></param>
    /// <param name="p"></param>
    public void OnPurchaseFailed(Product i, PurchaseFailureReason p)
    {
        Debug.Log("Purchase failed: " + i.definition.id);
        Debug.Log("OnPurchaseFailed " + p);

        // Clears the in-progress flag and forwards to the failure handler last stored by purchase.
        m_PurchaseInProgress = false;

        if (this.onPurchaseFailed != null)
        {
            this.onPurchaseFailed(i, p);
        }
    }

    /// <summary>
    /// 初期化した際のイベントを書く際のメソッド
    /// </summary>
    /// <param name="controller"></param>
    /// <param name="extensions"></param>
    public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
    {
        // Kept before anything else because getAllAppProducts and getAppProductByItemId return
        // null until this is set.
        m_Controller = controller;
        m_AppleExtensions = extensions.GetExtension<IAppleExtensions>();
        // Deferred purchases are only logged by OnDeferred; nothing else reacts to them here.
        m_AppleExtensions.RegisterPurchaseDeferredListener(OnDeferred);

        //リストアを行う
        extensions.GetExtension<IAppleExtensions>().RestoreTransactions((result) =>
        {
            // The restore runs on every successful initialisation; this callback only logs whether
            // it succeeded, while restored purchases arrive through ProcessPurchase.
            if (result)
            {
                Debug.Log("Restore Succese : " + result);
            } else
            {
                Debug.Log("Restore fail...");
            }
        });

        // Logs the store metadata of each product that is available to purchase.
        foreach (var product in controller.products.all)
        {
            if (product.availableToPurchase)
            {
                Debug.Log(string.Join(" - ",
                    new[]
                    {
						//The localized title of the product
                        product.metadata.localizedTitle,
						//The human friendly description of the product
                        product.metadata.localizedDescription,
						//ISO 4217 currency code of the currency used to price the product
                        product.metadata.isoCurrencyCode,
						//The localized price of the product
                        product.metadata.localizedPrice.ToString(),
						//The price string for this product. Formatted using the localizations from the appstore of the device.
                        product.metadata.localizedPriceString,
                        product.transactionID,
                        product.receipt
                    }));
            }
        }

        // Built before onInitialized runs, so that handler can already use the product lookups.
        initializeAppProducts();

        // 継承先の処理を送る
        if (this.onInitialized != null)
        {
            onInitialized(controller, extensions);
        }

        //初期化処理が完了したという扱いとする
        _wasInitialized = true;
    }
    #endregion

    #region Public Method
    /// <summary>
    /// アイテム一覧を取得する為のメソッド
    /// </summary>
    /// <returns></returns>
    public AppProduct[] getAllAppProducts()
    {
        // Returns null until the store has initialised successfully; afterwards the array holds
        // only the products that were available to purchase at that time.
        if (m_Controller == null)
        {
            return null;
        }

        return m_AppProducts;
    }

    /// <summary>
    /// スカイプロダクトを取得する為のメソッド
    /// </summary>
    /// <param name="iItemId"></param>
    /// <returns></returns>
    public AppProduct getAppProductByItemId(string iItemId)
    {
        // Returns the first AppProduct whose table iap_id equals the given id, or null when the
        // store isn't ready or no row matches.
        if (m_Controller == null)
        {
            return null;
        }

        return m_AppProducts
            .Where((a) => { return a._item.iap_id == iItemId; })
            .FirstOrDefault()
            ;
    }

    /// <summary>
    /// 購入する為のメソッド
    /// </summary>
    /// <param name="product"></param>
    /// <param name="onComplete"></param>
    /// <param name="onFailed"></param>
    public void purchase(Product product, ProcessPurchaseHandler onComplete, OnPurchaseFailedHandler onFailed)
    {
        // Replaces any handlers stored earlier; the result arrives later through ProcessPurchase
        // or OnPurchaseFailed.
        processPurchase = onComplete;
        onPurchaseFailed = onFailed;

        m_Controller.InitiatePurchase(product);
        m_PurchaseInProgress = true;
    }

    /// <summary>
    /// Runs once for the singleton: the flag starts false and store setup begins.
    /// </summary>
    protected override void initialize()
    {
        _wasInitialized = false;
        InitializeList();
    }
    #endregion

    #region Private Method
    /// <summary>
    /// アイテムを初期化する為のメソッド
    /// </summary>
    public void InitializeList()
    {
        var module = StandardPurchasingModule.Instance();

        var builder = ConfigurationBuilder.Instance(module);

        // Each store name in the comma-separated store_type adds the same iap_id under that store,
        // e.g. "GooglePlay,AppleAppStore" for id "coin" registers "coin" for both stores.
        for (int i = 0; i < _items.param.Count; i++)
        {
            IDs ids = new IDs();
            
            foreach( string store in _items.param[i].store_type.Split(','))
            {
                ids.Add(_items.param[i].iap_id, new string[] { store });
            }

            // Every product is registered as consumable, so it can be bought again and again.
            builder.AddProduct(_items.param[i].iap_id, ProductType.Consumable, ids);
        }

        builder.Configure<IGooglePlayConfiguration>().SetPublicKey(m_GooglePlayPublicKey);
        UnityPurchasing.Initialize(this, builder);

        // Created in the same call that starts initialisation, so it exists before the store's
        // asynchronous callbacks reach ProcessPurchase.
        validator = new CrossPlatformValidator(GooglePlayTangle.Data(), AppleTangle.Data(), Application.bundleIdentifier);
    }

    /// <summary>
    /// Pairs each purchasable store product with its _items row by matching the product's
    /// definition id to iap_id; products not available to purchase are left out of m_AppProducts.
    /// </summary>
    private void initializeAppProducts()
    {
        List<AppProduct> iap_item = new List<AppProduct>();

        Product[] products = m_Controller.products.all;

        for (int i = 0; i < products.Length; i++)
        {
            Product product = products[i];

            if (product.availableToPurchase)
            {
                IAPItems.Param iap_param = _items.param
                                                .Where((item) => { return item.iap_id == product.definition.id; })
                                                .FirstOrDefault();

                iap_item.Add(new AppProduct(iap_param, product));
            }
        }

        m_AppProducts = iap_item.ToArray();
    }

    private void OnDeferred(Product item)
    {
        Debug.Log("Purchase deferred: " + item.definition.id);
    }
    #endregion
}
