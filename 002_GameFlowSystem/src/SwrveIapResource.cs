/*
 * Turns Swrve "iap" resources into pack discounts. It collects one valid discount per product uid,
 * then replaces every discount in IAPDataConfig with those entries and refreshes the purchase
 * catalog and store products.
 */
using System.Collections.Generic;

using Swrve.ResourceManager;

public class SwrveIapResource : SwrveBaseResource
{
    private Dictionary<string, PackData.DiscountDetail> _discountItems = new Dictionary<string, PackData.DiscountDetail>();

    public override string ResourceClass { get { return "iap"; } }
    public override bool IsReady()
    {
        // Not ready until the IAP data config has loaded, because ApplyToGame looks packs up in
        // it.
        return IAPDataConfig.Instance.IsLoaded();
    }

    public override void Reset()
    {
        if (_discountItems == null)
            _discountItems = new Dictionary<string, PackData.DiscountDetail>();

        _discountItems.Clear();
    }

    public override void ParseFromSwrveResource(SwrveResource res)
    {
        string uid;

        //ABTest use google_play_id to find mapping item
        res.TryGetAttribute("google_play_id", null, out uid);
        // The uid is taken from "google_play_id" first and falls back to the resource's own uid;
        // with neither, the resource is skipped.
        if (string.IsNullOrEmpty(uid))
            uid = res.GetUid();

        if (string.IsNullOrEmpty(uid))
            return;

        var discountDetail = new PackData.DiscountDetail();
        res.TryGetAttribute("discount_id", null, out discountDetail._id);
        res.TryGetAttribute("google_play_discount_id", null, out discountDetail.GooglePlayOverrideId);
        // Numeric attributes default to 0 and the id attributes to null when missing.
        res.TryGetAttribute("discount_rate", 0, out discountDetail.DiscountRate);
        res.TryGetAttribute("bonus_soft_currency", 0, out discountDetail.BonusSoftCurrency);
        if (!IsDiscountValid(discountDetail))
            return;

        // The first valid resource for a uid wins, and later ones are ignored.
        if (_discountItems.ContainsKey(uid))
            return;

        discountDetail.Active = true;
        _discountItems.Add(uid, discountDetail);
    }

    private bool IsDiscountValid(PackData.DiscountDetail discount)
    {
        // && binds tighter than ||, so a discount is valid with an id and a rate above 0, or with
        // any bonus above 0. Example: id "d1" with rate 0 and bonus 100 is valid; no id with rate
        // 20 and bonus 0 is not.
        return discount != null && (!string.IsNullOrEmpty(discount.Id) && discount.DiscountRate > 0 || discount.BonusSoftCurrency > 0);
    }

    public override void ApplyToGame()
    {
        if (_discountItems == null)
            return;

        // All existing discounts are cleared first, so after this only the Swrve entries just
        // parsed remain.
        IAPDataConfig.Instance.ResetAllDiscountItems();
        foreach (KeyValuePair<string, PackData.DiscountDetail> entry in _discountItems)
        {
            var pack = IAPDataConfig.Instance.GetItem(entry.Key);
            // Uids with no matching pack in IAPDataConfig are skipped.
            if (pack == null)
                continue;

            IAPDataConfig.Instance.AddDiscountItem(pack, entry.Value);
        }

        // The catalog is rebuilt and store products are fetched again silently, with no progress
        // or error UI, so the new discounts take effect.
        PurchaseCatalog.Instance.InitProductCatalog();
        ProductList.Instance.RetrieveAllProductsFromStore(ProductList.ProgressFeedback.None, ProductList.ErrorFeedback.Silent, null, null);
    }
}
