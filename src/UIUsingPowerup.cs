/*
 * Shows one active powerup in a stacked list. After delayMoveInTime it slides in to its row, 60
 * units per index. Once a second, Check reads the remaining seconds for powerupId from the user's
 * powerups and shows them as a short time. When that reaches zero, it stops checking, slides out
 * and passes its GameObject to overDel; when unlimited arrows run out, it also resets the main
 * view's clip.
 */
using UnityEngine;

public class UIUsingPowerup : UIBase {
	
	public int powerupId = 0;
	public float delayMoveInTime = 0f;
	public int index = 0;
	public UISprite icon ;
	public UILabel time;
	
	public delegate void PowerupOverDelegate(GameObject target);
	public PowerupOverDelegate overDel;
	
	void Start () {
		Init();
	}
	
    /** 初始化
     */
	public override void Init(){
		base.Init();
		
		icon.spriteName = powerupId.ToString();
		
        //移出界面
		localx += 300;
		Invoke("MoveIn", delayMoveInTime);
		InvokeRepeating("Check",0f,1f);
	}
	
	public override void MoveIn(){
		TweenPosition tp = gameObject.AddComponent<TweenPosition>();
		// The row offset comes from index: index 2 places the item at y -120, and it slides from x
		// 200 to x 0.
		tp.from = new Vector3(200f,-index*60,0);
		tp.to = new Vector3(0f,-index*60,0);
		tp.duration = 0.2f;
		tp.onFinished += OnMoveInFinish;
	}
	
	public override void MoveOut(){
		TweenPosition tp = gameObject.AddComponent<TweenPosition>();
		tp.to = new Vector3(200f,-index*60,0);
		tp.from = new Vector3(0f,-index*60,0);
		tp.duration = 0.2f;
		tp.onFinished += OnMoveOutFinish;
	}
	
	protected override void OnMoveOutFinish(UITweener tweener){
		base.OnMoveOutFinish(tweener);
		// overDel is called without a null check, so the owner must set it before the time runs
		// out.
		overDel(gameObject);
	}
	
	private void Check(){
		// An unlisted powerupId leaves this at 0, so the item removes itself on the first check,
		// which runs at once because the repeat starts with no delay.
		int powerupSecond =0;
		
		switch(powerupId){
			case Powerup.Luck7:{
				powerupSecond = Global.UserData.userPowerups.triple7;
				break;
			}case Powerup.Wall:{
				powerupSecond = Global.UserData.userPowerups.wall;
				break;
			}case Powerup.Multiplier:{
				powerupSecond = Global.UserData.userPowerups.multiplier;
				break;
			}case Powerup.AttackBoost:{
				powerupSecond = Global.UserData.userPowerups.attackBoost;
				break;
			}case Powerup.Tripleshots:{
				powerupSecond = Global.UserData.userPowerups.tripleshots;
				break;
			}case Powerup.UnlimitedArrows:{
				powerupSecond = Global.UserData.userPowerups.unlimitedArrows;
				break;
			}case Powerup.FastShot:{
				powerupSecond = Global.UserData.userPowerups.fastShot;
				break;
			}default:{
				break;
			}
		}
				
		time.text = UTime.ConvertInt2ShortTime(powerupSecond);
		
		if(powerupSecond == 0){
			CancelInvoke("Check");
			MoveOut();
			
			if(powerupId == Powerup.UnlimitedArrows) {
				GUIController.Instance.mainObject.GetComponent<UIMainView>().ResetClip();
			}
		}
	}
}
