// Stand-in for OpenIAB (the in-app billing plug-in, Google Play here): init reports billing supported,
// queryInventory the owned purchases, purchaseProduct a failure (unpaid), consumeProduct the consumed
// purchase, each through OpenIABEventManager on the next frame. Nothing is ever paid for, except by a
// test's own call: OpenIAB.AddOwnedPurchase(sku) puts a paid purchase of sku in the store's inventory
// (as if bought elsewhere), and OpenIAB.ApprovePurchase(sku) makes the next purchaseProduct(sku)
// succeed. No command, setting or environment variable reaches these two.
using System;
using System.Collections.Generic;

namespace OnePF
{
	public enum OptionsVerifyMode { VERIFY_EVERYTHING, VERIFY_SKIP, VERIFY_ONLY_KNOWN }

	public class Options
	{
		public int checkInventoryTimeoutMs;
		public int discoveryTimeoutMs;
		public bool checkInventory;
		public OptionsVerifyMode verifyMode;
		public Dictionary<string, string> storeKeys = new Dictionary<string, string>();
	}

	public static class OpenIAB_Android
	{
		public const string STORE_GOOGLE = "com.google.play";
	}

	public class Purchase
	{
		public string Sku { get; private set; }

		internal Purchase(string sku)
		{
			Sku = sku;
		}

		public override string ToString()
		{
			return "SKU:" + Sku;
		}
	}

	public class Inventory
	{
		List<Purchase> purchases;

		internal Inventory(List<Purchase> purchases)
		{
			this.purchases = purchases;
		}

		public bool HasPurchase(string sku)
		{
			return GetPurchase(sku) != null;
		}

		public Purchase GetPurchase(string sku)
		{
			return purchases.Find(p => p.Sku == sku);
		}

		public override string ToString()
		{
			return "{purchases: [" + string.Join(", ", purchases) + "]}";
		}
	}

	public static class OpenIAB
	{
		static List<Purchase> owned = new List<Purchase>();
		static List<string> approved = new List<string>();

		public static void init(Options options)
		{
			UnityEngine.Engine.Later(OpenIABEventManager.BillingSupported);
		}

		public static void queryInventory(string[] skus)
		{
			UnityEngine.Engine.Later(() => OpenIABEventManager.QueryInventorySucceeded(new Inventory(owned.FindAll(p => Array.IndexOf(skus, p.Sku) >= 0))));
		}

		public static void purchaseProduct(string sku, string developerPayload = "")
		{
			bool isPaid = approved.Remove(sku);
			UnityEngine.Engine.Later(() => {
				if (isPaid)
				{
					var purchase = new Purchase(sku);
					owned.Add(purchase);
					OpenIABEventManager.PurchaseSucceeded(purchase);
				}
				else
				{
					OpenIABEventManager.PurchaseFailed(1, "User canceled");
				}
			});
		}

		public static void consumeProduct(Purchase purchase)
		{
			UnityEngine.Engine.Later(() => {
				if (owned.Remove(purchase)) OpenIABEventManager.ConsumePurchaseSucceeded(purchase);
				else OpenIABEventManager.ConsumePurchaseFailed("Item not owned: " + purchase);
			});
		}

		// Test-only: a paid purchase of sku, as if bought elsewhere, and approval of the next purchase of sku.
		public static void AddOwnedPurchase(string sku)
		{
			owned.Add(new Purchase(sku));
		}

		public static void ApprovePurchase(string sku)
		{
			approved.Add(sku);
		}
	}
}

#pragma warning disable 67 // billing is always supported and inventories are always found here
public static class OpenIABEventManager
{
	public static event Action billingSupportedEvent;
	public static event Action<string> billingNotSupportedEvent;
	public static event Action<OnePF.Inventory> queryInventorySucceededEvent;
	public static event Action<string> queryInventoryFailedEvent;
	public static event Action<OnePF.Purchase> purchaseSucceededEvent;
	public static event Action<int, string> purchaseFailedEvent;
	public static event Action<OnePF.Purchase> consumePurchaseSucceededEvent;
	public static event Action<string> consumePurchaseFailedEvent;

	internal static void BillingSupported() { billingSupportedEvent?.Invoke(); }
	internal static void QueryInventorySucceeded(OnePF.Inventory inventory) { queryInventorySucceededEvent?.Invoke(inventory); }
	internal static void PurchaseSucceeded(OnePF.Purchase purchase) { purchaseSucceededEvent?.Invoke(purchase); }
	internal static void PurchaseFailed(int errorCode, string errorMessage) { purchaseFailedEvent?.Invoke(errorCode, errorMessage); }
	internal static void ConsumePurchaseSucceeded(OnePF.Purchase purchase) { consumePurchaseSucceededEvent?.Invoke(purchase); }
	internal static void ConsumePurchaseFailed(string error) { consumePurchaseFailedEvent?.Invoke(error); }
}
