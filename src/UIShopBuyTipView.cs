/*
 * Shows a quantity dialog for one shop item. Init fills the labels from the item, resets the
 * slider and slides the panel up; the slider picks a count from 1 to 10 and scales the total
 * price; the buy button hands the item and count to buyDel. MoveIn and MoveOut remove the current
 * TweenPosition and add a 0.4 second slide between y -500 and 0. When the slide out finishes, the
 * object is deactivated.
 */
using UnityEngine;
using System;

public class UIShopBuyTipView : UIBase {
	
	public ItemVO item;
	public UISlider slider;
	public UISprite iconSprite;
	public UILabel countLab;
	public UILabel unitPriceLab;
	public UILabel priceLab;
	public UILabel infoLab;
	public UILabel descriptionLab;
	
	public UIButton buyBtn;
	
	public delegate void BuyDelegate(ItemVO vo,int count);
	public BuyDelegate buyDel;
	
	void Awake(){
		base.Init();
		AddButtonMessage(buyBtn.gameObject,"OnBuyTap");
	}
	
    /** 初始化
     */
	public override void Init(){
        //道具图片转换（ItemId偏移987对应图片）
        int iconId = item.ItemId + 8000 - 7013;
		// An ItemId of 7013 gives sprite 8000. The same converted id is used for the description
		// lookup, so both must be keyed by it.
		iconSprite.spriteName = iconId.ToString();
		
		infoLab.text = item.Name + " " +item.Description;
		unitPriceLab.text = item.Cost.ToString();
		countLab.text = "1";
        priceLab.text = item.Cost.ToString();
		
		slider.sliderValue = 0;
        //读取对应道具表里的叙述
        descriptionLab.text = GameConfig.GetItemById(iconId).Description;
		
		MoveIn(bodyObject);
	}

	public override void MoveIn(GameObject target){
		// The tween is removed from this object but added to target, and these differ whenever
		// target is another object.
		Destroy( GetComponent<TweenPosition>() );
		TweenPosition tp = target.AddComponent<TweenPosition>();
		tp.from = new Vector3(0,-500,0);
		tp.to = new Vector3(0,0,0);
		tp.duration = 0.4f;
		tp.onFinished += this.OnMoveInFinish;		
	}
	
	public override void MoveOut(GameObject target){
		Destroy( GetComponent<TweenPosition>() );
		TweenPosition tp = target.AddComponent<TweenPosition>();
		tp.to = new Vector3(0,-500,0);
		tp.from = new Vector3(0,0,0);
		tp.duration = 0.4f;
		tp.onFinished += this.OnMoveOutFinish;
	}	
	
	protected override void OnMoveInFinish(UITweener tweener){
		base.OnMoveOutFinish(tweener);
	}
	
	protected override void OnMoveOutFinish(UITweener tweener){
		base.OnMoveOutFinish(tweener);
		gameObject.SetActive(false);
	}
	
	private void OnSliderChange(){
		// Maps the slider's 0..1 range to a count of 1..10. For example, 0.5 gives 9*0.5+1 = 5.5,
		// which Convert.ToInt32 rounds to the even value, 6.
		int x = Convert.ToInt32(9*slider.sliderValue + 1);
		countLab.text = x.ToString();
		// The unit price is read back from its label, so that label must hold a plain integer, as
		// Init sets it.
		priceLab.text = (int.Parse(unitPriceLab.text)*x).ToString(); 
			
	}
	
	public override void OnCloseTap(){
		MoveOut(bodyObject);
	}
	
	private void OnBuyTap(){
		if(buyDel!=null)
			buyDel(item,int.Parse(countLab.text));
	}
}
