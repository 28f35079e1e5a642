/*
 * Runs the monster lane: a coroutine spawns monsters onto the belt while it moves, bullet hits cut
 * their HP, and normal kills count toward boss fights. Spawned objects are pooled per id in
 * cacheMonsters and bound to slots of monsterModelList, a ring walked by currentMonsterIndex.
 * Global.isShowingBoss switches Play, Pause and the spawn loop between normal and boss modes, and
 * a boss fight's countdown ends with the boss leaving. Init must run first, as it builds the pools
 * and slots and starts spawning.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Arena : UBehaviour
{
	public delegate void BulletTriggerEnterDelegate(GameObject bullet, MonsterView view);
	
	public delegate bool MonsterDeadDelegate(MonsterVO model);
	
	/// <summary>
	/// When above zero, the next CreateMonster spawns this id once and resets it to 0.
	/// </summary>
	public int priorityMonster;
	public List<string> availableMonster;
	public IList<GameObject> monsterList;
	public BeltView beltView;
	public BulletTriggerEnterDelegate bulletDel;
	
	public MonsterDeadDelegate monsterDeadDel;
	
	private GameObject containerMonster;
	/// <summary>
	/// True between Play and Pause in normal mode; the spawn loop waits on it and counts its
	/// interval only while it is true.
	/// </summary>
	private bool move;
	/// <summary>
	/// A slot whose model still has HP above 0 is handed unchanged to the next monster spawned at
	/// that index.
	/// </summary>
	private ArenaMonsterVO[] monsterModelList;
	private int currentMonsterIndex;
	
	public void Init()
	{
		priorityMonster = 0;
		containerMonster = new GameObject("MonsterContainer");
		monsterList = new List<GameObject>(); 
		cacheMonsters = new Dictionary<int, Queue>();
		foreach (MonsterVO model in GameConfig.MonsterList) {
			cacheMonsters.Add(model.Id, new Queue());
		}
		
		beltView = gameObject.AddComponent<BeltView>();
		monsterModelList = new ArenaMonsterVO[Config.ARENA_MONSTER_NUMBER];
		currentMonsterIndex = 0;
		
		transform.localScale = new Vector3(1f, 1f, 1f);

		Global.isShowingBoss = false;

		ContinuousMonster();
	}
	
	/// <summary>
	/// Each id from GameConfig.MonsterList has a queue of parked objects; DestroyMonster keeps at
	/// most three per id.
	/// </summary>
	Dictionary<int, Queue> cacheMonsters;
	GameObject bossMonster = null;
	MonsterView bossView;
	GameObject uiBossHintGo; //BossBlast按键的外观物体
	GameObject bossFightTimeHint;
	int bossLeftTime;
	bool bossPlaying;
	
	public void Play()
	{
		// The bool cast is false for null or destroyed views. In boss mode only the boss resumes;
		// move stays false, so spawning stays halted.
		if(Global.isShowingBoss&&(bool)bossView){
			bossView.Play();
			bossPlaying = true;
		}else{
			//monster belt
			beltView.Play();
			//monster play
			foreach (GameObject obj in monsterList) {
				if (obj != null) {
					obj.GetComponent<MonsterView>().Play();
				}
			}
			move = true;
		}
	}

	public void Pause()
	{
		//monster belt
		beltView.Pause();
		//monster pause
		foreach (GameObject obj in monsterList) {
			if (obj != null) {
				obj.GetComponent<MonsterView>().Pause();
			}
		}
		
		move = false;
		if(Global.isShowingBoss&&(bool)bossView){
			bossView.Pause();
			bossPlaying = false;
		}
	}
	
	public void BeltViewPause(){
		beltView.Pause();
	}

	public void ResetUseMonster()
	{
		availableMonster = new List<string>();
		// For example, if unlockMonsters is "1,2" and id 2 is not of MONSTER type, the list ends
		// as ["1"].
		string[] monsterCode = Global.UserData.unlockMonsters.Split(',');
		for (int i = 0; i < monsterCode.Length; i ++ ) {
			MonsterVO model = GameConfig.GetMonsterById(int.Parse(monsterCode[i]));
			if (model.Type.Equals((int)SlotType.MONSTER)) {
				availableMonster.Add(model.Id.ToString());
			}
		}
	}
	
	public void ContinuousMonster()
	{
		StartCoroutine(RepeatCreateMonster());
	}
		
	/// <summary>
	/// Picks the id from priorityMonster, then SpecialAbility, then a random entry of
	/// availableMonster, falling back to id 1 when that list is null or empty; ids not of MONSTER
	/// type become 1.
	/// </summary>
	public void CreateMonster()
	{
		int newMonsterId = 0;
		if (priorityMonster > 0) {
			newMonsterId = priorityMonster;
			priorityMonster = 0;
		} else {
			//怪物特殊技能
			newMonsterId = SpecialAbility.Instance.GetSpecialMonster();
			if (newMonsterId == 0) {
				if (availableMonster == null || availableMonster.Count == 0) {
					newMonsterId = 1;
				}
			}
			
			if (newMonsterId == 0) {
				newMonsterId = System.Convert.ToInt32(availableMonster[Random.Range(0, availableMonster.Count)]);
			}
		}
		
		MonsterVO model = GameConfig.GetMonsterById(newMonsterId);
		if (model.Type != (int)SlotType.MONSTER) {
			newMonsterId = 1;
		}
		
		// A new model is made only for an empty slot or one with no HP left.
		if (monsterModelList[currentMonsterIndex] == null || monsterModelList[currentMonsterIndex].currentHp <= 0) {
			model = GameConfig.GetMonsterById(newMonsterId);
			monsterModelList[currentMonsterIndex] = new ArenaMonsterVO(model);
		}
		if (monsterList == null) {
			monsterList = new List<GameObject>(); 
		}

		GameObject go = null;
		MonsterView monsterView;
		Queue monsterQueue = cacheMonsters[monsterModelList[currentMonsterIndex].MonsterModel.Id];
		if (monsterQueue.Count > 0) {
			go = monsterQueue.Dequeue() as GameObject;
			monsterView = go.GetComponent<MonsterView>();
		} else {
			go = CreateGameObject("Monster/Monster_" + monsterModelList[currentMonsterIndex].MonsterModel.Id.ToString());
			go.transform.position = new Vector3(0, 3.43f, 0.17f);
			go.transform.parent = containerMonster.transform;
			
			monsterView = go.AddComponent<MonsterView>();
			monsterView.bulletDel += OnBulletTriggerEnter;
			monsterView.outScreentDel += DestroyMonster;
			monsterView.monsterToSlotDel += MonsterDead;
			monsterView.tutorialmsDel += BeltViewPause;
		}
		
		monsterView.monsterModel = monsterModelList[currentMonsterIndex];
		go.transform.position = new Vector3(-5f,go.transform.position.y,go.transform.position.z);
		monsterView.monsterIndex = currentMonsterIndex;
		monsterList.Add(go);
		monsterView.Init();
		monsterView.Play();
		
		// With N slots, index N-1 wraps back to 0.
		currentMonsterIndex ++ ;
		if (currentMonsterIndex > monsterModelList.Length - 1) {
			currentMonsterIndex = 0;
		}
	}

	/// <summary>
	/// Refills the given slot with a fresh model at the given x, skipping the priority, special and
	/// type checks; a null availableMonster gives id 1.
	/// </summary>
	public void CreateMonster(Vector3 position, int index)
	{
		int newMonsterId = 0;
		
		if (availableMonster == null) {
			newMonsterId = 1;
		} else { 
			newMonsterId = System.Convert.ToInt32(availableMonster[Random.Range(0, availableMonster.Count)]);
		}
		
		MonsterVO model = GameConfig.GetMonsterById(newMonsterId);
		monsterModelList[index] = new ArenaMonsterVO(model);
		if (monsterList == null) {
			monsterList = new List<GameObject>(); 
		}

		GameObject go = null;
		MonsterView monsterView;
		Queue monsterQueue = cacheMonsters[monsterModelList[index].MonsterModel.Id];
		if (monsterQueue.Count > 0) {
			go = monsterQueue.Dequeue() as GameObject;
			monsterView = go.GetComponent<MonsterView>();
		} else {
			go = ResourceLoader.Instance.Get("Monster/Monster_" + monsterModelList[index].MonsterModel.Id.ToString());		
			monsterView = go.AddComponent<MonsterView>();
			monsterView.bulletDel += OnBulletTriggerEnter;
			monsterView.outScreentDel += DestroyMonster;
			monsterView.monsterToSlotDel += MonsterDead;
			monsterView.tutorialmsDel += BeltViewPause;
		}
		
		monsterView.monsterModel = monsterModelList[index];
		monsterView.monsterIndex = index;
		go.transform.position = new Vector3(position.x, go.transform.position.y, go.transform.position.z);
		monsterList.Add(go);
		monsterView.Init();
		monsterView.Play();
	}

	/// <summary>
	/// A boss still alive is destroyed and its references cleared, and if boss mode was on it ends
	/// and Play resumes the lane. A normal monster leaves monsterList and is frozen into its id's
	/// pool while that pool holds fewer than three; once it holds three, further ones are
	/// destroyed.
	/// </summary>
	public void DestroyMonster(GameObject monsterGo)
	{
		if (monsterGo != null) {
			MonsterView view = monsterGo.GetComponent<MonsterView>();
			if (view.monsterModel.MonsterModel.Type == (int)SlotType.BOSS) {//boss fight
				if (bossView != null && bossView.monsterModel.currentHp > 0){
					bossView.Destroy();
				}
				bossMonster = null;
				bossView = null;
				if (Global.isShowingBoss) {
					Global.isShowingBoss = false;
					EventManager.SendEvent(new GameEvent("boss_disappeared", null));
					Play();
				}
			} else if (monsterList != null) {
				monsterList.Remove(monsterGo);
				Queue monsterQueue = cacheMonsters[view.monsterModel.MonsterModel.Id];
				if (monsterQueue.Count < 3) {
					view.Freeze();
					monsterQueue.Enqueue(monsterGo);
				} else {
					view.Destroy();
				}
			}
		}
	}
	/// <summary>
	/// Kills one random monster per frame with a sound until none are left, then hits a shown boss
	/// for 33% of its maximum Hp; for example Hp 100 takes 33.
	/// </summary>
	public IEnumerator Doomsday()
	{
		UnityFactory.Particle("BOOM", null, new Vector3(0f, 4.3f, -0.19f));
		//杀死场上所有怪物
		while(monsterList.Count > 0){
			GameObject monster = monsterList[Random.Range(0, monsterList.Count)];
			MonsterView view = monster.GetComponent<MonsterView>();
			//将怪物数据清空，避免生成新怪物后 doomsday依然继续执行的bug
			monsterModelList[view.monsterIndex] = null;
			monsterList.Remove(view.gameObject);
			view.Dead();			
			UnityFactory.Audio("35_boom");
			yield return null;
		}
		
		//场上如果存在boss则对其造成33%的伤害
		if(Global.isShowingBoss&&bossMonster != null&&bossView != null){
			bossView.Hurt();
			GetHurtOff(bossView,System.Convert.ToInt32(bossView.monsterModel.MonsterModel.Hp * 0.33f));
			CheckMonsterHealth(bossView);
		}
		
		UnityFactory.Particle("WWE", null, new Vector3(0f, 4.5f, 0f));
	}

	/// <summary>
	/// Polls every 0.1 s until move is true, spawns once, then waits the create interval in 0.2 s
	/// ticks counted only while moving; an interval of 1 needs five moving ticks. In boss mode it
	/// checks every 2 s.
	/// </summary>
	IEnumerator RepeatCreateMonster()
	{
		while (true) {
			if (!Global.isShowingBoss) {
				float addTime = 0;
				while (!move) {
					yield return new WaitForSeconds(0.1f);
				}

				CreateMonster();
				
				addTime = 0f;
				while (addTime < Config.ARENA_CURRENT_MONSTER_CREATE_VELOCITY) {//等待一定时间再进行后续操作
					yield return new WaitForSeconds(0.2f);
					if (move) {
						addTime += 0.2f;
					}
				}
			} else {
				yield return new WaitForSeconds(2f);//wait boss dead.
			}
		}
	}

	/// <summary>
	/// Damage is 3 for bullet_triple, 2 for bullet_double or while skill 8005 is in use, else 1;
	/// bulletDel, which must be assigned, gets the bullet after the health check.
	/// </summary>
	private void OnBulletTriggerEnter(MonsterView view, GameObject bullet)
	{
		BulletView bulletView = bullet.GetComponent<BulletView>();
		if (bulletView.bulletName == "bullet_triple") {
			GetHurtOff(view, 3);
		} else if (Global.UserData.UsingSkill(8005) || bulletView.bulletName == "bullet_double") {
			GetHurtOff(view, 2);
		} else {
			GetHurtOff(view, 1);
		}
		
		CheckMonsterHealth(view);
		//子弹销毁
		bulletDel(bullet, view);
	}

	private void GetHurtOff(MonsterView view, int damageAmount)
	{
		if (damageAmount <= 0) {
			return;
		}
		view.monsterModel.currentHp -= damageAmount;
		// Only a 2-point hit shows the Hit_D particle.
		if (damageAmount == 2) {
			UnityFactory.Particle("Hit_D", view.transform, new Vector3(0.25f, 1f, -1f));
		}
	}

	/// <summary>
	/// Every death gets a kill record, but only MONSTER types raise the daily count, may trigger a
	/// boss, clear their slot and leave monsterList; the boss view instead has bossDeadDel bound to
	/// BossDeadAndPlay.
	/// </summary>
	private void CheckMonsterHealth(MonsterView view)
	{
		if (view.monsterModel.currentHp <= 0) {
			view.Dead();
			Global.UserData.AddKillRecord(view.monsterModel.MonsterModel.Id);
			if (view.monsterModel.MonsterModel.Type == (int)SlotType.MONSTER) {//边上怪物类型
				Global.UserData.dailyKillMonster ++;
				CreatSpecialItemOrBoss(view);
				monsterModelList[view.monsterIndex] = null;
				monsterList.Remove(view.gameObject);
			}
		} else {
			view.Hurt();
		}
	}

	private void CreatSpecialItemOrBoss(MonsterView monsterView)
	{
		//杀死怪物
		switch(Global.UserData.dailyKillMonster) {
			//杀死20只怪物Boss出现
			case 20:
			case 50:
			case 100:
				MonsterVO bossModel = SpecialAbility.Instance.GetBossMonsterModel();
				if (bossModel != null) {
					ShowBossMonsterHint(bossModel);
				}
				break;
		}
	}

	private bool MonsterDead(GameObject monster)
	{
		bool noanswer = false;
		// monsterDeadDel must be assigned; its answer is returned as is.
		noanswer = monsterDeadDel(monster.GetComponent<MonsterView>().monsterModel.MonsterModel);
		return noanswer;
	}

	private IEnumerator CreateMonsterAfterDead(GameObject monster)
	{
		Vector3 position = monster.transform.position;
		if (position.x < 1.5) {
			MonsterView view = monster.GetComponent<MonsterView>();
			int index = view.monsterIndex;
			
			yield return new WaitForSeconds(1f);
			position = new Vector3(position.x + Config.BELT_VELOCITY, position.y, position.z);
			CreateMonster(position, index);
		}
	}

	private void ShowBossMonsterHint(MonsterVO bossModel)
	{
	}

	/// <summary>
	/// Boss mode is set at once, halting the spawn loop, and a count event with the boss id goes
	/// through DordeTix.
	/// </summary>
	public void AcceptBossFight(MonsterVO bossModel)
	{
		DordeTix.Create("boss-fight-[" + bossModel.Id + "]");
		Global.isShowingBoss = true;
		StartCoroutine(CreateBossMonster(bossModel));
	}

	private IEnumerator CreateBossMonster(MonsterVO bossModel)
	{
		EventManager.SendEvent(new GameEvent("notify_normal", "Boss will come in a few seconds!"));

		// Waits in 0.5 s steps until monsterList is empty.
		while(monsterList.Count>0){
			yield return new WaitForSeconds(0.5f);
		}
		
		Pause();
		
		EventManager.SendEvent(new GameEvent("notify_normal", "Here comes the boss!"));
		yield return new WaitForSeconds(1f);
		// Started by name so BossDeadAndPlay can stop it by that name, which StopCoroutine only
		// allows for coroutines started this way.
		StartCoroutine("StartBossFightTime",bossModel);
		//boss出现
		if (bossMonster == null) {
			bossMonster = CreateGameObject("Monster/monster_" + bossModel.Id.ToString());
			bossMonster.transform.position = new Vector3(0, 3.43f, 0.17f);
			
			bossView = bossMonster.AddComponent<MonsterView>();
			bossView.bulletDel += OnBulletTriggerEnter;
			bossView.outScreentDel += DestroyMonster;
			bossView.monsterToSlotDel += MonsterDead;
			bossView.tutorialmsDel += BeltViewPause;
			bossView.bossDeadDel += BossDeadAndPlay;
			
			bossView.monsterModel = new ArenaMonsterVO(bossModel);
			bossMonster.transform.position = new Vector3(-3.5f,bossMonster.transform.position.y,bossMonster.transform.position.z);
		}
		
		bossView.Init();
		bossView.Play();
		bossPlaying = true;
		SendEvent("boss_coming");
	}
	
	/// <summary>
	/// Counts down from the model's Duration, or 30 in debug mode, one second per tick while
	/// bossPlaying is true; at 1 it stops and the boss leaves through NoExtendTime. AddBossTime
	/// adds seconds from the hint view, and its obj must be a boxed int.
	/// </summary>
	private IEnumerator StartBossFightTime(MonsterVO model){
		float countTime = model.Duration;
		if (Global.debuger) {
			countTime = 30;
		}
		bossFightTimeHint = GUIController.Instance.mainObject.GetComponent<UIMainView>().bossTimeObject;
		BossFightTimeHintView view = bossFightTimeHint.GetComponent<BossFightTimeHintView>();
		view.initTime = countTime;
		view.addTimeCallBack = AddBossTime;
		view.Show();
		bossLeftTime = (int)countTime;
		yield return new WaitForSeconds(0.5f);
		view.SetTime(bossLeftTime);
		while (true) {
			yield return new WaitForSeconds(1f);
			if(bossPlaying){
				bossLeftTime--;
				view.SetTime(bossLeftTime);
				if (bossLeftTime == 1) {
					break;
				}
			}
		}
		NoExtendTime(null);
	}
	
	private void AddBossTime(object obj){
		bossLeftTime += (int)obj;
	}

	private void ExtendTime(object obj){
		StartCoroutine(BossFightExtendTime());
	}

	/// <summary>
	/// Charges 5 cash for 30 more seconds and runs the same countdown, making a living boss leave
	/// at 1 and clearing the timer 1.1 s later; short of cash, an alert offers the shop.
	/// </summary>
	private IEnumerator BossFightExtendTime(){
		if (Global.UserData.cash >= 5) {
			Global.UserData.cash = Global.UserData.cash - 5;
			bossLeftTime += 30;
			BossFightTimeHintView view = bossFightTimeHint.GetComponent<BossFightTimeHintView>();
			EventManager.SendEvent(new GameEvent("game_continue",null));
			while (true) {
				yield return new WaitForSeconds(1f);
				if(bossPlaying){
					bossLeftTime--;
					view.SetTime(bossLeftTime);
					if (bossLeftTime == 1) {
						break;
					}
				}
			}
			if (bossView != null&&bossView.monsterModel.currentHp > 0) {
				bossView.BossLeave();
			}
			yield return new WaitForSeconds(1.1f);
			if (view != null) {
				view.SetTime(0);
			}
		} else {
			GUIController.Instance.OnAlertOpen("Not enough cash!", GoToShop);
		}
	}
	
	private void GoToShop(object obj){
		bossView.BossLeave();
		BossFightTimeHintView tmp = bossFightTimeHint.GetComponent<BossFightTimeHintView>();
		if (tmp != null) {
			tmp.SetTime(0);
		}
		GUIController.Instance.OnShopOpen();
	}

	private void NoExtendTime(object obj){
		StartCoroutine(BossFightNoExtendTime());
	}

	/// <summary>
	/// Resumes the game, makes the boss leave, then clears the timer 1.1 s later.
	/// </summary>
	private IEnumerator BossFightNoExtendTime(){
		
		EventManager.SendEvent(new GameEvent("game_continue",null));
		bossView.BossLeave();
		yield return new WaitForSeconds(1.1f);
		BossFightTimeHintView view = bossFightTimeHint.GetComponent<BossFightTimeHintView>();
		if (view != null) {
			view.SetTime(0);
		}
	}

	private void BossDeadAndPlay()
	{
		// The kill event reads bossView before it is nulled below.
		DordeTix.Create("boss-kill-[" + bossView.monsterModel.MonsterModel.Id + "]");
		// Boss mode is cleared before Play so Play resumes the belt, normal monsters and spawning
		// instead of the boss.
		Global.isShowingBoss = false;
		Global.UserData.numberKilledBoss ++;
		SendEvent("boss_disappeared");
		if (bossFightTimeHint) {
			bossFightTimeHint.SetActive(false);
		}
		if (bossView != null) {
			bossView.Destroy();
		}
		bossMonster = null;
		bossView = null;
		
		//boss 不可被屏幕拍打，所以在死亡的时候继续进行游戏
		Play();
		StopCoroutine("StartBossFightTime");
	}
}
