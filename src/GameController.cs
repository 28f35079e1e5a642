/*
 * Drives a coin-pusher shooting game from one component. Awake registers event listeners and sets
 * up the app. Start builds the scene, wires the slot, pusher, weapon and arena callbacks back into
 * this class, starts them, and schedules repeating timers for saving, uploading, powerup
 * countdown, notifications and idle ads. Update turns taps into Shot, which spends clip bullets;
 * the weapon's fire callback then charges a coin, and hits, kills, falls and slot stops come back
 * as callbacks. Player state lives in Global.UserData, and Global.GameState must be GameStart for
 * shooting, powerup countdown and idle counting to run.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// Play and Pause test each component with Unity's object-to-bool conversion, so a missing or
/// destroyed component is skipped rather than throwing.
/// </summary>
public class GameController : UBehaviour {

	private Slot slot;
	private Pusher pusher;
	private Arena arena;
	private Weapon weapon;
	/// <summary>
	/// Time of the last accepted tap in Shot, compared with Config.RULLET_TIME to rate-limit taps;
	/// it is updated even when the clip is empty and nothing fires.
	/// </summary>
	private float laseShotTime;
	/// <summary>
	/// Bullets left in the clip: full in Start, one less per limited shot, and refilled one at a
	/// time by Reload.
	/// </summary>
	private int currentBullet;
	/// <summary>
	/// Set when Spider or Shake starts and cleared by OverSkill through the pusher's skillOverDel;
	/// while set, Shot fires nothing.
	/// </summary>
	private bool useSkill;
	private float lastFireTime;
	private IList<GameObject> tutorialEffectList;
	private DoubleCoinView doubleCoinView;
	/// <summary>
	/// Seconds since the last tap during play, counted in steps of 5 by ChargeNoShotTime; reset by
	/// Shot, Play and after an interstitial is shown.
	/// </summary>
	private int noShotTime;

/// <summary>
/// Listeners are registered here, before Start builds the scene, so events sent while the scene is
/// set up are already handled.
/// </summary>
void Awake()
{
RegisterEvents();
// Value is in seconds: the screen may dim after 60 seconds without input.
Screen.sleepTimeout = 60;
// -1 lets the platform choose its default frame rate.
Application.targetFrameRate = -1;
// Keeps Update and the Invoke timers running while the app is unfocused.
Application.runInBackground = true;
if(Application.platform == RuntimePlatform.Android){
// Pending notifications are cleared on Android while the game is open; Notify schedules new ones
// later.
AndroidNotificationManager.CancelAll();
}
// When the app was opened from a notification, a tag built from that notification's code goes to
// DordeTix.Create.
if (AndroidNotificationManager.IsStartByNotification()) {
	String code = AndroidNotificationManager.getNotificationCode();
	DordeTix.Create("notification-enter-" + code);
}
}


	/// <summary>
	/// InitCover builds and starts the whole scene, so the clip is filled only after the weapon
	/// exists.
	/// </summary>
	void Start () {
		InitCover();
		tutorialEffectList = new List<GameObject>();	
		currentBullet = Config.MAX_BULLET_COUNT;
	}
	
	// Update is called once per frame
	void Update ()
	{
		// In the editor the mouse stands in for touch. With holdShooting every frame the button is
		// held calls Shot, which still rate-limits; otherwise only the press frame does.
		if(Application.platform == RuntimePlatform.WindowsEditor || Application.platform == RuntimePlatform.OSXEditor){
			if((Global.UserData.holdShooting && Input.GetMouseButton(0)) || Input.GetMouseButtonDown(0)){
				Shot(Input.mousePosition);
			}
			if (Input.GetKeyDown (KeyCode.S)) {
				SaveData();
			}
			if (Input.GetKeyDown (KeyCode.D)) {
				// Random.Range with ints excludes the upper bound, so this spawns item ids 3000 to
				// 3032.
				pusher.CreateItem(UnityEngine.Random.Range(3000, 3033));
			}
		}else if(Input.touchCount > 0){
			if(Global.UserData.holdShooting || Input.touches[0].phase == TouchPhase.Began){
				Shot(Input.touches[0].position);
			}
		}
	}

	#region Init
	/// <summary>
	/// GameInit is set first so Shot ignores input until Play switches the state to GameStart.
	/// </summary>
	private void InitCover(){

		Global.GameState = GameState.State.GameInit;
		InitController();
		Init();
	}
	
	/// <summary>
	/// The scene object must exist before InitSlot, InitPusher and InitArena add components to it,
	/// and all four components must be built before Play starts them.
	/// </summary>
	private void Init(){
		
		Global.SceneObject = CreateGameObject("Model/Scene");			
		
		InitSlot();
		InitPusher();
		InitWeapon();
		InitArena();
		
		SendEvent("game_start", null);
		
		Play();
		
		// Saves at once and then every 60 s; the upload starts 2 s in and repeats every 60 s.
		InvokeRepeating("SaveData_Auto",0,60.0f);
		InvokeRepeating("Upload_UserData",2.0f,60.0f);
		
		// Runs once a second, so each powerup counter in userPowerups is a number of seconds of
		// play.
		InvokeRepeating("ReducePowerupTime", 1f, 1);			
		
		// The Purchase object is created on every platform and always gets PurchaseAndroid.
		GameObject obj = new GameObject("Purchase");				
		if (Application.platform == RuntimePlatform.Android) {
			if(Global.UserData.isNotify){
				// Each run of Notify schedules one more notification, every 600 s while
				// notifications are enabled.
				InvokeRepeating("Notify",0f, 600);
			}
			AndroidAdManager.InitAdMob(Config.AdmobPID);
			AndroidAdManager.InitChartBoost (Config.CbAppId, Config.CbAppSign);
			AndroidAdEventListener.onAdMobReceive = OnAdMobReceive;
			Invoke ("ShowAdvBanner", 5);
		}
		Global.purchase = obj.AddComponent <PurchaseAndroid>();
		// Starts counting idle time after 5 s, in 5-second steps.
		InvokeRepeating("ChargeNoShotTime", 5f, 5);
		if (Global.purchase != null) {
			Global.purchase.Init();
			// The bundle offer is checked 5 s later rather than at once.
			Invoke ("OnBundle", 5f);
		}
	}
	
	/// <summary>
	/// Shows the loading screen and adds the CheckController and NotifyController components to
	/// this object.
	/// </summary>
	private void InitController(){
		GUIController.Instance.LoadingMain();		
		gameObject.AddComponent<CheckController>();
		gameObject.AddComponent<NotifyController>();
	}
	
	/// <summary>
	/// StartSlot is hooked to the slot's start callback, and Play also calls it directly.
	/// </summary>
	private void InitSlot(){
		slot = Global.SceneObject.AddComponent<Slot>();
		slot.Init();	
		slot.startSlotDel += StartSlot;
		slot.stopSlotDel += StopSlot;
		slot.slotOverDel += SlotOver;
	}
	
	/// <summary>
	/// The saved pusher coins and items, written by SaveData, are assigned before Init is called.
	/// </summary>
	private void InitPusher(){		
		pusher = Global.SceneObject.AddComponent<Pusher>();
		pusher.CoinFallDel += AddCoin;
		pusher.itemFallDel += AddItem;
		pusher.skillOverDel += OverSkill;
		pusher.initCoins = Global.UserData.userPusherCoins;
		pusher.initItems = Global.UserData.userPusherItems;
		pusher.Init();
	}
	
	private void InitArena(){
		arena = Global.SceneObject.AddComponent<Arena>();
		arena.Init();
		arena.bulletDel += OnBulletTriggerEnter;
		arena.monsterDeadDel += MonsterDead;
		arena.ResetUseMonster();
	}
	
	/// <summary>
	/// bulletOutDel is assigned with = and so replaces any earlier handler, while fireDel is added
	/// with +=.
	/// </summary>
	private void InitWeapon(){
		GameObject weaponObject = ResourceLoader.Instance.Get("Model/Weapon");
		weapon = weaponObject.AddComponent<Weapon>();
		weapon.Init();
		weapon.fireDel += Fire;
		weapon.bulletOutDel = BulletOutRange;
	}

		
	/// <summary>
	/// Runs at startup, on game_continue and on tutorial_complete. Setting GameStart lets Shot,
	/// ReducePowerupTime and ChargeNoShotTime act again, and the idle count starts over.
	/// </summary>
	private void Play(){
		if(slot){
			slot.Play();
			StartSlot();
		}
		if(pusher){
			pusher.Play();
		}
		if(weapon){
			weapon.Play();
		}
		if(arena){
			arena.Play();
		}
		Global.GameState = GameState.State.GameStart;
		noShotTime = 0;
		Global.loading.Hide();

	}
	
	/// <summary>
	/// The repeating timers keep firing while paused, but the methods that check for GameStart do
	/// nothing, so powerup seconds are kept.
	/// </summary>
	private void Pause(){
		if(slot){
			slot.Pause();
		}
		if(pusher){
			pusher.Pause();
		}
		if(weapon){
			weapon.Pause();
		}
		if(arena){
			arena.Pause();
		}
		Global.GameState = GameState.State.GamePause;
	}	

	/// <summary>
	/// First login: 5 hours and message 1; level 10 or lower: 5 hours and message 2 or 3; otherwise
	/// 2 hours and a message from 4 to 8. The time then moves forward an hour at a time until its
	/// hour is between 8 and 22.
	/// </summary>
	private void Notify(){
		DateTime time = DateTime.Now;
		DateTime nextTime = new DateTime();
		NotifyVO model = GameConfig.GetNotifById(1);
		if(Global.UserData.loginTimes == 1){
			nextTime = time.AddHours(5);
			model = GameConfig.GetNotifById(1);
		}else if(Global.UserData.level <= 10){
			nextTime = time.AddHours(5);
			model = GameConfig.GetNotifById(UnityEngine.Random.Range(2,4));
		}else{
			nextTime = time.AddHours(2);
			model = GameConfig.GetNotifById(UnityEngine.Random.Range(4,9));
		}

		// Example: at 21:30 plus 2 hours gives 23:30, which is stepped to 08:30, so the delay
		// passed is 11 hours in seconds; hour 7 is skipped too.
		while(nextTime.Hour <= 7 || nextTime.Hour >= 23){
			nextTime = nextTime.AddHours(1);
		}
		// The delay is sent in whole seconds, along with 86400, the number of seconds in a day.
		AndroidNotificationManager.SendNotification("Angry Coins", model.Content, Convert.ToInt32((nextTime-time).TotalSeconds), 86400);
	}
	#endregion
	
	#region Shoot

	/// <summary>
	/// Every tap during play resets the idle count, even a rejected one. A shot needs the rate
	/// limit passed, a tap inside ChargeShotRange, no tutorial tip and coin above 0. No coin is
	/// spent here; Fire, called back by the weapon, deducts it.
	/// </summary>
	private void Shot(Vector2 position){

		if(Global.GameState == GameState.State.GameStart){
			
			noShotTime = 0;
			if(Time.time - Config.RULLET_TIME > laseShotTime && ChargeShotRange(position) && Global.tutorialTip == null){

				if(Global.UserData.coin > 0){
					if(!useSkill){
						if(weapon){
							// Continuous shooting or Unlimited Arrows bypass the clip; otherwise
							// each shot spends a bullet and schedules its own Reload, so bullets
							// come back one per pending Reload.
							if(!Global.UserData.continuousShooting && !Global.UserData.UsingSkill(Powerup.UnlimitedArrows)){						
								if(currentBullet > 0){
									currentBullet--;
									weapon.Fire(position);
									lastFireTime = Time.time;
									Invoke("Reload", SpecialAbility.Instance.GetReloadTime());
									GUIController.Instance.mainObject.GetComponent<UIMainView>().UpdateClipCount(currentBullet);
								}
							}else{
								weapon.Fire(position);
							}
						}else if(pusher != null){
							// Without a weapon, a tap drops 5 coins straight onto the pusher.
							pusher.CreateCoin(5);
						}
						laseShotTime = Time.time;
					}		
					Global.noCoinTip = false;
				}else if(!Global.noCoinTip){
					Global.noCoinTip = true;
					GUIController.Instance.OnOutCoinOpen(1);
				}
				
			}
			
		}
		
	}
	
	/// <summary>
	/// Accepts only the lower half of the screen (screen y grows upward), except two squares of
	/// side 0.140625 × height at the left and right edges just below the middle. At 1920×1080 the
	/// square side is 151.875: a tap at (100, 450) is rejected and one at (100, 300) is accepted.
	/// </summary>
	private bool ChargeShotRange(Vector2 position){
		bool result = false;
		// Screen.height/2 is integer division, so for a height of 1081 the limit is 540.
		if(position.y < Screen.height/2){
			if(position.x < 0.140625f * Screen.height || position.x > Screen.width - 0.140625f * Screen.height){
				if(position.y > Screen.height/2f - 0.140625f * Screen.height){
					result = false;
				}else{
					result = true;
				}
			}else{
				result = true;
			}
		}
		return result;		
	}
	
	/// <summary>
	/// Called through weapon.fireDel for each shot fired, including unlimited ones, and each costs
	/// one coin. Every NEWBIE_CIRCLE bullets the difficulty is recomputed: above the protection
	/// level with a miss ratio of 0, otherwise with the real ratio (for example 4 misses in 10
	/// shots gives 0.4).
	/// </summary>
	private void Fire(){
		Global.UserData.totalBullet ++;
		//Newbie Missrate
		if(Global.UserData.totalBullet % Config.NEWBIE_CIRCLE == 0){
			MissRateVO model;
			if(Global.UserData.level > Config.NEWBIE_PROTECT_LEVEL){
				model = GameConfig.GetMissrateByData(0f);
			}else{
				model = GameConfig.GetMissrateByData((float)Global.UserData.totalMissBullet / (float)Global.UserData.totalBullet);
			}
			// Scales the shared monster spawn speed in Config and the bullet collider size by the
			// chosen row.
			Config.ARENA_CURRENT_MONSTER_CREATE_VELOCITY = Config.ARENA_MONSTER_CREATE_VELOCITY * model.MonsterCreateTimes;
			weapon.SetBulletCollider(model.BulletColliderTimes);
		}
		UpdateUserInfo(-1,"coin");
		UnityFactory.Audio("10_Shoot_1");
	}
	
	/// <summary>
	/// currentMissBullet counts misses in a row and is reset to 0 by OnBulletTriggerEnter;
	/// totalMissBullet feeds the ratio in Fire.
	/// </summary>
	private void BulletOutRange(){
		Global.UserData.currentMissBullet ++;
		Global.UserData.totalMissBullet ++;
	}
	
	/// <summary>
	/// Returns false in every case. Slot monsters add extra spins and start a spin; bosses also
	/// drop KillItem entries written as "id,count|id,count", where empty or "0" means none, plus
	/// KillCash as item 1001.
	/// </summary>
	private bool MonsterDead(MonsterVO model){
		
		pusher.RandomCreateSpecialCoin(3);
		
		Global.UserData.fullPoints += model.FullPoints;
		
		if(model.IsSlot){
			Global.UserData.leftSlotTimes += SpecialAbility.Instance.GetExtraSlotTimes();
			StartSloting();
		}		
		
		pusher.CreateSliverCoin(model.KillCoin);
		
		if(model.Type == (int)SlotType.BOSS){
			SendEvent("kill_boss",model.Id);
			if(!string.IsNullOrEmpty(model.KillItem) && model.KillItem != "0"){
				string[] items = model.KillItem.Split('|');
				foreach(string s in items){
					int itemId =int.Parse(s.Split(',')[0]);
					int count = int.Parse(s.Split(',')[1]);
					pusher.CreateItem(itemId,count);
				}
			}
			if(model.KillCash > 0){
				pusher.CreateItem(1001,model.KillCash);
			}
		}
		
		return false;
	}
	
	/// <summary>
	/// Monster id 100 yields three coins, each passed a third vector with a random x from -20000 to
	/// 19999; every other monster yields one coin at the bullet's x and y with z fixed at -1.25.
	/// </summary>
	private void OnBulletTriggerEnter(GameObject bullet,MonsterView monsterView){

		if(monsterView.monsterModel.MonsterModel.Id == 100){
			for( int i =0; i< 3; i++){
				pusher.CreateCoin(new Vector3(bullet.transform.position.x, bullet.transform.position.y, -1.25f), Vector3.zero, new Vector3(UnityEngine.Random.Range(-20000, 20000), 0, -10000f));
			}
		}else{
			pusher.CreateCoin(new Vector3(bullet.transform.position.x, bullet.transform.position.y, -1.25f));
		}
		weapon.OnBulletTriggerMonster(bullet, monsterView.gameObject);
		
		Global.UserData.currentMissBullet = 0;
	}

	#endregion
	
	/// <summary>
	/// Adds one bullet if the clip is below Config.MAX_BULLET_COUNT; one call is scheduled per
	/// spent bullet.
	/// </summary>
	private void Reload(){
		if(currentBullet < Config.MAX_BULLET_COUNT && currentBullet < Config.MAX_BULLET_COUNT){
			currentBullet ++;		
			GUIController.Instance.mainObject.GetComponent<UIMainView>().UpdateClipCount(currentBullet);
		}
	}	
	
	#region Slot Method	

	/// <summary>
	/// Sends slot_effect and spins only when spins are left; StartSloting spins without the effect
	/// event.
	/// </summary>
	private void StartSlot(){
		if(Global.UserData.leftSlotTimes > 0){
			EventManager.SendEvent(new GameEvent("slot_effect", null));
			StartSloting();
		}		
	}
	
	private void StartSloting(){
		if(Global.UserData.leftSlotTimes > 0){
			slot.SlotBegin();
		}
	}
	
	/// <summary>
	/// Called as each reel stops; on index 3 the comma-separated result is checked. "4,4,4" pays
	/// SlotReward(4), while "4,4,2" pays nothing.
	/// </summary>
	private void StopSlot(string result, int index){
		if(index == 3){
			string[] slotResult = result.Split(',');
			if(slotResult[0] == slotResult[1] && slotResult[1] == slotResult[2]){
				SlotReward(int.Parse(slotResult[0]));
			}
		}
		UnityFactory.Audio("5_slot_stop");
	}
	
	/// <summary>
	/// Id 1 gives the 777 items, and also the jackpot if fullPoints has reached the threshold; the
	/// points reset and the jackpot opens after 3 s. Other ids use the DropList "id,count,rate|…"
	/// with a single roll.
	/// </summary>
	private void SlotReward(int slotId){
		if(slotId == 1){
			Add777Items();
			if(Global.UserData.fullPoints >= SpecialAbility.Instance.GetFullPointsOfJackpot()){
				Global.UserData.fullPoints = 0;
				Invoke("OnJackpot", 3f);
				UnityFactory.CreateEffect("Slot777Jackpot");
			}else{
				UnityFactory.CreateEffect("Slot777");
			}
			EventManager.SendEvent(new GameEvent("slot_777", null));
			UnityFactory.Audio("8_777_bigwin");
		}else{
			SlotVO model = GameConfig.GetSlotById(slotId);
			string[] dorpLists = model.DropList.Split('|');
			float random = UnityEngine.Random.Range(0f, 1f);
			// Entries are walked with the roll reduced by each failed rate. With rates 0.5, 0.3,
			// 0.2 and a roll of 0.65, the first fails and leaves 0.15, and the second wins. If the
			// rates sum below 1, nothing may drop; empty entries are skipped.
			for(int i = 0; i < dorpLists.Length; i++){
				if(!string.IsNullOrEmpty(dorpLists[i])){
					string[] dropData = dorpLists[i].Split(',');
					int dropId = Convert.ToInt32(dropData[0]);
					int dropCount = Convert.ToInt32(dropData[1]);
					float dropRate = float.Parse(dropData[2]);
					if(dropRate > random){
						if(dropId == 1000){	
							pusher.CreateCoin(dropCount);
							if(dropCount == 5){
								UnityFactory.Audio("26_5-coins");
							}else if(dropCount == 10){
								UnityFactory.Audio("27_10-coins");
							}else if(dropCount == 25){
								UnityFactory.Audio("28_25-coins");
							}else{
								UnityFactory.Audio("6_coin_collect_many");
							}
						}else if(dropId == 1001 || (dropId >= 3000 && dropId <= 3035)){
							pusher.CreateItem(dropId, dropCount);
							SendEvent("slot_item",dropId);
							UnityFactory.Audio("7_item_win");
						}else if(dropId == Powerup.Spider || dropId == Powerup.Shake || dropId == Powerup.Wall){
							pusher.CreateItem(dropId, dropCount);
						}
						// At most one entry pays out per reward.
						break;
					}else{
						random -= dropRate;
					}
				}
			}
		}
	}
	
	/// <summary>
	/// Returns true when another spin was started because spins remain.
	/// </summary>
	private bool SlotOver(){
		if(Global.UserData.leftSlotTimes > 0){
			StartSloting();
			return true;
		}
		return false;
	}
	
	private void OnJackpot(){
		GUIController.Instance.OnJackpotOpen();
	}

	#endregion

	
	#region Skill Method
	/// <summary>
	/// With checkUserItem (use_skill event) one owned item is spent and saved first; without it
	/// (clock drop) the skill is free. Timed powerups add seconds that ReducePowerupTime counts
	/// down, for example Multiplier +60, while Luck7 adds 120.
	/// </summary>
	private void UseSkill(int id,bool checkUserItem){
		bool result = false;
		if(checkUserItem){
			if(Global.UserData.GetuserItemByItemId(id).count > 0){
			DeductionItem(id, 1);
				SaveData();
				result = true;
			}
		}else{
			result = true;
		}
		if(result){
			switch (id) {
			case Powerup.Spider:
				result = pusher.Spider();
				useSkill = true;
				break;
			case Powerup.Shake:
				result = pusher.Shock();
				useSkill = true;
				break;
			case Powerup.Luck7:
				print(Global.UserData.userPowerups.triple7);
				Global.UserData.userPowerups.triple7 += 120;
				GUIController.Instance.mainObject.GetComponent<UIMainView>().UpdateUsingPowerup(id);
				break;
			case Powerup.Wall:
				Global.UserData.userPowerups.wall += 60 + SpecialAbility.Instance.GetNewWallUpTime();
				GUIController.Instance.mainObject.GetComponent<UIMainView>().UpdateUsingPowerup(id);
				break;
			case Powerup.Multiplier:
				Global.UserData.userPowerups.multiplier += 60;
				GUIController.Instance.mainObject.GetComponent<UIMainView>().UpdateUsingPowerup(id);
				break;
			case Powerup.AttackBoost:
				Global.UserData.userPowerups.attackBoost += 60;
				GUIController.Instance.mainObject.GetComponent<UIMainView>().UpdateUsingPowerup(id);
				break;
			case Powerup.Doomsday:
				StartCoroutine(arena.Doomsday());
				break;
			case Powerup.Tripleshots:
				Global.UserData.userPowerups.tripleshots += 60;
				GUIController.Instance.mainObject.GetComponent<UIMainView>().UpdateUsingPowerup(id);
				break;
			case Powerup.UnlimitedArrows:
				Global.UserData.userPowerups.unlimitedArrows += 60;
				GUIController.Instance.mainObject.GetComponent<UIMainView>().UpdateUsingPowerup(id);
				GUIController.Instance.mainObject.GetComponent<UIMainView>().ResetClip();
				break;
			case Powerup.FastShot:
				Global.UserData.userPowerups.fastShot += 60;
				GUIController.Instance.mainObject.GetComponent<UIMainView>().UpdateUsingPowerup(id);
				break;
			}
		}
	}
	
	/// <summary>
	/// First() throws InvalidOperationException when no entry matches; UseSkill calls this only
	/// after checking that count is above 0. An entry that reaches 0 is removed.
	/// </summary>
	private void DeductionItem(int itemid, int count){
		UserItemVO userItem = Global.UserData.userItems.Where(item => item.itemId == itemid).First();			
		userItem.count -= count;
		if(userItem.count <= 0){
			Global.UserData.userItems.Remove(userItem);
		}		
	}
	
	/// <summary>
	/// The skill id is not used; any finished skill re-enables shooting.
	/// </summary>
	private void OverSkill(int id){
		useSkill = false;
	}

	/// <summary>
	/// Each counter loses one second per call, never below zero, and only during GameStart.
	/// </summary>
	private void ReducePowerupTime(){
		if(Global.GameState == GameState.State.GameStart){
			if(Global.UserData.userPowerups.triple7 > 0){
				Global.UserData.userPowerups.triple7 --;
			}
			if(Global.UserData.userPowerups.wall > 0){
				Global.UserData.userPowerups.wall --;
			}
			if(Global.UserData.userPowerups.multiplier > 0){
				Global.UserData.userPowerups.multiplier --;
			}
			if(Global.UserData.userPowerups.attackBoost > 0){
				Global.UserData.userPowerups.attackBoost --;
			}
			if(Global.UserData.userPowerups.tripleshots > 0){
				Global.UserData.userPowerups.tripleshots --;
			}
			if(Global.UserData.userPowerups.unlimitedArrows > 0){
				Global.UserData.userPowerups.unlimitedArrows --;
			}
			if(Global.UserData.userPowerups.fastShot > 0){
				Global.UserData.userPowerups.fastShot --;
			}
		}
	}
	#endregion
	
	#region AddItem

	
	/// <summary>
	/// For returning players only. Offline coins are elapsed seconds divided by the interval,
	/// capped at the maximum, then added only up to the lower limit. Example: 3600 s / 300 = 12;
	/// with coin 5 and a limit of 10, only 5 are added. The welcome dialog shows 12.
	/// </summary>
	private void AddCoinLoadGame(){
		if(Global.UserData.loginTimes > 1){
			int onOfflineCoins = 0;
			int lastDownline = SpecialAbility.Instance.GetNewOnOffLineCoinLimit(true);
			int maxDownline = SpecialAbility.Instance.GetNewOnOffLineCoinLimit(false);
			if(Global.UserData.lastAddCoinTime > 0 && Global.UserData.coin < lastDownline){
				int distanceTime = GameConfig.GetSystemTIme() - Global.UserData.lastAddCoinTime;
	            onOfflineCoins = (int)(distanceTime/SpecialAbility.Instance.GetNewOnOffLineTimeInterval(false));
				onOfflineCoins = onOfflineCoins > maxDownline ? maxDownline : onOfflineCoins;
				if(onOfflineCoins > 0){
					if(Global.UserData.coin + onOfflineCoins > lastDownline){
						if(Global.UserData.coin < lastDownline){
							UpdateUserInfo(lastDownline - Global.UserData.coin, "coin");
						}
					}else if(onOfflineCoins > 0){
						UpdateUserInfo(onOfflineCoins, "coin");
					}
					// The timestamp resets only when at least one coin was earned, so a partial
					// interval carries over.
					Global.UserData.lastAddCoinTime = GameConfig.GetSystemTIme();
				}
			}
			// The once-a-second top-up starts only here, so first-login players never get it.
			InvokeRepeating("AddCoinInGame",1,1);
				GUIController.Instance.OnWelcomeOpen(onOfflineCoins, 
				                                     Convert.ToInt32(SpecialAbility.Instance.GetNewOnOffLineTimeInterval(false)), 
				                                     Convert.ToInt32(SpecialAbility.Instance.GetNewOnOffLineTimeInterval(true)),
				                                     Convert.ToInt32(SpecialAbility.Instance.GetNewOnOffLineCoinLimit(true)),
				                                     OnWelcomeOver);
		}
	}
	
	private void OnWelcomeOver(object obj){
		
	}
	
	
	/// <summary>
	/// Below the limit, one coin is added per interval. If the stored time is more than an interval
	/// ahead (clock moved back), it is reset. Example: last 1000, interval 60, now 1045 shows 15
	/// and "00:15"; at 1060 a coin is added.
	/// </summary>
	private void AddCoinInGame(){		
		float coinInterval = SpecialAbility.Instance.GetNewOnOffLineTimeInterval(true);
		if(Global.UserData.coin < SpecialAbility.Instance.GetNewOnOffLineCoinLimit(true)){
			if(Global.UserData.lastAddCoinTime > GameConfig.GetSystemTIme() + coinInterval){	//time correction
				Global.UserData.lastAddCoinTime = GameConfig.GetSystemTIme();
			}
			int time = Global.UserData.lastAddCoinTime + (int)coinInterval - GameConfig.GetSystemTIme();
			if(time <= 0){
				UpdateUserInfo(1,"coin");
				Global.UserData.lastAddCoinTime = GameConfig.GetSystemTIme();
				GUIController.Instance.mainObject.GetComponent<UIMainView>().countdownLab.text = "0";
				if(GUIController.Instance.outOfCoinObject != null){
					GUIController.Instance.outOfCoinObject.GetComponent<UIOutOfCoinview>().countdown.text = "00:00";
				}
			}else{
				GUIController.Instance.mainObject.GetComponent<UIMainView>().countdownLab.text = time.ToString();
				if(GUIController.Instance.outOfCoinObject != null){
					if(time < 10){
						GUIController.Instance.outOfCoinObject.GetComponent<UIOutOfCoinview>().countdown.text = "00:0" + time.ToString();
					}else{
						GUIController.Instance.outOfCoinObject.GetComponent<UIOutOfCoinview>().countdown.text = "00:" + time.ToString();
					}
				}
			}
		}

	}
	
	/// <summary>
	/// win means the coin was collected. A value-1 coin under Multiplier pays 2 coins, but xp and
	/// earned coins use the original value.
	/// </summary>
	private void AddCoin(bool win, CoinView.CoinType type, int value){
		if(win){
			if(Global.UserData.level >= 7){
				pusher.RandomCreateSpecialCoin(2);
			}
			switch(type){
			case CoinView.CoinType.Coin:
				if(value == 1 && Global.UserData.UsingSkill(Powerup.Multiplier)){
					UpdateUserInfo(value*2, "coin");
					GUIController.Instance.mainObject.GetComponent<UIMainView>().DoubleCoin();
				}else{
					UpdateUserInfo(value, "coin");
				}
				UpdateUserInfo(value, "xp");
				UpdateUserInfo(value, "earn_coin");
				break;
			case CoinView.CoinType.XP:
				UpdateUserInfo(value, "xp");
				break;
			case CoinView.CoinType.Full:
				Global.UserData.fullPoints += value;
				break;
			case CoinView.CoinType.Skill:
				AddItem(value, 1);
				break;
			}		

			// Only one level is gained per coin, and the excess xp is kept: with a requirement of
			// 100, xp 105 becomes level+1 and xp 5.
			int nextLevelPoints = GameConfig.GetLevelById(Global.UserData.level).Count;
			if(Global.UserData.xp >= nextLevelPoints){
				UpdateUserInfo(1, "level");
				UpdateUserInfo(-nextLevelPoints,"xp");						
				Levelup();
			}
			
			SendEvent("got_coin");
			
			if(Global.GameState == GameState.State.GameStart){
				UnityFactory.Audio("3_coin_collect");
			}
		}else{
			// Only lost value-1 normal coins count as lost and can trigger a special coin.
			if(type == CoinView.CoinType.Coin && value == 1){
				pusher.RandomCreateSpecialCoin(1);
				UpdateUserInfo(1, "lost_coin");
				if(Global.GameState == GameState.State.GameStart){
					UnityFactory.Audio("14_coin_lost");
				}
			}	
		}
	}
	
	/// <summary>
	/// Called when an item falls off the pusher. For ids 3000–3035, an existing list of 1 to 98
	/// matching entries has its first entry incremented; an empty list gets a new entry.
	/// </summary>
	private void AddItem(int itemId, bool win){
		if(win){
			if(itemId >= 3000 && itemId <= 3035){
				List<UserItemVO> items = Global.UserData.userItems.Where(item => item.itemId == itemId).ToList();
				if(items.Count > 0 && items.Count < 99){
					items[0].count ++;
				}else{
					Global.UserData.userItems.Add(new UserItemVO(itemId));
				}
				SendEvent("got_item",itemId);
			}
			if(itemId == 2005){
				pusher.FullPush();
			}else if(itemId == Powerup.Wall){
				Global.UserData.userPowerups.wall += 15 + SpecialAbility.Instance.GetNewWallUpTime();
				GUIController.Instance.mainObject.GetComponent<UIMainView>().UpdateUsingPowerup(itemId);
			}else if(itemId == Powerup.Spider || itemId == Powerup.Shake){
				// The literal 1 is an int, so this calls the (int, int) overload, which stores the
				// skill in inventory.
				AddItem(itemId, 1);
			}else if(itemId == 1001){
				Global.UserData.cash ++;
				SaveData();
			}
			Global.UserData.earnItems ++;
			
			if(Global.GameState == GameState.State.GameStart){
				UnityFactory.Audio("19_item front");
			}

		}else{
			Global.UserData.loseItems ++;			
			if(itemId != 1001){
				EventManager.SendEvent(new GameEvent("lose_item", itemId));
				if(Global.GameState == GameState.State.GameStart){
					UnityFactory.Audio("20_item side");
				}
			}
		}		
	}
	
	/// <summary>
	/// Item 1000 pays coins and 1001 pays cash. Inventory ids are added to userItems when their
	/// count is 0, then capped at 99 (97 + 5 gives 99).
	/// </summary>
	private void AddItem(int itemId,int counts){
		if(itemId == 1000){
			UpdateUserInfo(counts, "coin");
		}else if(itemId == 1001){
			UpdateUserInfo(counts, "cash");
		}else if((itemId >= 3000 && itemId <= 3035) || (itemId >= 8000 && itemId <= 8009)){
			UserItemVO item = Global.UserData.GetuserItemByItemId(itemId);
			if(item.count == 0){
				Global.UserData.userItems.Add(item);
			}
			item.count += counts;			
			if(item.count > 99){
				item.count = 99;
			}
		}else if(itemId == 2005){
			pusher.FullPush();
		}
	}
	
	private void Add777Items(){
		pusher.RewardItem(4);
	}

	#endregion		

	#region Levelup & UnlockMonster
	/// <summary>
	/// The level shown is clamped to 1–150; CollectLevelingReward runs when the popup reports back.
	/// </summary>
	private void Levelup(){

		UnityFactory.Audio("13_levelup");
		int userLevel = Global.UserData.level;
		if(userLevel < 1){
			userLevel = 1;
		}else if(userLevel > 150){
			userLevel = 150;
		}
		LevelVO levelModel = GameConfig.GetLevelById(userLevel);
		GUIController.Instance.OnLevelupOpen(userLevel, CollectLevelingReward);
		
	}

	private void CollectLevelingReward(object obj){
		StartCoroutine(OnCollectLevelingReward());
	}
	
	/// <summary>
	/// A staged timeline of up to 25 s: item reward after 1 s if one is defined, coins 2 s later,
	/// wall time 2 s after that, monster unlocks at 5 s, a save at 10 s, and an upload at 5 s.
	/// </summary>
	private IEnumerator OnCollectLevelingReward(){
		
		int rewardLevel = Global.UserData.level;
		
		if(rewardLevel < 1){
			rewardLevel = 1;
		}else if(rewardLevel > 150){
			rewardLevel = 150;
		}		
		
		LevelVO levelModel = GameConfig.GetLevelById(rewardLevel);
		
		if(levelModel.rewardItem > 0 && levelModel.rewardItemCount > 0){
			yield return new WaitForSeconds(1f);				
			pusher.LevelingRewardItem(levelModel.rewardItem, levelModel.rewardItemCount);
		}
		
		yield return new WaitForSeconds(2f);
		pusher.RewardCoin(levelModel.rewardCoints);
		
		yield return new WaitForSeconds(2f);//wall
		Global.UserData.userPowerups.wall += Config.WALL_TIME + SpecialAbility.Instance.GetNewWallUpTime();
		GUIController.Instance.mainObject.GetComponent<UIMainView>().UpdateUsingPowerup(Powerup.Wall);

		yield return new WaitForSeconds(5f);
		UnlockMonster();		

		yield return new WaitForSeconds(10f);//Save Data
		SaveData();

		yield return new WaitForSeconds(5f);
		GameAPI.SaveUserInfo(null, Global.UserData);			
	}	
	
	
	/// <summary>
	/// Unlocks every non-boss monster whose level has been reached, that is not yet unlocked and
	/// whose prefab loads. The last one in list order becomes the arena's priority. The event is
	/// sent even when id is 0.
	/// </summary>
	private int UnlockMonster(){

		int id = 0;
		foreach(MonsterVO m in GameConfig.MonsterList){
			if(Global.UserData.level >= m.UnlockLevel && !IsMonsterUnlock(m.Id) && !isBossMonster(m) && Resources.Load("Prefab/Monster/Monster_" + m.Id) != null){
				AddMonsterToUserData(m.Id);
				id = m.Id;
				arena.priorityMonster = m.Id;
			}
		}
		if(id > 0){
			arena.ResetUseMonster();
		}
		EventManager.SendEvent(new GameEvent("unlock_monster", id));
		return id;
	}
	
	private bool isBossMonster(MonsterVO m){
		if(m.Type == (int)SlotType.BOSS){
			return true;
		}
		return false;
	}
	
	/// <summary>
	/// Exact string match against the comma list: "12,105" does not contain 5.
	/// </summary>
	private bool IsMonsterUnlock(int id){
		string[] userMonsters = Global.UserData.unlockMonsters.Split(',');
		foreach(string s in userMonsters){
			if(id.ToString() == s){
				return true;
			}
		}
		return false;
	}
	
	/// <summary>
	/// The comma list grows without duplicates; the first id is written without a comma.
	/// </summary>
	private void AddMonsterToUserData(int id){
		if(string.IsNullOrEmpty(Global.UserData.unlockMonsters)){
			Global.UserData.unlockMonsters = id.ToString();
		}else if(!UTools.InArray(id.ToString(), Global.UserData.unlockMonsters.Split(','))){
			Global.UserData.unlockMonsters += "," + id;
		}
	}
	#endregion
	
	/// <summary>
	/// Saves the pusher's coins and items, which InitPusher restores on the next launch.
	/// </summary>
	private void SaveData(){
		if(pusher){
			UnityFactory.SaveData(pusher.coins, pusher.items);
		}
	}
	
	private void SaveData_Auto(){		
		if(Global.UserData.loginTimes == 1){
			// During the first login session this adds 60 s per call, including the immediate
			// first call.
			Global.UserData.firstPlayTime += 60;
		}		
		SaveData();
	}
	
	private void Upload_UserData(){	
		if(Application.internetReachability != NetworkReachability.NotReachable){
			GameAPI.SaveUserInfo(null, Global.UserData);		
		}
	}
	
	/// <summary>
	/// The single place where coin, cash, xp and level change. add_coin_anim is sent only for gains
	/// above 1, and unknown types are ignored.
	/// </summary>
	private void UpdateUserInfo(int count,string type){
		switch(type){
		case "coin":
			Global.UserData.coin += count;
			SendEvent("update_user_info");
			if(count > 1){
				SendEvent("add_coin_anim", count);
			}
			break;
		case "cash":
			Global.UserData.cash += count;
			SendEvent("update_user_info");
			break;
		case "earn_coin":
			Global.UserData.earnCoins += count;
			break;
		case "lost_coin":
			Global.UserData.loseCoins += count;
			break;
		case "xp":
			Global.UserData.xp += count;
			SendEvent("update_user_info");
			break;
		case "level":
			Global.UserData.level += count;
			SendEvent("update_user_info");
			break;
		}
		
	}
	
	/// <summary>
	/// The bundle is offered only when SKU info is present and buyBundle is 0.
	/// </summary>
	private void OnBundle(){
		if(Global.skuInfo != null && Global.skuInfo.Count > 0 && Global.UserData.buyBundle == 0){
			GUIController.Instance.OnBundleOpen();
		}
	}

	private void ShowAdvBanner(){
		AndroidAdManager.ShowAdMobBanner();
	}
	
	/// <summary>
	/// When the banner fails to load, an interstitial is shown instead.
	/// </summary>
	private void OnAdMobReceive(bool success){
		if(!success){
			AndroidAdManager.ShowCBInterstitial();
		}
	}
	
	/// <summary>
	/// The count goes 5, 10, … 45; above 40, an interstitial is shown and counting restarts.
	/// </summary>
	private void ChargeNoShotTime(){
		if(Global.GameState == GameState.State.GameStart){
			noShotTime += 5;
			if(noShotTime > 40){
				AndroidAdManager.ShowAdMobInstitial();
				noShotTime = 0;
			}
		}
	}
	
	/// <summary>
	/// Passed to the exit confirmation dialog as its callback.
	/// </summary>
	public void ExitGame(object obj){
		StartCoroutine (ExitApp());
	}
	
	/// <summary>
	/// Saves locally, waits half a second, uploads if a network is reachable, then quits.
	/// </summary>
	private IEnumerator ExitApp(){
		SaveData();
		yield return new WaitForSeconds(.5f);
		if(Application.internetReachability != NetworkReachability.NotReachable){
			GameAPI.SaveUserInfo(null, Global.UserData);
		}	
		Application.Quit();
	}

	#region RegisterEvents
	private void RegisterEvents(){
		AddListener("game_continue", _OnGameContinue);
		AddListener("game_pause", _OnGamePause);
		AddListener("add_wall_time", _OnAddWallItem);
		AddListener("add_777_time", _OnAdd777Time);
		AddListener("create_item", _OnCreateItem);
		AddListener("add_coin", _OnAddCoin);
		AddListener("add_item", _OnAddItem);
		AddListener("jackpot_coins", _OnJackpotCoins);
		AddListener("use_skill", _OnUseSkill);
		AddListener("save_user_data", _OnSaveUserData);
		AddListener("add_level", _OnAddLevel);	
		AddListener("save_item", _OnSaveItem);
		AddListener("clock_drop", _OnClockDrop);
		AddListener(Events.UNLOCK_MONSTER_BY_CASH, _UnlockMonsterByCash);
		AddListener("boss_fight", _OnBossFight);
		AddListener("tutorial_complete", _OnTutorialComplete);
		AddListener("cover_disappear", _OnCoverDisappear);
		AddListener("exit_app", _OnExitApp);

	}
	
	private void _OnGameContinue(object obj){
		Play();
	}
	
	private void _OnGamePause(object obj){
		Pause();
	}
	
	private void _OnAddWallItem(object obj){
		// obj must be a boxed int, the number of extra wall seconds.
		Global.UserData.userPowerups.wall += (int)obj + SpecialAbility.Instance.GetNewWallUpTime();
		GUIController.Instance.mainObject.GetComponent<UIMainView>().UpdateUsingPowerup(Powerup.Wall);
	}
	
	private void _OnAdd777Time(object obj){
		Global.UserData.userPowerups.triple7 += (int)obj;
		GUIController.Instance.mainObject.GetComponent<UIMainView>().UpdateUsingPowerup(Powerup.Luck7);
	}
	
	void _OnCreateItem(object obj){
		// Expects Hashtable keys "itemid" and "count"; Convert.ToInt32 accepts any numeric or
		// numeric-string value.
		Hashtable data = (Hashtable)obj;
		int itemid = Convert.ToInt32(data["itemid"]);
		int count = Convert.ToInt32(data["count"]);
		pusher.CreateItem(itemid, count);
	}
	
	void _OnAddCoin(object obj){
		UpdateUserInfo((int)obj, "coin");
	}
	
	void _OnAddItem(object obj){		
		Hashtable data = (Hashtable)obj;
		int itemid = Convert.ToInt32(data["itemid"]);
		int count = Convert.ToInt32(data["count"]);
		AddItem(itemid, count);
	}
	
	void _OnJackpotCoins(object obj){
		pusher.RewardCoin((int)obj);
	}
	
	void _OnUseSkill(object obj){
		UseSkill((int)obj, true);
	}
	
	void _OnSaveUserData(object obj){
		SaveData();
	}	
	
	void _OnAddLevel(object obj){
		UpdateUserInfo(1, "level");
		Levelup();
	}
	
	/// <summary>
	/// Costs 1 cash and treats the item as landed through AddItem(int, bool).
	/// </summary>
	void _OnSaveItem(object obj){
		int itemid = (int)obj;
		int unitPrice = 1;
		if(Global.UserData.cash >= unitPrice){
			Global.UserData.cash -= unitPrice;
			AddItem(itemid, true);
			SaveData();
		}
	}
	
	private void _OnClockDrop(object obj){
		// Picks a random skill from 8000 to 8009, since the upper bound is excluded. No item is
		// required.
		UseSkill(UnityEngine.Random.Range(8000, 8010), false);
	}
	
	/// <summary>
	/// Only MONSTER-type unlocks become the arena's priority, but the arena's monster list is reset
	/// for every type.
	/// </summary>
	private void _UnlockMonsterByCash(object obj){
		MonsterVO model = (MonsterVO)obj;
		AddMonsterToUserData(model.Id);
		if(model.Type == (int)SlotType.MONSTER){
			arena.priorityMonster = model.Id;
		}
		arena.ResetUseMonster();
		SendEvent("unlock_monster", model.Id);
	}
	
	private void _OnBossFight(object obj){
		arena.AcceptBossFight(GameConfig.GetMonsterById((int)obj));
	}
	
	private void _OnTutorialComplete(object obj){
		Play();
		SaveData();
	}
	
	/// <summary>
	/// Offline coins and the welcome dialog wait until the cover is gone.
	/// </summary>
	private void _OnCoverDisappear(object obj){
		AddCoinLoadGame();
	}
	
	void _OnExitApp(object obj){
		GUIController.Instance.OnConfirmExitOpen("Are you sure you want to quit the game?",ExitGame);
	}
	#endregion

}
