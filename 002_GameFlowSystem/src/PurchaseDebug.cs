#if UNITY_EDITOR
#define PURCHASE_DEBUG_ON
#endif

using System.Collections.Generic;

public class PurchaseDebug
{
    private const string TAG = "++++++++++ PURCHASE";

    [System.Diagnostics.Conditional("PURCHASE_DEBUG_ON")]
    public static void Log(bool condition, object message)
    {
        if (!condition)
        {
            return;
        }

    }

    [System.Diagnostics.Conditional("PURCHASE_DEBUG_ON")]
    public static void Log(object message)
    {

    }

    [System.Diagnostics.Conditional("PURCHASE_DEBUG_ON")]
    [System.Diagnostics.Conditional("UNITY_EDITOR")]
    [System.Diagnostics.Conditional("DEBUG_WARNING_ENABLED")]
    public static void LogWarning(bool condition, object message)
    {
        if (!condition)
        {
            return;
        }
    }

    [System.Diagnostics.Conditional("UNITY_EDITOR")]
    [System.Diagnostics.Conditional("PURCHASE_DEBUG_ON")]
    [System.Diagnostics.Conditional("DEBUG_WARNING_ENABLED")]
    public static void LogWarning(object message)
    {
    }

    [System.Diagnostics.Conditional("PURCHASE_DEBUG_ON")]
    public static void LogProductList(string title, List<StoreProduct> productList)
    {
        foreach (StoreProduct product in productList)
        {

        }
    }
}

public class PurchaseCatalog : MessageListener
{
    public delegate void OnVipPurchasedHandler();

    private static PurchaseCatalog _instance = null;
    public static PurchaseCatalog Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new PurchaseCatalog();
            }
            return _instance;
        }
    }

    private Dictionary<string, PurchaseCatalogProduct> _menuProductCatalog = new Dictionary<string, PurchaseCatalogProduct>();
    private Dictionary<string, PurchaseCatalogProduct> _swrveProductCatalog = new Dictionary<string, PurchaseCatalogProduct>();
    public event OnVipPurchasedHandler OnVipPurchased = delegate { };

    public Dictionary<string, PurchaseCatalogProduct> MenuProductCatalog
    {
        get { return _menuProductCatalog; }
    }

    public Dictionary<string, PurchaseCatalogProduct> SwrveProductCatalog
    {
        get { return _swrveProductCatalog; }
    }

    private PurchaseCatalog()
    {
        RegisterMessage("OnUnlockablePurchased", OnUnlockablePurchased);
        RegisterMessage("OnHardCurrencyPurchased", OnHardCurrencyPurchased);
        RegisterMessage("OnSoftCurrencyPurchased", OnSoftCurrencyPurchased);
        RegisterMessage("OnPowerUpPurchased", OnPowerUpPurchased);
    }

    ~PurchaseCatalog()
    {
        UnRegisterAllMessages();
    }

    public static void Destroy()
    {
        _instance = null;
    }

    public void InitProductCatalog()
    {
        _menuProductCatalog.Clear();
        _swrveProductCatalog.Clear();

        for (int i = 0; i < ConfigPattern<IAPDataConfig, IAPData>.Instance.IAPDataList.Count; ++i)
        {
            PackData iapData = ConfigPattern<IAPDataConfig, IAPData>.Instance.IAPDataList[i];
            AddToCatalog(iapData);
        }
    }

    private void AddToCatalog(PackData item)
    {
        if (null == item)
        {
            return;
        }

        if (item.Type == PurchaseProductType.None)
        {
            return;
        }

        PurchaseCallbackArgument arg = new PurchaseCallbackArgument(item.Type,
            item.SoftCurrencyToGive,
            item.PowerUpsToGive,
            item.Description);

        if (item.IsUseInMenu)
        {
            if (null != item.DiscountItems)
            {
                for (int i = 0; i < item.DiscountItems.Count; ++i)
                {
                    PackData.DiscountDetail discount = item.DiscountItems[i];

                    if (null == discount || (!discount.Active))
                    {
                        continue;
                    }

                    if (!string.IsNullOrEmpty(discount.Id) && (!item.Id.Equals(discount.Id)))
                    {
                        PurchaseCallbackArgument discountedArg = new PurchaseCallbackArgument(item.Type,
                            item.SoftCurrencyToGive + discount.BonusSoftCurrency,
                            item.PowerUpsToGive,
                            item.Description);
                        _menuProductCatalog[discount.Id] = CreateCatalogProduct(item.Type, discountedArg);
                    }
                    else
                    {
                        if (discount.BonusSoftCurrency > 0)
                        {
                            arg.SoftCurrencyToGive += discount.BonusSoftCurrency;
                        }
                    }
                }
            }

            _menuProductCatalog[item.Id] = CreateCatalogProduct(item.Type, arg);
        }

        if (item.IsUseInSwrve)
        {
            _swrveProductCatalog[item.Id] = CreateCatalogProduct(item.Type, arg);
        }
    }

	public void AddToSwrveCatalog(PurchaseProductType productType,
									string productId,
									int softCurrencyToGive,
									List<PackData.PowerUpDetail> powerUpsToGive,
									string description)
	{
		PurchaseCallbackArgument arg = new PurchaseCallbackArgument(productType,
			softCurrencyToGive,
			powerUpsToGive,
			description);

		_swrveProductCatalog[productId] = CreateCatalogProduct(productType, arg);
	}

    private PurchaseCatalogProduct CreateCatalogProduct(PurchaseProductType productType, PurchaseCallbackArgument arg)
    {
        switch (productType)
        {
            case PurchaseProductType.HardCurrency:
                return new PurchaseCatalogProduct("OnHardCurrencyPurchased", arg);
            case PurchaseProductType.SoftCurrency:
                return new PurchaseCatalogProduct("OnSoftCurrencyPurchased", arg);
            case PurchaseProductType.Unlockable:
                return new PurchaseCatalogProduct("OnUnlockablePurchased", arg);
            case PurchaseProductType.PowerUp:
                return new PurchaseCatalogProduct("OnPowerUpPurchased", arg);
        }

        return new PurchaseCatalogProduct("OnSoftCurrencyPurchased", arg);
    }

    public PurchaseCatalogProduct GetMenuCatalogProduct(string productId)
    {
        return GetCatalogProduct(_menuProductCatalog, productId);
    }

    public PurchaseCatalogProduct GetSwrveCatalogProduct(string productId)
    {
        return GetCatalogProduct(_swrveProductCatalog, productId);
    }

    private PurchaseCatalogProduct GetCatalogProduct(Dictionary<string, PurchaseCatalogProduct> productInfoList, string productId)
    {
        if (null == productInfoList)
        {
            return null;
        }

        PurchaseCatalogProduct productInfo = null;
        if (productInfoList.TryGetValue(productId, out productInfo))
        {
            return productInfo;
        }

        return null;
    }

    public bool ContainsCatalogProduct(string productId)
    {
        return ContainsMenuCatalogProduct(productId) || ContainsSwrveCatalogProduct(productId);
    }

    public bool ContainsMenuCatalogProduct(string productId)
    {
        return GetMenuCatalogProduct(productId) != null;
    }

    public bool ContainsSwrveCatalogProduct(string productId)
    {
        return GetSwrveCatalogProduct(productId) != null;
    }

    private void OnUnlockablePurchased(IMessage message)
    {
        PurchaseCatalogProduct product = message as PurchaseCatalogProduct;

        if (null == product)
        {
            return;
        }

        string description = product.Argument.Description;

        switch (description)
        {
            case "id_iap_vip_item":
                {
                    UnityService<PersistentManager>.Instance.ProfilePlayerStats.SetHasVipMembership();
                    MessagePopup.Instance.OnVipPopupDismiss();
                    MessagePopup.Instance.Show(Localization.instance.Get("id_vip_popupBecome"), Localization.instance.Get("id_common_ok"), null, Localization.instance.Get("id_vip_popupBecome_title"));
                    Utilities.SetTopUIDirty();

                    if (null != MainMenu.Instance && MainMenu.Instance.IsCourseSelectPopupMenuActive())
                    {
                        UnityEngine.Debug.Log("--------MainMenu.Instance.CourseSelectPopup.OnVipPurchased()");
                        MainMenu.Instance.CourseSelectPopup.OnVipPurchased();
                    }
                    else
                    if (null != MapMenu.Instance && MapMenu.Instance.IsCourseSelectPopupMenuActive())
                    {
                        UnityEngine.Debug.Log("--------MapMenu.Instance.CourseSelectPopup.OnVipPurchased();");
                        MapMenu.Instance.CourseSelectPopup.OnVipPurchased();
                    }

                    if (null != OnVipPurchased)
                    {
                        OnVipPurchased();
                    }
                    else
                    {
                        UnityEngine.Debug.Log("--------OnVipPurchased(); is null");
                    }
                }
                break;
        }
        UnityService<PersistentManager>.Instance.Profile.EnableSaveOnline(true);
    }

    private void OnHardCurrencyPurchased(IMessage message)
    {
        UnityService<PersistentManager>.Instance.Profile.EnableSaveOnline(true);
    }

    private void OnSoftCurrencyPurchased(IMessage message)
    {
        PurchaseCatalogProduct product = message as PurchaseCatalogProduct;

        if (null == product)
        {
            return;
        }

        UnityEngine.Debug.LogError("Deposit 8...");
        UnityService<PersistentManager>.Instance.ProfileWallet.Deposit(WalletName.SoftCurrency, product.Argument.SoftCurrencyToGive, "IAP");
        Utilities.SetTopUIDirty();
        UnityService<PersistentManager>.Instance.Profile.EnableSaveOnline(true);
    }

    private void OnPowerUpPurchased(IMessage message)
    {
        PurchaseCatalogProduct product = message as PurchaseCatalogProduct;

        if (null == product)
        {
            return;
        }

        if (null != product.Argument.PowerUpsToGive)
        {
            for (int i = 0; i < product.Argument.PowerUpsToGive.Count; ++i)
            {
                PackData.PowerUpDetail powerUp = product.Argument.PowerUpsToGive[i];

                if (null != powerUp)
                {
                    UnityService<PersistentManager>.Instance.ProfilePowerUpInventory.Add(powerUp.Type, powerUp.Quantity);
                }
            }
        }

        if (product.Argument.SoftCurrencyToGive > 0)
        {
            OnSoftCurrencyPurchased(message);
        }
        UnityService<PersistentManager>.Instance.Profile.EnableSaveOnline(true);
    }
}

public class PurchaseProduct
{
    public class PurchaseInfo
    {
        public PurchaseProductType Type = PurchaseProductType.None;
        public StoreProduct Product;
        public int Quantity;
        public PurchaseLocation Location;

        public void Set(PurchaseProductType type, StoreProduct product, int quantity, PurchaseLocation location)
        {
            Type = type;
            Product = product;
            Quantity = quantity;
            Location = location;
        }

        public void Reset()
        {
            Type = PurchaseProductType.None;
            Product = null;
            Quantity = 0;
            Location = PurchaseLocation.Menu;
        }

        public override string ToString()
        {
            try
            {
                if (null != Product)
                    return string.Format("Type = {0}, Quantity = {1}, Location = {2}, Product = {3}", Type, Quantity, Location, Product.ToString());
                else
                    return string.Format("Type = {0}, Quantity = {1}, Location = {2}, Product = null", Type, Quantity, Location);
            }
            catch (System.Exception)
            {
                return string.Empty;
            }
        }

        public bool IsValid()
        {
            return Type != PurchaseProductType.None && Product != null && Quantity > 0;
        }
    }

    public class PurchaseTransaction
    {
        public string ProductIdentifier = string.Empty;
        public int Quantity;
        public string TransactionIdentifier = string.Empty;
        public string ResponseData = string.Empty;
        public string Signature = string.Empty;

        public PurchaseTransaction(GooglePurchase googleTrans)
        {
            ProductIdentifier = googleTrans.productId;
            TransactionIdentifier = googleTrans.orderId;
            ResponseData = googleTrans.originalJson;
            Signature = googleTrans.signature;
            Quantity = (int)googleTrans.purchaseTime;
        }
    }

    public delegate void OnPurchaseConfirmedHandler();
    public delegate void OnPurchaseFailureHandler();

    private PurchaseInfo _currentPurchasing = new PurchaseInfo();
    private string _analyticsDetail = string.Empty;
    private string _inProgressPopupUid = string.Empty;
    private string _pendingSwrveProductId = string.Empty;

    public event OnPurchaseConfirmedHandler OnConfirmed = delegate { };
    public event OnPurchaseFailureHandler OnFail = delegate { };

    private static PurchaseProduct _instance = null;
    public static PurchaseProduct Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new PurchaseProduct();
            }
            return _instance;
        }
    }

    public PurchaseProduct()
    {
        RegisterCallbacks();
    }

    ~PurchaseProduct()
    {
        UnregisterCallbacks();
    }

    public static void Destroy()
    {
        _instance = null;
    }

    public void Purchase(string productId, int quantity, PurchaseLocation location)
    {
        if (!CanMakePayment())
        {
            MessagePopup.Instance.Show(Localization.instance.Get("id_iap_error_cannotMakePayments"), Localization.instance.Get("id_common_ok"));
            return;
        }

        if (_currentPurchasing.IsValid())
        {
            return;
        }

        PurchaseCatalogProduct catalog = null;
        switch (location)
        {
            case PurchaseLocation.Menu:
            default:
                {
                    catalog = PurchaseCatalog.Instance.GetMenuCatalogProduct(productId);
                }
                break;
            case PurchaseLocation.Swrve:
                {
                    catalog = PurchaseCatalog.Instance.GetSwrveCatalogProduct(productId);
                }
                break;
        }

        if (null == catalog)
        {
            _currentPurchasing.Reset();
            MessagePopup.Instance.Show(Localization.instance.Get("id_iap_error_failToPurchase"), Localization.instance.Get("id_common_ok"));
            return;
        }

        _currentPurchasing.Set(catalog.Argument.Type, ProductList.Instance.GetStoreProduct(productId), quantity, location);
        if (!_currentPurchasing.IsValid())
        {
            _currentPurchasing.Reset();
            MessagePopup.Instance.Show(Localization.instance.Get("id_iap_error_failToPurchase"), Localization.instance.Get("id_common_ok"));
            return;
        }
        UnityService<MarketingServices>.Instance.LogIAPStartPurchase(_currentPurchasing.Product.CurrencyCode, _currentPurchasing.Product.Price, productId, quantity);

        ShowProgress("id_iap_purchaseProcessing");
        PurchaseProductFromStore(productId, quantity);
    }

    public void RestorePurchases()
    {
        ShowProgress("id_iap_purchasesRestoring");
        RestorePurchasesFromStore();
    }

    private void OnPurchaseSuccessful(PurchaseTransaction transaction)
    {

        ResetAnalyticsDetail();

        UnityEngine.Debug.Log("<color=blue>" + _currentPurchasing.IsValid() + " GoogleIAB</color>");

        if (_currentPurchasing.IsValid())
        {
            PurchaseVerifyRequest request = new PurchaseVerifyRequest();
            request.SetupRequest(transaction.ResponseData, _currentPurchasing.Type, _currentPurchasing.Product.ProductIdentifier, GetAnalyticsDetail(), transaction.Signature);
			AppsFlyer.validateReceipt(GoogleIAB.publicKey, transaction.ResponseData, transaction.Signature);
             
            if (!WWWStashboard.HasFailedToConnectServer)
            {
                request.OnCompleted += OnPurchaseVerifyCompleted;
                UnityService<WWWManager>.Instance.Commit(request);
            }
            else
            {
                OnPurchaseVerifyCompleted(RequestResult.Cancelled, request);
            }
        }
        else
        {
            PurchaseVerifyRequest request = new PurchaseVerifyRequest();
            request.SetupRequest(transaction.ResponseData, ConfigPattern<IAPDataConfig, IAPData>.Instance.GetProductType(transaction.ProductIdentifier), transaction.ProductIdentifier, GetAnalyticsDetail(), transaction.Signature);
            OnPurchaseVerifyCompleted(RequestResult.Cancelled, request);
        }
    }

    private void OnPurchaseCancelled(string error)
    {
        HideProgress();
        ResetAnalyticsDetail();
        AddAnalyticsDetail("Purchase Cancelled ({0})", error);
        UnityService<MarketingServices>.Instance.LogIAPFailed(_currentPurchasing.Product.CurrencyCode, _currentPurchasing.Product.Price, _currentPurchasing.Product.ProductIdentifier, _currentPurchasing.Quantity, string.Empty, string.Empty, GetAnalyticsDetail());
        _currentPurchasing.Reset();
        OnFail();
    }

    private void OnPurchaseFailed(string error)
    {
        HideProgress();
        ResetAnalyticsDetail();
        AddAnalyticsDetail("Purchase Failed ({0})", error);
        UnityService<MarketingServices>.Instance.LogIAPFailed(_currentPurchasing.Product.CurrencyCode, _currentPurchasing.Product.Price, _currentPurchasing.Product.ProductIdentifier, _currentPurchasing.Quantity, string.Empty, string.Empty, GetAnalyticsDetail());
        _currentPurchasing.Reset();
        MessagePopup.Instance.Show(Localization.instance.Get("id_iap_error_failToPurchase"), Localization.instance.Get("id_common_ok"));
        OnFail();
    }

    private void OnRestoreTransactionsFailed(string error)
    {
        HideProgress();
        ResetAnalyticsDetail();
        AddAnalyticsDetail("Restore Transactions Failed ({0})", error);
        UnityService<MarketingServices>.Instance.LogRestoreIAPFailed(GetAnalyticsDetail());
        MessagePopup.Instance.Show(Localization.instance.Get("id_iap_error_failToRestore"), Localization.instance.Get("id_common_ok"));
    }

    private void OnRestoreTransactionsFinished()
    {
        HideProgress();
        UnityService<MarketingServices>.Instance.LogRestoreIAPFinished();
        MessagePopup.Instance.Show(Localization.instance.Get("id_iap_purchasesRestored"), Localization.instance.Get("id_common_ok"));
    }

    private void OnPurchaseVerifyCompleted(RequestResult result, PurchaseVerifyRequest request)
    {
        HideProgress();

        string productIdentifier = request.ProductIdentifier;
        PurchaseProductType productType = request.ProductType;

        ResetAnalyticsDetail(request.Detail);

        switch (result)
        {
            case RequestResult.Success:
                {
                    if (request.ReceiptValidationValid)
                    {
                        AddAnalyticsDetail("Validation:Succeeded");
                        Delivery(productType, productIdentifier);

                        UnityService<PersistentManager>.Instance.ProfilePlayerStats.RegisterIAPSucceeded(_currentPurchasing, request.Data, request.Signature, GetAnalyticsDetail());

                        OnConfirmed();
                    }
                    else if (!ConfigPattern<GameConfig, UnityGameConfig>.Instance.CanValidateIAP())
                    {
                        AddAnalyticsDetail("Validation:Failed");
                        Delivery(productType, productIdentifier);

                        UnityService<PersistentManager>.Instance.ProfilePlayerStats.RegisterIAPSucceeded(_currentPurchasing, request.Data, request.Signature, GetAnalyticsDetail());

                        OnConfirmed();
                    }
                    else
                    {
                        AddAnalyticsDetail("Validation:Failed");
                        AddAnalyticsDetail("Delivery:False");
                        UnityService<MarketingServices>.Instance.LogIAPFailed(_currentPurchasing.Product.CurrencyCode, _currentPurchasing.Product.Price, productIdentifier, _currentPurchasing.Quantity, request.Data, request.Signature, GetAnalyticsDetail());
                        MessagePopup.Instance.Show(Localization.instance.Get("id_iap_error_failToValidateReceipt"), Localization.instance.Get("id_common_ok"), null, string.Empty);
                        OnFail();
                    }
                }
                break;
            case RequestResult.Cancelled:
                {
                    AddAnalyticsDetail("Validation:Skipped");
                    Delivery(productType, productIdentifier);

                    if (!_currentPurchasing.IsValid())
                    {
                        UnityService<MarketingServices>.Instance.LogItemRestoreCompleted(productIdentifier);
                    }

                    OnConfirmed();
                }
                break;
            default:
                {
                    AddAnalyticsDetail("Validation:Failed ({0})", request.ResponseBody.GetErrorCode(RequestErrorCode.None));
                    Delivery(productType, productIdentifier);

                    OnConfirmed();
                }
                break;
        }

        _currentPurchasing.Reset();
    }

    private void Delivery(PurchaseProductType productType, string productIdentifier)
    {
        PurchaseCatalogProduct catalog = null;

        if (_currentPurchasing.IsValid())
        {
            switch (_currentPurchasing.Location)
            {
                case PurchaseLocation.Menu:
                default:
                    {
                        catalog = PurchaseCatalog.Instance.GetMenuCatalogProduct(productIdentifier);
                    }
                    break;
                case PurchaseLocation.Swrve:
                    {
                        catalog = PurchaseCatalog.Instance.GetSwrveCatalogProduct(productIdentifier);
                    }
                    break;
            }
        }
        else
        if (productType == PurchaseProductType.Unlockable)
        {
            catalog = PurchaseCatalog.Instance.GetMenuCatalogProduct(productIdentifier);
            if (catalog == null)
            {
                catalog = PurchaseCatalog.Instance.GetSwrveCatalogProduct(productIdentifier);
            }
        }
        else
        {
            AddAnalyticsDetail("Delivery:False");
            return;
        }

        AddAnalyticsDetail("Delivery:True");

        if (null != catalog && (!string.IsNullOrEmpty(catalog.Callback)))
        {
            UnityService<MessageManager>.Instance.DispatchMessage(catalog);
        }
    }

    private void ResetAnalyticsDetail()
    {
        _analyticsDetail = string.Empty;
        AddAnalyticsDetail("Stashboard:{0}", WWWStashboard.ServerCurrentStatus);
        AddAnalyticsDetail("ValidateIAP:{0}", ConfigPattern<GameConfig, UnityGameConfig>.Instance.CanValidateIAP());
    }

    private void ResetAnalyticsDetail(string detail)
    {
        _analyticsDetail = detail;
    }

    private void AddAnalyticsDetail(string detail, object arg0)
    {
        try
        {
            AddAnalyticsDetail(string.Format(detail, arg0));
        }
        catch
        {
            AddAnalyticsDetail(detail);
        }
    }

    private void AddAnalyticsDetail(string detail)
    {
        if (!string.IsNullOrEmpty(_analyticsDetail))
        {
            _analyticsDetail += ", ";
        }

        _analyticsDetail += detail;
    }

    private string GetAnalyticsDetail()
    {
        return _analyticsDetail;
    }

    public void SetPendingSwrvePurchase(string productId)
    {
        _pendingSwrveProductId = productId;
    }

    private void ResetPendingSwrvePurchase()
    {
        _pendingSwrveProductId = string.Empty;
    }

    public bool HasPendingSwrvePurchase()
    {
        return !string.IsNullOrEmpty(_pendingSwrveProductId);
    }

    public void HandlePendingSwrvePurchase()
    {
        if (HasPendingSwrvePurchase())
        {
            Purchase(_pendingSwrveProductId, 1, PurchaseLocation.Swrve);
            ResetPendingSwrvePurchase();
        }
    }

    private void ShowProgress(string textId)
    {
        HideProgress();
        _inProgressPopupUid = MessagePopup.Instance.Show(Localization.instance.Get(textId), string.Empty, true);
    }

    private void HideProgress()
    {
        if (!string.IsNullOrEmpty(_inProgressPopupUid))
        {
            MessagePopup.Instance.Hide(_inProgressPopupUid);
            _inProgressPopupUid = string.Empty;
        }
    }

    #region StoreProductsManager

    private void RegisterCallbacks()
    {
        GoogleIABManager.purchaseSucceededEvent += PurchaseSucceededEvent;
        GoogleIABManager.purchaseFailedEvent += PurchaseFailedEvent;
        GoogleIABManager.consumePurchaseSucceededEvent += ConsumePurchaseSucceededEvent;
        GoogleIABManager.consumePurchaseFailedEvent += ConsumePurchaseFailedEvent;
    }

    private void UnregisterCallbacks()
    {
        GoogleIABManager.purchaseSucceededEvent -= PurchaseSucceededEvent;
        GoogleIABManager.purchaseFailedEvent -= PurchaseFailedEvent;
        GoogleIABManager.consumePurchaseSucceededEvent -= ConsumePurchaseSucceededEvent;
        GoogleIABManager.consumePurchaseFailedEvent -= ConsumePurchaseFailedEvent;
    }

    private bool CanMakePayment()
    {
        bool canMakePayments = false;

        canMakePayments = ProductList.Instance.IsGoogleBillingSupported;

        return canMakePayments;
    }

    private void PurchaseProductFromStore(string productId, int quantity)
    {
        if (ProductList.Instance.GetStoreProduct(productId).IsConsumable)
        {
            GoogleIAB.consumeProduct(productId);
        }

        GoogleIAB.purchaseProduct(productId);
    }

    private void RestorePurchasesFromStore()
    {
        if (ProductList.Instance.Purchases.Count > 0)
        {
            foreach (GooglePurchase purchase in ProductList.Instance.Purchases)
            {
                if (!ProductList.Instance.GetStoreProduct(purchase.productId).IsConsumable)
                {
                    OnPurchaseSuccessful(new PurchaseTransaction(purchase));
                }
            }
        }
        else
        {
            OnRestoreTransactionsFinished();
        }
    }

    private void PurchaseSucceededEvent(GooglePurchase purchase)
    {
        UnityEngine.Debug.Log("PurchaseProduct:purchaseSucceededEvent:" + purchase.ToString());
        ProductList.Instance.Purchases.Add(purchase);
        StoreProduct item = ProductList.Instance.GetStoreProduct(purchase.productId);

        if (item != null)
        {
            if (item.IsConsumable)
            {
                UnityEngine.Debug.Log("InAppPurchasesManager:purchaseSucceededEvent: consuming this item: " + purchase.productId);
                GoogleIAB.consumeProduct(purchase.productId);
            }
            else
            {
                UnityEngine.Debug.Log("InAppPurchasesManager:purchaseSucceededEvent: not consuming: " + purchase.productId);
                OnPurchaseSuccessful(new PurchaseTransaction(purchase));
            }
        }
        else
        {
            UnityEngine.Debug.Log("InAppPurchasesManager:purchaseSucceededEvent: no item found with that Id: " + purchase.productId);
        }
    }

    private void PurchaseFailedEvent(string error, int response)
    {
        UnityEngine.Debug.Log("InAppPurchasesManager:purchaseFailedEvent:" + error);

        if (error.Contains("User canceled"))
        {
            OnPurchaseCancelled(error);
        }
        else
        if (error.Contains("Item Already Owned"))
        {
            RestorePurchases();
        }
        else
        {
            OnPurchaseFailed(error);
        }
    }

    private void ConsumePurchaseSucceededEvent(GooglePurchase purchase)
    {
        UnityEngine.Debug.Log("Consume success :: " + purchase.productId);
        OnPurchaseSuccessful(new PurchaseTransaction(purchase));
    }

    private void ConsumePurchaseFailedEvent(string error)
    {
        UnityEngine.Debug.Log("Consume failed :: " + error);
    }
    #endregion
}
