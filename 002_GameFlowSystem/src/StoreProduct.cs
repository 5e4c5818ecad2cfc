/*
 * Builds a store product from a Google SKU record: it copies the text fields, turns the store's
 * price string into a plain number string, and looks up consumability in the IAP config by product
 * id. ToString prints every field for logging.
 */
using System.Globalization;

public class StoreProduct
{
	public bool IsConsumable;

	public string ProductIdentifier = string.Empty;
	public string Title = string.Empty;
	public string Description = string.Empty;
	public string Price = string.Empty;
	public string CurrencySymbol = string.Empty;
	public string CurrencyCode = string.Empty;
	public string FormattedPrice = string.Empty;
	public string CountryCode = string.Empty;

	public StoreProduct(GoogleSkuInfo item)
	{
		ProductIdentifier = item.productId;
		Title = item.title;
		Description = item.description;

		float parsedPrice = 0;
		// The price string is parsed with currency style in the current culture. If parsing fails,
		// TryParse leaves parsedPrice at 0 and Price becomes "0", while FormattedPrice below still
		// keeps the store's own text.
		float.TryParse(item.price, NumberStyles.Currency, CultureInfo.CurrentCulture, out parsedPrice);
		Price = parsedPrice.ToString();

		CurrencySymbol = string.Empty;
		CurrencyCode = item.priceCurrencyCode;
		FormattedPrice = item.price;
		CountryCode = string.Empty;
		// This throws if the config's GetItem returns null for this product id.
		IsConsumable = ConfigPattern<IAPDataConfig, IAPData>.Instance.GetItem(item.productId).IsConsumable;
	}

	public override string ToString() {
		// The arguments are in the same order as the labels, so FormattedPrice is printed before
		// CurrencyCode.
		return string.Format("<StoreProduct>\nID: {0}\ntitle: {1}\ndescription: {2}\nprice: {3}\ncurrencysymbol: {4}\nformattedPrice: {5}\ncurrencyCode: {6}\ncountryCode: {7}",
							   ProductIdentifier,
							   Title,
							   Description,
							   Price,
							   CurrencySymbol,
							   FormattedPrice,
							   CurrencyCode,
							   CountryCode);
	}
}
