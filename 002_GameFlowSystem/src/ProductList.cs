using System;
using System.Collections.Generic;

/// <summary>
/// The products and purchases known from the Google Play store: billing is started on the first retrieval,
/// then the store is asked for the IAP config's products and the purchases the player owns.
/// </summary>
public class ProductList
{
    public enum ProgressFeedback
    {
        None,
    }

    public enum ErrorFeedback
    {
        Silent,
    }

    private static ProductList _instance = null;
    public static ProductList Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new ProductList();
            }
            return _instance;
        }
    }

    private Dictionary<string, StoreProduct> _storeProducts = new Dictionary<string, StoreProduct>();
    private List<GooglePurchase> _purchases = new List<GooglePurchase>();
    private Action _onSuccess;

    private ProductList()
    {
        GoogleIABManager.billingSupportedEvent += OnBillingSupported;
        GoogleIABManager.queryInventorySucceededEvent += OnQueryInventorySucceeded;
    }

    public bool IsGoogleBillingSupported { get; private set; }

    public List<GooglePurchase> Purchases
    {
        get { return _purchases; }
    }

    public StoreProduct GetStoreProduct(string productId)
    {
        StoreProduct product;
        _storeProducts.TryGetValue(productId, out product);
        return product;
    }

    /// <summary>
    /// The store's title of the product, or its id while the store has not listed it.
    /// </summary>
    public string GetStoreProductName(string productId)
    {
        StoreProduct product = GetStoreProduct(productId);
        return product != null ? product.Title : productId;
    }

    /// <summary>
    /// Without progress feedback and with silent errors (the only kinds there are): the store answers through
    /// its events, and onSuccess is called once the products and purchases are in.
    /// </summary>
    public void RetrieveAllProductsFromStore(ProgressFeedback progressFeedback, ErrorFeedback errorFeedback, Action onSuccess, Action onFailure)
    {
        _onSuccess = onSuccess;
        if (IsGoogleBillingSupported)
        {
            QueryInventory();
        }
        else
        {
            GoogleIAB.init(ConfigPattern<GameConfig, UnityGameConfig>.Instance.Config.GooglePlayPublicKey);
        }
    }

    private void OnBillingSupported()
    {
        IsGoogleBillingSupported = true;
        QueryInventory();
    }

    private void QueryInventory()
    {
        GoogleIAB.queryInventory(IAPDataConfig.Instance.IAPDataList.ConvertAll(item => item.Id).ToArray());
    }

    private void OnQueryInventorySucceeded(List<GooglePurchase> purchases, List<GoogleSkuInfo> skus)
    {
        _storeProducts.Clear();
        foreach (GoogleSkuInfo sku in skus)
        {
            _storeProducts[sku.productId] = new StoreProduct(sku);
        }
        _purchases = purchases;

        Action onSuccess = _onSuccess;
        _onSuccess = null;
        if (onSuccess != null)
        {
            onSuccess();
        }
    }
}
