/*
 * Runs the in-game purchase flow shared by the platform-specific subclasses. The pending item,
 * result callback and server nonce are kept in fields, so the asynchronous steps can read them.
 * BuyItem goes straight to SureToBuyItem in debug mode. Otherwise it reports the purchase to the
 * server, and BuyItemReportComplete saves the returned nonce before calling SureToBuyItem, which
 * subclasses override. BuyItemByCash pays from the local cash balance instead. AddItem turns an
 * item id into cash, coin or "add_item" events.
 */
using UnityEngine;
using System;
using System.Collections;


public class Purchase:UBehaviour
{
	/// <summary>
	/// Results reach the caller as an int code: 0 on success, 201 when cash is too low, and 301
	/// when the support check, network or server report fails.
	/// </summary>
	public delegate void CallBackDelegate(int code);
	
	
	/// <summary>
	/// Set by BuyItem and BuyItemByCash and read later by the completion handlers, so a new
	/// purchase started before the last one finishes replaces it.
	/// </summary>
	protected CallBackDelegate callback;
	protected ItemVO buyItem;
	/// <summary>
	/// Nonce the server issued for the pending purchase; cleared to empty on every failure path.
	/// </summary>
	protected string nonce;
	
	public Purchase()
	{
	}
	
	public virtual void Init()
	{
	}
	
	public void BuyItem(ItemVO item , CallBackDelegate callback)
	{
		// Ids 7000–7005 are the packs AddItem converts to cash; they are refused with 301 when
		// in-app billing is unsupported, unless debug mode is on.
		if(!Global.isSupportIAB && !Global.debuger && item.ItemId >= 7000 && item.ItemId <= 7005)
		{
			callback(301);
			return;
		}
		buyItem = item;
		this.callback = callback;
		
		// Debug mode skips both the network check and the server report.
		if(Global.debuger)
		{
			SureToBuyItem();
		}
		else if(Application.internetReachability != NetworkReachability.NotReachable)
		{
			Global.loading.Show();
			// Reports uid, item id, cost, quantity 1 and an empty string; the answer arrives in
			// BuyItemReportComplete.
			GameAPI.BuyItemReport(BuyItemReportComplete,
				Global.UserData.uid,
				buyItem.ItemId,
				buyItem.Cost,
				1,
				string.Empty);
		}
		else if(this.callback != null)
		{
			// With no network the server is never contacted.
			this.callback(301);
		}
	}
	
	public void BuyItemByCash(ItemVO item , CallBackDelegate callback , int count)
	{
		buyItem = item;
		this.callback = callback;
		// Cost goes through Convert.ToInt32 and is multiplied by count; for example, cost 30 and
		// count 3 needs at least 90 cash.
		int cost = Convert.ToInt32(buyItem.Cost)*count;
		if(Global.UserData.cash >= cost)
		{
			// Cash is deducted and the item granted locally before the server is told, and the
			// server call's result is not awaited.
			Global.UserData.cash -= cost;
			AddItem(buyItem.ItemId , count); 
			// Ids 7007–7011 are reported with type 1; every other id, including 7006, uses type 2.
			if(item.ItemId > 7006 && item.ItemId <= 7011)
			{
				GameAPI.BuyItemByCash(1,count,cost,item.ItemId);
			}
			else
			{
				GameAPI.BuyItemByCash(2,count,cost,item.ItemId);
			}
			if(this.callback != null)
			{
				this.callback(0);			
			}
		}
		else
		{
			DordeTix.Create("menu-shop-needcrys-"+buyItem.ItemId.ToString());
			if(this.callback != null)
			{
				this.callback(201);
			}
		}
	}
	
	protected void BuyItemReportComplete(APIInfo info)
	{
		// Code 0 means the server accepted the report, and the nonce in jsonData is stored in the
		// item's slot before the purchase goes on. Any other code clears the pending state and
		// reports 301.
		if(info.code == 0)
		{
			nonce = info.jsonData["nonce"].ToString();
			UpdateUserNonce(buyItem.ItemId , nonce);	
			SureToBuyItem();	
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
	
	/// <summary>
	/// Empty here; a subclass places the store order using buyItem and nonce.
	/// </summary>
	protected virtual void SureToBuyItem()
	{
		
	}
	
	//Server check receipt;
	protected virtual void ConfirmedByFEServerComplete(APIInfo info)
	{
		
	}
	
	/// <summary>
	/// Rewards scale with count: 7000–7005 add cash (for example, 7003 with count 2 adds 300) and
	/// 7006–7012 add coin. Ids 7013–7022 each send one "add_item" event, mapping in order to
	/// 8000–8009. Id 7023 sends all ten events, adds 50 coin per count and raises buyBundle by one.
	/// </summary>
	protected virtual void AddItem(int itemId,int count)
	{
		DordeTix.Create("menu-shop-buyfinish-"+itemId.ToString());
		// One table is reused: the 7023 case overwrites its keys before each event it sends.
		Hashtable eventSend = new Hashtable();
		switch(itemId)
		{
			case 7000:
				Global.UserData.cash += 10*count;
				break;
			case 7001:
				Global.UserData.cash += 28*count;
				break;
			case 7002:
				Global.UserData.cash += 60*count;
				break;
			case 7003:
				Global.UserData.cash += 150*count;
				break;
			case 7004:
				Global.UserData.cash += 400*count;
				break;
			case 7005:
				Global.UserData.cash += 1000*count;
				break;	
			case 7006:
				Global.UserData.coin += 50*count;
				break;
			case 7007:
				Global.UserData.coin += 200*count;
				break;
			case 7008:
				Global.UserData.coin += 500*count;
				break;
			case 7009:
				Global.UserData.coin += 2000*count;
				break;
			case 7010:
				Global.UserData.coin += 2900*count;
				break;
			case 7011:
				Global.UserData.coin += 6000*count;
				break;
			case 7012:
				Global.UserData.coin += 20000*count;
				break;
			case 7013:
				eventSend["itemid"]= 8000;
				eventSend["count"] = count;
				EventManager.SendEvent(new GameEvent("add_item",eventSend));
				break;
			case 7014:
				eventSend["itemid"]= 8001;
				eventSend["count"] = count;
				EventManager.SendEvent(new GameEvent("add_item",eventSend));
				break;
			case 7015:
				eventSend["itemid"]= 8002;
				eventSend["count"] = count;
				EventManager.SendEvent(new GameEvent("add_item",eventSend));
				break;
			case 7016:
				eventSend["itemid"]= 8003;
				eventSend["count"] = count;
				EventManager.SendEvent(new GameEvent("add_item",eventSend));
				break;
			case 7017:
				eventSend["itemid"]= 8004;
				eventSend["count"] = count;
				EventManager.SendEvent(new GameEvent("add_item",eventSend));
				break;
			case 7018:
				eventSend["itemid"]= 8005;
				eventSend["count"] = count;
				EventManager.SendEvent(new GameEvent("add_item",eventSend));
				break;
			case 7019:
				eventSend["itemid"]= 8006;
				eventSend["count"] = count;
				EventManager.SendEvent(new GameEvent("add_item",eventSend));
				break;
			case 7020:
				eventSend["itemid"]= 8007;
				eventSend["count"] = count;
				EventManager.SendEvent(new GameEvent("add_item",eventSend));
				break;
			case 7021:
				eventSend["itemid"]= 8008;
				eventSend["count"] = count;
				EventManager.SendEvent(new GameEvent("add_item",eventSend));
				break;
			case 7022:
				eventSend["itemid"]= 8009;
				eventSend["count"] = count;
				EventManager.SendEvent(new GameEvent("add_item",eventSend));
				break;
			case 7023:
				eventSend["itemid"]= 8000;
				eventSend["count"] = count;
				EventManager.SendEvent(new GameEvent("add_item",eventSend));
				eventSend["itemid"]= 8001;
				eventSend["count"] = count;
				EventManager.SendEvent(new GameEvent("add_item",eventSend));
				eventSend["itemid"]= 8002;
				eventSend["count"] = count;
				EventManager.SendEvent(new GameEvent("add_item",eventSend));
				eventSend["itemid"]= 8003;
				eventSend["count"] = count;
				EventManager.SendEvent(new GameEvent("add_item",eventSend));
				eventSend["itemid"]= 8004;
				eventSend["count"] = count;
				EventManager.SendEvent(new GameEvent("add_item",eventSend));
				eventSend["itemid"]= 8005;
				eventSend["count"] = count;
				EventManager.SendEvent(new GameEvent("add_item",eventSend));
				eventSend["itemid"]= 8006;
				eventSend["count"] = count;
				EventManager.SendEvent(new GameEvent("add_item",eventSend));
				eventSend["itemid"]= 8007;
				eventSend["count"] = count;
				EventManager.SendEvent(new GameEvent("add_item",eventSend));
				eventSend["itemid"]= 8008;
				eventSend["count"] = count;
				EventManager.SendEvent(new GameEvent("add_item",eventSend));
				eventSend["itemid"]= 8009;
				eventSend["count"] = count;
				EventManager.SendEvent(new GameEvent("add_item",eventSend));
				Global.UserData.coin += 50*count;
				Global.UserData.buyBundle ++;
				break;
		}
		// Both events are sent for every id, even one that matches no case.
		SendEvent("update_user_info");
		SendEvent("save_user_data");
	}
	
	/// <summary>
	/// Ids 7000–7005 map to slots cash1–cash6; any other id gives an empty string.
	/// </summary>
	protected virtual string GetUserNonce(int itemId)
	{
		string nonce = string.Empty;
		switch(itemId)
		{
			case 7000:
				nonce = Global.UserData.nonces.cash1;
				break;
			case 7001:
				nonce = Global.UserData.nonces.cash2;
				break;
			case 7002:
				nonce = Global.UserData.nonces.cash3;
				break;
			case 7003:
				nonce = Global.UserData.nonces.cash4;
				break;
			case 7004:
				nonce = Global.UserData.nonces.cash5;
				break;
			case 7005:
				nonce = Global.UserData.nonces.cash6;
				break;
		}
		return nonce;
	}
	
	/// <summary>
	/// Ids outside 7000–7005 have no slot, so their nonce is not saved.
	/// </summary>
	protected virtual void UpdateUserNonce(int itemId,string nonce)
	{
		switch(itemId)
		{
			case 7000:
				Global.UserData.nonces.cash1 = nonce;
				break;
			case 7001:
				Global.UserData.nonces.cash2 = nonce;
				break;
			case 7002:
				Global.UserData.nonces.cash3 = nonce;
				break;
			case 7003:
				Global.UserData.nonces.cash4 = nonce;
				break;
			case 7004:
				Global.UserData.nonces.cash5 = nonce;
				break;
			case 7005:
				Global.UserData.nonces.cash6 = nonce;
				break;
		}	
	}
}
