/*
 * Turns game events into on-screen notices and shows them one at a time. Awake registers event
 * handlers, creates two FIFO queues and schedules Show to run every second. The handlers convert
 * each payload into a text message or a Hashtable tagged with a type and item ID, and Insert
 * routes it to the matching queue. Show acts only in GameStart while no notice is active, and it
 * drains the text queue before the item queue, so item notices wait until the text notices are
 * shown.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

public class NotifyController : UBehaviour
{
	/// <summary>
	/// Chooses the queue in Insert: Normal and Check feed the text queue, and MiddleTips feeds the
	/// item queue.
	/// </summary>
	public enum NotifyState
	{
		Normal = 0,
		Check = 1,
		MiddleTips = 2,
	}

	Queue notifyQueue;
	Queue itemQueue;
	/// <summary>
	/// The panel opened by the last Show call; a new notice waits while it is active.
	/// </summary>
	GameObject tipsObject;
	static Dictionary<string, int> hm ;

	#region UNITY LIFT

	void Awake ()
	{
		RegisterEvents ();
		notifyQueue = new Queue ();
		itemQueue = new Queue ();
		// Show is invoked by name, first after 1 second and then every second, so renaming Show
		// stops it without a compile error.
		InvokeRepeating ("Show", 1, 1);
	}

	#endregion

	#region PUBLIC

	public void Insert (object param, NotifyState state)
	{
		// There is no default case, so any other state value is dropped.
		switch (state) {
		case NotifyState.Normal:
			notifyQueue.Enqueue (param);
			break;
		case NotifyState.Check:
			// The parameter is parsed with Convert.ToInt32, so a string such as "12" works and
			// non-numeric text throws; the queue receives the check's description, not the ID.
			CheckVO checkVO = GameConfig.GetCheckById (Convert.ToInt32 (param));
			notifyQueue.Enqueue (checkVO.Description);
			break;
		case NotifyState.MiddleTips:
			itemQueue.Enqueue (param);
			break;
		}
	}

	#endregion
	/// <summary>
	/// 展示tips
	/// </summary>
	public void Show ()
	{
		// Outside GameStart nothing is dequeued, so notices build up until the game starts.
		if (Global.GameState == GameState.State.GameStart) {
			if (tipsObject == null || !tipsObject.activeSelf) {

				if (notifyQueue.Count > 0) {
					GUIController.Instance.OnNotifyOpen (notifyQueue.Dequeue ().ToString ());
					tipsObject = GUIController.Instance.notifyObject;
				} else if (itemQueue.Count > 0) {
					// Each tick removes at most one entry. Only "item_get" opens a panel;
					// "item_lost" and the other types (777, wall, item_drop, slot) are removed
					// without showing anything, and tipsObject stays as it was.
					Hashtable hash = itemQueue.Dequeue () as Hashtable;
					switch (hash ["type"] as string) {
					case "item_get":
						// Unboxing to int works because the handlers store itemId as a boxed int.
						GUIController.Instance.OnItemGetOpen ((int)hash ["itemId"]);
						tipsObject = GUIController.Instance.itemGetObject;
						break;
					case "item_lost":
						break;
					}
				}
			}
		}
	}
	/// <summary>
	/// 注册事件
	/// </summary>
	private void RegisterEvents ()
	{
		AddListener("notify_normal", new eventCallback (_OnNotifyNormal));
		AddListener("notify_check", new eventCallback (_OnNotifyCheck));
		AddListener("notify_tips", new eventCallback (_OnNotifyTips));
		AddListener("got_item", new eventCallback (_OnGotItem));
		AddListener("slot_777", new eventCallback (_OnSlot777));
		AddListener("slot_item", new eventCallback (_OnSlotItem));
		AddListener("drop_item", new eventCallback (_OnDropItem));
		AddListener("wall_up", new eventCallback (_OnWallup));
		AddListener("lose_item", new eventCallback (_OnLoseItem));
		AddListener("slot_effect", new eventCallback (_OnSlotEffect));
	}

	private void _OnNotifyNormal (object obj)
	{
		Insert(obj.ToString (), NotifyState.Normal);
	}
	
	private void _OnNotifyCheck (object obj)
	{
		Insert(obj.ToString (), NotifyState.Check);
	}
	
	private void _OnNotifyTips (object obj)
	{
		// The cast throws if the event payload is not a Hashtable.
		Insert((Hashtable)obj, NotifyState.MiddleTips);
	}

	private void _OnGotItem (object obj)
	{
		Hashtable hash = new Hashtable();
		int itemId = (int)obj;
		// Both ranges are inclusive at the start: 3500 and 9110 are queued, while 4000 and 9111
		// are ignored.
		if ((itemId >= 3000 && itemId < 4000) || (itemId >= 9100 && itemId <= 9110)) {
			hash = new Hashtable ();
			hash ["type"] = "item_get";
			hash ["itemId"] = itemId;
			Insert(hash, NotifyState.MiddleTips);
		}
	}

	private void _OnLoseItem (object obj)
	{
		int itemId = (int)obj;
		Hashtable hash = new Hashtable ();
		hash ["type"] = "item_lost";
		hash ["itemId"] = itemId;
		Insert(hash, NotifyState.MiddleTips);
	}

	private void _OnSlot777 (object obj)
	{
		Hashtable hash = new Hashtable ();
		hash ["type"] = "777";
		hash ["itemId"] = 0;
		Insert(hash, NotifyState.MiddleTips);
	}

	private void _OnWallup (object obj)
	{
		Hashtable hash = new Hashtable ();
		hash ["type"] = "wall";
		hash ["itemId"] = 0;
		Insert(hash, NotifyState.MiddleTips);
	}

	private void _OnSlotItem (object obj)
	{
		int itemId = (int)obj;
		Hashtable hash = new Hashtable ();
		// Produces the same entry as _OnDropItem, so slot items and dropped items look identical
		// in the queue.
		hash ["type"] = "item_drop";
		hash ["itemId"] = itemId;
		Insert(hash, NotifyState.MiddleTips);
	}

	private void _OnDropItem (object obj)
	{
		int itemId = (int)obj;
		Hashtable hash = new Hashtable ();
		hash ["type"] = "item_drop";
		hash ["itemId"] = itemId;
		Insert(hash, NotifyState.MiddleTips);
	}

	private void _OnSlotEffect (object obj)
	{
		Hashtable hash = new Hashtable ();
		hash ["type"] = "slot";
		hash ["itemId"] = 0;
		Insert (hash, NotifyState.MiddleTips);
	}
}
