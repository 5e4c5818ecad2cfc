/*
 * Carries a purchase result as a message: PurchaseCallbackArgument holds the product type, soft
 * currency and power-ups to grant, and PurchaseCatalogProduct passes its callback name to the
 * Message base and keeps that argument alongside it.
 */
using System.Collections.Generic;

public struct PurchaseCallbackArgument
{
	public PurchaseProductType Type;
	public int SoftCurrencyToGive;
	public List<PackData.PowerUpDetail> PowerUpsToGive;
	public string Description;

	/// <summary>
	/// The power-up list is copied, so later changes to the caller's list don't reach this
	/// argument, and null becomes an empty list. PowerUpsToGive is therefore non-null after this
	/// constructor, but not in a default-constructed struct.
	/// </summary>
	public PurchaseCallbackArgument(PurchaseProductType type, int softCurrencyToGive, List<PackData.PowerUpDetail> powerUpsToGive, string description)
	{
		Type = type;
		SoftCurrencyToGive = softCurrencyToGive;

		if (powerUpsToGive != null)
			PowerUpsToGive = new List<PackData.PowerUpDetail>(powerUpsToGive);
		else
			PowerUpsToGive = new List<PackData.PowerUpDetail>();

		Description = description;
	}
};

public class PurchaseCatalogProduct : Message
{
	public string Callback;
	public PurchaseCallbackArgument Argument;

	/// <summary>
	/// The callback string goes both to the Message base and into the public Callback field.
	/// </summary>
	public PurchaseCatalogProduct(string callback, PurchaseCallbackArgument argument) : base(callback)
	{
		Callback = callback;
		Argument = argument;
	}
}
