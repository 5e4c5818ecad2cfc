// Stand-in for the Prime31 Google Play billing plug-in's product (SKU) details.
public class GoogleSkuInfo
{
    public string productId, title, description, price, priceCurrencyCode;
}
