// Stand-in for the Prime31 Google In-App Billing plug-in (GoogleIAB, GoogleIABManager, GooglePurchase,
// GoogleSkuInfo). Billing is supported, nothing is ever paid: every purchase fails, and nothing is owned.
using System;
using System.Collections.Generic;
using UnityEngine;

// src has `using P31;` but uses none of its types; a namespace reaches another assembly only with a type in it.
namespace P31 { static class Marker {} }

public static class GoogleIAB
{
	/// <summary>The key is ignored: no key is made or checked.</summary>
	public static void init(string publicKey)
	{
		Engine.Print("[billing] init");
		GoogleIABManager.Later(GoogleIABManager.RaiseBillingSupported);
	}

	public static void enableLogging(bool shouldEnable)
	{
		Engine.Print("[billing] logging " + (shouldEnable ? "on" : "off"));
	}

	public static bool areSubscriptionsSupported()
	{
		// Always no here, whereas the plug-in reports what the device's billing service supports.
		Engine.Print("[billing] subscriptions supported: no");
		return false;
	}

	public static void queryInventory(string[] skus)
	{
		Engine.Print("[billing] query inventory: " + string.Join(", ", skus));
		List<GooglePurchase> purchases = new List<GooglePurchase>();
		List<GoogleSkuInfo> infos = new List<GoogleSkuInfo>();
		foreach (string sku in skus)
			infos.Add(new GoogleSkuInfo { productId = sku, title = sku, price = "", type = "inapp" });
		GoogleIABManager.Later(() => GoogleIABManager.RaiseInventory(purchases, infos));
	}

	public static void purchaseProduct(string sku)
	{
		purchaseProduct(sku, "");
	}

	public static void purchaseProduct(string sku, string developerPayload)
	{
		Engine.Print("[billing] purchase " + sku);
		GoogleIABManager.Later(() => GoogleIABManager.RaisePurchaseFailed("Purchase of " + sku + " failed: not paid"));
	}

	public static void consumeProduct(string sku)
	{
		Engine.Print("[billing] consume " + sku);
		GoogleIABManager.Later(() => GoogleIABManager.RaiseConsumeFailed("Consume of " + sku + " failed: not owned"));
	}

	public static void consumeProducts(string[] skus)
	{
		foreach (string sku in skus)
			consumeProduct(sku);
	}
}

/// <summary>Raises the billing results as events, on the frame after the request (a hidden object's Update).</summary>
public class GoogleIABManager : MonoBehaviour
{
	public static event Action billingSupportedEvent;
	public static event Action<string> billingNotSupportedEvent;
	public static event Action<List<GooglePurchase>, List<GoogleSkuInfo>> queryInventorySucceededEvent;
	public static event Action<string> queryInventoryFailedEvent;
	public static event Action<GooglePurchase> purchaseSucceededEvent;
	public static event Action<string> purchaseFailedEvent;
	public static event Action<GooglePurchase> consumePurchaseSucceededEvent;
	public static event Action<string> consumePurchaseFailedEvent;

	static GoogleIABManager _instance;
	static readonly List<Action> _queue = new List<Action>();

	internal static void Later(Action raise)
	{
		if (_instance == null)
			_instance = new GameObject("GoogleIABManager").AddComponent<GoogleIABManager>();
		_queue.Add(raise);
	}

	void Update()
	{
		Action[] due = _queue.ToArray();
		_queue.Clear();
		foreach (Action raise in due)
			raise();
	}

	internal static void RaiseBillingSupported() { billingSupportedEvent?.Invoke(); }
	internal static void RaiseInventory(List<GooglePurchase> p, List<GoogleSkuInfo> s) { queryInventorySucceededEvent?.Invoke(p, s); }
	internal static void RaisePurchaseFailed(string error) { purchaseFailedEvent?.Invoke(error); }
	internal static void RaiseConsumeFailed(string error) { consumePurchaseFailedEvent?.Invoke(error); }
}

public class GooglePurchase
{
	public enum GooglePurchaseState { Purchased, Canceled, Refunded }

	public string productId { get; set; }
	public string orderId { get; set; }
	public string purchaseToken { get; set; }
	public string signature { get; set; }
	public long purchaseTime { get; set; }
	public GooglePurchaseState purchaseState { get; set; }

	public override string ToString()
	{
		return "productId: " + productId + ", orderId: " + orderId + ", purchaseState: " + purchaseState + ", purchaseTime: " + purchaseTime;
	}
}

public class GoogleSkuInfo
{
	public string productId { get; set; }
	public string title { get; set; }
	public string price { get; set; }
	public string type { get; set; }
}
