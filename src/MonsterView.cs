/*
 * Drives one arena monster or boss. Init picks the setup from the model's Type, Update runs a
 * per-frame state machine while move is true, and Hurt and Dead react to hits that the owner
 * routes through bulletDel. Ordinary monsters ride the belt to the right and are reported past x
 * 3.615. Bosses pace between x -3.3 and 3.3, and the Hesitate coroutine pauses them and sometimes
 * turns them round. state, isTowardRight and isLeaving are shared between Update, the coroutines
 * and the public calls, so every coroutine rechecks them after each wait.
 */
using UnityEngine;
using System.Collections;

public class MonsterView : UBehaviour {

	public enum MonsterState {
		Idle,
		Attacked,
		Dead,
		Clear,
		Destroy,
		Walk,
		Hesitated
	}
	
	/// <summary>
	/// Must be set before Init; Init, Hurt, Dead and every animation and sound name read its
	/// MonsterModel Id, Type and Hp and its currentHp.
	/// </summary>
	public ArenaMonsterVO monsterModel;
    public int monsterIndex;
	public BulletTriggerEnterDelegate bulletDel;
	public OutScreenDelegate outScreentDel;
	public MonsterToSlot monsterToSlotDel;
	public TutorialMonsterStopDelegate tutorialmsDel;
	public BossDeadDelegate bossDeadDel;
	
	public delegate void BulletTriggerEnterDelegate(MonsterView view, GameObject bullet);
	public delegate void OutScreenDelegate(GameObject bullet);
	public delegate bool MonsterToSlot(GameObject monster);
	public delegate void TutorialMonsterStopDelegate();
	public delegate void BossDeadDelegate();
	
	/// <summary>
	/// Gates all of Update; Play sets it, Pause and Freeze clear it.
	/// </summary>
	private bool move;
	private MonsterState state;
	private tk2dProgressBar bloodBar;
	

	// for boss 
	private int currentIdleAnimation;
	/// <summary>
	/// Seconds since the last idle burst; Init sets it to 5, so the first burst comes at once if 5
	/// already exceeds Config.MONSTER_IDLE_WAIT_TIME.
	/// </summary>
	private float currentIdleWaitTime;
	private bool tutorialStop;
	
	private bool isTowardRight;
	private bool isLeaving;
	
	private float bossWalkingSpeed;
	private float bossWalkDefaultSpeed;
	private int bossHitTimes;
	
	private bool isDisappearing;
	/// <summary>
	/// Saved by BossDisappearing so the boss can be dropped back to its original height.
	/// </summary>
	private float initY;

	public void Init()
	{
		state = MonsterState.Idle;
		currentIdleWaitTime = 5f;

		gameObject.SetActive(true);
		isTowardRight = true;
		isLeaving = false;
		isDisappearing = false;
		// A plain monster with more than 1 HP gets a bar. The bar is created only when none exists
		// yet, so a reused monster keeps its first bar.
		if (monsterModel.MonsterModel.Hp > 1 && monsterModel.MonsterModel.Type == (int)SlotType.MONSTER)
		{
			if (bloodBar == null)
			{
				GameObject bloodbar = ResourceLoader.Instance.Get("Effect/BloodBar");
				bloodbar.transform.localPosition = new Vector3(transform.position.x, 3.5f, -0.5f);
				// Assigning the parent keeps the world position just set, so the bar stays at the
				// monster's x and a height of 3.5.
				bloodbar.transform.parent = transform;
				bloodBar = bloodbar.GetComponent<tk2dProgressBar>();
			}
		}
		else if (monsterModel.MonsterModel.Type == (int)SlotType.BOSS)
		{
			GameObject bloodbar = CreateGameObject("Effect/BloodBarBoss");
			bloodBar = bloodbar.GetComponent<tk2dProgressBar>();
			
			state = MonsterState.Walk;
			
			// Boss Id 101 walks 1.5 times the configured boss speed; every other boss uses the
			// configured speed as is.
			if (monsterModel.MonsterModel.Id == 101)
			{
				bossWalkDefaultSpeed = Config.BOSS_MOVING_VELOCITY * 1.5f;
			}
			else
			{
				bossWalkDefaultSpeed = Config.BOSS_MOVING_VELOCITY;
			}
			bossWalkingSpeed = bossWalkDefaultSpeed;
			bossHitTimes = 0;
			
			Vector3 pos = bloodBar.transform.position;
			// The boss starts facing left. Hesitate is started by name so that Dead and BossLeave
			// can stop it by name.
			WalkOneSide(false);
			StartCoroutine("Hesitate");
		}

		UpdateBloodbarValue();
	}
	
	public void Destroy()
	{
		Destroy(gameObject);	
	}

	public void Freeze()
	{
		// Stops the clip and hides the object; move is cleared so Update does nothing until Play
		// is called again.
		animation.Stop();
		state = MonsterState.Idle;
		gameObject.SetActive(false);
		move = false;
	}
	
	public void Play()
	{
		move = true;
	}
	
	public void Pause()
	{
		move = false;	
	}
	
	public void Dead()
	{
		if (monsterModel.MonsterModel.Type == (int)SlotType.BOSS)
		{
			state = MonsterState.Dead;
			// Hesitate is stopped so it cannot set the state back to Walk. BossDead then plays the
			// death clip and calls bossDeadDel after 2 seconds.
			StopCoroutine("Hesitate");
			StartCoroutine(BossDead());
		}
		else
		{
			animation.Play("m" + monsterModel.MonsterModel.Id + "_Dead", AnimationPlayMode.Stop);
		}
		
		if (bloodBar != null)
		{
			bloodBar.gameObject.SetActive(false);
		}
		// The owner decides whether the body goes to a slot. If so, it hops +0.5 on x and -1 on z
		// over 0.5 seconds, then StateToDead flies it away.
		bool isSlot = monsterToSlotDel(gameObject);
		if (isSlot)
		{
			state = MonsterState.Dead;
			iTween.MoveTo(gameObject, gameObject.transform.position + new Vector3(0.5f, 0f, -1f), 0.5f);
			StartCoroutine(StateToDead());
		}
		else
		{
			if (monsterModel.MonsterModel.Id == (int)ArenaMonster.YELLOW_FLOWER)
			{
				UnityFactory.Particle("BrokenHeart", this.transform, new Vector3(0.8f, 0.7f, -0.2f));
			}
			else if (monsterModel.MonsterModel.Id == 3)
			{
				UnityFactory.Particle("PoisonCloud", this.transform, new Vector3(0.8f, 0.7f, -0.2f));
			}
			
			// Only plain monsters are destroyed when their death clip ends; a boss that is not
			// slotted is left for BossDead and the owner.
			if (monsterModel.MonsterModel.Type == (int)SlotType.MONSTER)
			{
				StartCoroutine(DelayDestroy());
			}
		}
		
		// The death sound and the Hit_B particle play on every path.
		AudioMonsterDead();
		UnityFactory.Particle("Hit_B", this.transform, new Vector3(0.25f, 1f, -1f));
	}

	public void Hurt() 
	{
		if (monsterModel.MonsterModel.Type == (int)SlotType.BOSS)
		{
			bossHitTimes++;
			// A boss reacts visibly only while walking. Once the hit clip ends, Update's Walk
			// branch calls WalkOneSide, which restores the walking yaw and clip.
			if (state == MonsterState.Walk)
			{
				if (isTowardRight)
				{
					transform.rotation = Quaternion.Euler(new Vector3(0f, -60f, 0f));
				}
				else
				{
					transform.rotation = Quaternion.Euler(new Vector3(0f, 30f, 0f));
				}
				animation.Play("m" + monsterModel.MonsterModel.Id + "_Hit", AnimationPlayMode.Stop);
			}
				
			UnityFactory.Particle("Hit_C", this.transform, new Vector3(0f, 1f, -2f));
		}
		else
		{
			// Ordinary monsters with Id 3 or lower play no hit clip or particle, though the bar
			// and sound still update.
			if (monsterModel.MonsterModel.Id > 3)
			{
				animation.Play("m" + monsterModel.MonsterModel.Id + "_Hit", AnimationPlayMode.Stop);
				UnityFactory.Particle("Hit_A", this.transform, new Vector3(0.25f, 1f, -1f));
			}
		}
		if (bloodBar != null)
		{
			UpdateBloodbarValue();
		}
		
		AudioMonsterAttacked();
	}
	
	void Update () 
	{
		if (move)
		{
			switch(state)
			{
			case MonsterState.Idle:
				// The counter grows on every frame that skips the burst, including frames while a
				// clip is playing. A burst queues Config.MONSTER_IDLE_TIMES idle clips and one
				// particle per clip.
				if (!animation.isPlaying && currentIdleWaitTime > Config.MONSTER_IDLE_WAIT_TIME)
				{
					for (int i = 0; i < Config.MONSTER_IDLE_TIMES;i ++)
					{
						animation.Play("m"+monsterModel.MonsterModel.Id+"_Idle", AnimationPlayMode.Queue);
						if (monsterModel.MonsterModel.Id == (int)ArenaMonster.PINK_FLOWER)
						{
							UnityFactory.Particle("xoxoxosh", this.transform, new Vector3(0.8f, 1f, -0.2f));
						}
						else if (monsterModel.MonsterModel.Id == (int)ArenaMonster.YELLOW_FLOWER)
						{
							UnityFactory.Particle("PickupHeart", this.transform, new Vector3(0.8f, 1.8f, -0.2f));
						}
					}
					currentIdleWaitTime = 0f;
				}
				else
				{
					currentIdleWaitTime += Time.deltaTime;
				}
				
				MonsterMove();
				break;
			case MonsterState.Attacked:
				{
					MonsterMove();
				}
				break;
			case MonsterState.Walk:
			{
				// Restarts the walk clip whenever the current clip, such as a hit clip, has
				// finished.
				if (!animation.isPlaying)
				{
					WalkOneSide(isTowardRight);
				}
				MonsterMove();
			}
				break;
			case MonsterState.Clear:
				{
					// Spins 3600 degrees per second about y, which is ten turns a second.
					transform.Rotate(new Vector3(0f, 3600f*Time.deltaTime, 0f));
				}
				break;
			case MonsterState.Destroy:
				{
					// Keeps drifting with the belt until destroyed; Hesitated and Dead have no
					// case, so a boss in those states stands still.
					transform.Translate(Vector3.right * Config.BELT_VELOCITY * Time.deltaTime);
				}
				break;
			}
		}
	}
	
	void MonsterMove()
	{
		if (monsterModel.MonsterModel.Type == (int)SlotType.MONSTER)
		{
			// Translate defaults to local space here, while bosses below move in world space.
			// outScreentDel is called on every frame that the monster stays past 3.615.
			transform.Translate(Vector3.right * Config.BELT_VELOCITY * Time.deltaTime);
			if (transform.position.x > 3.615f)
			{
				outScreentDel(this.gameObject);
			}
		}
		else
		{
			if (isLeaving)
			{
				// On the first leaving frame a left-facing boss is turned right; from then on it
				// walks right and is reported each frame past x 3.4.
				if (!isTowardRight)
				{
					WalkOneSide(true);
				}
				else
				{
					transform.Translate(new Vector3(bossWalkingSpeed * Time.deltaTime, 0f, 0f), Space.World);
				}
				
				if (transform.position.x > 3.4f)
				{
					outScreentDel(gameObject);
				}
				return;
			}
			
			
			// Bosses bounce between -3.3 and 3.3; for example, at x 3.31 while heading right the
			// boss turns left.
			if (isTowardRight)
			{
				transform.Translate(new Vector3(bossWalkingSpeed * Time.deltaTime, 0f, 0f), Space.World);
				if (transform.position.x > 3.3f)
				{
					WalkOneSide(false);
				}
			}
			else
			{
				transform.Translate(new Vector3(0f-bossWalkingSpeed*Time.deltaTime, 0f, 0f), Space.World);
				if (transform.position.x < -3.3f)
				{
					WalkOneSide(true);
				}
			}
		}
	}
	
	void OnTriggerEnter(Collider other) 
	{
		// Only these four states accept hits; Dead, Clear and Destroy ignore every trigger.
		switch (state)
		{
		case MonsterState.Idle:
		case MonsterState.Attacked:
		case MonsterState.Walk:
		case MonsterState.Hesitated:
			// A bullet is recognised by its tag or by a name containing "bullet", and is forwarded
			// only while the monster still has HP.
			if (other.gameObject.tag == "bullet" || other.gameObject.name.Contains("bullet"))
			{
				// blood
				if (monsterModel.currentHp > 0)
				{
					bulletDel(this, other.gameObject);
				}
			}
			break;
		}
		tutorialStop = false;
	}
	
	IEnumerator StateToDead()
	{
		yield return new WaitForSeconds(0.5f);
		Vector3 target = new Vector3(0f, 2f, -1.2f);
		// Clear makes Update spin the body while it shrinks to half size and flies to (0, 2, -1.2)
		// over one second. The tilt aims it at that point, e.g. from (1, 0, -1): x gives
		// atan(0.2/-2), about -5.7°, and z gives -atan(1/-2), about 26.6°.
		state = MonsterState.Clear;
		transform.rotation = Quaternion.Euler(new Vector3(Mathf.Atan((transform.position.z - target.z)/(transform.position.y - target.y))*180f/Mathf.PI, 
			0f, -Mathf.Atan((transform.position.x - target.x)/(transform.position.y - target.y))*180f/Mathf.PI));
		iTween.ScaleTo(gameObject, iTween.Hash("scale", new Vector3(1f, 1f, 1f) * 0.5f, "time", 1f, "easetype", iTween.EaseType.linear));
		iTween.MoveTo(gameObject, iTween.Hash("position", target, "time", 1f, "easetype", iTween.EaseType.linear));
		yield return new WaitForSeconds(1.1f);
		// Destroys only if nothing changed the state during the 1.1-second wait.
		if (state == MonsterState.Clear)
		{
			state = MonsterState.Destroy;
			Destroy();
		}
	}
	
	IEnumerator DelayDestroy()
	{
		// The Destroy state keeps the body drifting with the belt and makes OnTriggerEnter ignore
		// bullets while the death clip finishes, polled every 0.1 seconds.
		state = MonsterState.Destroy;
		while(animation.isPlaying)
		{
			yield return new WaitForSeconds(0.1f);
		}
		Destroy();
	}

	IEnumerator Hesitate()
	{
		if (monsterModel.MonsterModel.Type == (int)SlotType.BOSS)
		{
			// Bosses get a 6-second grace period. After that they walk 3 to 6 seconds (e.g. a roll
			// of 0.5 gives 4.5), stand idle facing forward for 3 seconds with smoke, then walk on,
			// with a 30% chance of turning round.
			yield return new WaitForSeconds(6f);
			float waitTime = 0f;
			float randomWay = 0f;
			while (!isLeaving && state != MonsterState.Dead)
			{
					waitTime = Random.Range(0f, 1f) * 3f + 3f;
					yield return new WaitForSeconds(waitTime);
					if (!isLeaving && state != MonsterState.Dead)
					{
						state = MonsterState.Hesitated;
						animation.Play("m" + monsterModel.MonsterModel.Id + "_Idle", AnimationPlayMode.Stop);
						transform.rotation = Quaternion.Euler(new Vector3(0f, 0f, 0f));
						UnityFactory.Particle("SmokeTrail", this.transform, new Vector3(0.5f, 2f, -0.5f));
						yield return new WaitForSeconds(3f);
						if (!isLeaving && state != MonsterState.Dead)
						{
							state = MonsterState.Walk;
							randomWay = Random.Range(0f, 1f);
							if (randomWay < 0.3f)
							{
								WalkOneSide(!isTowardRight);
							}
							else
							{
								WalkOneSide(isTowardRight);
							}
						}
					}
			}
		}
	}
	
	/// <summary>
	/// Sets the facing flag, yaw (230 for left, -60 for right) and walk clip; MonsterMove reads the
	/// flag to choose the direction.
	/// </summary>
	void WalkOneSide(bool isRight)
	{
		if (!isRight)
		{
			isTowardRight = false;
			transform.rotation = Quaternion.Euler(new Vector3(0f, 230f, 0f));
			animation.Play("m"+monsterModel.MonsterModel.Id+"_Walk_Left", AnimationPlayMode.Stop);
		}
		else
		{
			isTowardRight = true;
			transform.rotation = Quaternion.Euler(new Vector3(0f, -60f, 0f));
			animation.Play("m"+monsterModel.MonsterModel.Id+"_Walk_Right", AnimationPlayMode.Stop);
		}
	}
	
	IEnumerator BossDisappearing()
	{
		GameObject effectGO = ResourceLoader.Instance.Get("Prefab/BossEffect/BatsCloud");
		effectGO.transform.position = this.transform.position;
		initY = this.transform.position.y;
		// The boss is hidden by lifting it 10 units while a bat cloud marks its spot. It then
		// waits in 0.5-second steps, at most (Config.BOSS_DISAPPEAR_TIME - 2) / 0.5 times, and
		// drops back to initY with a second cloud.
		transform.position = new Vector3(0f, 10f, 0f) + this.transform.position;
		yield return new WaitForSeconds(2f);
		Destroy(effectGO);
		int i = 0;
		float count = (Config.BOSS_DISAPPEAR_TIME - 2f) / 0.5f;
		while (isDisappearing && !isLeaving && i < count)
		{
			yield return new WaitForSeconds(0.5f);
			i++;
		}
		transform.position = new Vector3(transform.position.x, initY, transform.position.z); 
		GameObject effectBack = ResourceLoader.Instance.Get("Prefab/BossEffect/BatsCloud");
		effectBack.transform.position = this.transform.position;
		isDisappearing = false;
		yield return new WaitForSeconds(2f);
		Destroy(effectBack);
	}
	
	IEnumerator BossDead()
	{
		animation.Play("m" + monsterModel.MonsterModel.Id + "_Dead", AnimationPlayMode.Stop);
		transform.rotation = Quaternion.Euler(Vector3.zero);
		// The bar is destroyed and the owner is told only after the 2-second death clip wait.
		yield return new WaitForSeconds(2f);
		if (bloodBar != null)
		{
			Destroy(bloodBar.gameObject);
		}
		bossDeadDel();
	}
	
	public void BossLeave()
	{
		isLeaving = true;
		StopCoroutine("Hesitate");
		// Expects the bar that Init creates for bosses. The Walk state lets MonsterMove's leaving
		// branch walk the boss off to the right.
		Destroy(bloodBar.gameObject);
		state = MonsterState.Walk;
	}

	void UpdateBloodbarValue()
	{
		// The bar changes only while HP is above zero, so it keeps its last positive ratio, e.g.
		// 0.3 for 3 of 10 HP.
		if (bloodBar && monsterModel.currentHp > 0)
		{
			bloodBar.Value = monsterModel.currentHp / (float)monsterModel.MonsterModel.Hp;
		}
	}

	void AudioMonsterAttacked()
	{
		string soundName = string.Empty;
		// Ids pair up on shared hit clips; ids with no case, such as 1 to 3, play no hit sound.
		switch (monsterModel.MonsterModel.Id)
		{
		case 4:
		case 5:
			soundName = "39_Monster4 5_hit";
			break;
		case 6:
		case 7:
			soundName = "41_Monster6 7_hit";
			break;
		case 9:
		case 10:
			soundName = "43_Monster9 10_hit";
			break;
		case 8:
		case 11:
			soundName = "45_Monster8 11_hit";
			break;
		case 100:
		case 101:
		case 102:
			soundName = "47_Monster12-14_hit";
			break;
		}
		
		if (!string.IsNullOrEmpty(soundName))
		{
			UnityFactory.Audio(soundName);
		}
	}
	void AudioMonsterDead()
	{
		string soundName = string.Empty;
		// Same mapping as the hit sounds, except that ids 1 to 3 also have a death clip.
		switch (monsterModel.MonsterModel.Id)
		{
		case 1:
		case 2:
		case 3:
			soundName = "38_Monster1-3_death";
			break;
		case 4:
		case 5:
			soundName = "40_Monster4 5_death";
			break;
		case 6:
		case 7:
			soundName = "42_Monster6 7_death";
			break;
		case 9:
		case 10:
			soundName = "44_Monster9 10_death";
			break;
		case 8:
		case 11:
			soundName = "46_Monster8 11_death";
			break;
		case 100:
		case 101:
		case 102:
			soundName = "48_Monster12-14_death";
			break;
		}
		
		if (!string.IsNullOrEmpty(soundName))
		{
			UnityFactory.Audio(soundName);
		}
	}
}
