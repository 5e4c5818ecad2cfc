// Stand-in for the Prime31 Google Play in-app billing plug-in: nothing is bought. A purchase succeeds
// only when a test has queued its result (TestPurchaseResults), else it fails (or is cancelled when a test
// sets TestUserCancels); the store lists the products of its catalogue (Catalogue.json beside this file).
using System.Collections.Generic;
using System.Text.Json;

public static class GoogleIAB
{
    public static string publicKey;

    /// <summary>For tests only (the game never calls these): purchases the store will grant, in order, and
    /// whether the player cancels a purchase the store does not grant.</summary>
    public static readonly Queue<GooglePurchase> TestPurchaseResults = new Queue<GooglePurchase>();
    public static bool TestUserCancels;

    private static readonly List<GoogleSkuInfo> _catalogue = JsonSerializer.Deserialize<List<GoogleSkuInfo>>(
        typeof(GoogleIAB).Assembly.GetManifestResourceStream("GoogleIAB.Catalogue.json"), new JsonSerializerOptions { IncludeFields = true });

    private static readonly List<GooglePurchase> _owned = new List<GooglePurchase>();

    public static void init(string key)
    {
        publicKey = key;
        GoogleIABManager.BillingSupported();
    }

    public static void queryInventory(string[] skus)
    {
        List<string> wanted = new List<string>(skus);
        List<GooglePurchase> purchases = _owned.FindAll(p => wanted.Contains(p.productId));
        List<GoogleSkuInfo> skuInfos = _catalogue.FindAll(s => wanted.Contains(s.productId));
        GoogleIABManager.QueryInventorySucceeded(purchases, skuInfos);
    }

    public static void purchaseProduct(string sku)
    {
        if (TestPurchaseResults.Count > 0 && TestPurchaseResults.Peek().productId == sku)
        {
            GooglePurchase purchase = TestPurchaseResults.Dequeue();
            _owned.Add(purchase);
            GoogleIABManager.PurchaseSucceeded(purchase);
        }
        else if (TestUserCancels)
            GoogleIABManager.PurchaseFailed("User canceled", 1);
        else
            GoogleIABManager.PurchaseFailed("Billing unavailable: not purchased", 3);
    }

    public static void consumeProduct(string sku)
    {
        GooglePurchase purchase = _owned.Find(p => p.productId == sku);
        if (purchase != null)
        {
            _owned.Remove(purchase);
            GoogleIABManager.ConsumePurchaseSucceeded(purchase);
        }
        else
            GoogleIABManager.ConsumePurchaseFailed("Item not owned: " + sku);
    }
}
