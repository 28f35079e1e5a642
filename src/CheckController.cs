/*
 * Awards achievements by listening for gameplay events and comparing counters in Global.UserData
 * against fixed tiers. Awake, through Init, binds each event to one Charge method. Each Charge
 * method reads one counter and walks its thresholds in ascending order. For every tier reached
 * whose id is not yet in completeCheckList, it calls AddCheckToUserData, which appends the id to
 * that comma-separated string and sends notify_check. Because the list is updated at once, a
 * repeated event never awards the same id twice, while a single event can award several tiers.
 */
using UnityEngine;
using System;
using P31;

/// <summary>
/// CheckController 检查玩法记录，把已达成的成就记录到userdata，然后发通知。
/// 已达成条件记下checkid，通知成就。
/// </summary>
public class CheckController : UBehaviour 
{
	// Use this for initialization
	void Awake () 
	{
		// Listeners are registered in Awake, as GameController adds this, so its game_start is seen.
		Init();

		int count = 0;
		foreach(UserItemVO item in Global.UserData.userItems)
		{
			if(item.itemId >= 3000 && item.itemId <= 3035)
			{
				count++;
			}
		}
	}

	/// <summary>
	/// 组件初始化
	/// </summary>
	private void Init()
	{
		// Init only binds listeners. Nothing is evaluated until an event arrives.
		RegisterEvents();
	}
	
	/// <summary>
	/// 检查这个成就是否已经完成
	/// </summary>
	/// <returns>
	/// 是否已经完成
	/// </returns>
	/// <param name='checkId'>
	/// 成就ID
	/// </param>
	private bool CheckHasCompleted(int checkId)
	{
		// Completion is read from the comma-separated string that AddCheckToUserData builds. The
		// id is passed as text together with the split tokens, and the current list is split again
		// on every call.
		return UTools.InArray(checkId.ToString(), Global.UserData.completeCheckList.Split(','));
	}

	/// <summary>
	/// 完成累计收集成就
	/// </summary>
	private void ChargeCoin()
	{
		// Coin tiers use strict greater-than and map to ids 1 to 16. Example: earnCoins 120 passes
		// the 10, 50 and 100 tiers, so ids 1, 2 and 3 are added if missing; exactly 100 reaches
		// only ids 1 and 2.
		int earnCoins = Global.UserData.earnCoins;
		if (earnCoins > 10)
		{
			// The completed check keeps this tier from firing again on later got_coin events.
			if (!CheckHasCompleted(1))
			{
				AddCheckToUserData(1);
			}
		}
		
		if (earnCoins > 50)
		{
			if (!CheckHasCompleted(2))
			{
				AddCheckToUserData(2);
			}
		}
		
		if (earnCoins > 100)
		{
			if (!CheckHasCompleted(3))
			{
				AddCheckToUserData(3);
			}
		}
		
		if (earnCoins > 200)
		{
			if (!CheckHasCompleted(4))
			{
				AddCheckToUserData(4);
			}
		}
		
		if (earnCoins > 500)
		{
			if (!CheckHasCompleted(5))
			{
				AddCheckToUserData(5);
			}
		}
		
		if (earnCoins > 800)
		{
			if (!CheckHasCompleted(6))
			{
				AddCheckToUserData(6);
			}
		}
		
		if (earnCoins > 1000)
		{
			if (!CheckHasCompleted(7))
			{
				AddCheckToUserData(7);
			}
		}
		
		if (earnCoins > 2000)
		{
			if (!CheckHasCompleted(8))
			{
				AddCheckToUserData(8);
			}
		}
		
		if (earnCoins > 5000)
		{
			if (!CheckHasCompleted(9))
			{
				AddCheckToUserData(9);
			}
		}
		
		if (earnCoins > 10000)
		{
			if (!CheckHasCompleted(10))
			{
				AddCheckToUserData(10);
			}
		}
		
		if (earnCoins > 20000)
		{
			if (!CheckHasCompleted(11))
			{
				AddCheckToUserData(11);
			}
		}
		
		if (earnCoins > 50000)
		{
			if (!CheckHasCompleted(12))
			{
				AddCheckToUserData(12);
			}
		}
		
		if (earnCoins > 80000)
		{
			if (!CheckHasCompleted(13))
			{
				AddCheckToUserData(13);
			}
		}
		
		if (earnCoins > 150000)
		{
			if (!CheckHasCompleted(14))
			{
				AddCheckToUserData(14);
			}
		}

		if (earnCoins > 300000)
		{
			if (!CheckHasCompleted(15))
			{
				AddCheckToUserData(15);
			}
		}

		if (earnCoins > 500000)
		{
			if (!CheckHasCompleted(16))
			{
				AddCheckToUserData(16);
			}
		}
	}

	/// <summary>
	/// 完成解锁成就
	/// </summary>
	private void ChargeMonster()
	{
		// The whole unlock list is rescanned on every unlock_monster event, so earlier unlocks
		// whose checks were not yet recorded are also picked up.
		string[] unlockList = Global.UserData.unlockMonsters.Split(',');
		foreach(string token in unlockList)
		{
			// int.Parse throws FormatException on any token that is not a number.
			int monsterId = int.Parse(token);
			// Each listed monster id maps to exactly one check id in the range 17 to 28. Ids not
			// in this chain are skipped.
			if(monsterId == 6)
			{
				if (!CheckHasCompleted(17))
				{
					AddCheckToUserData(17);
				}
			}
			else if(monsterId == 100)
			{
				if (!CheckHasCompleted(18))
				{
					AddCheckToUserData(18);
				}
			}
			else if(monsterId == 5)
			{
				if (!CheckHasCompleted(19))
				{
					AddCheckToUserData(19);
				}
			}
			else if(monsterId == 2)
			{
				if (!CheckHasCompleted(20))
				{
					AddCheckToUserData(20);
				}
			}
			else if(monsterId == 7)
			{
				if (!CheckHasCompleted(21))
				{
					AddCheckToUserData(21);
				}
			}
			else if(monsterId == 101)
			{
				if (!CheckHasCompleted(22))
				{
					AddCheckToUserData(22);
				}
			}
			else if(monsterId == 3)
			{
				if (!CheckHasCompleted(23))
				{
					AddCheckToUserData(23);
				}
			}
			else if(monsterId == 9)
			{
				if (!CheckHasCompleted(24))
				{
					AddCheckToUserData(24);
				}
			}
			else if(monsterId == 10)
			{
				if (!CheckHasCompleted(25))
				{
					AddCheckToUserData(25);
				}
			}
			else if(monsterId == 8)
			{
				if (!CheckHasCompleted(26))
				{
					AddCheckToUserData(26);
				}
			}
			else if(monsterId == 11)
			{
				if (!CheckHasCompleted(27))
				{
					AddCheckToUserData(27);
				}
			}
			else if(monsterId == 102)
			{
				if (!CheckHasCompleted(28))
				{
					AddCheckToUserData(28);
				}
			}
		}
	}

	/// <summary>
	/// 完成击败BOSS成就
	/// </summary>
	private void ChargeKillBoss(int monsterId)
	{
		// GetKillRecord runs before the switch, so it is called for every killed monster,
		// including ids that have no tiers.
		KillMonsterVO vo = Global.UserData.GetKillRecord(monsterId);
		// Only boss ids 100, 101 and 102 have tiers. Kills of 1, 5, 10, 50 and 100 give five
		// consecutive ids each (29–33, 34–38, 39–43). Example: a count of 12 for boss 101 adds 34,
		// 35 and 36.
		switch(monsterId)
		{
		case 100:
			if (vo.count >= 1)
			{
				if (!CheckHasCompleted(29))
				{
					AddCheckToUserData(29);
				}
			}
			if (vo.count >= 5)
			{
				if (!CheckHasCompleted(30))
				{
					AddCheckToUserData(30);
				}
			}
			if (vo.count >= 10)
			{
				if (!CheckHasCompleted(31))
				{
					AddCheckToUserData(31);
				}
			}
			if (vo.count >= 50)
			{
				if (!CheckHasCompleted(32))
				{
					AddCheckToUserData(32);
				}
			}
			if (vo.count >= 100)
			{
				if (!CheckHasCompleted(33))
				{
					AddCheckToUserData(33);
				}
			}
			break;
		case 101:
			if (vo.count >= 1)
			{
				if (!CheckHasCompleted(34))
				{
					AddCheckToUserData(34);
				}
			}
			if (vo.count >= 5)
			{
				if (!CheckHasCompleted(35))
				{
					AddCheckToUserData(35);
				}
			}
			if (vo.count >= 10)
			{
				if (!CheckHasCompleted(36))
				{
					AddCheckToUserData(36);
				}
			}
			if (vo.count >= 50)
			{
				if (!CheckHasCompleted(37))
				{
					AddCheckToUserData(37);
				}
			}
			if (vo.count >= 100)
			{
				if (!CheckHasCompleted(38))
				{
					AddCheckToUserData(38);
				}
			}
			break;
		case 102:
			if (vo.count >= 1)
			{
				if (!CheckHasCompleted(39))
				{
					AddCheckToUserData(39);
				}
			}
			if (vo.count >= 5)
			{
				if (!CheckHasCompleted(40))
				{
					AddCheckToUserData(40);
				}
			}
			if (vo.count >= 10)
			{
				if (!CheckHasCompleted(41))
				{
					AddCheckToUserData(41);
				}
			}
			if (vo.count >= 50)
			{
				if (!CheckHasCompleted(42))
				{
					AddCheckToUserData(42);
				}
			}
			if (vo.count >= 100)
			{
				if (!CheckHasCompleted(43))
				{
					AddCheckToUserData(43);
				}
			}
			break;
		}
	}

	/// <summary>
	/// 完成天赋升级成就
	/// </summary>
	private void ChargeAbility(int abilityId)
	{
		// Ids 44 to 52 are shared by all abilities. The level of whichever ability just rose is
		// used, so any single ability reaching level 3 completes 44, 45 and 46.
		int lv = Global.UserData.GetUserAbility(abilityId).lv;
		if (lv >= 1)
		{
			if (!CheckHasCompleted(44))
			{
				AddCheckToUserData(44);
			}
		}
		if (lv >= 2)
		{
			if (!CheckHasCompleted(45))
			{
				AddCheckToUserData(45);
			}
		}
		if (lv >= 3)
		{
			if (!CheckHasCompleted(46))
			{
				AddCheckToUserData(46);
			}
		}
		if (lv >= 4)
		{
			if (!CheckHasCompleted(47))
			{
				AddCheckToUserData(47);
			}
		}
		if (lv >= 5)
		{
			if (!CheckHasCompleted(48))
			{
				AddCheckToUserData(48);
			}
		}
		if (lv >= 6)
		{
			if (!CheckHasCompleted(49))
			{
				AddCheckToUserData(49);
			}
		}
		if (lv >= 7)
		{
			if (!CheckHasCompleted(50))
			{
				AddCheckToUserData(50);
			}
		}
		if (lv >= 8)
		{
			if (!CheckHasCompleted(51))
			{
				AddCheckToUserData(51);
			}
		}
		if (lv >= 9)
		{
			if (!CheckHasCompleted(52))
			{
				AddCheckToUserData(52);
			}
		}
	}
	
	/// <summary>
	/// 完成连续登入天数成就
	/// </summary>
	private void ChargeConsecutivelyLog()
	{
		// Runs on game_start. Streaks of 3, 5, 7, 10, 14, 28 and 50 days map to ids 53 to 59.
		int continuousLoginDay = Global.UserData.continuousLoginDay;
		if (continuousLoginDay >= 3)
		{
			if (!CheckHasCompleted(53))
			{
				AddCheckToUserData(53);
			}
		}
		if (continuousLoginDay >= 5)
		{
			if (!CheckHasCompleted(54))
			{
				AddCheckToUserData(54);
			}
		}
		if (continuousLoginDay >= 7)
		{
			if (!CheckHasCompleted(55))
			{
				AddCheckToUserData(55);
			}
		}
		if (continuousLoginDay >= 10)
		{
			if (!CheckHasCompleted(56))
			{
				AddCheckToUserData(56);
			}
		}
		if (continuousLoginDay >= 14)
		{
			if (!CheckHasCompleted(57))
			{
				AddCheckToUserData(57);
			}
		}
		if (continuousLoginDay >= 28)
		{
			if (!CheckHasCompleted(58))
			{
				AddCheckToUserData(58);
			}
		}
		if (continuousLoginDay >= 50)
		{
			if (!CheckHasCompleted(59))
			{
				AddCheckToUserData(59);
			}
		}
	}
	
	/// <summary>
	/// 完成累计幸运大转盘奖励次数成就
	/// </summary>
	private void ChargeJackpot()
	{
		// GUIController.OnJackpotClose increments completeJackpot before sending jackpot_complete,
		// so the count read here already includes the spin that raised the event. Tiers 1 to 500
		// map to ids 60 to 66.
		int completeJackpot = Global.UserData.completeJackpot;
		if (completeJackpot >= 1)
		{
			if (!CheckHasCompleted(60))
			{
				AddCheckToUserData(60);
			}
		}
		
		if (completeJackpot >= 3)
		{
			if (!CheckHasCompleted(61))
			{
				AddCheckToUserData(61);
			}
		}
		
		if (completeJackpot >= 10)
		{
			if (!CheckHasCompleted(62))
			{
				AddCheckToUserData(62);
			}
		}
		
		if (completeJackpot >= 30)
		{
			if (!CheckHasCompleted(63))
			{
				AddCheckToUserData(63);
			}
		}
		
		if (completeJackpot >= 50)
		{
			if (!CheckHasCompleted(64))
			{
				AddCheckToUserData(64);
			}
		}
	
		if (completeJackpot >= 100)
		{
			if (!CheckHasCompleted(65))
			{
				AddCheckToUserData(65);
			}
		}

		if (completeJackpot >= 500)
		{
			if (!CheckHasCompleted(66))
			{
				AddCheckToUserData(66);
			}
		}
	}
	
	/// <summary>
	/// 完成累计每日幸运转盘次数成就
	/// </summary>
	private void ChargeFortuneSpins()
	{
		// Runs on every daily_fortune event, whatever its payload. Tiers 3 to 500 map to ids 67 to
		// 72.
		int completeFortuneSpins = Global.UserData.completeFortuneSpins;
		if (completeFortuneSpins >= 3)
		{
			if (!CheckHasCompleted(67))
			{
				AddCheckToUserData(67);
			}
		}
		
		if (completeFortuneSpins >= 10)
		{
			if (!CheckHasCompleted(68))
			{
				AddCheckToUserData(68);
			}
		}
		
		if (completeFortuneSpins >= 20)
		{
			if (!CheckHasCompleted(69))
			{
				AddCheckToUserData(69);
			}
		}
		
		if (completeFortuneSpins >= 50)
		{
			if (!CheckHasCompleted(70))
			{
				AddCheckToUserData(70);
			}
		}
		
		if (completeFortuneSpins >= 100)
		{
			if (!CheckHasCompleted(71))
			{
				AddCheckToUserData(71);
			}
		}
		
		if (completeFortuneSpins >= 500)
		{
			if (!CheckHasCompleted(72))
			{
				AddCheckToUserData(72);
			}
		}
	}
	
	/// <summary>
	/// 累计获得完美奖励
	/// </summary>
	private void ChargeSpecialBonus()
	{
		// Reached only through the daily_fortune_complete handler when its payload is 7. Tiers 1
		// to 50 map to ids 73 to 77.
		int completeSpecialBonus = Global.UserData.completeSpecialBonus;
		if (completeSpecialBonus >= 1)
		{
			if (!CheckHasCompleted(73))
			{
				AddCheckToUserData(73);
			}
		}
		
		if (completeSpecialBonus >= 3)
		{
			if (!CheckHasCompleted(74))
			{
				AddCheckToUserData(74);
			}
		}
		
		if (completeSpecialBonus >= 10)
		{
			if (!CheckHasCompleted(75))
			{
				AddCheckToUserData(75);
			}
		}
		
		if (completeSpecialBonus >= 20)
		{
			if (!CheckHasCompleted(76))
			{
				AddCheckToUserData(76);
			}
		}
		
		if (completeSpecialBonus >= 50)
		{
			if (!CheckHasCompleted(77))
			{
				AddCheckToUserData(77);
			}
		}
	}
	
	/// <summary>
	/// 把这个成就记录到用户账户中
	/// </summary>
	/// <param name="checkId">
	/// A <see cref="System.Int32"/>
	/// </param>
	private void AddCheckToUserData(int checkId)
	{
		CheckVO checkVO = GameConfig.GetCheckById(checkId);
		// The first id is stored bare and later ones get a leading comma, which keeps the list in
		// the form "1,2,3" that CheckHasCompleted splits.
		if (string.IsNullOrEmpty(Global.UserData.completeCheckList))
		{
			Global.UserData.completeCheckList = checkId.ToString();
		}
		else
		{
			Global.UserData.completeCheckList += ("," + checkId.ToString());
		}

		// One notification goes out per newly added id. This method appends without checking, so
		// callers must test CheckHasCompleted first to avoid duplicates.
		SendEvent("notify_check", checkId);
	}

	/// <summary>
	/// Each event name is bound to one handler. Handlers that need a payload unbox it as int.
	/// </summary>
	private void RegisterEvents()
	{
		AddListener("game_start", _OnGameStart);
		AddListener("got_coin", _OnGotCoin);
		AddListener("kill_boss", _OnKillBoss);
		AddListener("ability_levelup", _OnAbilityLevelup);
		AddListener("jackpot_complete",_OnJackpotReward);
		AddListener("unlock_monster", _OnUnlockMonster);
		AddListener("daily_fortune", _OnDailyFortune);
		AddListener("daily_fortune_complete", _OnDailyFortuenComplete);
	}

	private void _OnGameStart(System.Object obj)
	{
		ChargeConsecutivelyLog();
	}

	private void _OnGotCoin(System.Object obj)
	{
		ChargeCoin();
	}

	private void _OnKillBoss(System.Object obj)
	{
		// The payload must be a boxed int monster id; any other type makes the cast throw
		// InvalidCastException.
		ChargeKillBoss((int)obj);
	}

	private void _OnAbilityLevelup(System.Object obj)
	{
		// The payload is the id of the ability that leveled up, as ChargeAbility expects.
		ChargeAbility((int)obj);
	}

	private void _OnJackpotReward(System.Object obj)
	{
		ChargeJackpot();
	}

	private void _OnUnlockMonster(System.Object obj)
	{
		ChargeMonster();
	}

	private void _OnDailyFortune(System.Object obj)
	{
		ChargeFortuneSpins();
	}

	private void _OnDailyFortuenComplete(System.Object obj)
	{
		// Only a payload of 7 triggers the special-bonus tiers; any other value is ignored.
		if((int)obj == 7)
		{
			ChargeSpecialBonus();
		}
	}
}
