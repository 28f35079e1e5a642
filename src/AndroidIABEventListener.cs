/*
 * Bridges the billing plug-in's static events to four static callbacks. While a listener component
 * is enabled, its handlers are attached to GoogleIABManager's events, and each handler passes that
 * event's outcome on to the matching callback if one is set. The callbacks are static and shared
 * by every instance, so each must be assigned before its event fires. With two enabled listeners,
 * each event reaches its callback twice.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Receives the billing plug-in's results (GoogleIABManager events) and hands each to the callback
/// AndroidIABManager stored: success as (result, null), failure as (null, error).
/// </summary>
public class AndroidIABEventListener : MonoBehaviour
{
	#region Delegates
	public delegate void IABSupportedHandler(bool success, string error);
	public delegate void QueryInventoryHandler(List<GooglePurchase> purchases, List<GoogleSkuInfo> skus, string error);
	public delegate void PurchaseOverHandler(GooglePurchase purchase, string error);
	public delegate void ConsumePurchaseHandler(GooglePurchase purchase, string error);
	#endregion

	#region Callbacks
	/// <summary>
	/// Gets both billing outcomes: (true, null) when billing is supported and (false, error) when
	/// it is not. While this field is null, the result is dropped.
	/// </summary>
	public static IABSupportedHandler IABSupportedCallback;
	/// <summary>
	/// On failure both lists arrive null rather than empty, so a receiver checks error before
	/// reading purchases or skus.
	/// </summary>
	public static QueryInventoryHandler queryInventoryCallback;
	public static PurchaseOverHandler purchaseOverCallback;
	public static ConsumePurchaseHandler consumePurchaseCallback;
	#endregion

	#region Unity
	/// <summary>
	/// Subscribing here and removing the same handlers in OnDisable means a disabled or destroyed
	/// listener is no longer called by the plug-in's static events.
	/// </summary>
	void OnEnable()
	{
		GoogleIABManager.billingSupportedEvent += billingSupportedEvent;
		GoogleIABManager.billingNotSupportedEvent += billingNotSupportedEvent;
		GoogleIABManager.queryInventorySucceededEvent += queryInventorySucceededEvent;
		GoogleIABManager.queryInventoryFailedEvent += queryInventoryFailedEvent;
		GoogleIABManager.purchaseSucceededEvent += purchaseSucceededEvent;
		GoogleIABManager.purchaseFailedEvent += purchaseFailedEvent;
		GoogleIABManager.consumePurchaseSucceededEvent += consumePurchaseSucceededEvent;
		GoogleIABManager.consumePurchaseFailedEvent += consumePurchaseFailedEvent;
	}

	void OnDisable()
	{
		GoogleIABManager.billingSupportedEvent -= billingSupportedEvent;
		GoogleIABManager.billingNotSupportedEvent -= billingNotSupportedEvent;
		GoogleIABManager.queryInventorySucceededEvent -= queryInventorySucceededEvent;
		GoogleIABManager.queryInventoryFailedEvent -= queryInventoryFailedEvent;
		GoogleIABManager.purchaseSucceededEvent -= purchaseSucceededEvent;
		GoogleIABManager.purchaseFailedEvent -= purchaseFailedEvent;
		GoogleIABManager.consumePurchaseSucceededEvent -= consumePurchaseSucceededEvent;
		GoogleIABManager.consumePurchaseFailedEvent -= consumePurchaseFailedEvent;
	}
	#endregion

	#region Billing events
	void billingSupportedEvent()
	{
		if (IABSupportedCallback != null)
			IABSupportedCallback(true, null);
	}

	void billingNotSupportedEvent(string error)
	{
		if (IABSupportedCallback != null)
			IABSupportedCallback(false, error);
	}

	void queryInventorySucceededEvent(List<GooglePurchase> purchases, List<GoogleSkuInfo> skus)
	{
		if (queryInventoryCallback != null)
			queryInventoryCallback(purchases, skus, null);
	}

	void queryInventoryFailedEvent(string error)
	{
		if (queryInventoryCallback != null)
			queryInventoryCallback(null, null, error);
	}

	/// <summary>
	/// The purchase is passed on as it arrived. Consuming it is a separate step, and its result
	/// comes back through consumePurchaseCallback.
	/// </summary>
	void purchaseSucceededEvent(GooglePurchase purchase)
	{
		if (purchaseOverCallback != null)
			purchaseOverCallback(purchase, null);
	}

	void purchaseFailedEvent(string error)
	{
		if (purchaseOverCallback != null)
			purchaseOverCallback(null, error);
	}

	void consumePurchaseSucceededEvent(GooglePurchase purchase)
	{
		if (consumePurchaseCallback != null)
			consumePurchaseCallback(purchase, null);
	}

	void consumePurchaseFailedEvent(string error)
	{
		if (consumePurchaseCallback != null)
			consumePurchaseCallback(null, error);
	}
	#endregion
}
