/*
 * Shows a lost-item notice with a save button. Init must be called with itemId already set,
 * because it uses itemId for the sprite right away. The notice slides up from y = -80 to 80, waits
 * 1.5 seconds and then slides out and destroys itself. A tap on save during that time sends a save
 * request or opens the shop, and moves out at once.
 */
using UnityEngine;

public class UIItemLostView : UIBase {
	public UISprite itemSprite;
	public GameObject saveObject;
	
	public int itemId;
	
	private UIButton saveBtn;
	
	/// <summary>
	/// Set by a save tap so the timed WaitForMoveOut does not start a second move-out.
	/// </summary>
	private bool isTap;
	
	public override void Init() {
		base.Init();
		
		saveBtn = saveObject.GetComponent<UIButton>();
		
		itemSprite.spriteName = itemId.ToString();
		
		AddButtonMessage(saveObject, "OnSaveTap");
		
		MoveIn();
	}
	
	
	private void WaitForMoveOut() {
		if(!isTap) {
			RemoveButtonMessage(saveObject);
			MoveOut();
		}
	}
	
	public override void MoveIn( GameObject target ){
		TweenPosition tp = target.AddComponent<TweenPosition>();
		tp.from = new Vector3(0, -80, target.transform.localPosition.z);
		tp.to = new Vector3(0, 80, target.transform.localPosition.z);
		tp.duration = 0.3f;
		tp.onFinished += OnMoveInFinish;
	}
	
	public override void MoveOut( GameObject target ){
		TweenPosition tp = target.AddComponent<TweenPosition>();
		tp.to = new Vector3(0, -80, target.transform.localPosition.z);
		tp.from = new Vector3(0, 80, target.transform.localPosition.z);
		tp.duration = 0.3f;
		tp.onFinished += OnMoveOutFinish;
	}
	
	protected override void OnMoveInFinish (UITweener tweener)
	{
		base.OnMoveInFinish (tweener);
		
		Invoke("WaitForMoveOut", 1.5f);
	}
	
	protected override void OnMoveOutFinish (UITweener tweener)
	{
		base.OnMoveOutFinish (tweener);
		
		Destroy(gameObject);
	}
	
	/// <summary>
	/// The button is unhooked and hidden first, so a second tap cannot send a second request.
	/// </summary>
	private void OnSaveTap() {
		isTap = true;
		RemoveButtonMessage(saveObject);
		saveObject.SetActive(false);
		
		int cost = 1;
		
		// With at least 1 cash the save_item event is sent and logged with the item id. Otherwise
		// the shop opens instead.
		if(Global.UserData.cash >= cost) {
			SendEvent("save_item", itemId);
			DordeTix.Create("saveitem-buy-[" + itemId + "]");
		} else {
			DordeTix.Create("saveitem-go-shop");
			GUIController.Instance.OnShopOpen();
		}
	
		MoveOut();
	}
}
