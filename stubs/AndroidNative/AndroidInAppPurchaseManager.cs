// Stands in for the Android Native plugin's Google Play billing: the store answers unpaid, so a purchase fails unless a test marked it paid; events arrive on the next frame.
using System.Collections.Generic;
using UnionAssets.FLE;

public class AndroidInAppPurchaseManager : SA_Singleton<AndroidInAppPurchaseManager>
{
	// The device's store account: products paid for, and purchases owned and not consumed. Kept across a restart of the game.
	static List<string> paid = new List<string>();
	internal static List<GooglePurchaseTemplate> owned = new List<GooglePurchaseTemplate>();

	// For tests: the next purchase of this product is paid.
	public static void MarkPaidForTest(string SKU)
	{
		paid.Add(SKU);
	}

	private List<string> skus = new List<string>();
	private AndroidInventory _inventory = new AndroidInventory();
	private Dictionary<string, List<DataEventHandlerFunction>> listeners = new Dictionary<string, List<DataEventHandlerFunction>>();
	private List<KeyValuePair<string, BillingResult>> pending = new List<KeyValuePair<string, BillingResult>>();

	public AndroidInventory inventory
	{
		get
		{
			return _inventory;
		}
	}

	public void addProduct(string SKU)
	{
		skus.Add(SKU);
	}

	public void loadStore()
	{
		Raise("on_billing_setup_finished", new BillingResult(0, "Setup successful.", null));
	}

	public void retrieveProducDetails()
	{
		_inventory.loadedProducts = skus.ConvertAll(sku => new GoogleProductTemplate { title = sku });
		Raise("on_retrieve_produc_finished", new BillingResult(0, "Inventory refresh done.", null));
	}

	public void purchase(string SKU)
	{
		if (!paid.Remove(SKU))
		{
			Raise("on_product_purchased", new BillingResult(1, "Purchase not paid.", null));
			return;
		}
		GooglePurchaseTemplate bought = new GooglePurchaseTemplate { SKU = SKU };
		owned.Add(bought);
		Raise("on_product_purchased", new BillingResult(0, "Purchase successful.", bought));
	}

	public void consume(string SKU)
	{
		GooglePurchaseTemplate consumed = owned.Find(p => p.SKU == SKU);
		if (consumed == null)
		{
			Raise("on_product_consumed", new BillingResult(8, "Item not owned.", null));
			return;
		}
		owned.Remove(consumed);
		Raise("on_product_consumed", new BillingResult(0, "Consume successful.", consumed));
	}

	public void addEventListener(string eventName, DataEventHandlerFunction handler)
	{
		if (!listeners.ContainsKey(eventName))
		{
			listeners[eventName] = new List<DataEventHandlerFunction>();
		}
		listeners[eventName].Add(handler);
	}

	public void removeEventListener(string eventName, DataEventHandlerFunction handler)
	{
		if (listeners.ContainsKey(eventName))
		{
			listeners[eventName].Remove(handler);
		}
	}

	void Raise(string eventName, BillingResult result)
	{
		pending.Add(new KeyValuePair<string, BillingResult>(eventName, result));
	}

	// The store's answers come back on the next frame; listeners may remove themselves meanwhile.
	void Update()
	{
		List<KeyValuePair<string, BillingResult>> answers = pending;
		pending = new List<KeyValuePair<string, BillingResult>>();
		foreach (KeyValuePair<string, BillingResult> answer in answers)
		{
			if (listeners.ContainsKey(answer.Key))
			{
				foreach (DataEventHandlerFunction handler in listeners[answer.Key].ToArray())
				{
					handler(new CEvent(answer.Value));
				}
			}
		}
	}
}
