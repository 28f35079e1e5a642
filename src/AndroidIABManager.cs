/*
 * Wraps the GoogleIAB billing calls behind one static API. Each method forwards to the matching
 * GoogleIAB call, and the overloads that take a callback also store it in a static field of
 * AndroidIABEventListener when it is not null. InitIAB should run before the others: it saves the
 * key and creates the listener GameObject the first time it is called. Each callback field holds
 * one handler per kind, so a later call replaces the earlier handler, while passing null keeps the
 * previous one.
 */
using UnityEngine;

public static class AndroidIABManager
{
	#region Private
	/// <summary>
	/// Created at most once per live object; if the GameObject is destroyed, Unity's overloaded ==
	/// makes the null check in InitIAB true, so a new listener is built.
	/// </summary>
	private static AndroidIABEventListener _eventListener;
	private static string _publicKey;
	
	#endregion
	#region Public Test Item ID
	/// <summary>
	/// Test product IDs kept as mutable public static fields, so any code can reassign them for
	/// every later caller.
	/// </summary>
	public static string PID_TEST_PURCHACED = "android.test.purchased";
	public static string PID_TEST_UNAVAILABLE = "android.test.item_unavailable";
	public static string PID_TEST_CANCELED = "android.test.canceled";
	public static string PID_TEST_REFUNDED = "android.test.refunded";
	#endregion

	#region Public Methods
	public static void InitIAB(string publichKey)
	{
		_publicKey = publichKey;
		if(_eventListener == null)
		{
			// The listener exists as a component on a new GameObject, so it lives in the scene
			// rather than only in this class.
			_eventListener = new GameObject ("AndroidIABEventListener").AddComponent<AndroidIABEventListener>();
		}
		GoogleIAB.init (_publicKey);
	}
	
	/// <summary>
	/// Does the same setup as the single-argument InitIAB, then replaces the stored support-check
	/// handler only when callback is not null.
	/// </summary>
	public static void InitIAB(string publichKey, AndroidIABEventListener.IABSupportedHandler callback)
	{
		_publicKey = publichKey;
		if(_eventListener == null)
		{
			_eventListener = new GameObject ("AndroidIABEventListener").AddComponent<AndroidIABEventListener>();
		}
		GoogleIAB.init (_publicKey);
		if (callback != null)
		{
			AndroidIABEventListener.IABSupportedCallback = callback;
		}
	}
	
	public static void QueryInventory(string[] productIdList)
	{
		GoogleIAB.queryInventory (productIdList);
	}
	
	/// <summary>
	/// The handler is stored after queryInventory is called, and it replaces any handler set by an
	/// earlier query.
	/// </summary>
	public static void QueryInventory(string[] productIdList, AndroidIABEventListener.QueryInventoryHandler callback)
	{
		GoogleIAB.queryInventory (productIdList);
		if(callback != null)
		{
			AndroidIABEventListener.queryInventoryCallback = callback;
		}
	}


	
	public static bool IsSubscriptionsSupported()
	{
		bool sus = GoogleIAB.areSubscriptionsSupported ();
		return sus;
	}
	
	public static void PurchaseProduct(string productId)
	{
		GoogleIAB.purchaseProduct (productId);
	}
	
	public static void PurchaseProduct(string productId, AndroidIABEventListener.PurchaseOverHandler callback)
	{	
		GoogleIAB.purchaseProduct (productId);
		if (callback != null) 
		{
			AndroidIABEventListener.purchaseOverCallback = callback;
		}
	}
	
	public static void PurchaseProduct(string productId, string developerPayload, AndroidIABEventListener.PurchaseOverHandler callback)
	{
		// The developer payload is forwarded unchanged to GoogleIAB alongside the product ID.
		GoogleIAB.purchaseProduct (productId, developerPayload);
		if (callback != null) 
		{
			AndroidIABEventListener.purchaseOverCallback = callback;
		}
	}
	
	public static void CousumeProduct(string productId)
	{
		GoogleIAB.consumeProduct (productId);
	}
	
	/// <summary>
	/// Sets the same consumePurchaseCallback field as CousumeProducts, so single and batch consumes
	/// replace each other's handler.
	/// </summary>
	public static void CousumeProduct(string productId, AndroidIABEventListener.ConsumePurchaseHandler callback)
	{
		GoogleIAB.consumeProduct (productId);
		if (callback != null) 
		{
			AndroidIABEventListener.consumePurchaseCallback = callback;
		}
	}
	
	public static void CousumeProducts(string[] productIdList)
	{
		GoogleIAB.consumeProducts (productIdList);
	}
	
	/// <summary>
	/// One handler covers the whole batch because it goes into the single consumePurchaseCallback
	/// field.
	/// </summary>
	public static void CousumeProducts(string[] productIdList, AndroidIABEventListener.ConsumePurchaseHandler callback)
	{
		GoogleIAB.consumeProducts (productIdList);
		if (callback != null) 
		{
			AndroidIABEventListener.consumePurchaseCallback = callback;
		}
	}
	
	/// <summary>
	/// Forwards the flag straight to GoogleIAB.enableLogging; no state is kept here.
	/// </summary>
	public static void setLogEnabled(bool flag)
	{
		GoogleIAB.enableLogging (flag);
	}
	#endregion
}
