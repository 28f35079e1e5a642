/*
 * Drives a test screen for the billing wrapper. OnGUI draws a column of buttons that call
 * AndroidIABManager, and the callbacks passed in write their results into fields that Update
 * copies into a label each frame. The buttons work in order: Initialize sets _isAvilable through
 * isSupportIAB, and the inventory query needs that flag. On success, getQueryCallback sets
 * _isReady, which the buy, consume and show buttons need. Start calls Init to reset both flags and
 * to fill the SKU list with the test purchase product.
 */
using UnityEngine;
using System.Collections.Generic;

public class AppMain : MonoBehaviour {
	#region Public Members
	/// <summary>
	/// Update writes _log into this label every frame, so it must be assigned before the first
	/// Update.
	/// </summary>
	public UILabel infoLab;
	#endregion

	#region Private Members
	/// <summary>
	/// Both texts are rebuilt by getQueryCallback and only displayed by the show buttons.
	/// </summary>
	private string _purchaseLog;
	private string _skuInfo;
	private bool _isAvilable;
	private bool _isReady;
	/// <summary>
	/// Single message slot: every button and callback overwrites it, so only the latest message
	/// reaches the label.
	/// </summary>
	private string _log;
	
	private string _publicKey = "YOUR_GOOGLE_PLAY_LICENSE_KEY";
	
	// test skus
	private string[] _skusList =
	{
	};
	#endregion

	#region UNITY LIFT
	void Start () {
		Init();
	}

	void Update () {
		infoLab.text = _log;
	}

	void OnGUI () {
		// Buttons are 160x80 at x = 20; y starts at 20 and grows by 80 + 10 per button, giving 20,
		// 110, 200, 290, 380 and 470.
		float margin = 20;
		float startX = margin;
		float startY = margin;
		float thumbWidth = 160;
		float thumbHeight = 80;
		
		if (GUI.Button (new Rect(startX, startY, thumbWidth, thumbHeight), "Initialize IAB"))
		{
			_log = "Start init IAB";
			// Any earlier support handler in the manager is replaced by this one.
			AndroidIABManager.InitIAB(_publicKey, new AndroidIABEventListener.IABSupportedHandler(isSupportIAB));
		}
		startY += thumbHeight + 10;
		
		if (GUI.Button (new Rect(startX, startY, thumbWidth, thumbHeight), "Get Inventory Infos"))
		{
			_log = "Get Inventory Infos from Google.";
			// Stays false until isSupportIAB reports success, so querying before initializing only
			// logs a message.
			if(_isAvilable)
			{
				AndroidIABManager.QueryInventory(_skusList, new AndroidIABEventListener.QueryInventoryHandler(getQueryCallback));
			}
			else
			{
				Debug.Log("Can't make purchase on this device!!!");
				_log = "Can't make purchase on this device!!!";
			}
		}
		
		startY += thumbHeight + 10;
		if (GUI.Button (new Rect(startX, startY, thumbWidth, thumbHeight), "Buy Test Item"))
		{
			// _isReady is set only by a successful inventory query, so buying requires a query
			// first.
			if(_isReady)
			{
				_log = "Start Purchase Test Item [ " + AndroidIABManager.PID_TEST_PURCHACED + " ]......";
				AndroidIABManager.PurchaseProduct(AndroidIABManager.PID_TEST_PURCHACED, new AndroidIABEventListener.PurchaseOverHandler(purchaseCallback));
			}
			else
			{
				_log = "Not ready, you should call 'QueryInventory' first!"; 
			}
		}
				
		startY += thumbHeight + 10;
		if (GUI.Button (new Rect(startX, startY, thumbWidth, thumbHeight), "Consume Test Item"))
		{
			if(_isReady)
			{
				_log = "Start Consume Test Item [ " + AndroidIABManager.PID_TEST_PURCHACED + " ]......";
				AndroidIABManager.CousumeProduct(AndroidIABManager.PID_TEST_PURCHACED, new AndroidIABEventListener.ConsumePurchaseHandler(consumeItemCallback));
			}
			else
			{
				_log = "Not ready, you should call 'QueryInventory' first!"; 
			}
		}
		
		startY += thumbHeight + 10;
		if (GUI.Button (new Rect(startX, startY, thumbWidth, thumbHeight), "Show Inventory Info"))
		{
			if(_isReady)
			{
				// Shows the text built by the last successful query; it is not refreshed here.
				_log = _skuInfo; 
			}
			else
			{
				_log =  "[1]Not ready, you should call 'QueryInventory' first!"; 
			}
		}
		
		startY += thumbHeight + 10;
		if (GUI.Button (new Rect(startX, startY, thumbWidth, thumbHeight), "Show Purchase Logs"))
		{
			if(_isReady)
			{
				_log = _purchaseLog;
			}
			else
			{
				_log = "[2]Not ready, you should call 'QueryInventory' first!"; 
			}
		}
		
		startY += thumbHeight + 10;
	}
	#endregion

	#region Private Methods
	private void Init()
	{
		Debug.Log ("-------------Init App-----------------");
		_log = ">>>Enter Game";
		_isAvilable = false;
		_isReady = false;
		// Replaces the empty initializer array, so queries ask only for the test purchase product.
		_skusList = new string[]{ AndroidIABManager.PID_TEST_PURCHACED };
	}
	#endregion
	
	#region Call backs
	void isSupportIAB(bool success, string error)
	{
		// Only the success flag is kept; the error text is not shown.
		_isAvilable = success;
		if(_isAvilable)
		{
			_log = "IAB Init Success!!"; 
		} 
		else
		{
			_log = "IAB Init Failed!!"; 
		}
	}
	
	void purchaseCallback(GooglePurchase purchase, string error)
	{
		// A null purchase means failure, and the error string becomes the message.
		if(purchase != null)
		{
			_log = "Puchase Success! Info : " + purchase.ToString(); 
		}
		else
		{
			_log = error; 
		}
	}
	
	public void getQueryCallback(List<GooglePurchase> purchases, List<GoogleSkuInfo> skus, string error){
		// A null purchases list counts as failure and clears _isReady; a non-null list, even an
		// empty one, counts as success.
		if(purchases != null)
		{	
			_isReady = true;
			
			// Both logs start from an empty string on each call, so repeated queries never pile
			// up. For example, two purchases give a header followed by two four-line blocks.
			_purchaseLog = string.Empty;
			_purchaseLog += "----------Purchase Log----------\n";
			int pCount = purchases.Count; 
			
			for (int i = 0; i < pCount; i++)
			{	
				GooglePurchase gp = purchases[i];
				string info = "OrderId [ " + gp.orderId + " ]\nPId[" + gp.productId + "]\nToken [ " + gp.purchaseToken + " ]\nSignature [ " + gp.signature + " ]\n";
				_purchaseLog += info; 
			}
			
			_skuInfo = string.Empty;
			_skuInfo += "----------SKU Info--------------\n";
			pCount = skus.Count;
			
			for (int i = 0; i < pCount; i++)
			{	
				GoogleSkuInfo sku = skus[i];
				// SKU entries begin with a newline, while purchase entries end with one, so the
				// two logs are spaced differently.
				string info = "\nPID [ " + sku.productId + " ]\nTitle [ " + sku.title + " ]\nPrice [ " + sku.price + " ]\nType [ " + sku.type + " ]";
				_skuInfo += info; 
			}
			_log = "Get Inventory Infos success!!"; 
		}
		else
		{
			_isReady = false;
			_log = "Get Inventory Infos failed."; 
		}
		
	}
	
	void consumeItemCallback(GooglePurchase purchase, string error)
	{
		if (purchase != null)
		{
			_log = "Consume item success !!\n\n";
			// These fields are appended with no separator between them, so they run together on
			// one line after the heading.
			_log += "OrderID [ " + purchase.orderId + " ]";
			_log += "PID [ " + purchase.productId +  " ]";
			_log += "Time [ " + purchase.purchaseTime + " ]";
			_log += "Token [ " + purchase.purchaseToken + " ]";
		}
		else
		{
			_log = error; 
		}
		
	}
	#endregion
}
