/*
 * Moves a bullet each frame along targetPosition, scaled by speed and frame time, while it is in
 * the Move state and not paused, and triples the step while the fast-shot powerup has time left.
 * Play, Pause and Freeze switch the move flag, the state and the active flag. Touching the object
 * named dropPanel spawns a disappear effect, freezes the bullet and reports it through
 * outOfRangeDel with hit false.
 */
using UnityEngine;

public class BulletView : UBehaviour {
	public string bulletName;//小木桩
	public Vector3 targetPosition;
	
	private bool move = false;	
	private BulletState state = BulletState.Stop;
	public float bulletSpeed = 5.0f;
	
	public BoxCollider collider = null;
	public Vector3 initColliderVec = new Vector3(0,0,0);
	
	public enum BulletState{
		Move,
		Stop,
		Freeze
	}
	
    /** 子弹超出边界回调
     */
	public delegate void OutOfRangeDelegate(BulletView view,bool hit);
	public OutOfRangeDelegate outOfRangeDel;
	
	void Awake(){
		collider = GetComponent<BoxCollider>();
		// The starting collider size is kept so SetCollider always scales from it instead of
		// compounding; e.g. param 2 on a 1x1x1 box gives 2x2x2 however many times it is called.
		initColliderVec = collider.size;
	}
	
	void Update(){
		if(move && state == BulletState.Move){
            //道具加速处理
			if( Global.UserData.userPowerups.fastShot > 0){//Fast shots powerup
				transform.Translate(targetPosition*Time.deltaTime*bulletSpeed*3);
			}else{
				transform.Translate(targetPosition*Time.deltaTime*bulletSpeed);
			}
		}
	}
	
	public void Pause(){
		move = false;
	}
	
	public void Play(){
		move = true;
		state = BulletState.Move;
		gameObject.SetActive(true);
	}
	
    /** 子弹破坏
     */
	public void Destroy (){
		GameObject.Destroy(gameObject);
	}
	
    /** 冻结
     */
	public void Freeze(){
		state = BulletState.Freeze;
		gameObject.SetActive(false);
	}
	
    /** 是否出发了道具金币的控件，导致金币掉落
      */
	void OnTriggerEnter(Collider other) {
		if(other.gameObject.name == "dropPanel"){
			GameObject disappear = CreateGameObject("Effect/CoinDisappear");
			disappear.transform.position = transform.position + new Vector3(0,-0.2f,0.5f);
			state = BulletState.Freeze;
			
			// There is no null check here, so a listener must be assigned before the bullet can
			// reach dropPanel.
			outOfRangeDel(this,false);
		}
	}
	
	public void SetCollider(float param){
		if(collider!=null){
			collider.size = initColliderVec*param;
		}
	}
}
