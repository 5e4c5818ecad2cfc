/*
 * Integration tests of in-app purchases while the player loop runs. The GoogleIAB test hooks
 * decide what the store returns, and the shared GameServer verifies receipts. The constructor
 * starts the services and waits until the server is reported connected, because verification needs
 * it. Buy queues a receipt, starts a purchase and runs frames until the confirmed or failure event
 * fires, requiring exactly one receipt validation sent to AppsFlyer. Dispose removes discount
 * items and rebuilds the catalog, so each test starts from the IAP config's own prices and
 * bonuses.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using System.Threading;
using Swrve.ResourceManager;
using UnityEngine;
using Xunit;

/// <summary>
/// In-app purchases as the started program runs them: the services under the player loop, the IAP config
/// shipped in Resources, the billing stand-in (its catalogue; unpaid unless a test queues a purchase) and the server stand-in.
/// </summary>
public class PurchaseTests : IClassFixture<GameServerFixture>, IDisposable
{
    /// <summary>
    /// Kept so a test can read the analytics events recorded by this service's Swrve SDK.
    /// </summary>
    private readonly MarketingServices _marketing;

    public PurchaseTests(GameServerFixture server)
    {
        PlayerLoop.Reset();
        Environment.SetEnvironmentVariable("GAME_SERVER_URL", server.Url);
        new GameObject("UnityServiceManager", typeof(UnityServiceManager));
        _marketing = UnityService<MarketingServices>.Instance;
        // Two frames start the services before the connection check below.
        PlayerLoop.Run(2);
        // A purchase is verified only once the last exchange with the server was answered: start from this
        // test's server answering, whatever the tests before left.
        UnityService<WWWManager>.Instance.Start();
        GameServerFixture.Pump(() => WWWStashboard.IsConnectedToServer);
    }

    public void Dispose()
    {
        // Discounts added by a test stay in the shared IAP config, so they are removed and the
        // catalog is rebuilt from the plain config.
        IAPDataConfig.Instance.ResetAllDiscountItems();
        PurchaseCatalog.Instance.InitProductCatalog();
        PlayerLoop.Reset();
        Environment.SetEnvironmentVariable("GAME_SERVER_URL", null);
    }

    private static PersistentManager Profile
    {
        // Read each time, so it is the service started by the current test's frames.
        get { return UnityService<PersistentManager>.Instance; }
    }

    private static void RetrieveProducts()
    {
        PurchaseCatalog.Instance.InitProductCatalog();
        // Fetches products with no progress or error display and no callbacks, after the catalog
        // is rebuilt.
        ProductList.Instance.RetrieveAllProductsFromStore(ProductList.ProgressFeedback.None, ProductList.ErrorFeedback.Silent, null, null);
    }

    /// <summary>
    /// productId is what the store reports, and receiptProductId goes into the signed JSON. Passing
    /// two different ids gives a receipt for another product, which fails verification. Each
    /// receipt gets a new order id.
    /// </summary>
    private static GooglePurchase Receipt(string productId, string receiptProductId)
    {
        string order = Guid.NewGuid().ToString();
        return new GooglePurchase
        {
            productId = productId,
            orderId = order,
            originalJson = "{\"productId\":\"" + receiptProductId + "\",\"orderId\":\"" + order + "\"}",
            signature = "signature",
            purchaseTime = DateTime.UtcNow.Ticks,
        };
    }

    // The store grants the purchase, then frames run, as in the program, until the server's answer to its receipt
    // (AppsFlyer is told of each receipt sent) confirms or fails it: one receipt a purchase.
    private static void Buy(string productId, string receiptProductId, Action purchase = null)
    {
        // Counts validateReceipt sends to AppsFlyer. The count taken before the purchase lets the
        // end check require exactly one new send.
        Func<int> sent = () => AppsFlyer.Sent.Count(s => s[0] == "validateReceipt");
        int before = sent();
        bool done = false;
        PurchaseProduct.OnPurchaseConfirmedHandler confirmed = () => done = true;
        PurchaseProduct.OnPurchaseFailureHandler failed = () => done = true;
        PurchaseProduct.Instance.OnConfirmed += confirmed;
        PurchaseProduct.Instance.OnFail += failed;
        try
        {
            // Queued before the purchase starts, so the store answers this purchase with it.
            GoogleIAB.TestPurchaseResults.Enqueue(Receipt(productId, receiptProductId));
            (purchase ?? (() => PurchaseProduct.Instance.Purchase(productId, 1, PurchaseLocation.Menu)))();
            Stopwatch watch = Stopwatch.StartNew();
            // Runs frames for up to 30 seconds, until either event sets done.
            while (!done && watch.Elapsed < TimeSpan.FromSeconds(30))
            {
                PlayerLoop.Frame();
                Thread.Sleep(1);
            }
        }
        finally
        {
            // Removing the handlers keeps them from piling up on the shared PurchaseProduct
            // instance.
            PurchaseProduct.Instance.OnConfirmed -= confirmed;
            PurchaseProduct.Instance.OnFail -= failed;
        }
        Assert.True(done);
        Assert.Equal(1, sent() - before);
    }

    private static SwrveResource Iap(params string[] attributes)
    {
        // Attributes come as name, value pairs. A later pair overwrites an earlier one with the
        // same name, including item_class.
        Dictionary<string, string> all = new Dictionary<string, string> { { "item_class", "iap" } };
        for (int i = 0; i < attributes.Length; i += 2)
            all[attributes[i]] = attributes[i + 1];
        return new SwrveResource(all);
    }

    [Fact]
    public void TheCatalogsAreBuiltFromTheIapConfigWithTheirDiscountsAndBonuses()
    {
        PackData coins = IAPDataConfig.Instance.GetItem("soft_currency_small");
        // A plain purchase of this pack delivers 500 coins, as the paid-purchase test shows. The
        // discount with its own id adds 100 and is listed under "coins_sale" as 600. The active
        // one without an id adds 50 to the pack itself, giving 550. The inactive 7 is left out.
        IAPDataConfig.Instance.AddDiscountItem(coins, new PackData.DiscountDetail { _id = "coins_sale", BonusSoftCurrency = 100, Active = true });
        IAPDataConfig.Instance.AddDiscountItem(coins, new PackData.DiscountDetail { BonusSoftCurrency = 50, Active = true });
        IAPDataConfig.Instance.AddDiscountItem(coins, new PackData.DiscountDetail { BonusSoftCurrency = 7 });
        PurchaseCatalog.Instance.InitProductCatalog();

        PurchaseCatalog catalog = PurchaseCatalog.Instance;
        Assert.Equal(600, catalog.GetMenuCatalogProduct("coins_sale").Argument.SoftCurrencyToGive);
        Assert.Equal(550, catalog.GetMenuCatalogProduct("soft_currency_small").Argument.SoftCurrencyToGive);
        Assert.Equal(550, catalog.GetSwrveCatalogProduct("soft_currency_small").Argument.SoftCurrencyToGive);
        // The discount id appears only in the menu catalog, and the large pack is not in the Swrve
        // catalog at all.
        Assert.False(catalog.ContainsSwrveCatalogProduct("coins_sale"));
        Assert.False(catalog.ContainsSwrveCatalogProduct("soft_currency_large"));
        // The callback follows the product's type: coins, power-ups or unlockable.
        Assert.Equal("OnSoftCurrencyPurchased", catalog.GetMenuCatalogProduct("soft_currency_large").Callback);
        Assert.Equal("OnPowerUpPurchased", catalog.GetSwrveCatalogProduct("power_up_pack").Callback);
        Assert.Equal("OnUnlockablePurchased", catalog.GetMenuCatalogProduct("vip_membership").Callback);
    }

    [Fact]
    public void SwrveDiscountsAreAppliedOnlyWhenNewOnesArrivedOrWhenForced()
    {
        // The service's own Swrve object went with the last test's scene: start a new one.
        MarketingServices marketing = new MarketingServices();
        marketing.Start();
        SwrveSDK sdk = marketing.SwrveService.SDK;
        // Resource a discounts the small coin pack under "coins_sale" with 100 bonus coins.
        // Resource b gives a discount id to the VIP membership. Resource c names a product the
        // config does not have.
        sdk.ResourceManager.UserResources["a"] = Iap("uid", "a", "google_play_id", "soft_currency_small", "discount_id", "coins_sale", "discount_rate", "0.5", "bonus_soft_currency", "100");
        sdk.ResourceManager.UserResources["b"] = Iap("uid", "vip_membership", "discount_id", "vip_sale");
        sdk.ResourceManager.UserResources["c"] = Iap("uid", "unknown_pack", "bonus_soft_currency", "100");

        // No new resources have been flagged and the apply is not forced, so nothing changes.
        marketing.ApplySwrveResources(false);
        Assert.Null(PurchaseCatalog.Instance.GetMenuCatalogProduct("coins_sale"));

        // The update callback flags new resources, so the next apply takes them: 500 + 100 = 600
        // coins under "coins_sale".
        sdk.ResourcesUpdatedCallback();
        marketing.ApplySwrveResources(false);
        Assert.Equal(600, PurchaseCatalog.Instance.GetMenuCatalogProduct("coins_sale").Argument.SoftCurrencyToGive);
        Assert.Equal("coins_sale", Assert.Single(IAPDataConfig.Instance.GetItem("soft_currency_small").DiscountItems).Id);
        // The VIP resource leaves the membership without discount items, and the unknown pack is
        // skipped.
        Assert.Empty(IAPDataConfig.Instance.GetItem("vip_membership").DiscountItems);
        Assert.True(ProductList.Instance.IsGoogleBillingSupported);
        // Applying consumes the new-resources flag.
        Assert.False(marketing.SwrveService.ABTesting.HasSwrveResourceNewUpdates());

        sdk.ResourceManager.UserResources.Clear();
        // A forced apply runs even with nothing new. With the resources cleared, the "coins_sale"
        // product is gone.
        marketing.ApplySwrveResources(true);
        Assert.Null(PurchaseCatalog.Instance.GetMenuCatalogProduct("coins_sale"));
    }

    [Fact]
    public void AStoreProductIsMadeFromTheStoreSkuAndTheIapConfig()
    {
        CultureInfo culture = CultureInfo.CurrentCulture;
        // A fixed culture keeps the formatted price from depending on the machine. The old culture
        // is restored in the finally block.
        CultureInfo.CurrentCulture = new CultureInfo("en-US");
        try
        {
            bool retrieved = false;
            ProductList.Instance.RetrieveAllProductsFromStore(ProductList.ProgressFeedback.None, ProductList.ErrorFeedback.Silent, () => retrieved = true, null);
            // The success callback has already run when the retrieval call returns.
            Assert.True(retrieved);
        }
        finally
        {
            CultureInfo.CurrentCulture = culture;
        }
        StoreProduct coins = ProductList.Instance.GetStoreProduct("soft_currency_small");
        Assert.Equal(new[] { "0.99", "$0.99", "USD" }, new[] { coins.Price, coins.FormattedPrice, coins.CurrencyCode });
        Assert.True(coins.IsConsumable);
        Assert.False(ProductList.Instance.GetStoreProduct("vip_membership").IsConsumable);
        Assert.Equal("VIP Membership", ProductList.Instance.GetStoreProductName("vip_membership"));
    }

    [Fact]
    public void WithoutPaymentThePurchaseFailsOrIsCancelledAndIsReportedWithNothingDelivered()
    {
        RetrieveProducts();
        int wallet = Profile.ProfileWallet.GetValue(WalletName.SoftCurrency);
        // What the analytics loggers were sent (the Swrve stand-in keeps it).
        List<KeyValuePair<string, Dictionary<string, string>>> events = _marketing.SwrveService.SDK.Events;
        int mark = events.Count;
        int failures = 0;
        PurchaseProduct.OnPurchaseFailureHandler failed = () => failures++;
        PurchaseProduct.Instance.OnFail += failed;
        try
        {
            // A purchase the user cancels shows no popup but still counts as a failure.
            GoogleIAB.TestUserCancels = true;
            PurchaseProduct.Instance.Purchase("soft_currency_small", 1, PurchaseLocation.Menu);
            GoogleIAB.TestUserCancels = false;
            Assert.False(MessagePopup.Instance.IsShowing());

            // No receipt is queued, so the store returns no payment: the purchase fails with a
            // popup. Both attempts are reported under the same failure event.
            PurchaseProduct.Instance.Purchase("soft_currency_small", 1, PurchaseLocation.Menu);
            Assert.Equal("The purchase failed.", MessagePopup.Instance.Text);
            Assert.Equal(2, failures);
            Assert.Equal(2, events.Skip(mark).Count(e => e.Key == "monetization.store.failed_purchase.all_items"));

            // Set through reflection: once billing is unsupported, a purchase only shows the
            // disabled message.
            typeof(ProductList).GetProperty("IsGoogleBillingSupported").SetValue(ProductList.Instance, false);
            PurchaseProduct.Instance.Purchase("soft_currency_small", 1, PurchaseLocation.Menu);
            Assert.Equal("Purchases are disabled on this device.", MessagePopup.Instance.Text);
        }
        finally
        {
            GoogleIAB.TestUserCancels = false;
            PurchaseProduct.Instance.OnFail -= failed;
            // Retrieving again gives the next test a freshly built product list.
            RetrieveProducts();
        }
        Assert.Equal(wallet, Profile.ProfileWallet.GetValue(WalletName.SoftCurrency));
    }

    [Fact]
    public void APaidPurchaseIsDeliveredOnceAfterTheServerVerifiedItsReceipt()
    {
        RetrieveProducts();
        int wallet = Profile.ProfileWallet.GetValue(WalletName.SoftCurrency);
        int mulligans = Profile.ProfilePowerUpInventory.GetQuantity(PowerUpType.Mulligan);
        int packs = Profile.ProfilePlayerStats.IAPStat.GetAllPacksPurchased();
        Profile.ProfilePlayerStats.HasVipMembership = false;

        Buy("soft_currency_small", "soft_currency_small");
        // Each verified purchase delivers its contents: 500 coins, 3 Mulligans, and the VIP
        // membership with its popup. Three purchases add 3 to the pack count.
        Assert.Equal(wallet + 500, Profile.ProfileWallet.GetValue(WalletName.SoftCurrency));
        Buy("power_up_pack", "power_up_pack");
        Assert.Equal(mulligans + 3, Profile.ProfilePowerUpInventory.GetQuantity(PowerUpType.Mulligan));
        Buy("vip_membership", "vip_membership");
        Assert.True(Profile.ProfilePlayerStats.HasVipMembership);
        Assert.Equal("You are now a VIP member!", MessagePopup.Instance.Text);
        Assert.Equal(packs + 3, Profile.ProfilePlayerStats.IAPStat.GetAllPacksPurchased());

        // The store reports the small pack, but the receipt names the large one. Verification
        // fails, so no coins are added and the pack count stays the same.
        Buy("soft_currency_small", "soft_currency_large");
        Assert.Equal("The purchase could not be verified.", MessagePopup.Instance.Text);
        Assert.Equal(wallet + 500, Profile.ProfileWallet.GetValue(WalletName.SoftCurrency));
        Assert.Equal(packs + 3, Profile.ProfilePlayerStats.IAPStat.GetAllPacksPurchased());
    }

    [Fact]
    public void RestoreDeliversOnlyOwnedUnlockablesAndAPendingSwrvePurchaseIsBoughtWhenHandled()
    {
        RetrieveProducts();
        // With nothing owned, a restore still shows the restored message.
        ProductList.Instance.Purchases.Clear();
        PurchaseProduct.Instance.RestorePurchases();
        Assert.Equal("Your purchases were restored.", MessagePopup.Instance.Text);

        int wallet = Profile.ProfileWallet.GetValue(WalletName.SoftCurrency);
        Profile.ProfilePlayerStats.HasVipMembership = false;
        ProductList.Instance.Purchases.Add(Receipt("soft_currency_small", "soft_currency_small"));
        ProductList.Instance.Purchases.Add(Receipt("vip_membership", "vip_membership"));
        // Of the two receipts, only the unlockable VIP membership is delivered. The coin pack's
        // receipt adds nothing.
        PurchaseProduct.Instance.RestorePurchases();
        Assert.True(Profile.ProfilePlayerStats.HasVipMembership);
        Assert.Equal(wallet, Profile.ProfileWallet.GetValue(WalletName.SoftCurrency));

        IAPStatistics.PackStat stat = Profile.ProfilePlayerStats.IAPStat.GetPackStat(PurchaseProductType.SoftCurrency, "soft_currency_small");
        // There is no pack statistic before the first such purchase, so the count starts at 0.
        int inSwrve = stat == null ? 0 : stat.PurchasedInSwrve;
        PurchaseProduct.Instance.SetPendingSwrvePurchase("soft_currency_small");
        Assert.True(PurchaseProduct.Instance.HasPendingSwrvePurchase());
        // HandlePendingSwrvePurchase starts the purchase. Afterwards nothing is pending, 500 coins
        // are added, and the Swrve purchase count goes up by one.
        Buy("soft_currency_small", "soft_currency_small", PurchaseProduct.Instance.HandlePendingSwrvePurchase);
        Assert.False(PurchaseProduct.Instance.HasPendingSwrvePurchase());
        Assert.Equal(wallet + 500, Profile.ProfileWallet.GetValue(WalletName.SoftCurrency));
        Assert.Equal(inSwrve + 1, Profile.ProfilePlayerStats.IAPStat.GetPackStat(PurchaseProductType.SoftCurrency, "soft_currency_small").PurchasedInSwrve);
    }
}
