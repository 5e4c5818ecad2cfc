using System;
using System.Collections.Generic;

/// <summary>
/// The products and purchases known from the Google Play store.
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

    public string GetStoreProductName(string productId)
    {
        throw new NotImplementedException();
    }

    public void RetrieveAllProductsFromStore(ProgressFeedback progressFeedback, ErrorFeedback errorFeedback, Action onSuccess, Action onFailure)
    {
        throw new NotImplementedException();
    }
}
