/*
 * Adjusts gameplay numbers by the player's abilities. Each getter takes a base value, looks up an
 * ability by fixed id in GameConfig and, when the player owns it, lets the ability rescale the
 * base by the player's level. Other methods roll random chances, pick special coins, reweight slot
 * odds or choose a boss. The single instance is created lazily as a component on the
 * GUIController's object.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
/// <summary>
/// Special ability.技能效果的修正
/// </summary>
public class SpecialAbility : UBehaviour {
	private static SpecialAbility instance;
	
	private bool isBossMonster(MonsterVO m) {
		if(m.Type == (int)SlotType.BOSS) {
			return true;
		}
		return false;
	}
	
	/// <summary>
	/// The first access adds the component to the GUIController's object; later calls return that
	/// same instance.
	/// </summary>
	public static SpecialAbility Instance {
		get {
			if(instance == null) {
				GameObject controllerObject = GUIController.Instance.gameObject;
				instance = controllerObject.AddComponent<SpecialAbility>();
			}
			
			return instance;
		}
	}
	
	//子弹速度
	public float GetNewArrowSpeed() {
		// Base bullet speed, returned unchanged when the player lacks ability 3.
		float value = Config.BULLET_VELOCITY;
		AbilityVO ability = GameConfig.GetAbilityById(3);
		UserAbility user_abi = Global.UserData.GetSpecAbilityById(ability.Id);
		if(user_abi != null) {
			return ability.getExtraValueByLevel(user_abi.lv, value);
		}
		return value;
	}
	
	//推币机墙体升高
	public int GetNewWallUpTime() {
		float value = 0.0f;
		AbilityVO ability = GameConfig.GetAbilityById(2);
		UserAbility user_abi = Global.UserData.GetSpecAbilityById(ability.Id);
		if(user_abi != null) {
			// The level-scaled value is turned into text and then parsed as an int.
			return System.Convert.ToInt32(ability.getExtraValueByLevel(user_abi.lv, value).ToString());
		}
		return System.Convert.ToInt32(value);
	}
	
	//贵族捷径间隔
	public float GetReloadTime(){
		// Base interval of 4, rescaled by ability 9.
		float value = 4.0f;
		AbilityVO ability = GameConfig.GetAbilityById(9);
		UserAbility user_abi = Global.UserData.GetSpecAbilityById(ability.Id);
		if(user_abi != null) {
			return ability.getExtraValueByLevel(user_abi.lv, value);
		}
		return value;
	}
	
	//Pull off the jackpot full
	public float GetFullPointsOfJackpot() {
		// Full points needed before Slot may force a 1,1,1; ability 4 rescales this threshold.
		float value = Config.MAX_FULL;
		AbilityVO ability = GameConfig.GetAbilityById(4);
		UserAbility user_abi = Global.UserData.GetSpecAbilityById(ability.Id);
		if(user_abi != null) {
			return ability.getExtraValueByLevel(user_abi.lv, value);
		}
		return value;
	}
	
	//特殊boss觉得
	public int GetSpecialMonster() {
		float limit = 1.0f;
		float value = 0.0f;
		// Ability 7 gives the chance, on a base of 1.0. With no ability, value stays 0 and
		// nothing is ever returned.
		AbilityVO ability = GameConfig.GetAbilityById(7);
		UserAbility user_abi = Global.UserData.GetSpecAbilityById(ability.Id);
		if(user_abi != null) {
			value = ability.getExtraValueByLevel(user_abi.lv, limit);
		}
		
		float rate = Random.Range(0.0f, 1.0f);
		// With a value of 0.3, a roll of 0.2 returns 5004 and a roll of 0.5 returns 0.
		if(rate < value) {
			return 5004;
		}
		
		return 0;
	}
	
	//金币间隔
	public float GetNewOnOffLineTimeInterval(bool isOnLine) {
		float value = 0.0f;
		if(isOnLine) {
			value = Config.COIN_ONLINE_INTERVAL;
		}
		else {
			value = Config.COIN_OFFLINE_INTERVAL;
		}
		AbilityVO ability = GameConfig.GetAbilityById(6);
		UserAbility user_abi = Global.UserData.GetSpecAbilityById(ability.Id);
		if(user_abi != null) {
			return ability.getExtraValueByLevel(user_abi.lv, value);
		}
		return value;
	}
	
	//金币库存上线
	public int GetNewOnOffLineCoinLimit(bool isOnLine) {
		int value = 0;
		if(isOnLine) {
			value = Config.COIN_MAX_PROVIDE;
		}
		else {
			value = Config.COIN_OFFLINE_MAX_PROVIDE;
		}
		AbilityVO ability = GameConfig.GetAbilityById(8);
		UserAbility user_abi = Global.UserData.GetSpecAbilityById(ability.Id);
		if(user_abi != null) {
			// Convert.ToInt32 on a float rounds to the nearest whole number, with ties going to
			// the even one, so 12.5 becomes 12.
			return System.Convert.ToInt32(ability.getExtraValueByLevel(user_abi.lv, value));
		}
		return value;
	}
	
	
	//特殊金币提高
	public int GetNewSpecialCoinId(int specialType) {
		float random = Random.Range(0.0f, 1.0f);
		int id = 0;
		AbilityVO ability = GameConfig.GetAbilityById(1);
		UserAbility user_abi = Global.UserData.GetSpecAbilityById(ability.Id);
		IList<SpecialCoinVO> myRateList = GameConfig.GetSpecialCoinListByType(specialType);
		// Cumulative walk over the type's coins, each weight being its three rates summed and
		// rescaled by ability 1. With weights 0.1 and 0.2 and a roll of 0.25, the first misses and
		// the roll drops to 0.15, which picks the second. Returns 0 when the roll passes every
		// weight.
		foreach(SpecialCoinVO item in myRateList) {
			float value = item.Rate1+item.Rate2+item.Rate3;
			if(user_abi != null) {
				value = ability.getExtraValueByLevel(user_abi.lv, value);
			}
			if(random <= value && random >= 0) {
				id = item.ItemId;
				break;
			}
			random -= value;
		}
		return id;
	}
	
	//特殊slot提高
	public IList<SlotVO> GetNewSlotRationList() {
		//发奖的时时候做一次
		IList<SlotVO> SlotList = GameConfig.SlotList;
		IList<SlotVO> newSlotList = new List<SlotVO>();

		float baseValue = 100f;
		AbilityVO ability = GameConfig.GetAbilityById(5);
		UserAbility user_abi = Global.UserData.GetSpecAbilityById(ability.Id);
		if(user_abi != null) {
			baseValue = ability.getExtraValueByLevel(user_abi.lv, baseValue);
		}
		else {
			// Without ability 5, the config list itself is returned, not a copy.
			return SlotList;
		}
		
		float rate = baseValue/100;
		
		for(int i=0;i<SlotList.Count;i++){
			SlotVO item = SlotList[i];
			SlotVO newitem = new SlotVO();
			newitem.Id = item.Id;
			newitem.ItemId = item.ItemId;
			newitem.DropList = item.DropList;
			// Each percentage is divided by baseValue/100; for example, a scaled base of 125 turns
			// 0.2 into 0.16.
			newitem.Percentage = item.Percentage/rate;
			newSlotList.Add(newitem);
		}
		
		return newSlotList;
	}
	
	public MonsterVO GetBossMonsterModel() {
		// Debug mode always returns monster 100.
		if(Global.debuger) {
			return GameConfig.GetMonsterById(100);
		}
		int total=0;
		// The total counts every unlocked entry, while the walk below considers only unlocked
		// entries of boss type and subtracts their rates from the roll.
		foreach (MonsterVO m in GameConfig.BossList ) {
			if(Global.UserData.level >= m.UnlockLevel)
				total += m.ShowRate;
		}
		
		int rand = Random.Range (0, total);
		
		foreach (MonsterVO m in GameConfig.BossList ) {
			if(isBossMonster(m) && Global.UserData.level >= m.UnlockLevel){
				// Skipped or high-level bosses can leave the result null.
				if(rand < m.ShowRate){
					// A boss whose prefab can't be loaded is skipped without lowering the roll, so
					// the next eligible boss is tested against the same roll.
					if(Resources.Load("Prefab/Monster/monster_"+m.Id) == null) {
						continue;
					}
					else {
						UserAbility ua = Global.UserData.GetSpecAbilityById(m.Id);
						// Picked only when the player's ability with the boss's id is missing or
						// at level 5 or lower.
						if(ua == null || ua.lv <= 5) {
							return m;
						}
					}
				}
				else {
					rand -= m.ShowRate;
				}
			}
		}
		
		return null;
	}
	
	/// <summary>
	/// Returns 2 with probability equal to ability 10's level value, otherwise 1.
	/// </summary>
	public int GetExtraDamageArrow() {
		float rand = Random.Range(0.0f, 1.0f);
		AbilityVO ability = GameConfig.GetAbilityById(10);
		UserAbility user_abi = Global.UserData.GetSpecAbilityById(ability.Id);
		if(user_abi != null) {
			float rate = ability.getValueByLevel(user_abi.lv);
			if(rand < rate) {
				return 2;
			}
		}
		return 1;
	}
	
	/// <summary>
	/// Same roll using ability 11; a hit also shows the extra-slot effect before returning 2.
	/// </summary>
	public int GetExtraSlotTimes() {
		float rand = Random.Range(0.0f, 1.0f);
		AbilityVO ability = GameConfig.GetAbilityById(11);
		UserAbility user_abi = Global.UserData.GetSpecAbilityById(ability.Id);
		if(user_abi != null) {
			float rate = ability.getValueByLevel(user_abi.lv);
			if(rand < rate) {
				ExtraSlotView extraSlotView = ResourceLoader.Instance.Get("Prefab/Effect/extra_slot").GetComponent<ExtraSlotView>();
				extraSlotView.Show();
				return 2;
			}
		}
		return 1;
	}

}
