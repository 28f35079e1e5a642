/*
 * Shows a short "item collected" notice that removes itself. Open sets the sprite and text from
 * itemId, then slides the body up from y = -80 to 175 over 0.3 seconds. Two seconds after it
 * arrives, it slides back down, and when that ends the whole GameObject is destroyed.
 */
using UnityEngine;

public class UIItemGetView : UIBase {
	public UISprite itemSprite;
	public UILabel infoLab;
	
	private string infoStr;
	
	/// <summary>
	/// Must be set before Open, since Open reads it for both the sprite and the item name.
	/// </summary>
	public int itemId;
	
	void Awake(){
		Init();
	}

	public override void Init() {
		base.Init();
		
		infoStr = "%name% collected.";
	}
	
	public override void Open() {
		base.Open();
		
		itemSprite.spriteName = itemId.ToString();
		infoLab.text = infoStr.Replace("%name%", GameConfig.GetItemById(itemId).Name);
		
		MoveIn(bodyObject);
	}
	
	public override void Close() {
		base.Close();
	}
	
	private void WaitForMoveOut() {
		MoveOut(bodyObject);
	}
	
	public override void MoveIn( GameObject target ){
		// Keeps the target's own z and only animates x and y.
		TweenPosition tp = target.AddComponent<TweenPosition>();
		tp.from = new Vector3(0, -80, target.transform.localPosition.z);
		tp.to = new Vector3(0, 175, target.transform.localPosition.z);
		tp.duration = 0.3f;
		tp.onFinished += OnMoveInFinish;
	}
	
	public override void MoveOut( GameObject target ){
		TweenPosition tp = target.AddComponent<TweenPosition>();
		tp.to = new Vector3(0, -80, target.transform.localPosition.z);
		tp.from = new Vector3(0, 175, target.transform.localPosition.z);
		tp.duration = 0.3f;
		tp.onFinished += OnMoveOutFinish;
	}

	protected override void OnMoveInFinish (UITweener tweener)
	{
		base.OnMoveInFinish (tweener);
		
		Invoke("WaitForMoveOut", 2);
	}

	protected override void OnMoveOutFinish (UITweener tweener)
	{
		base.OnMoveOutFinish (tweener);
		
		// Destroying here ends the notice; nothing reuses this instance.
		Destroy(gameObject);
	}
}
