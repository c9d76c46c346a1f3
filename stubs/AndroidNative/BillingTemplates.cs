// Stands in for the Android Native plugin's billing data: the result of a store call, a purchase, a product, the inventory.
using System.Collections.Generic;

public class BillingResult
{
	internal BillingResult(int response, string message, GooglePurchaseTemplate purchase)
	{
		this.response = response;
		this.message = message;
		this.purchase = purchase;
	}

	public int response;
	public string message;
	public GooglePurchaseTemplate purchase;

	public bool isSuccess
	{
		get
		{
			return response == 0;
		}
	}
}

public class GooglePurchaseTemplate
{
	public string SKU;
}

public class GoogleProductTemplate
{
	public string title;
}

public class AndroidInventory
{
	internal List<GoogleProductTemplate> loadedProducts = new List<GoogleProductTemplate>();

	public List<GoogleProductTemplate> products
	{
		get
		{
			return loadedProducts;
		}
	}

	// The purchases the device's store account owns and has not consumed.
	public List<GooglePurchaseTemplate> purchases
	{
		get
		{
			return AndroidInAppPurchaseManager.owned;
		}
	}

	public bool IsProductPurchased(string SKU)
	{
		return purchases.Exists(p => p.SKU == SKU);
	}
}
