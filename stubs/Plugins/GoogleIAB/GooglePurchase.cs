// Stand-in for the Prime31 Google Play billing plug-in's purchase record.
public class GooglePurchase
{
    public string productId, orderId, originalJson, signature;
    public long purchaseTime;

    public override string ToString()
    {
        return string.Format("<GooglePurchase> productId: {0}, orderId: {1}, purchaseTime: {2}", productId, orderId, purchaseTime);
    }
}
