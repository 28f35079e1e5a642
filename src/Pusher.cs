/*
 * Runs a coin-pusher table. It spawns coins and items as physics bodies under two container
 * objects and tracks them in lists. Through delegates it reports whether each one fell inside or
 * outside the collect range. Init must run before Play, because Init finds the child objects,
 * builds the views and places the starting coins and items. Play and Pause toggle the shared move
 * flag, which every spawning coroutine polls, so queued coins, jackpot batches, reward coins and
 * items are only created while the table runs. A count of convex mesh colliders is kept across
 * creation and removal to cap their number.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
public class Pusher : UBehaviour {
	/// <summary>
	/// Upper bound on live coins that use convex mesh colliders; RewardCoins also uses it as the
	/// number of coins to drop.
	/// </summary>
	private const int MAX_MESH_COLLIDERS = 30;
	/// <summary>
	/// Raised by CoinFall; win is true when the coin left the table at a z below
	/// Config.PUSHER_GET_RANGE.
	/// </summary>
	public delegate void CoinFallDelegate(bool win, CoinView.CoinType type, int value);
	public delegate void ItemFallDelegate(int itemId, bool win);
	public delegate void SetWallTimeDelegate(float wallTime);
	public delegate void SkillOverDelegate(int id);
	
	public PusherView pusherView;
	public WallView wallView;
	/// <summary>
	/// Holds only coins made by the CreateCoin overloads; special coins built from prefabs are
	/// never added to it.
	/// </summary>
	public IList<CoinView> coins;
	
	/// <summary>
	/// Saved coin poses replayed by Init; when this list is empty, Init lays out the default
	/// 25-coin grid instead.
	/// </summary>
	public List<PusherCoinVO> initCoins;
	public IList<ItemView> items;
	public List<PusherItemVO> initItems;
	
	public CoinFallDelegate CoinFallDel;
	public ItemFallDelegate itemFallDel;
	public SetWallTimeDelegate wallDel;
	public SkillOverDelegate skillOverDel;
	
	GameObject containerCoin;
	GameObject containerItem;
	bool move;

	/// <summary>
	/// Coins requested through CreateCoin(int) but not yet spawned; CCoin drains it, at most 15 per
	/// tick.
	/// </summary>
	int coinsWaitforCreate;
	
	bool isCreatingCoins = false;
	bool isJackpotCoinMode = false;
	/// <summary>
	/// Pending jackpot coins; isJackpotCoinMode keeps a single JackpotCoinMode coroutine consuming
	/// them.
	/// </summary>
	int jackpotCoins = 0;
	GameObject box;
	
	//特效蜘蛛
	GameObject spiderObject;
	SkillSpiderView spider;
	
	/// <summary>
	/// Pending reward coins, dropped one at a time by RewardCoinsMiddle while rewardCoinMode is
	/// set.
	/// </summary>
	int rewardCoinNumber = 0;
	bool rewardCoinMode = false;
	
	/// <summary>
	/// Live coins that currently use a MeshCollider; raised in CreateCoin and lowered whenever such
	/// a coin is removed.
	/// </summary>
	int numMeshColliders = 0;
	Object coinMaterial;
	
	GameObject coinFlash;
	
	/// <summary>
	/// Items are queued through CreateItem, whose coroutine waits for move, so the initial items
	/// appear only after Play.
	/// </summary>
	public void Init () {
		coinMaterial = Resources.Load("Physic Materials/Coin");
		containerCoin = new GameObject("container_coin");
		containerItem = new GameObject("container_item");
		box = transform.FindChild("box").gameObject;
		
		pusherView = transform.FindChild("pusher").gameObject.AddComponent<PusherView>();
		// Each finished full push drops a batch of reward coins.
		pusherView.fullPushOverDel += RewardCoins;
		
		//墙，边
		wallView = transform.FindChild("wall").gameObject.AddComponent<WallView>();
		wallView.Init();

		coins = new List<CoinView>();
		items = new List<ItemView>();
		
		// Stored coins are restored with position and rotation only, so each one gets value 1 and
		// the plain coin type.
		if(initCoins.Count > 0) {
			foreach(PusherCoinVO coin in initCoins) {
				CreateCoin(new Vector3((float)coin.p_x, (float)coin.p_y, (float)coin.p_z), new Vector3((float)coin.r_x, (float)coin.r_y, (float)coin.r_z));
			}
		}
		else {
			//创建默认vcoin
			InitGameCoins();
		}
		
		//根据活动道具创建初始化道具
		foreach(PusherItemVO item in initItems) {
			CreateItem(item.id, new Vector3((float)item.p_x, (float)item.p_y, (float)item.p_z), new Vector3((float)item.r_x, (float)item.r_y, (float)item.r_z));
		}
	}

	public void Play() {
		pusherView.Play();
		wallView.Play();
		move = true;

		// Started by name so that Pause can stop it with StopCoroutine(string).
		StartCoroutine("CreateCoins");
	}
	
	public void Pause() {
		pusherView.Pause();
		wallView.Pause();
		move = false;
		StopCoroutine("CreateCoins");
	}
	
	public void CreateCoin() {
		// Drops one coin near the centre line, with x jittered by up to 0.1 either way.
		CreateCoin(new Vector3(Random.Range(-0.100f, 0.100f), 4.4f, -1.250f));
	}
	
	public void CreateCoin(int count) {
		// Only adds to the pending count; the coins appear on later CreateCoins ticks while the
		// table moves.
		coinsWaitforCreate += count;
	}

	public void CreateSliverCoin(int count) {
		CreateCoin(count);
	}
	
	public void CreateCoin(Vector3 position) {
		CreateCoin(position, Vector3.zero, Vector3.zero);
	}

	public void CreateCoin(Vector3 position, Vector3 rotation) {
		CreateCoin(position, rotation, Vector3.zero);
	}
	
	/// <summary>
	/// Builds a plain coin worth 1 under containerCoin; the force is applied as an instant velocity
	/// change, so the coin's mass does not scale it.
	/// </summary>
	public void CreateCoin(Vector3 position, Vector3 rotation, Vector3 force) {
		if(coins == null) {
			coins = new List<CoinView>();
		}
		
		GameObject cGO = CreateGameObject("Coin/Coin");
		
		 Rigidbody rigid = cGO.AddComponent<Rigidbody>();
		 if(rigid != null) {
			cGO.transform.parent = containerCoin.transform;
			cGO.transform.position = position;
			cGO.transform.rotation = Quaternion.Euler(rotation);
			cGO.tag = "coin";
			rigid.mass = Config.COIN_MASS;
			rigid.drag = Config.COIN_DRAG;
			rigid.angularDrag = Config.COIN_ANGULARDRAG;
			
			CoinView c = cGO.AddComponent<CoinView>();
			c.coinFallDel += CoinFall;
			c.value = 1;
			c.coinType = CoinView.CoinType.Coin;
			
			cGO.GetComponent<Rigidbody>().AddForce(force, ForceMode.VelocityChange);

			bool isCreateMeshCollider = true;
			//如果超过 可创建的mesh最大数量， 则创建boxcollider
			if(numMeshColliders >= MAX_MESH_COLLIDERS) {
				isCreateMeshCollider = false;
				
			}
			else if(numMeshColliders > 15 && Random.Range(0.0f, 1.0f) > 0.5f){
				isCreateMeshCollider = false;
			}
			
			if(isCreateMeshCollider == true) {
				MeshCollider m = c.colliderGameObject.AddComponent<MeshCollider>();
				m.convex = true;
				numMeshColliders ++;
			}
			else {
				c.colliderGameObject.AddComponent<BoxCollider>();
			}
			// Each coin gets its own copy of the physic material, so changing one coin's friction
			// or bounce leaves the others alone.
			c.colliderGameObject.collider.material = (PhysicMaterial)Object.Instantiate(coinMaterial);
			
			coins.Add(c);
		}
	}
	
	public void RandomCreateSpecialCoin(int type) {
		// Integer Random.Range excludes the max, so index runs from 0 to Count-1. An empty list
		// also yields 0 and returns here, and the coin at index 0 is never converted.
		int index = Random.Range(0, coins.Count);
		
		if(index == 0) {
			return;
		}

		CoinView coin = coins[index];
		
		Vector3 position = coin.transform.position;
		int itemId = SpecialAbility.Instance.GetNewSpecialCoinId(type);
		// An id of 0 means no special coin was rolled, and the plain coin stays.
		if(itemId > 0) {
			// Keeps the mesh-collider count in step before the coin is destroyed.
			if(coin.colliderGameObject.GetComponent<MeshCollider>() != null) {
				numMeshColliders --;
			}
			coins.Remove(coin);
			coin.Destroy();
			CreateSpecialCoin(itemId, position);
		}
	}
	
	//创建特殊硬币
	public void CreateSpecialCoin(int itemId, int count) {
		// Each coin gets its own coroutine, and every one of them waits until the table moves.
		for(int i = 0; i < count; i++) {
			StartCoroutine(CreateSpecialCoin(itemId));
		}
	}
	
	public IEnumerator CreateSpecialCoin(int itemId) {
		while(move == false) {
			yield return new WaitForSeconds(0.1f);
		}
		// Spawns across x -1..1 and y 2.5..4.5, at a fixed z of -3.
		CreateSpecialCoin(itemId, new Vector3(Random.Range(-1.0f, 1.0f), Random.Range(2.5f, 4.5f), -3.0f));
	}
	
	/// <summary>
	/// No collider is added here and the mesh-collider count is left untouched.
	/// </summary>
	private void CreateSpecialCoin(int itemId, Vector3 position) {
		GameObject cGO = ResourceLoader.Instance.Get("Prefab/Coin/coin_" + itemId);
		cGO.transform.parent = containerCoin.transform;
		cGO.transform.position = position;
		cGO.transform.rotation = Quaternion.Euler(new Vector3(0, 180, 0));
		cGO.tag = "coin";
		
		Rigidbody rigid = cGO.AddComponent<Rigidbody>();
		rigid.mass = Config.COIN_MASS;
		rigid.drag = Config.COIN_DRAG;
		rigid.angularDrag = Config.COIN_ANGULARDRAG;
		
		CoinView coin = cGO.AddComponent<CoinView>();
		coin.coinFallDel += CoinFall;
		// Ids 6000-6002 are Full type, 6003-6005 and 6009 are Coin, and 6006-6008 are XP. Skill
		// coins carry their powerup id as value. Unlisted ids keep whatever CoinView set.
		switch (itemId)
		{
		case 6000:
			coin.value = 3;
			coin.coinType = CoinView.CoinType.Full;
			break;
		case 6001:
			coin.value = 5;
			coin.coinType = CoinView.CoinType.Full;
			break;
		case 6002:
			coin.value = 10;
			coin.coinType = CoinView.CoinType.Full;
			break;
		case 6003:
			coin.value = 2;
			coin.coinType = CoinView.CoinType.Coin;
			break;
		case 6004:
			coin.value = 5;
			coin.coinType = CoinView.CoinType.Coin;
			break;
		case 6005:
			coin.value = 10;
			coin.coinType = CoinView.CoinType.Coin;
			break;
		case 6006:
			coin.value = 5;
			coin.coinType = CoinView.CoinType.XP;
			break;
		case 6007:
			coin.value = 10;
			coin.coinType = CoinView.CoinType.XP;
			break;
		case 6008:
			coin.value = 30;
			coin.coinType = CoinView.CoinType.XP;
			break;
		case 6009:
			coin.value = 10;
			coin.coinType = CoinView.CoinType.Coin;
			break;
		case Powerup.Spider:
		case Powerup.Shake:
			coin.value = itemId;
			coin.coinType = CoinView.CoinType.Skill;
			break;
		default:
			break;
		}
	}
	
	/// <summary>
	/// Called by each coin's coinFallDel. A flash effect is created only when none exists or the
	/// previous one is no longer in use.
	/// </summary>
	public void CoinFall(CoinView coin) {
		if(coin.transform.position.z < Config.PUSHER_GET_RANGE) {
			if(coinFlash == null || coinFlash.GetComponent<EffectView>().isUse == false) {
				coinFlash = UnityFactory.CreateEffect("CoinFlashFront");
			}
			
			CoinFallDel(true, coin.coinType, coin.value);
		}
		else {
			CoinFallDel(false, coin.coinType, coin.value);
		}
		
		// Read before Destroy so that the mesh-collider count drops only for coins that held a
		// mesh collider.
		if(coin.colliderGameObject.GetComponent<MeshCollider>() != null) {
			numMeshColliders --;
		}
		
		coins.Remove(coin);
		coin.Destroy();
	}
	
	public void CreateItem(int id) {
		// Random spawn box: x -1..1, y 2..5, z -4..-2, with the item lying rotated 270 about z.
		CreateItem(id, new Vector3(Random.Range(-1.0f, 1.0f), Random.Range(2.0f, 5.0f), Random.Range(-4.0f, -2.0f)));
	}

	public void CreateItem(int id, int count) {
		for(int i = 0; i < count; i ++) {
			CreateItem(id);
		}
	}
	
	public void CreateItem(int id, Vector3 position) {
		CreateItem(id, position, new Vector3(0f,0f,270f), Vector3.zero);
	}

	public void CreateItem(int id, Vector3 position, Vector3 rotation) {
		CreateItem(id, position, rotation, Vector3.zero);
	}
	
	public void CreateItem(int id, Vector3 position, Vector3 rotation, Vector3 force) {
		StartCoroutine(CItem(id, position, rotation, force));
	}
	
	/// <summary>
	/// Polls every 0.1 s until move is set; the factory object already carries the Rigidbody
	/// fetched below.
	/// </summary>
	IEnumerator CItem(int id, Vector3 position, Vector3 rotation, Vector3 force) {
		while(move == false) {
			yield return new WaitForSeconds(0.1f);
		}
		
		if(items == null) {
			items = new List<ItemView>();
		}

		GameObject collectionGo = UnityFactory.CreateItem(id, true, true);

		collectionGo.transform.parent = containerItem.transform;
		collectionGo.transform.position = position;
		collectionGo.transform.rotation = Quaternion.Euler(rotation);
		
		ItemView collection = collectionGo.AddComponent<ItemView>();
		collection.itemFallDel += ItemFall;
		
		Rigidbody rigid = collectionGo.GetComponent<Rigidbody>();
		// Uses the default force mode, unlike coins, which take a velocity change.
		rigid.AddForce(force);
		rigid.mass = Config.COLLECTION_MASS;
		rigid.drag = Config.COLLECTION_DRAG;
		rigid.angularDrag = Config.COLLECTION_ANGULARDRAG;
		collection.itemId = id;
		
		items.Add(collection);
		
	}
	
	public void ItemFall(ItemView item) {
		if(item.transform.position.z < Config.PUSHER_GET_RANGE) {
			itemFallDel(item.itemId, true);
		}
		else {
			itemFallDel(item.itemId, false);
		}
				
		items.Remove(item);
		item.Destroy();
	}

	/// <summary>
	/// Ticks once per second; ticks during a pause do nothing, so the pending count is kept.
	/// </summary>
	IEnumerator CreateCoins() {
		while(true) {
			if(move == true) {
				CCoin();
			}
			yield return new WaitForSeconds(1.0f);
		}
	}
	
	void CCoin() {
		if(coinsWaitforCreate > 0) {
			// At most 15 coins per tick, so a request of 40 spawns 15, 15 and then 10 over three
			// seconds.
			int count = (coinsWaitforCreate > 15)?15:coinsWaitforCreate;
			coinsWaitforCreate -= count;
			for(int i = 0; i < count; i ++) {
				float positionX = 0.0f;
				// Grid of five columns. i/5 picks the row, each row 0.6 further back in z, and i%5
				// picks x as 0, -0.6, 0.6, -1.2, 1.2, working outward from the centre. For
				// example, i=7 gives z -1.85 and x 0.6.
				float positionZ = -1.25f - 0.6f * (i / 5);
				// Height varies by up to 1.5 either way around 4.4, so coins in one row don't land
				// together.
				float positionY = 4.4f  + Random.Range(-1.5f, 1.5f);

				switch(i%5) {
					case 1:
						positionX = -0.6f;
						break;
					case 2:
						positionX = 0.6f;
						break;
					case 3:
						positionX = -1.2f;
						break;
					case 4:
						positionX = 1.2f;
						break;
				}

				CreateCoin(new Vector3(positionX, positionY, positionZ));
			}
		}
	}
	
	public void FullPush() {
		pusherView.FullPush();
	}
	
	
	/// <summary>
	/// New counts add to whatever is still pending; a second coroutine starts only if none is
	/// running.
	/// </summary>
	public void JackpotCoin(int count) {
		jackpotCoins += count;
		
		if(isJackpotCoinMode == false) {
			StartCoroutine("JackpotCoinMode");
		}
	}
	
	/// <summary>
	/// Drops a batch every 2 s while moving and rechecks every second while paused; the flag clears
	/// only once the pending count reaches zero.
	/// </summary>
	IEnumerator JackpotCoinMode() {
		isJackpotCoinMode = true;
		int times = 0;
		while(jackpotCoins > 0) {
			if(move == true) {
				JackpotCoin();
				times ++;
				yield return new WaitForSeconds(2.0f);
			}
			else {
				yield return new WaitForSeconds(1.0f);
			}
		}
		isJackpotCoinMode = false;
	}
	
	/// <summary>
	/// Lays 25 coins as a 5 by 5 grid at height 1.5, in rows from z -2.5 back to -4.9, using the
	/// same column order as CCoin.
	/// </summary>
	public void InitGameCoins() {
		for(int i = 0; i < 25; i ++)
		{
			float x = 0.0f;
			float z = -2.5f - 0.6f * (i / 5);
			float y = 1.5f;
			switch (i % 5)
			{
			case 1:
				x = -0.6f;
				break;
			case 2:
				x = 0.6f;
				break;
			case 3:
				x = -1.2f;
				break;
			case 4:
				x = 1.2f;
				break;
			}
			CreateCoin(new Vector3(x, y, z));
		}
	}
	
	void JackpotCoin() {
		if(jackpotCoins > 0) {
			// A batch of 25 fills five full rows of the CCoin grid, and every coin in the batch
			// shares one random tilt.
			int count = (jackpotCoins > 25)?25:jackpotCoins;		//最多一次创建25个
			jackpotCoins -= count;
			Vector3 rotation = new Vector3(Random.Range(0f, 360f), 0, Random.Range(0f, 360f));
			for(int i = 0; i < count; i ++) {
				float positionX = 0.0f;
				float positionZ = -1.25f - 0.6f * (i / 5);
				float positionY = 4.4f;

				switch(i%5) {
					case 1:
						positionX = -0.6f;
						break;
					case 2:
						positionX = 0.6f;
						break;
					case 3:
						positionX = -1.2f;
						break;
					case 4:
						positionX = 1.2f;
						break;
				}

				CreateCoin(new Vector3(positionX, positionY, positionZ), rotation);
			}
		}
	}
	
	/// <summary>
	/// Hooked to pusherView.fullPushOverDel in Init.
	/// </summary>
	public void RewardCoins() {
		RewardCoin (MAX_MESH_COLLIDERS);
	}
	
	public void RewardCoin(int count) {
		rewardCoinNumber += count;

		if(rewardCoinMode == false) {
			StartCoroutine(RewardCoinsMiddle());
		}
	}
	
	/// <summary>
	/// Drops one coin every 0.1 s in a small area near the middle of the table, each with a random
	/// tilt, and waits in 1 s steps while paused.
	/// </summary>
	IEnumerator RewardCoinsMiddle() {
		rewardCoinMode = true;
		while(rewardCoinNumber > 0) {

			while(move == false) {
				yield return new WaitForSeconds(1.0f);
			}
			
			Vector3 position = new Vector3(Random.Range(-0.5f, 0.5f), 4f, Random.Range(-3.7f, -2.7f));
			Vector3 rotation = new Vector3(Random.Range(0f, 360f), 0, Random.Range(0f, 360f));
			CreateCoin(position, rotation);
			
			rewardCoinNumber --;
			
			yield return new WaitForSeconds(0.1f);
		}
		rewardCoinMode = false;
	}
	
	public void RewardItem(int count) {
		StartCoroutine(RewardItemMiddle(count));
	}
	
	public void LevelingRewardItem(int itemId, int count) {
		StartCoroutine(RewardItemMiddle(itemId, count));
	}

	/// <summary>
	/// Waits one frame, then drops count items with random ids from 3000 to 3035, half a second
	/// apart; CreateItem also waits for move.
	/// </summary>
	IEnumerator RewardItemMiddle(int count) {
		yield return null;
		while(count > 0) {
			//如果endgame， 暂停创造物品. pusher上的奖励道具的创建.
			while(move == false) {
				yield return new WaitForSeconds(1.0f);
			}
			
			

			int randomItemId = Random.Range(3000, 3036);
			
			CreateItem(randomItemId);
			count --;
			yield return new WaitForSeconds(0.5f);
		}
	}
	
	/// <summary>
	/// Same loop with a fixed item id, 0.1 s apart and without the initial frame wait.
	/// </summary>
	IEnumerator RewardItemMiddle(int itemId, int count) {
		while(count > 0) {
			//如果endgame， 暂停创造物品.
			while(move == false) {
				yield return new WaitForSeconds(1.0f);
			}
			
			CreateItem(itemId);
			count --;
			yield return new WaitForSeconds(0.1f);
		}
	}
	
	/// <summary>
	/// A running shake is stopped and the box rotation reset before a new one starts; the call
	/// always reports true.
	/// </summary>
	public bool Shock() {
		StopCoroutine("StartShock");
		box.transform.rotation = Quaternion.Euler(Vector3.zero);
		StartCoroutine("StartShock");
		
		return true;
	}
	
	IEnumerator StartShock() {
		// Gives the first listed coin an upward velocity change of 1 while the box shakes.
		coins[0].rigidbody.AddForce(new Vector3(0, 1, 0), ForceMode.VelocityChange);
		iTween.ShakeRotation(box, iTween.Hash("amount", new Vector3(Config.PUSHER_SHOCK_ANGLE, 0, Config.PUSHER_SHOCK_ANGLE), "time", Config.PUSHER_SKOCK_TIME, "easeType", iTween.EaseType.spring));
		yield return new WaitForSeconds(Config.PUSHER_SKOCK_TIME);
		
		box.transform.rotation = Quaternion.Euler(Vector3.zero);
		// Reports the end of the Shake skill (8001) only after the shake time has passed.
		SkillOver(Powerup.Shake);
	}

	/// <summary>
	/// Creates the spider on first use; returns false while a previous run is still in use.
	/// </summary>
	public bool Spider() {
		if(spider == null) {
			InitSpider();
		}
		
		if(spider.isUse == false) {
			spider.PullFromCache();
			spider.StartSpider();
			return true;
		}
		
		return false;
	}
	
	private void SkillOver(int skillId) {
		skillOverDel(skillId);
	}
	
	
	/// <summary>
	/// Uses the prefab's SkillSpiderView if there is one, otherwise adds one, and routes its
	/// end-of-skill callback through SkillOver.
	/// </summary>
	private void InitSpider() {
		spiderObject = CreateGameObject("Model/Claw");
		spider = spiderObject.GetComponent<SkillSpiderView>();
		if(spider == null) {
			spider = spiderObject.AddComponent<SkillSpiderView>();
		}
		spider.skillOverDel = SkillOver;
		spider.Init();
	}
}
