// Stands in for the OpenIAB billing SDK (OnePF): the store answers unpaid, so an inventory holds nothing and there is nothing to restore.
using System.Collections.Generic;

namespace OnePF
{
	public class Inventory
	{
		public SkuDetails GetSkuDetails(string sku)
		{
			return null;
		}

		public bool HasPurchase(string sku)
		{
			return false;
		}

		public List<Purchase> GetAllPurchases()
		{
			return new List<Purchase>();
		}
	}

	public class SkuDetails
	{
		public string Price { get; private set; }
	}

	public class Purchase
	{
	}

	public static class OpenIAB
	{
		public static void restoreTransactions()
		{
		}
	}
}
