/*
 * Totals purchases from per-pack records, each keyed by product type and id; the type totals add
 * up the Purchased counts of the matching records.
 */
using System.Collections.Generic;

/// <summary>
/// Counts of the packs the player bought, per pack and per place of purchase.
/// </summary>
public class IAPStatistics
{
    /// <summary>
    /// Purchased is the only counter the totals below read.
    /// </summary>
    public class PackStat
    {
        public PurchaseProductType Type;
        public string Id;
        public int Purchased;
        public int PurchasedInSwrve;
        public int PurchasedInSinglePlayer;
        public int PurchasedInDaily;
        public int PurchasedInRanked;
        public int PurchasedInFriendly;
        public int PurchasedInShopMenu;
    }

    public List<PackStat> PackStats = new List<PackStat>();

    public PackStat GetPackStat(PurchaseProductType type, string id)
    {
        // Null when no record has both this type and id; if one is duplicated, the first match
        // wins.
        return PackStats.Find(stat => stat.Type == type && stat.Id == id);
    }

    public int GetSoftCurrencyPacksPurchased()
    {
        return GetPacksPurchased(PurchaseProductType.SoftCurrency);
    }

    public int GetUnlockablesPacksPurchased()
    {
        return GetPacksPurchased(PurchaseProductType.Unlockable);
    }

    public int GetPowerUpPacksPurchased()
    {
        return GetPacksPurchased(PurchaseProductType.PowerUp);
    }

    public int GetAllPacksPurchased()
    {
        // Sums Purchased over all records, whatever their type; an empty list gives 0.
        int count = 0;
        foreach (PackStat stat in PackStats)
            count += stat.Purchased;
        return count;
    }

    private int GetPacksPurchased(PurchaseProductType type)
    {
        int count = 0;
        foreach (PackStat stat in PackStats)
        {
            if (stat.Type == type)
                count += stat.Purchased;
        }
        return count;
    }
}
