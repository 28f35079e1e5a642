/*
 * Completes purchases through Google Play in-app billing. A single instance is created on first
 * access, on a new GameObject, and registered as Global.purchase. Init starts billing; on success
 * the inventory is queried for every configured item with a ProductId. The query callback records
 * pending purchases and, if any exist, resumes the first one. A purchase goes from the store, to
 * server confirmation, to consumption, and the item is granted only after consumption succeeds.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using System.Linq;
public class PurchaseAndroid:Purchase
{
	//Const
	public const string PublicKey = "YOUR_GOOGLE_PLAY_LICENSE_PUBLIC_KEY";
	
	//instance
	private static PurchaseAndroid instance;
	public static PurchaseAndroid Instance
	{
		get
		{
			if(instance == null)
			{
				GameObject o = new GameObject("PurchaseAndroid");
				instance = o.AddComponent<PurchaseAndroid>();
				Global.purchase = instance;
			}
			return instance;
		}
	}
	
	public PurchaseAndroid()
	{
	}
	
	public override void Init ()
	{
		AndroidIABManager.InitIAB(PublicKey,isSupportIAB);
	}
	
	private void isSupportIAB(bool success , string error)
	{
		// BuyItem reads this flag to decide whether cash packs can be sold.
		Global.isSupportIAB = success;
		if(success)
			InitCashItem();
	}
	
	public void InitCashItem()
	{
		// The SKU array follows the order of GameConfig.ItemList, skipping items whose ProductId
		// is empty.
		var query = from ItemVO item in GameConfig.ItemList
			where !string.IsNullOrEmpty(item.ProductId)
				select item;
		List<ItemVO> items = query.ToList();
		string[] skuArray = new string[items.Count];
		for(int i = 0 ; i < items.Count();i++)
		{
			skuArray[i] = items[i].ProductId;
		}
		AndroidIABManager.QueryInventory(skuArray,getQueryCallback);
	}
	
	public void getQueryCallback(List<GooglePurchase> purchases, List<GoogleSkuInfo> skus, String error)
	{
		// Rebuilt on every query, whereas skuInfo is filled only while it is still null.
		Global.currentPurchase = new List<object> ();
		if(string.IsNullOrEmpty(error))
		{
			
			if(purchases != null)
			{
				foreach(GooglePurchase purchase in purchases)
				{
					Global.currentPurchase.Add (purchase);
				}
			}
			if(Global.skuInfo == null && skus != null)
			{
				Global.skuInfo = new List<object>();
				foreach(GoogleSkuInfo skuInfo in skus)
				{
					Global.skuInfo.Add (skuInfo);
				}
			}
			GUIController.Instance.BindShopCashItem ();
		}
		else
		{
			UFile.Log(error);
		}
		// After a query error the list is still empty, so nothing resumes.
		if(Global.currentPurchase.Count() > 0)
		{
			// Only the first pending purchase resumes. buyItem and the nonce are restored from its
			// productId, but callback is left as it is; if it is null, success shows an alert
			// instead.
			GooglePurchase purchase = (GooglePurchase)Global.currentPurchase[0] ;
			buyItem = GameConfig.GetItemByProductId(purchase.productId);
			nonce = GetUserNonce(GameConfig.GetItemByProductId(purchase.productId).ItemId);
			PurchaseComplete(purchase,string.Empty);
		}
	}


	protected override void SureToBuyItem()
	{
		if(Global.debuger)
		{
			AddItem(buyItem.ItemId , 1);
			if(callback != null)
			{
				callback(0);
			}	
		}
		else
		{
			// Only items whose CostType is "Dollar" go to the store, after user data is saved.
			if(buyItem.CostType == "Dollar")
			{
				Global.loading.Show(50);
				SendEvent("save_user_data");
				AndroidIABManager.PurchaseProduct(buyItem.ProductId,nonce,PurchaseComplete);
			}
		}
	}
	
	//Purchase Complete
	public void PurchaseComplete(GooglePurchase purchase ,string erro)
	{
		// Purchased sends uid, nonce, orderId and purchaseTime to the server for confirmation.
		// Canceled reports 103, while any other state or a null purchase reports 102. Each failure
		// clears the pending state and queries the inventory again.
		Global.loading.Hide();
		if(purchase != null)
		{
			if(purchase.purchaseState == GooglePurchase.GooglePurchaseState.Purchased)
			{
				//Check with server
				Global.loading.Show(10);
				GameAPI.ConfirmPurchase(ConfirmedByFEServerComplete,
					Global.UserData.uid,
					nonce,
					purchase.orderId,
					purchase.purchaseTime.ToString());			

			}
			else if(purchase.purchaseState == GooglePurchase.GooglePurchaseState.Canceled)
			{
				buyItem = null;
				nonce = string.Empty;
				if(callback != null)
				{
					callback(103);						
				}
				Global.loading.Hide();
				InitCashItem();
			}
			else
			{
				buyItem = null;
				nonce = string.Empty;
				if(callback != null)
				{
					callback(102);						
				}
				Global.loading.Hide();
				InitCashItem();
			}
		}
		else
		{
			buyItem = null;
			nonce = string.Empty;
			if(callback != null)
			{
				callback(102);						
			}
			Global.loading.Hide();
			InitCashItem();
		}
		
	}
	
	
	//Server check receipt;
	protected override void ConfirmedByFEServerComplete(APIInfo info)
	{
		if(info.code == 0)
		{
			// The product is consumed only after the server accepts it; a rejection reports 301.
			AndroidIABManager.CousumeProduct(buyItem.ProductId,ConsumeItemCallback);
		}
		else
		{
			buyItem = null;
			nonce = string.Empty;
			if(callback != null)
			{	
				callback(301);
			}
			Global.loading.Hide();
		}
	}
	
	
	//iabMoudle
	private void ConsumeItemCallback(GooglePurchase purchase,string error)
	{
		if(purchase != null)
		{
			// One unit is granted, whatever count the caller used.
			AddItem(buyItem.ItemId , 1); 
			
			SendEvent("save_user_data");
			if(callback != null)
			{
				callback(0);
			}
			else
			{
				GUIController.Instance.OnAlertOpen("Purchase Successful!");
			}
			nonce = string.Empty;
			// Must run before buyItem is cleared, because it reads buyItem.ItemId; it empties the
			// item's saved nonce slot.
			UpdateUserNonce(buyItem.ItemId , nonce);
			buyItem = null;
			InitCashItem();
		}
		else
		{
			buyItem = null;	
			nonce = string.Empty;
			if(callback != null)
			{	
				// A failed consume grants nothing and reports 104.
				callback(104);
			}					
		}
		
		Global.loading.Hide();
	}
}
