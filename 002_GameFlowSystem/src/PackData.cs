using System.Collections.Generic;

/// <summary>
/// One in-app purchase pack of the IAP config.
/// </summary>
[System.Serializable]
public class PackData
{
    [System.Serializable]
    public class PowerUpDetail
    {
        public PowerUpType Type;
        public int Quantity;
    }

    /// <summary>
    /// A discount on the pack; _id is public so a Swrve resource can read into it.
    /// </summary>
    [System.Serializable]
    public class DiscountDetail
    {
        public string _id;
        public string GooglePlayOverrideId;
        public float DiscountRate;
        public int BonusSoftCurrency;
        public bool Active;

        public string Id
        {
            get { return _id; }
        }
    }

    public string Id;
    public PurchaseProductType Type;
    public string Description;
    public bool IsConsumable;
    public bool IsUseInMenu;
    public bool IsUseInSwrve;
    public int SoftCurrencyToGive;
    public List<PowerUpDetail> PowerUpsToGive = new List<PowerUpDetail>();
    public List<DiscountDetail> DiscountItems = new List<DiscountDetail>();
}
