// "--store <name>": logged in as <name>, the marketing service applies its offers, which has the store list the
// game's products; the player then buys one, a buy a Swrve message left pending is handled and the purchases
// are restored. The billing stand-in answers unpaid: the log shows what the store and the message box answer.
using System;
using System.Collections;
using UnityEngine;

public class StoreRun : MenuHook
{
    public static void Register(string[] args)
    {
        Create<StoreRun>(args[Array.IndexOf(args, "--store") + 1]);
    }

    protected override IEnumerator Run()
    {
        UnityService<MarketingServices>.Instance.ApplySwrveResources(true);
        yield return Until(() => ProductList.Instance.IsGoogleBillingSupported);
        foreach (PackData pack in IAPDataConfig.Instance.IAPDataList)
        {
            StoreProduct product = ProductList.Instance.GetStoreProduct(pack.Id);
            Debug.Log("The store lists " + pack.Id + ": " + (product == null ? "nothing" : product.Title + ", " + product.FormattedPrice));
        }
        PurchaseProduct.Instance.OnConfirmed += () => Debug.Log("Purchase confirmed");
        PurchaseProduct.Instance.OnFail += () => Debug.Log("Purchase failed");

        PurchaseProduct.Instance.Purchase("soft_currency_small", 1, PurchaseLocation.Menu);
        Debug.Log("Buying soft_currency_small, the message box says: " + MessagePopup.Instance.Text);
        PurchaseProduct.Instance.SetPendingSwrvePurchase("power_up_pack");
        PurchaseProduct.Instance.HandlePendingSwrvePurchase();
        Debug.Log("Buying the pending Swrve purchase power_up_pack, the message box says: " + MessagePopup.Instance.Text);
        PurchaseProduct.Instance.RestorePurchases();
        Debug.Log("Restoring purchases, the message box says: " + MessagePopup.Instance.Text);
    }
}
