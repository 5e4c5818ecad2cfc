/*
 * Looks up the config asset's packs by id and edits the discount list each pack holds.
 */
using System.Collections.Generic;

public class IAPDataConfig : ConfigPattern<IAPDataConfig, IAPData>
{
    private const string kVipItemDescription = "id_iap_vip_item";

    public List<PackData> IAPDataList
    {
        get { return _config.IAPDataList; }
    }

    public PackData GetItem(string id)
    {
        // First pack with this id, skipping null entries; null when none matches.
        return IAPDataList.Find(item => item != null && item.Id == id);
    }

    public PurchaseProductType GetProductType(string id)
    {
        PackData item = GetItem(id);
        return item != null ? item.Type : PurchaseProductType.None;
    }

    public bool IsVipItem(string id)
    {
        PackData item = GetItem(id);
        // VIP means the description equals the VIP key; unknown ids are not VIP.
        return item != null && item.Description == kVipItemDescription;
    }

    public void ResetAllDiscountItems()
    {
        foreach (PackData item in IAPDataList)
        {
            if (item != null && item.DiscountItems != null)
                item.DiscountItems.Clear();
        }
    }

    public void AddDiscountItem(PackData item, PackData.DiscountDetail discount)
    {
        // Gives a pack with no list its first one before adding.
        if (item.DiscountItems == null)
            item.DiscountItems = new List<PackData.DiscountDetail>();
        item.DiscountItems.Add(discount);
    }
}
