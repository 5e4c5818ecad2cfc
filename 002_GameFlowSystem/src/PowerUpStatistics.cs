using System.Collections.Generic;

/// <summary>
/// Counts of the power-ups the player used and bought, per power-up type.
/// </summary>
public class PowerUpStatistics
{
    public class SetData
    {
        public PowerUpType Type;
        public int Used;
        public int UsedInSinglePlayer;
        public int UsedInDaily;
        public int UsedInRanked;
        public int UsedInFriendly;
        public int Purchased;
        public int PurchasedSCPacks;
    }

    public List<SetData> Sets = new List<SetData>();

    public SetData GetSetData(PowerUpType type)
    {
        return Sets.Find(set => set.Type == type);
    }

    public int GetTotalUsed()
    {
        int count = 0;
        foreach (SetData set in Sets)
            count += set.Used;
        return count;
    }

    /// <summary>
    /// The number of power-up types used at least once.
    /// </summary>
    public int GetTotalUsedTypes()
    {
        return Sets.FindAll(set => set.Used > 0).Count;
    }

    public int GetTotalPurchased()
    {
        int count = 0;
        foreach (SetData set in Sets)
            count += set.Purchased;
        return count;
    }

    public int GetTotalPurchasedSCPacks()
    {
        int count = 0;
        foreach (SetData set in Sets)
            count += set.PurchasedSCPacks;
        return count;
    }
}
